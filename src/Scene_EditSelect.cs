/*
 * Runs the edit-stage selection page, where slot i on page p holds stage p × PAGE_BLOCK_NUM + i.
 * Start handles ads, BGM and a first-visit help screen and reads the stored page number. It then
 * fetches the player's stage data from the server, or, when the previous scene was this one,
 * reuses the stage list NiftyNetwork already holds. Either way, each slot gets its number, target,
 * prefabs, data and layout in that order. A failed fetch offers retry or cancel, and cancel leads
 * through a second dialog to the mode screen. Page buttons store the new page and reload this
 * scene, and a slot click stores the stage number and opens the editor.
 */
using UnityEngine;
using System.Collections;


public class Scene_EditSelect : MonoBehaviour {



	[SerializeField]
	[Header( "ステージボタン" )]
	private EditSelect_Stage[]	mStage;

	[Header( "生成オブジェクトリスト" )]
	[SerializeField]
	private StageEdit_ObjList	mStageObjPref;


	/// <summary>
	/// Stride between pages, so with 4 slots page 2 covers stages 8 to 11.
	/// </summary>
	private int					PAGE_BLOCK_NUM	= 4;			// ページごとの数

	private string				mStageDataTemp;
	private int					mPageNo;

	[Header( "前へボタン" )]
	[SerializeField]
	private GameObject			mPrevButton;
	[Header( "次へボタン" )]
	[SerializeField]
	private GameObject			mNextButton;
	[Header( "次へボタン" )]
	[SerializeField]
	private TextMesh			mPageText;



	void OnEnable() {
	}


	// Use this for initialization
	void Start () {

		// 広告表示
		if( !SingletonCustom<SceneManager>.Instance.CheckNowScene( SceneManager.SCENE_TYPE.EDIT_SELECT ) ) {
			AdManager.Instance.ShowInterstitial( AdManager.MOVIE_AD_TYPE.LOAD );
			Debug.Log( "AD" );
		}

		// バナー表示
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM );


		// バトル中からの遷移時のみ
		if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.CHALLENGE ) ) {
			// BGM再生
			SingletonCustom<AudioManager>.Instance.BgmStop();
			// BGM restarts only when arriving from the challenge scene.
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MENU, true, 0.0f, 1.0f, 1.0f );
		}


		// ここで設定開いとかないと表示されないから
		if( !StageEditDataManager.IsOpenStageEdit() ) {
			// The help opens while IsOpenStageEdit is false, and OpenStageEdit is called right
			// after.
			SingletonCustom<Scene_EditHelp>.Instance.OpenHelp( Scene_EditHelp.HELP_TYPE.STAGE_EDIT_ONLY );
			StageEditDataManager.OpenStageEdit();
		}


		// ページ番号取得
		mPageNo	= StageEditDataManager.GetEditPageNo();
		// Shown 1-based: stored page 0 displays as 1/N.
		mPageText.text	= ( mPageNo + 1 ) + "/" + StageEditDataManager.EDIT_STAGE_PAGE_NUM;


		// 選択画面から戻ってきた場合
		if( !SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.EDIT_SELECT ) ) {
			// A page change reloads this same scene and takes the else branch, so it reuses the
			// list already held instead of sending another request.
			GetMyStageData();
		}
		else {
			for( int i = 0; i < mStage.Length; ++i ) {
				// Stage numbers index stageList directly, so the list needs an entry for every
				// slot on every page.
				mStage[i].SetStageNo( mPageNo * PAGE_BLOCK_NUM + i );
				mStage[i].SetSendTarget( gameObject );
				mStage[i].SetStageObjPref( mStageObjPref );
				mStage[i].SetData( StageEditDataManager.GetEditStageNameBackUp( mPageNo * PAGE_BLOCK_NUM + i ), ( int )SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[mPageNo * PAGE_BLOCK_NUM + i].playNum, ( int )SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[mPageNo * PAGE_BLOCK_NUM + i].clearNum, SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[mPageNo * PAGE_BLOCK_NUM + i].recommend, StageEditDataManager.IsSameUploadStage( mPageNo * PAGE_BLOCK_NUM + i ) );
				mStage[i].CreateEditStage( StageEditDataManager.GetEditStageDataBackUp( mPageNo * PAGE_BLOCK_NUM + i ) );
			}
		}
	}



	//----------------------------------
	// サーバー繋ぐ
	//----------------------------------

	/// <summary>
	/// サーバーからステージ取得
	/// </summary>
	private void GetMyStageData() {
		// The result arrives in CallbackGetStageData.
		SingletonCustom<NiftyNetwork>.Instance.CallGetMyStageData( true, CallbackGetStageData );
	}

	/// <summary>
	/// サーバーからステージ取得コールバック
	/// </summary>
	public void CallbackGetStageData( NiftyNetwork.MyStageData value ) {

		// 失敗
		if( !value.success ) {
			Debug.Log( "通信に失敗しました" );

			// Yes goes to RestartConnect and no goes to CancelConnect, both on this object.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY ), new GameObject[] { gameObject, gameObject }, new string[] { "RestartConnect", "CancelConnect" }, new string[] { "yes", "no" } );
		}
		// 成功
		else {
			Debug.Log( "ステージを取得しました" );

			// 生成開始
			for( int i = 0; i < mStage.Length; ++i ) {
				mStage[i].SetStageNo( mPageNo * PAGE_BLOCK_NUM + i );
				mStage[i].SetSendTarget( gameObject );
				mStage[i].SetStageObjPref( mStageObjPref );
				mStage[i].SetData( StageEditDataManager.GetEditStageNameBackUp( mPageNo * PAGE_BLOCK_NUM + i ), ( int )value.stageList[mPageNo * PAGE_BLOCK_NUM + i].playNum, ( int )value.stageList[mPageNo * PAGE_BLOCK_NUM + i].clearNum, value.stageList[mPageNo * PAGE_BLOCK_NUM + i].recommend, StageEditDataManager.IsSameUploadStage( mPageNo * PAGE_BLOCK_NUM + i ) );
				mStage[i].CreateEditStage( StageEditDataManager.GetEditStageDataBackUp( mPageNo * PAGE_BLOCK_NUM + i ) );
			}
		}
	}

	/// <summary>
	/// 取得再開
	/// </summary>
	private void RestartConnect() {
		StartCoroutine( _RestartConnect() );
	}
	private IEnumerator _RestartConnect() {

		// Waits for the retry dialog to close before fetching again.
		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			yield return null;
		}

		GetMyStageData();
	}

	/// <summary>
	/// 取得中止
	/// </summary>
	private void CancelConnect() {
		StartCoroutine( _CancelConnect() );
	}
	private IEnumerator _CancelConnect() {

		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			yield return null;
		}


		// A second dialog, whose button leads to ReturnTitle, which also waits for dialogs to
		// close before leaving.
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.RETURN_SELECT ), gameObject, "ReturnTitle" );
	}
	private void ReturnTitle() {
		StartCoroutine( _ReturnTitle() );
	}
	private IEnumerator _ReturnTitle() {

		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			yield return null;
		}

		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );
	}






	/// <summary>
	/// フレームクリックコールバック
	/// </summary>
	public void ClickFrame( int _no ) {

		// Ignored during a fade, so repeated clicks can't start a second transition.
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return;
		}



		// ステージ番号固定
		StageEditDataManager.SetEditStageNo( _no );


		// ステージ編集画面へ遷移
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.STAGE_EDIT, LoadingManager.FADE_TYPE.OUT );


		// 決定音再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// タイトルへ戻るクリック時
	/// </summary>
	public void ClickReturn() {

		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return;
		}


		// モード選択画面へ遷移
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );

		// 決定音再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}





	/// <summary>
	/// 名前の保存
	/// </summary>
	private void SaveStageName() {

		for( int i = 0; i < mStage.Length; ++i ) {
			// Slot i's current name is saved as stage i + page × PAGE_BLOCK_NUM.
			StageEditDataManager.SetEditStageNameBackUp( i + ( mPageNo * PAGE_BLOCK_NUM ), mStage[i].GetStageName() );
		}
	}


	/// <summary>
	/// 戻るボタンのときのみ、変更を許可
	/// </summary>
	private void ClickPrev() {

		// Blocked while a network request or a fade is in progress.
		if( SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() || SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return;
		}


		// ページ番号を増減させて、シーン切り替え
		StageEditDataManager.SetEditPageNo( mPageNo - 1 >= 0 ? mPageNo - 1 : StageEditDataManager.EDIT_STAGE_PAGE_NUM - 1 );
		// Previous wraps, so page 0 goes to the last page; reloading the scene lets Start rebuild
		// the slots for the stored page.
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT );


		// 効果音再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}
	/// <summary>
	/// 進むボタンのときのみ、変更を許可
	/// </summary>
	private void ClickNext() {

		if( SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() || SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return;
		}


		// ページ番号を増減させて、シーン切り替え
		StageEditDataManager.SetEditPageNo( ( mPageNo + 1 ) % StageEditDataManager.EDIT_STAGE_PAGE_NUM );
		// Next wraps by modulo, so with N pages the last page, N − 1, goes to 0.
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT );


		// 効果音再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}



	// Update is called once per frame
	void Update () {

		// Escape acts as the return button only when no request, fade, help screen or dialog is
		// active.
		if( Input.GetKeyDown( KeyCode.Escape ) && !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() && !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			ClickReturn();
		}
	}
}
