/*
 * Shows one of two tk2d pop-ups, name edit or complete, with touch guards behind it, and reports
 * the result to a callback the caller supplies. OpenDialog stores the type and callback, fills
 * that type's input, picks mNameEditDialog or mCompleteDialog and grows it from scale 0 with
 * iTween. Update copies the typed text into mStageName each frame for name edit, and for complete
 * it writes the stage id back into the input. The Yes button, the No button and Escape all end in
 * CloseDialog, which shrinks the dialog, hides it 0.6 seconds later and then calls the callback.
 * mDialogType is used as an index into mStageDataInput and mInputField, so each array needs an
 * entry for both types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// アップロード時のダイアログ
public class UploadDialogManager : SingletonCustom<UploadDialogManager>
{
	// ダイアログ種類
	public enum DIALOG_TYPE
	{
		/// <summary>
		/// Used as array indexes: NAME_EDIT is 0 and COMPLETE is 1.
		/// </summary>
		NAME_EDIT,
		COMPLETE
	};
	private DIALOG_TYPE mDialogType;
	[Header("ステージ名(インプット)")]
	[SerializeField]
	private UnityEngine.UI.Text[] mStageDataInput;
	[SerializeField]
	[Header("ステージ名(インプット)")]
	private UnityEngine.UI.InputField[] mInputField;
	[SerializeField]
	[Header("ステージ名")]
	private TextMesh mStageName;
	[Header("ステージID")]
	[SerializeField]
	private TextMesh mStageId;
	[Header("ボタンガード")]
	[SerializeField]
	private GameObject mTouchBlock;
	[Header("名前編集ダイアログ")]
	[SerializeField]
	private tk2dSlicedController mNameEditDialog;
	[Header("完了ダイアログ")]
	[SerializeField]
	private tk2dSlicedController mCompleteDialog;
	[Header("タッチガード")]
	[SerializeField]
	private GameObject	mTouchGuard;
	[Header("ダイアログ文章(名前編集)")]
	[SerializeField]
	private TextMesh[] mDialogTextNameEdit;
	[SerializeField]
	[Header("ダイアログ文章(アップロード)")]
	private TextMesh[] mDialogTextComplete;
			
	/// <summary>
	/// Set only in OpenDialog; DialogContract and DialogClose act on whichever dialog was opened
	/// last.
	/// </summary>
	private tk2dSlicedController	mDialog;			// 描画対象のダイアログ

	private CallBackMethod	mCallBack;					// ダイアログの結果をコールするメソッド
	/// <summary>
	/// Reset to false on every OpenDialog and set only by ClickYesButton, so a close by No or
	/// Escape reports as No.
	/// </summary>
	private bool			mYesSelectFlg;				// true:Yesを押して終了　false:No
	private bool			mCloseFlg;					// true:閉じる処理中(二重に閉じない)

	// ダイアログを閉じる
	IEnumerator _CloseDialog()
	{
		// Closing is put off by one frame after the Escape press.
		yield return null;

		CloseDialog();
	}

	void Update()
	{
		// ESCCキーかスマホのメニューキー
		if( Input.GetKeyDown( KeyCode.Escape ) && SceneManager.Instance.GetFadeFlg() == false && NiftyNetwork.Instance.GetAccessFlg()==false){
			if( IsShow() == true ){
				StartCoroutine(_CloseDialog());
				Debug.Log("ダイアログを閉じる");
			}
		}

		// Runs every frame, even while no dialog is shown.
		switch(mDialogType){
			case DIALOG_TYPE.NAME_EDIT:
				// Keeps mStageName equal to the typed text, so the checks in ClickYesButton and
				// the callback see the latest input.
				if( mStageName.text!=mStageDataInput[(int)mDialogType].text ){
					mStageName.text = mStageDataInput[(int)mDialogType].text;
				}
				break;
			case DIALOG_TYPE.COMPLETE:
				// For complete, the input is pinned to the stage id, so anything typed there is
				// overwritten on the next frame.
				mStageDataInput[(int)mDialogType].text = mStageId.text;
				mInputField[(int)mDialogType].text = mStageDataInput[(int)mDialogType].text;
				break;
		}

	}

	// ダイアログを表示
	// _stageData:ダイアログにコールするステージ名
	public void OpenDialog( string _stageData,CallBackMethod _method,DIALOG_TYPE _type )
	{
		mDialogType = _type;
		mCallBack = _method;
		// The text goes into the Text of this type's index first and is then copied into that
		// type's InputField.
		mStageDataInput[(int)mDialogType].text = _stageData;
		mInputField[(int)mDialogType].text = mStageDataInput[(int)mDialogType].text;

		switch(_type){
			case DIALOG_TYPE.NAME_EDIT:
				// 英語モードは文字サイズ小さく
				if( Define.IsEnglishLanguage() == true ){
					for( int i=0;i<mDialogTextNameEdit.Length;i++ ){
						mDialogTextNameEdit[i].characterSize = 9;
					}
				}
				mDialog = mNameEditDialog;
				mStageName.text = _stageData;
				break;
			case DIALOG_TYPE.COMPLETE:
				mDialog = mCompleteDialog;
				mStageId.text = _stageData;
				break;
		}

		// Shifts the dialog up 250 units along its own y axis before it is shown.
		mDialog.transform.Translate( 0,250,0,Space.Self );
		mTouchBlock.SetActive ( true );
		mDialog.gameObject.SetActive ( true );

		// 最初はスケール0
		mDialog.transform.SetLocalScale ( 0, 0, 1.0f ); 
		// 0.0秒かけて、スケール0に今すぐになる
		iTween.ScaleTo(mDialog.gameObject,iTween.Hash("x",0f,"y",0f,"time",0.0f));
		Debug.Log("ダイアログ表示");

		// 0.5秒かけて、1に拡大していく
		iTween.ScaleTo(mDialog.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.5f,"easetype",iTween.EaseType.easeOutBack));
		
		//>>>>>>>>>>>>>>>>>>>>>>>>>
		// ステージ名(インプット)がダイアログ表示時に点いている不具合の対策
		// ↓テキストフィールドにフラグをつけて_CallAppupdate()等で判定したかったが、
		// キャレットと選択状態がとれなかったのでオンオフ処理で強制的に解除
		mInputField[(int)mDialogType].gameObject.SetActive( false );
		mInputField[(int)mDialogType].gameObject.SetActive( true );
		//<<<<<<<<<<<<<<<<<<<<<<<<<

		// ボタン操作はしてないので、No判定
		mYesSelectFlg = false;
		mCloseFlg = false;

		// タッチガードを有効化
		mTouchGuard.SetActive( true );
	}

	// Yesボタンを押したとき
	void ClickYesButton()
	{
		// The flag is set only when Yes closes the dialog; a rejected name leaves this dialog open.

		// 名前編集ダイアログのみYESボタンを押したときのチェックを行う
		switch(mDialogType){
			case DIALOG_TYPE.NAME_EDIT:
				// ステージ名が空文字か
				if( mStageName.text.Length == 0 ){
					Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER), null, string.Empty, -1, -250, -1, -1, false);
				// ステージ名が空白のみか
				} else if( IsCheckSpaceOnly() == true ){
					Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_NONBLANK_CHARACTER), null, string.Empty, -1, -250, -1, -1, false);
				} else {
					mYesSelectFlg = true;
					CloseDialog();
				}
				break;
			case DIALOG_TYPE.COMPLETE:
				mYesSelectFlg = true;
				CloseDialog ();
				break;
		}

		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON,false,0.0f,1.0f,1.0f );
	}

	// Noボタンを押したとき
	void ClickNoButton()
	{
		CloseDialog();
		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON,false,0.0f,1.0f,1.0f );
	}

	// 空白文字チェック
	private bool IsCheckSpaceOnly()
	{
		for( int i=0;i<mStageName.text.Length;i++ ){
			// 半角チェック
			if(mStageName.text[i].ToString() != " "){
				// 全角チェック
				if(mStageName.text[i].ToString() != "　"){
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The shrink tween and the hide run together; DialogClose waits 0.6 seconds, a little longer
	/// than the 0.5 second tween.
	/// </summary>
	private void CloseDialog()
	{
		if( mCloseFlg == true ) return;
		mCloseFlg = true;
		DialogContract();
		StartCoroutine(DialogClose());
	}

	// ダイアログ閉じるための収縮アニメーション開始
	public void DialogContract()
	{
		// 0.5秒かけて、0に収縮していく
		iTween.ScaleTo(mDialog.gameObject,iTween.Hash("x",0f,"y",0f,"time",0.5f,"easetype",iTween.EaseType.easeInBack));
	}
	
	// ダイアルオグを消去
	public IEnumerator DialogClose()
	{
		yield return new WaitForSeconds(0.6f);	// 収縮アニメーション待機

		Debug.Log ("DialogClose");
		mDialog.gameObject.SetActive ( false );
		mDialog.transform.Translate( 0,-250,0,Space.Self );	// 表示時のずらしを戻す
		mTouchBlock.SetActive ( false );

		// スケール0に今すぐになる
		iTween.ScaleTo(mDialog.gameObject,iTween.Hash("x",0f,"y",0f,"time",0.00f));

		// タッチガードを無効化
		mTouchGuard.SetActive( false );

		switch( mDialogType ){
			case DIALOG_TYPE.NAME_EDIT:
				// YesボタンでアップデートチェックをYesにしたか(アップロードしないならfalse)
				if( mYesSelectFlg == true ){
					mCallBack.Invoke(mStageName.text);
				}
				break;
			case DIALOG_TYPE.COMPLETE:
				if( mYesSelectFlg == true ){
					mCallBack.Invoke("yes");
				} else {
					mCallBack.Invoke("no");
				}
				break;
		}
		
	}

	public string GetStageName()
	{
		return mStageName.text;
	}

	public string GetStageID()
	{
		return mStageId.text;
	}

	// ダイアログが開かれているか
	public bool IsShow()
	{
		// Stays true during the 0.6 second shrink, until DialogClose hides the object.
		return mNameEditDialog.gameObject.activeSelf || mCompleteDialog.gameObject.activeSelf;
	}

	// コールバックデリゲート
	public delegate void CallBackMethod( string _name );
}
