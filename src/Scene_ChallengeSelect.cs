/*
 * Builds and runs the challenge stage select screen. OnEnable creates the stage buttons once,
 * reuses them on later enables, lays them out in pages of 5 × 4, works out clear, selected and
 * unlock state from saved data, and gives the ScrollManager one anchor per page. Update keeps
 * scrolling off while help is shown, snaps once to the selected stage's page, and toggles the
 * arrows and Coming Soon text. The click handlers move between pages or change scene unless a fade
 * is running.
 */
using UnityEngine;
using System.Collections;

public class Scene_ChallengeSelect : MonoBehaviour
{
	//１面あたりの列
	private readonly int StageBlock = 5;

	/// <summary>
	/// Buttons per page, equal to line × block (5 × 4); page numbers elsewhere are stage index /
	/// 20.
	/// </summary>
	private int stagePerPage
	{
		get
		{
			return 20;
		}
	}

	//ボタンX座標の表示間隔
	const float posOffsetX = 126;
	//ボタンY座標の表示間隔
	const float posOffsetY = 145;
	//横列数
	const int line = 5;
	//ブロック数
	const int block = 4;

	//ページのオフセット量
	const float pageOffset = 1000;
	//ステージ数
	private int StageCount;

	/// <summary>
	/// Placeholder buttons after the last real stage; OnEnable locks and grays them.
	/// </summary>
	private int StageExtra;

	//ステージボタン
	[SerializeField]
	private GameObject		    button;
	//ステージボタン設置位置
	[SerializeField]
	private Transform		    anchor;
	//ステージボタンリスト
	[SerializeField]
	private ChallengeSelect_ButtonAreaList[]	mButtonAreaList;
	/// <summary>
	/// Indexed by stage number; slots are filled on the first OnEnable and kept afterwards.
	/// </summary>
	private ChallengeSelect_Button[]	mButton;

	public GameObject	mLeftArrow;

	public GameObject	mRightArrow;

	public GameObject	mCommingSoon;
	[Header( "「Coming Soon」テキスト" )]
	[SerializeField]
	private tk2dSprite mCommingSoonText;	//「Coming Soon」テキスト

	//スクロールマネージャー
	public ScrollManager mScrollManager;

	//ボタン操作無効カバー
	public GameObject[] mLock;

	//----<以下デバッグ用>-------------------------------------
	[Header( "DebugButton" )]
	//デバッグ用ゲートボタン
	[SerializeField]
	private GameObject		    debugButton;	

	[SerializeField]
	private tk2dSpriteController		mSelectTitleLogo;

	private bool	m_DebugMode = false;

	private bool	mScrollFitFlg = false;

	private string	PREF_HELP_OPEN = "PREF_HELP_OPEN";
	//----------------------------------------------------------


	private void Awake()
	{
		//チャレンジはレギュ以外遊べないので、レギュだけの数
		StageCount = Define.STAGE_NUM * ( SingletonCustom<ChallengeStageData> . Instance . GetAreaNum() );
		StageExtra = 20;

		mButton = new ChallengeSelect_Button[ StageCount + StageExtra ];

		if( DebugManager . Instance . DEBUG )
		{
			debugButton.SetActive( true );
		}
		else
		{
			debugButton.SetActive( false );
		}
	}

	private void OnEnable()
	{
		StageEditDataManager . SetEditModeType( StageEditDataManager . EDHIT_MODE . NONE );

		//ヘルプ未起動の場合起動する
		if( PlayerPrefs . GetInt( PREF_HELP_OPEN , 0 ) == 0 )
		{
			// The flag is saved before help opens, so help appears on its own only on the first
			// visit; block 1 is released at the same time.
			PlayerPrefs . SetInt( PREF_HELP_OPEN , 1 );
			PlayerPrefs . Save();
			GameSaveData . SaveBlockReleaseData( 1 , "true" );
			SingletonCustom<Scene_Help> . Instance . ShowHelp();
		}
		else
		{
			AdManager.Instance.ShowInterstitial( AdManager.MOVIE_AD_TYPE.LOAD ); 
		}
		
		bool	ComingSoonFlg = false;
		for( int i = 0; i < StageCount + StageExtra; i++ )
		{
			// Grid slot, e.g. i = 27 gives x = 2, y = 1 on page 1, placed 252 right and 145 down,
			// then shifted 1000 for the page.
			int x = i % line;
			int y = Mathf.FloorToInt(i / line) % block;
		
			//ページ判定
			int page = Mathf.FloorToInt(i/stagePerPage);

			GameObject	buttonObj;
			ChallengeSelect_Button	mButtonObj;
			if( mButton[ i ] == null )
			{
				//ボタン生成
				buttonObj = Object.Instantiate( button , anchor.position + new Vector3(posOffsetX * x, posOffsetY * -y), Quaternion.identity );

				// ChallengeSelect_Button parses this name for its index, so the format must stay
				// Button plus the number.
				buttonObj . name = "Button" + i . ToString();

				//ページ分オフセット値セット	
				buttonObj.transform.SetPositionX( buttonObj.transform.position.x + ( page * pageOffset ) );

				mButtonObj = buttonObj . GetComponent<ChallengeSelect_Button>();
				mButton[ i ] = mButtonObj;

				mButtonObj . SetSendTarget( this );
			}
			else
			{
				buttonObj = mButton[ i ] . gameObject;
				mButtonObj = mButton[ i ];
			}
			
			//クリアした記録があればtrue
			bool mClearFlg = GameSaveData . LoadStageData( i );
			mButtonObj . ShowClearMark( mClearFlg );

			bool mSelectedFlg = Scene_Challenge.GetSelectChallengeNo() == i ? true : false;
			mButtonObj . ShowSelectedMark( mSelectedFlg );

			//ステージの指定があれば数値の設定
			int areaNo = Mathf . CeilToInt( (i + 1 ) / 5.0f );
			// Stages come in blocks of 5: areaNo = ceil((i + 1) / 5), so stages 0–4 are block 1
			// and stages 5–9 are block 2.
			bool UnlockFlg = GameSaveData . LoadBlockReleaseData( areaNo );

			//制限解除されていないブロックで、３面以上クリアしている時、ブロックを制限解除する
			if( !ComingSoonFlg && !UnlockFlg )
			{
				int clearNumArea = 0;
				int preStageArea = areaNo - 2;
				int nowStageArea = areaNo - 1;

				// Counts clears in the previous block, e.g. for areaNo 3 it scans stages 5–9;
				// three or more clears release the block and save the release.
				for( int no = preStageArea * StageBlock; no < nowStageArea * StageBlock; no++ )//1ブロック分のステージ数
				{
					if( GameSaveData . LoadStageData( no ) )
					{
						clearNumArea++;
					}
				}
				if( clearNumArea >= 3 )
				{
					Debug.Log( "開放 / " + areaNo + "列目" );

					GameSaveData . SaveBlockReleaseData( areaNo , "true" );
					UnlockFlg = true;
				}
			}

			mButtonObj . SetUnLock( UnlockFlg );
			// A cleared stage stays playable even if its block is still locked.
			if( mClearFlg )
			{
				UnlockFlg = true;
				mButtonObj . SetUnLock( UnlockFlg );
			}

			Color	numcolor = new Color( 0.341f , 0.925f , 1 );
			NumberSpriteManager mNum = buttonObj.transform.GetComponentInChildren<NumberSpriteManager>();
			mNum.SetNumber ( (i+1).ToString (), 0.66f , 0.05f ,	NumberSpriteManager.FONT_TYPE.MAX );
			if( mClearFlg ) { mNum . SetColor( numcolor ); }
			// Gray for locked is applied last, so it overrides the cleared color.
			if( !UnlockFlg ) { mNum . SetColor( Color . gray ); }

			//ボタンの親に格納
			buttonObj.transform.parent = anchor;

			//最大ステージ以降はコメント入れてロックさせる
			if( i >= StageCount )
			{
				// Placeholders from StageCount onward get no input, gray visuals and no clear
				// mark, even if save data has one.
				buttonObj.GetComponent<tk2dButton>().enabled = false;
				mNum . SetColor( Color.gray );
				mButtonObj . GetComponent<tk2dSprite>() . color  = Color . gray;
				mButtonObj . ShowClearMark( false );
			}

		}

		//オートスクロールポイントセット
		mScrollManager . mAutoScrollAnchor = new Vector3[ Mathf.FloorToInt( (StageCount + StageExtra) / stagePerPage ) ];
		// One anchor per full page at x = -1000 × page; with 100 buttons in total there are 5
		// anchors, the last at -4000, which also places mEndAnchor.
		for( int anchorNo = 0; anchorNo < mScrollManager . mAutoScrollAnchor.Length; anchorNo++ )
		{
			mScrollManager . mAutoScrollAnchor[ anchorNo ] = new Vector3( -pageOffset*anchorNo , 0 , 0 );

			if( anchorNo == mScrollManager . mAutoScrollAnchor.Length - 1 )
			{
				mScrollManager . mEndAnchor . transform . position = new Vector3( -pageOffset*anchorNo , 0 , 0 );
			}
		}

		// Coming Soon is placed relative to the scroll object, offset by the last page's anchor
		// with y and z replaced by -102 and 50.
		CalcManager . mCalcVector3 = mScrollManager . mAutoScrollAnchor[ mScrollManager . mAutoScrollAnchor . Length - 1 ];
		CalcManager . mCalcVector3 . y = -102;
		CalcManager . mCalcVector3 . z = 50;
		mCommingSoon . transform . position = mScrollManager . mScrollObj . transform . position - CalcManager . mCalcVector3;

		// Cleared so that Update, once help is closed, scrolls to the selected stage's page again.
		mScrollFitFlg = false;

		// BGM restarts unless the previous scene was the title.
		if( !SceneManager.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.TITLE ) )
		{
			//再生されているBGM停止
			AudioManager . Instance . BgmStop( AudioManager.BGM_INDEX.MAX_NUM ) ;
			//BGM再生
			AudioManager . Instance . BgmPlay( AudioManager.BGM_INDEX.MENU , true );
		}

		AdManager . Instance . ShowBanner( AdManager . BANNER_POS . BOTTOM , true );
	}

	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		//---<コメント表示演出>-------------------
		if( mScrollManager . GetNowAnchorNo() == StageCount / stagePerPage )
		{
			// Shown while the current page index equals StageCount / 20, which is the first
			// placeholder page when StageCount is a multiple of 20.
			mCommingSoonText.gameObject.SetActive( true );
		}
		else
		{
			mCommingSoonText.gameObject.SetActive( false );
		}
		//----------------------------------------

		if( SingletonCustom<Scene_Help>.Instance.IsShowHelp() )
		{
			// Help blocks scroll input, and the page fit below also waits until help closes.
			mScrollManager . enabled = false;
		}
		else
		{
			mScrollManager . enabled = true;

			if( !mScrollFitFlg )
			{
				// Runs once per enable; the page is the selected stage / 20, e.g. stage 45 gives
				// page 2.
				mScrollManager.DirectMove( Scene_Challenge.GetSelectChallengeNo() / stagePerPage );

				mScrollFitFlg = true;
			}

			//ページ番号を下に設定
			mLeftArrow.SetActive( mScrollManager.GetNowAnchorNo() == 0 ? false : true );

			//ページ番を上に設定
			mRightArrow.SetActive( mScrollManager.GetNowAnchorNo() == ((StageCount + StageExtra) / stagePerPage) - 1 ? false : true );
		}

		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		// Escape returns to the title, but not while help is open or during a fade.
		if( Input . GetKeyDown( KeyCode . Escape ) && !SingletonCustom<Scene_Help>.Instance.IsShowHelp() )
		{
			ClickTitleButton();
		}
	}

	/// <summary>
	/// Ignores taps during a fade, after a scroll drag of 50 or more, or while a dialog is open;
	/// otherwise it stores the stage number for the challenge scene and changes scene.
	/// </summary>
	public void ClickButton( int _buttonNo )
	{
		//フェード演出中 および スクロール演出 は処理しない
		if( SceneManager.Instance.GetFadeFlg() ||
		    mScrollManager . GetScrollLength() >= 50 ) { return; }

		//ダイアログが開いている場合は処理しない
		if( Tk2dDialogManager . Instance . IsOpenDialog() ) { return; }

		//ステージ情報を渡す
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_START );
		Scene_Challenge . SetSelectChallengeNo( _buttonNo );

		//仮置き
		ChangeOverChallengeScene();
	}

	public void ChangeOverChallengeScene()
	{
		//シーン遷移
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager . FADE_TYPE . OUT );
	}

	//タイトルボタン押された場合
	public void ClickTitleButton()
	{
		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		//仮置き
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager . FADE_TYPE . OUT );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	//プレイヤーボールセレクトボタン押された場合
	public void ClickBallSelectButton()
	{
		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		//仮置き
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.BALLRELEASE, LoadingManager . FADE_TYPE . OUT );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	//左矢印をタップした時の処理
	public void ClickLeftArrowButton()
	{
		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		// Moves only when not already on page 0; the sound plays either way.
		if( mScrollManager.GetNowAnchorNo() > 0 )
		{
			mScrollManager.ForcingMove( mScrollManager.GetNowAnchorNo() - 1 );

			// Replays the drop-in animation for the 20 buttons of the page just reached.
			ButtonDirection( mScrollManager . GetNowAnchorNo() );

			Debug.Log("スクロール左");

			//次のページに移動したら「Coming Soon」テキスト表示をオフにする
			if( mScrollManager . GetNowAnchorNo() != ( StageCount + StageExtra ) / stagePerPage )
			{
				mCommingSoonText.gameObject.SetActive( false );
			}
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	//右矢印をタップした時の処理
	public void ClicRightArrowButton()
	{
		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		if( mScrollManager.GetNowAnchorNo() < (StageCount + StageExtra) / stagePerPage )
		{
			mScrollManager.ForcingMove( mScrollManager.GetNowAnchorNo() + 1 );
			
			ButtonDirection( mScrollManager . GetNowAnchorNo() );

			Debug.Log("スクロール右");
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ButtonDirection( int _no )
	{
		// Covers indices _no × 20 to _no × 20 + 19, so mButton must hold that many entries, e.g.
		// page 4 needs 100.
		for( int i = _no * stagePerPage; i < _no * stagePerPage + stagePerPage; i++ )
		{
			mButton[ i ].DirectionStart();
		}
	}

	public void OnDisable()
	{

	}

	public void PlayVideAd()
	{
		StartCoroutine( _OpenPointGetDialog() );
	}

	public IEnumerator _OpenPointGetDialog() 
	{
		//0.5秒ストップする
		yield return new WaitForSeconds( 0.5f );
	}

	//ステージ全開放
	public void StageAllOpen()
	{
		// Saves the release for every block that holds a button, then reloads this scene so that
		// OnEnable redraws with the new state; the saves happen even if a fade blocks the reload.
		for( int i = 0; i < mButton . Length; i++ )
		{
			int areaNo = Mathf . CeilToInt( ( i + 1 ) / 5.0f );
			GameSaveData . SaveBlockReleaseData( areaNo , "true" );
			mButton[ i ] . SetUnLock( true );
		}

		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		//仮置き
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager . FADE_TYPE . OUT );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	//ヘルプ表示ボタン
	public void ClickHelpButton()
	{
		//フェード演出中は処理しない
		if( SceneManager.Instance.GetFadeFlg() ) { return; }

		//ヘルプ表示
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

		// Update then sees IsShowHelp and disables scrolling while help is up.
		SingletonCustom<Scene_Help>.Instance.ShowHelp();
	}
}
