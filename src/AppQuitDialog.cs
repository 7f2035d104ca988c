/*
 * Shows a quit-confirmation dialog as a singleton component. Show(true) localizes the button
 * labels, button sprites and banners, then picks a random ad texture and the store URL at the same
 * index. The Escape key, the cancel button and disabling the component all route to Show(false),
 * and a shared countdown drops any change made less than 0.1 s after the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アプリ終了ダイアログ.
/// </summary>
public class AppQuitDialog : SingletonCustom<AppQuitDialog>
{
	/// <summary>
	/// 表示アプリ.
	/// </summary>
	public enum APP_TYPE
	{
		/// <summary>
		/// Member order matches AppUrl, so each value cast to int is its URL index.
		/// </summary>
		DROP_ERASER=0,
		ERASER_PARTY,
		TABLE_TENNIS_ON_DESK,
		BASEBALL_ON_DESK,
		SOCCER_ON_DESK,
		BOWLING_ON_DESK,
		SHOGI_ON_DESK,
		VOXEL_SWITCH,
		SOCCER_ON_DESK_SWITCH,
	}

	/// <summary>
	/// アプリURL.
	/// </summary>
	public static readonly string[] AppUrl = 
	{ 
		"market://details?id=jp.co.dravito.lormerio.droperaser&hl=ja",
		"market://details?id=jp.co.dravito.lormerio.eraserparty&hl=ja",

		//オンデスク ここから--------------------------------
		"market://details?id=jp.co.dravito.lormerio.tabletennisondesk&hl=jp",
		"market://details?id=jp.co.dravito.lormerio.baseballondesk&hl=ja",
		"market://details?id=jp.co.dravito.lormerio.soccerondesk&hl=ja",
		"market://details?id=jp.co.dravito.lormerio.bowlingondesk&hl=ja",
		"market://details?id=jp.co.dravito.lormerio.shogiondesk&hl=ja",
		//オンデスク ここまで--------------------------------

		"https://ec.nintendo.com/JP/ja/titles/70010000008761",
		"https://ec.nintendo.com/JP/ja/titles/70010000009648",
	};

	[SerializeField]
	[Header("ダイアログアンカー")]
	private GameObject dialogAnchor;

	[SerializeField]
	[Header("広告画像")]
	private RawImage adImage;

	/// <summary>
	/// Picks both adTex and AppUrl, so adTex must be non-empty and hold at most nine entries.
	/// </summary>
	private int showAdNo;
	private string showAdUrl;

	/// <summary>
	/// 表示フラグ.
	/// </summary>
	private bool isShow;


	[SerializeField]
	[Header("広告画像")]
	private Texture[] adTex;

	[SerializeField]
	[Header("ボタン画像")]
	private Sprite[] btnSprite;

	[SerializeField]
	[Header("ボタン")]
	private Button[] btn;

	[SerializeField]
	[Header("ボタン表示")]
	private Image[] btnImage;

	[SerializeField]
	[Header("ボタンテキスト")]
	private Text[] btnText;

	[SerializeField]
	[Header("バナー画像オブジェクト")]
	private Image[] bannerImageObj;

	[SerializeField]
	[Header("上バナー画像")]
	private Sprite[] topBannerImage;

	[SerializeField]
	[Header("下バナー画像")]
	private Sprite[] botBannerImage;

	/// <summary>
	/// Seconds left before Show accepts a change; it starts at 0.1, so requests in the first 0.1 s
	/// are ignored.
	/// </summary>
	private float pushInterval = 0.1f;

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Counts down every frame and goes negative once the wait has passed.
		pushInterval -= Time.deltaTime;
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Does nothing while hidden, because Show only acts on a state change.
			Hide();
			return;
		}
	}

	/// <summary>
	/// ダイアログ表示/非表示.
	/// </summary>
	public void Show(bool _show)
	{
		if (pushInterval > 0f)
		{
			return;
		}

		if (isShow != _show)
		{
			isShow = _show;
			if (isShow)
			{
				// Banner index 0 is English and index 1 is every other language.
				if(Define.IsEnglishLanguage())
				{
					btnText[0].text = "Exit Game";
					btnText[1].text = "Cancel";
					
					bannerImageObj[0].sprite = topBannerImage[0];
					bannerImageObj[1].sprite = botBannerImage[0];
				}
				else
				{
					btnText[0].text = "アプリ終了";
					btnText[1].text = "キャンセル";

					bannerImageObj[0].sprite = topBannerImage[1];
					bannerImageObj[1].sprite = botBannerImage[1];
				}

				for(int bIdx=0; bIdx< btnImage.Length; bIdx++)
				{
					// btnSprite needs an entry for every numeric value that GetLanguage can
					// return.
					if(btnImage[bIdx] != null && btnSprite[(int)Define.GetLanguage()] != null)
					{
						btnImage[bIdx].sprite = btnSprite[(int)Define.GetLanguage()];
					}
				}

				// The integer max is exclusive, so three textures give 0, 1 or 2.
				showAdNo = Random.Range(0, adTex.Length);
				adImage.texture = adTex[showAdNo];
				showAdUrl = AppUrl[showAdNo];
			}

			// Restarts the 0.1 s wait after every real change.
			dialogAnchor.SetActive(_show);
			pushInterval = 0.1f;
		}
	}

	/// <summary>
	/// 無効化時.
	/// </summary>
	private void OnDisable()
	{
		Show(false);
	}

	public void Hide()
	{
		Show(false);
	}

	/// <summary>
	/// 表示フラグ.
	/// </summary>
	public bool IsShow()
	{
		return isShow;
	}

	/// <summary>
	/// 広告バナーボタン.
	/// </summary>
	public void ClickAdBtn()
	{
		Debug.Log("ClickAdBtn");
		// showAdUrl is null until the dialog has been shown once.
		Application.OpenURL(showAdUrl);
	}

	/// <summary>
	/// キャンセルボタン.
	/// </summary>
	public void ClickCancelBtn()
	{
		Debug.Log("ClickCancelBtn");
		Hide();
	}

	/// <summary>
	/// アプリ終了ボタン.
	/// </summary>
	public void ClickAppQuitBtn()
	{
		Debug.Log("ClickAppQuitBtn");
		Application.Quit();
	}


}
