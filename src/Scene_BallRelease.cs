/*
 * Runs the ball-selection screen. It lays out scroll anchors for the ball strip and shows the
 * point balance. It displays whichever ball BallSelectButton reports through SetBallGraph, with
 * either a start button or a priced buy button. A purchase runs BallBuyButton, then the
 * confirmation dialog, then ClickYesButton, then the close coroutine, then BallBuy, which spends
 * points, saves the release and unlocks the button. iTweenAnimationFlg blocks overlapping dialog
 * animations, and the static ScrollManager disable flag freezes scrolling during a purchase until
 * BallReleaseWhite clears it.
 */
using UnityEngine;
using System.Collections;

public class Scene_BallRelease : MonoBehaviour 
{
	/// <summary>
	/// Key of the ball currently shown, a GameObject name. It is used for release lookups and
	/// GameObject.Find.
	/// </summary>
	private string m_SelectedBallName = string.Empty;
	/// <summary>
	/// Copied from SetBallGraph; BallBuy deducts this amount.
	/// </summary>
	private int m_SelectedBallPrice = 0;

	[SerializeField]
	private tk2dSprite m_StartButton = null;

	[SerializeField]
	private TextMesh priceMesh = null;

	[SerializeField]
	private tk2dSprite m_BuyButton = null;

	[SerializeField]
	private TextMesh m_BallNameText = null;

	[SerializeField]
	private NumberSpriteManager m_NumberSprite = null;

	[SerializeField]
	private ParticleSystem m_BallReleaseEffect = null;

	[SerializeField]
	private GameObject m_VideoAdsButton = null;

	[SerializeField]
	private AnchorScroller m_Scroller = null;
	
	[SerializeField]
	private Transform m_ScrollEndAnchor = null;

	[SerializeField]
	private TextMesh m_BallRewardText = null;

	[Header("ボール購入時の確認ダイアログ")]
	[SerializeField]
	private GameObject m_BallBuyCheckDialog = null;

	[Header("ボール購入時の確認ダイアログのテキスト")]
	[SerializeField]
	private TextMesh m_BallBuyCheckDialogText = null;

	[Header("デバッグ：ポイントゲット")]
	[SerializeField]
	private tk2dSprite m_DebugPointGetButton = null;

	[Header("タッチ選択を制限するオブジェクト")]
	[SerializeField]
	private GameObject m_TouchBlockObject = null;

	/// <summary>
	/// True while the close coroutine runs; both the open and close coroutines exit early while it
	/// is set.
	/// </summary>
	private bool iTweenAnimationFlg = false;
	/// <summary>
	/// Public because BallSelectButton sets it directly before calling BallBuyButton.
	/// </summary>
	public bool canBuy = false;

	/// <summary>
	/// Calls GetComponent on every access.
	/// </summary>
	public ScrollManager Scroll
	{
		get
		{
			return GetComponent<ScrollManager>();
		}
	}

	/// <summary>
	/// One scroll anchor per ball, with Define.BALL_NUM entries.
	/// </summary>
	private readonly Vector3[] mAutoScrollAnchor = new Vector3[Define.BALL_NUM];

	void Start () 
	{
		// 計算済みのベクトルの値に再セットする
		CalcManager.mCalcVector3.x = 0f;
		// Overwrites the shared CalcManager vector with (0, 55, -1); DebugChallengeStage also
		// reads this vector as a spawn offset.
		CalcManager.mCalcVector3.y = 55f;
		CalcManager.mCalcVector3.z = -1f;

		m_BallRewardText.text = string.Empty;

		for (int i = 0; i < mAutoScrollAnchor.Length; i++)
		{
			// Anchors step 145 units left per ball. Example: i = 3 gives (-435, 55, -1).
			mAutoScrollAnchor[i] = CalcManager.mCalcVector3 + new Vector3(-145f * i, 0, 0);
		}

		// The scroll end marker sits at the last ball's anchor x.
		m_ScrollEndAnchor.SetLocalPositionX(mAutoScrollAnchor[mAutoScrollAnchor.Length - 1].x);

		Scroll.SetAutoScrollAnchor(mAutoScrollAnchor);

		// デバッグ：ポイント取得
		if (DebugManager.Instance.DEBUG == true)
		{
			m_DebugPointGetButton.gameObject.SetActive(true);
		}
		else
		{
			m_DebugPointGetButton.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
        AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);
		// iTweenアニメーションフラグを初期化
		iTweenAnimationFlg = false;

		// ボール選択スクロールを有効にする
		ScrollManager.SetAllDisableFlg (false);

		// タッチブロックを非表示にする
		m_TouchBlockObject.SetActive(false);

		m_BallRewardText.text = string.Empty;

		// 選択されているボールの名前を取得
		m_SelectedBallName = Scene_Challenge.GetSelectBallName();

		//選択されたボールにスクロールする
		float x = GameObject.Find(m_SelectedBallName).transform.localPosition.x;
		// Scrolls by the ball's negated local x so the previously chosen ball is centred on entry.
		// This needs an active object with that exact name.
		m_Scroller.Scroll(-x);

		// 現在のポイント数を表示
		m_NumberSprite.SetNumber(GameSaveData.GetGamePoint().ToString(), -1f, -1f, NumberSpriteManager.FONT_TYPE.MAX);
		
		// The buy button starts hidden; SetBallGraph decides which button shows once a ball is
		// centred.
		m_BuyButton.gameObject.SetActive(false);
		m_StartButton.transform.gameObject.SetActive(true);

		// ボール購入時の確認ダイアログテキストをセットする
		if (Define.GetLanguage() == Define.Language.Japanese)
		{
			m_BallBuyCheckDialogText.text = "ボールを購入しますか？";
		}
		else
		{
			m_BallBuyCheckDialogText.text = "Buy a Ball ?";
		}

		// ビデオ広告ボタンの表示を切り替える
		m_VideoAdsButton.SetActive(AdManager.Instance.IsCanPlayVideoAd(true));

		// AdMobのバナー表示
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}
	
	public void BallClick()
	{
		// フェード終了確認
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return; 
		}

		// A value of 1 means released; a locked ball cannot be started.
		int now = GameSaveData.GetBallRelease(m_SelectedBallName);

		// ボールが非解禁なら
		if (now != 1)
		{
			return;
		}

		Scene_Challenge.SetSelectBallName(m_SelectedBallName);

		//前のシーンがエディットシーンなら
		if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.EDIT_MODE) == true)
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
		}
		else
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT);
		}

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_START, false, 0.0f, 1f, 1f);
	}

	public void SceneTitle()
	{
		// フェード終了確認
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return; 
		}

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT);

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);
	}

	public void AddPoint()
	{
		GameSaveData.AddGamePoint(1000);
		PointUpdate();
	}

	public void PointUpdate()
	{
		m_NumberSprite.SetNumber(GameSaveData.GetGamePoint().ToString(), -1f, -1f, NumberSpriteManager.FONT_TYPE.MAX);
	}

	public void BallReleaseGpah()
	{
		// Called by name after 0.5 s. BallReleaseWhite then plays the release sound, whitens the
		// start button and re-enables the scrolling that ClickYesButton disabled.
		Invoke("BallReleaseWhite", 0.5f);
	}

	public void BallReleaseWhite()
	{
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.RELEASE_BALL, false, 0.0f, 1f, 1f);
		m_StartButton.color = Color.white;
		// ボール選択スクロールを解除
		ScrollManager.SetAllDisableFlg (false);
	}

	//ボールの状態で表示紋様を変える
	public void SetBallGraph(string _name, string _dispName, string _rewardText, int _price = 300)
	{
		// Called by BallSelectButton when a new ball reaches the centre. The price of 300 applies
		// only when the caller leaves it out.
		m_SelectedBallName = _name;
		m_BallNameText.text = _dispName;
		m_BallRewardText.text = _rewardText;

		m_SelectedBallPrice = _price;

		// Reset to white first, then greyed below if the ball is locked.
		m_StartButton.color = Color.white;

		int isRelease = GameSaveData.GetBallRelease(_name);

		// ボールが未開放なら
		if (isRelease != 1)
		{
			// 開始ボタンは非表示
			m_StartButton.color = new Color(0.6f, 0.6f, 0.6f, 1);

			priceMesh.text = _price.ToString() + "P";

			// 購入出来るか
			if (GameSaveData.GetGamePoint() >= m_SelectedBallPrice)
			{
				canBuy = true;
			}
			else
			{
				canBuy = false;
			}

			// 購入出来ない場合はくすませる
			if (canBuy == false)
			{
				m_BuyButton.color = new Color(0.6f, 0.6f, 0.6f, 1);
				priceMesh.color = new Color(0.47f, 0.397f, 0.078f, 1); 
			}
			else
			{
				m_BuyButton.color = Color.white;
				priceMesh.color = new Color(1f, 0.823f, 0, 1);
			}

			// A locked ball shows only the buy button, and a released one only the start button.
			m_BuyButton.gameObject.SetActive(true);
			m_StartButton.gameObject.SetActive(false);
		}
		else if (isRelease == 1)
		{
			m_BuyButton.gameObject.SetActive(false);
			m_StartButton.transform.gameObject.SetActive(true);
		}
	}

	public void BallBuyButton()
	{
		Debug.Log("IsCanBuy_" + canBuy);

		// canBuy holds the last check by SetBallGraph or VideoResult, or the direct set by
		// BallSelectButton.
		if (!canBuy)
		{
			return;
		}

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);

		StartCoroutine(BallBuyCheckDialogOpen());
	}

	public void ClickYesButton()
	{
		// ボール選択スクロールを無効にする
		ScrollManager.SetAllDisableFlg (true);

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);

		// Closing with true runs BallBuy after 0.5 s. Scrolling stays disabled until
		// BallReleaseWhite runs.
		StartCoroutine(BallBuyCheckDialogClose(true));
	}

	public void ClickNoButton()
	{
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);

		StartCoroutine(BallBuyCheckDialogClose(false));
    }

	private void BallBuy()
	{
		// The release is saved before ReleaseBall so that the button's BallEffectPlay check sees 1
		// and starts the effect.
		GameSaveData.ReduceGamePoint(m_SelectedBallPrice);
		GameSaveData.SetBallRelease(m_SelectedBallName);
		PointUpdate();
		// Finds the button object by the selected key, which must match its GameObject name.
		GameObject.Find(m_SelectedBallName).GetComponent<BallSelectButton>().ReleaseBall();

		BallReleaseGpah();
		m_BallReleaseEffect.Play();

		m_BuyButton.gameObject.SetActive(false);
		m_StartButton.transform.gameObject.SetActive(true);
	}

	public void PlayVideoAds()
	{
		if (!AdManager.Instance.IsCanPlayVideoAd(true))
		{
			return;
		}

		// VideoResult runs as the completion callback.
		AdManager.Instance.PlayVideoAd(VideoResult, false);
		m_VideoAdsButton.gameObject.SetActive(false);
	}

	private void VideoResult()
	{
		// Refreshes the balance and repeats SetBallGraph's buy check, since the balance may have
		// changed and made the selected ball affordable.
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.GET_100P), null, string.Empty, -1f, 0f, -1f, 160, false);
	
		m_NumberSprite.SetNumber(GameSaveData.GetGamePoint().ToString(), -1f, -1f, NumberSpriteManager.FONT_TYPE.MAX);
		int isRelease = GameSaveData.GetBallRelease(m_SelectedBallName);

		// ボールが未開放なら
		if (isRelease != 1)
		{
			// 購入出来るか
			if (GameSaveData.GetGamePoint() >= m_SelectedBallPrice)
			{
				canBuy = true;
			}
			else
			{
				canBuy = false;
			}

			// 購入出来ない場合はくすませる
			if (canBuy == false)
			{
				m_BuyButton.color = new Color(0.6f, 0.6f, 0.6f, 1);
				priceMesh.color = new Color(0.47f, 0.397f, 0.078f, 1); 
			}
			else
			{
				m_BuyButton.color = Color.white;
				priceMesh.color = new Color(1f, 0.823f, 0, 1);
			}

			m_BuyButton.gameObject.SetActive(true);
			m_StartButton.gameObject.SetActive(false);
		}
		else if (isRelease == 1)
		{
			m_BuyButton.gameObject.SetActive(false);
			m_StartButton.transform.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		// フェード終了確認
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return; 
		}

		// ビデオ広告ボタン表示制御
		m_VideoAdsButton.SetActive(AdManager.Instance.IsCanPlayVideoAd(true));

		// ボール購入確認ダイアログが出ている時に、スクロールしたら
		if (m_BallBuyCheckDialog.activeSelf && Scroll.GetScrollFlg() && !iTweenAnimationFlg)
		{
			StartCoroutine(BallBuyCheckDialogClose(false));
		}

		// Androidのバックキー
		if (Input.GetKeyDown(KeyCode.Escape) && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() && !SingletonCustom<Scene_Help>.Instance.IsShowHelp())
		{
			//編集モードからなら
			if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.EDIT_MODE) == true)
			{
				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
			}
			else if (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.TITLE) == true)
			{
				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT);
			}
			else
			{
				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT);
			}
			
			AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);
		}
	}

	/// <summary>
	/// ボール購入の確認ダイアログを表示する
	/// </summary>
	/// <returns>null</returns>
	private IEnumerator BallBuyCheckDialogOpen()
	{
		// Opening is ignored while a close animation is running.
		if (iTweenAnimationFlg) { yield break; }

		m_BallBuyCheckDialog.SetActive(true);
		m_TouchBlockObject.SetActive(true);

		// スケール0からスタート
		m_BallBuyCheckDialog.transform.SetLocalScale(0f, 0f, 0f);
		// Grows from 0 to full size over 0.3 s with an overshooting ease.
		iTween.ScaleTo(m_BallBuyCheckDialog, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));

		yield return null;
	}

	/// <summary>
	/// ボール購入の確認ダイアログを閉じる
	/// </summary>
	/// <param name="_buy">購入ならtrue、閉じるだけならfalse</param>
	/// <returns>null</returns>
	private IEnumerator BallBuyCheckDialogClose(bool _buy)
	{
		if (iTweenAnimationFlg) { yield break; }

		iTweenAnimationFlg = true;

		// スケール1からスタート
		m_BallBuyCheckDialog.transform.SetLocalScale(1f, 1f, 1f);
		// When the tween completes after 0.3 s, iTweenAnimationEnd is called on this object and
		// hides the dialog and the touch block.
		iTween.ScaleTo(m_BallBuyCheckDialog, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "iTweenAnimationEnd", "oncompletetarget", gameObject));

		// The 0.5 s wait outlasts the 0.3 s tween, so the dialog is already hidden when the
		// purchase runs.
		yield return new WaitForSeconds(0.5f);

		if (_buy)
		{
			BallBuy();
		}
		// Cleared only after the purchase, so neither the dialog nor Update's scroll check can
		// start another close in between.
		iTweenAnimationFlg = false;
	}

	public void iTweenAnimationEnd()
	{
		m_BallBuyCheckDialog.SetActive(false);
		m_TouchBlockObject.SetActive(false);
	}

	public void DebugPointGet()
	{
		// Adds 10000 through SetGamePoint, unlike AddPoint, which adds 1000 and refreshes through
		// PointUpdate.
		GameSaveData.SetGamePoint(GameSaveData.GetGamePoint() + 10000);

		m_NumberSprite.SetNumber(GameSaveData.GetGamePoint().ToString(), -1f, -1f, NumberSpriteManager.FONT_TYPE.MAX);

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1f, 1f);
	}

    public string GetSelectBallName()
    {
        // Returns the displayed, localized name, not the key held in m_SelectedBallName.
        return m_BallNameText.text;
    }
}
