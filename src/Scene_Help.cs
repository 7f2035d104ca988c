/*
 * Runs a paged help screen. ShowHelp instantiates the help prefab for the current language once,
 * as a child of this object. It then shows page 0 with its frame, the back button, the background
 * and a bottom ad banner. Each ClickHelp hides the current page and shows the next one; after the
 * last page it hides the whole screen and goes back to page 0. English mode or
 * tk2dLocalizer.isDebug selects the English list, and otherwise the Japanese one is used.
 * mSelectedIconList takes the same page index, so it needs at least as many entries as the help
 * list.
 */
using UnityEngine;
using System.Collections;

// ヘルプシーン
public class Scene_Help : SingletonCustom<Scene_Help>
{
	[SerializeField]
	private HelpManager	mHelpObjJapanesePref;			// ヘルプマネージャー(日本語)
	[SerializeField]
	private HelpManager	mHelpObjEnglishPref;			// ヘルプマネージャー(英語)
	private HelpManager	mHelpObjJapanese;				// ヘルプマネージャー(日本語)
	private HelpManager	mHelpObjEnglish;				// ヘルプマネージャー(英語)
	/// <summary>
	/// Filled from the instantiated HelpManager on the first ShowHelp in that language, and null
	/// until then.
	/// </summary>
	private GameObject[]	mHelpList;				// ヘルプオブジェクトリスト
	private GameObject[]	mHelpListEnglish;				// ヘルプオブジェクトリスト
	[SerializeField]
	private GameObject	mSelectedIcon;					// 選択ヘルプの枠
	[SerializeField]
	private GameObject[]	mSelectedIconList;			// 選択ヘルプの枠リスト
	[SerializeField]
	private GameObject	mReturnButton;					// 戻るボタン
	[SerializeField]
	public GameObject	mBackGround;					// 背景
	/// <summary>
	/// Index into the help list of the active language and into mSelectedIconList.
	/// </summary>
	private int			mHelpNo;					// 現在表示しているヘルプ

	// ヘルプ表示
	public void ShowHelp()
	{
		// Every ShowHelp starts again from page 0.
		mHelpNo = 0;
		mReturnButton.SetActive(true);
		mBackGround.SetActive(true);
		mSelectedIcon.SetActive(true);

		// 英語モードのとき
		if( Define.IsEnglishLanguage() == true || tk2dLocalizer.isDebug == true ){
			// Each language's prefab is instantiated at most once; later calls reuse the copy.
			if( !mHelpObjEnglish ){
				mHelpObjEnglish = Instantiate ( mHelpObjEnglishPref, transform.position, Quaternion.identity );
				mHelpObjEnglish.transform.parent = transform;		// 親を指定する
				mHelpListEnglish = mHelpObjEnglish.GetHelpList();
			}
			mHelpListEnglish[mHelpNo].SetActive(true);
			mSelectedIconList[mHelpNo].SetActive(true);
		// 日本語モードのとき
		} else {
			if( !mHelpObjJapanese ){
				mHelpObjJapanese = Instantiate ( mHelpObjJapanesePref, transform.position, Quaternion.identity );
				mHelpObjJapanese.transform.parent = transform;		// 親を指定する
				mHelpList = mHelpObjJapanese.GetHelpList();
			}
			mHelpList[mHelpNo].SetActive(true);
			mSelectedIconList[mHelpNo].SetActive(true);
		}
		
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, true );	// バナーを更新して表示状態にする
	}
		
	// ヘルプ終了
	public void ClickCloseHelp()
	{
		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f );
		
		CloseHelp();
	}
	
	// ヘルプクリック
	public void ClickHelp()
	{
		// 英語モードのとき
		if( Define.IsEnglishLanguage() == true || tk2dLocalizer.isDebug == true ){
			mHelpListEnglish[mHelpNo].SetActive(false);
			mSelectedIconList[mHelpNo].SetActive(false);
			mHelpNo++;
			// For example, with 3 pages, a click on page 2 makes mHelpNo 3; 3 <= 2 fails, so the
			// screen closes and mHelpNo goes back to 0.
			if( mHelpNo <= mHelpListEnglish.Length-1 )
			{
				mHelpListEnglish[mHelpNo].SetActive(true);
				mSelectedIconList[mHelpNo].SetActive(true);
				AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f );
			} else {
				AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f );
				mReturnButton.SetActive(false);
				mBackGround.SetActive(false);
				mSelectedIcon.SetActive(false);
				mHelpNo=0;
			}
		// 日本語モードのとき
		} else {
			mHelpList[mHelpNo].SetActive(false);
			mSelectedIconList[mHelpNo].SetActive(false);
			mHelpNo++;
			if( mHelpNo <= mHelpList.Length-1 )
			{
				mHelpList [mHelpNo].SetActive (true);
				mSelectedIconList [mHelpNo].SetActive (true);
				AudioManager.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f);
			} else {
				mReturnButton.SetActive(false);
				mBackGround.SetActive(false);
				mSelectedIcon.SetActive(false);
				AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f, 1.0f, 1.0f );
				mHelpNo=0;
			}
		}
	}

	// ヘルプが表示されているか
	public bool IsShowHelp()
	{
		// An active background is the only sign that help is open.
		return mBackGround.activeSelf;
	}

	void Update()
	{
		// ESCCキーかスマホのメニューキー
		if( Input.GetKeyDown( KeyCode.Escape ) && IsShowHelp() == true){
			// Closing waits one frame and then goes through the same path as the close button,
			// sound included.
			StartCoroutine(_CloseHelp());
		}
	}

	IEnumerator _CloseHelp(){
		yield return null;
		Debug.Log("閉じる");
		ClickCloseHelp();
	}
	
	// ヘルプ閉じる
	public void CloseHelp()
	{
		if( Define.IsEnglishLanguage() == true  || tk2dLocalizer.isDebug == true){
			// If ShowHelp has never built the list for this language, it returns without changing
			// anything.
			if( mHelpListEnglish == null ) return;
		} else {
			if( mHelpList == null ) return;
		}
		if( Define.IsEnglishLanguage() == true || tk2dLocalizer.isDebug == true){
			mHelpListEnglish[mHelpNo].SetActive(false);
		} else {
			mHelpList[mHelpNo].SetActive(false);
		}
		// mHelpNo is not reset here; ShowHelp sets it to 0 on the next open.
		mSelectedIconList[mHelpNo].SetActive(false);
		mReturnButton.SetActive(false);
		mBackGround.SetActive( false );
		mSelectedIcon.SetActive(false);
	}
}
