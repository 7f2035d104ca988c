/*
 * Runs the ranking-entry dialog, where the player types a name and picks a national flag.
 * OpenDialog shows the name dialog with a grow tween and a touch guard, or shows the flag picker,
 * which is instantiated once from a prefab. ClickOkButton checks the name and the flag, or returns
 * from the picker to the name dialog. CloseDialog shrinks the dialog, and DialogClose hides it
 * after 0.6 s and passes the name and flag to the stored callback. IsNonEffectiveName checks a
 * name from outside and opens a message dialog. _OpenDialog waits for that message dialog to close
 * and then reopens the entry dialog with the stored type and callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Ranking entry manager.
/// </summary>
public class RankingEntryManager : MonoBehaviour
{	
	//===========================================================
	//
	//	コールバック
	//	
	//===========================================================
	/// <summary>
	/// Calls the back method.
	/// </summary>
	public delegate void CallBackMethod( string _name, int _nationalFlag );
	//===========================================================
	//
	//	定数
	//	
	//===========================================================
	/// <summary>
	/// ダイアログタイプ.
	/// </summary>
	public enum DIALOG_TYPE
	{
		USER_NAME, //ユーザー名
		NATIONAL_FLAG, //国旗
	};

	/// <summary>
	/// Closes the dialog.
	/// </summary>
	/// <returns>The dialog.</returns>
	IEnumerator _CloseDialog()
	{
		// This waits one frame before closing.
		yield return null;
		CloseDialog();
	}

	//===========================================================
	//
	//	Unity系メソッド
	// 
	//===========================================================
	void Update()
	{
		//エスケープキーでダイアログを閉じる
		if( Input.GetKeyDown( KeyCode.Escape ) && !SingletonCustom<SceneManager>.Instance.GetFadeFlg () && !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg () && IsShow() )
		{
			// Escape acts as the OK button, but only while no scene fade or network access is
			// running and the dialog is shown.
			ClickOkButton();
			Debug.Log("ダイアログを閉じる");
		}

		switch( mDialogType )
		{
			case DIALOG_TYPE.USER_NAME: //ユーザー名登録中
				// The typed UI text is copied into the TextMesh each frame, but only when the two
				// differ.
				if( mUserName.text != mUserNameInput.text )
				{
					mUserName.text = mUserNameInput.text;
				}
			break;

			case DIALOG_TYPE.NATIONAL_FLAG: //国旗登録中

			break;
		}
	}

	public void OpenDialog( CallBackMethod _method , DIALOG_TYPE _type )
	{
		// This clears the flag that CloseDialog uses to ignore repeated closes, so each newly
		// opened dialog can be closed again.
		mCloseFlg = false;
		mDialogType = _type;
		mCallBack = _method;
		switch( _type )
		{
			case DIALOG_TYPE.USER_NAME: //ユーザー名設定
				mDialog = mUserDataDialog.gameObject; //対象のダイアログ

				// The TextMesh, the input text and the InputField all start from the stored user
				// name.
				mUserName.text = mUserNameInput.text = mInputField.text = StageEditDataManager.GetUserName(); //テキストに現在登録している情報を表示する

				//国旗
				if( StageEditDataManager.GetNationalFlag() != -1 ) //なし設定じゃなければ
				{
					Debug.Log( "国旗設定 : " + StageEditDataManager.GetNationalFlag() );
					mNationalFlg.sprite = mNationalFlagData.GetNationalFlag( StageEditDataManager.GetNationalFlag() ); //表示を非表示に
				}
				else
				{
					Debug.Log( "国旗非表示" );
					// The thumbnail stays hidden until a flag is confirmed in the picker, where
					// ClickOkButton shows it again.
					mNationalFlg.gameObject.SetActive( false ); //非表示に
				}
			break;

			case DIALOG_TYPE.NATIONAL_FLAG: //国旗設定
				// The picker is created only once and then reused. It is placed 15 units in front
				// on z and parented to this object. Its OK button calls ClickOkButton while
				// mDialogType is NATIONAL_FLAG.
				if( mNationalFlagDialog == null ) //まだ参照が無ければ
				{
					CalcManager.mCalcVector3 = transform.position;
					CalcManager.mCalcVector3.z -= 15f;
					mNationalFlagDialog = Instantiate( mNationalFlagDialogPref, CalcManager.mCalcVector3, Quaternion.identity );
					mNationalFlagDialog.transform.parent = transform;

					mNationalFlagDialog.SetCallBack( ClickOkButton );
				}
				mDialog = mNationalFlagDialog.gameObject; //対象のダイアログ
				mDialog.SetActive( true );
			// This return skips the grow tween and the touch guard, so the name dialog behind the
			// picker keeps its state.
			return;
		}

		mDialog.SetActive(true); //ダイアログ初期化

		// The scale is set to zero and a zero-length ScaleTo forces any running tween to zero. The
		// 0.5 s easeOutBack tween then grows the dialog to full size.
		mDialog.transform.SetLocalScale( 0f, 0f, 1f ); //小さいサイズに設定
		iTween.ScaleTo( mDialog, iTween.Hash( iTween.PARAM_LIST.X, 0f , iTween.PARAM_LIST.Y, 0f , iTween.PARAM_LIST.TIME, 0f ) ); //強制的に小さくする
		Debug.Log("ダイアログ表示");
		iTween.ScaleTo( mDialog, iTween.Hash( iTween.PARAM_LIST.X, 1f , iTween.PARAM_LIST.Y, 1f , iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack ) ); //拡大させながらダイアログを開く
		mTouchGuard.SetActive(true); //タッチガード
 
		// In English only, the flag UI moves to local Y -160.
		if( Define.IsEnglishLanguage () ) //英語
		{
			//国旗UI座標調整
			mNationalFlag.transform.SetLocalPositionY( -160 );
		}
    }

	#region ユーザー情報設定ダイアログ
	/// <summary>
	/// For the name dialog, checks run in order: empty name, then spaces only, then no flag (-1).
	/// The dialog closes only if all three pass. For the picker, it updates the thumbnail, hides
	/// the picker and switches the type back to USER_NAME, so the next OK checks the name. The
	/// button sound plays in every case.
	/// </summary>
	void ClickOkButton()
	{
		//ユーザー名を設定する
		switch( mDialogType )
		{
			case DIALOG_TYPE.USER_NAME: //ユーザー名登録中
				//名前がなし
				if ( mUserName.text.Length == 0 )
				{
					SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER ) );
				}
				else
				{
					//空白文字列のみなら
					if( IsCheckSpaceOnly ( mUserName.text) ) 
					{
						SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_NONBLANK_CHARACTER ) );
					}
					else //国旗が選択されていない
					{
						if( StageEditDataManager.GetNationalFlag() == -1 ) //なしならダイアログを開く
						{
							SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.SELECT_COUNTRY ) );
						}
						else//登録
						{
							//ダイアログを閉じる
							CloseDialog();
						}
					}
				}
			break;

			case DIALOG_TYPE.NATIONAL_FLAG: //国旗登録中
				if( StageEditDataManager.GetNationalFlag() != -1 ) //なし設定じゃなければ
				{
					mNationalFlg.gameObject.SetActive( true ); //表示
					mNationalFlg.sprite = mNationalFlagData.GetNationalFlag( StageEditDataManager.GetNationalFlag() ); //今現在選択している国旗のスプライトを適応する
				}

				mDialog.SetActive(false); //現在表示している国旗画面を閉じる

				mDialog = mUserDataDialog.gameObject; //対象のダイアログ
				mDialogType = DIALOG_TYPE.USER_NAME;
			break;
		}

		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	#endregion

	#region 国旗選択ダイアログ
	void ClickNationalFlag()
	{
		// The flag button reopens the dialog as the picker and keeps the current callback.
		OpenDialog( mCallBack , DIALOG_TYPE.NATIONAL_FLAG );
	}
	#endregion
	/// <summary>
	/// 文字列に空白しかないかチェック
	/// </summary>
	/// <param name="_name">Name.</param>
	private bool IsCheckSpaceOnly( string _name )
	{
		for( int i = 0; i < _name.Length; i ++ ) //入力した文字数分ループする
		{
			if( _name[ i ].ToString() != " " && _name[ i ].ToString() != "　" ) //半角もしくは全角スペースで無いものが入っていたら
			{
				return false;
			}
		}

		return true;
	}

	#region ダイアログの開閉 :
	//===========================================================
	//
	//	ダイアログを閉じる
	//	
	//===========================================================
	private void CloseDialog()
	{
		// Repeated OK or Escape presses during the close animation are ignored until OpenDialog
		// clears the flag.
		if( mCloseFlg ) return; //閉じている最中
		mCloseFlg = true;
		DialogContract(); //縮小

		StartCoroutine( DialogClose() ); //ダイアログを閉じる
	}

	/// <summary>
	/// ダイアログを縮小する
	/// </summary>
	public void DialogContract()
	{
		iTween.ScaleTo( mDialog, iTween.Hash( iTween.PARAM_LIST.X, 0f , iTween.PARAM_LIST.Y, 0f , iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack ) ); //縮小させながら閉じる
	}

	//===========================================================
	//
	//	指定時間後にダイアログを閉じる
	//	
	//===========================================================
	public IEnumerator DialogClose()
	{
		// The 0.6 s wait runs slightly longer than the 0.5 s shrink tween in DialogContract.
		yield return new WaitForSeconds( 0.6f );
		
		Debug.Log("DialogClose");
		mDialog.SetActive( false ); //非表示
		iTween.ScaleTo( mDialog, iTween.Hash( iTween.PARAM_LIST.X, 0f , iTween.PARAM_LIST.Y, 0f , iTween.PARAM_LIST.TIME, 0f ) ); //強制的に小さくする
		switch( mDialogType )
		{
			case DIALOG_TYPE.USER_NAME: //ユーザー名設定を終了し
				// The callback fires only when the name dialog closes, and it receives the current
				// name text and the stored flag index.
				mCallBack( mUserName.text, StageEditDataManager.GetNationalFlag()  ); //登録コールバックする。テキスト入力を戻す

				mTouchGuard.SetActive(false);//タッチガード
			break;

			case DIALOG_TYPE.NATIONAL_FLAG: //国旗画面を終了し
				mDialog = mUserDataDialog.gameObject; //対象のダイアログ
			break;
		}
	}
	#endregion

	/// <summary>
	/// ダイアログが開いているか.
	/// </summary>
	/// <returns>The show.</returns>
	public bool IsShow()
	{
		// && binds tighter than ||, so the picker is checked only if it exists and the name dialog
		// is not active.
		return mUserDataDialog.gameObject.activeSelf || mNationalFlagDialog != null && mNationalFlagDialog.gameObject.activeSelf;
	}


	/// <summary>
	/// ユーザー名を取得する
	/// </summary>
	/// <returns>The user name.</returns>
	public string GetUserName()
	{
		return mUserName.text;
	}

	//===========================================================
	//
	//	ユーザー名チェック
	//	
	//===========================================================
	/// <summary>
	/// Ises the non effective name.
	/// </summary>
	/// <returns><c>true</c>, if non effective name was ised, <c>false</c> otherwise.</returns>
	public bool IsNonEffectiveName( string _name, CallBackMethod _method, DIALOG_TYPE _type )
	{
		// The type and callback are stored so that the later "OpenDialog" call reopens the same
		// dialog with the same callback.
		mDialogType = _type;
		mCallBack = _method;
		//名前がなし
		if ( _name.Length == 0 )
		{
			// This object and the method name "OpenDialog" are passed to the message dialog, and
			// they match the parameterless overload below.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER ) , gameObject , "OpenDialog" );
			return true;
		}

		//空白文字列
		if( IsCheckSpaceOnly( _name ) ) 
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_NONBLANK_CHARACTER ) , gameObject, "OpenDialog" );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the dialog.
	/// </summary>
	void OpenDialog()
	{
		StartCoroutine( _OpenDialog() );
	}
	
	/// <summary>
	/// Opens the dialog.
	/// </summary>
	/// <returns>The dialog.</returns>
	IEnumerator _OpenDialog()
	{
		// The coroutine polls once per frame until the message dialog reports that it is closed.
		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() )
		{
			yield return null;
		}
		
		OpenDialog( mCallBack , mDialogType );
	}

	//=========================================================================
	//
	//	プライベートクラス
	// 
	//=========================================================================
	#region ユーザー情報設定ダイアログ
	/// <summary>
	/// ユーザーデータ入力フィールド
	/// </summary>
	[SerializeField, Header("ユーザー名")]
	private TextMesh mUserName;

	/// <summary>
	/// ユーザー名(表示フィールド)
	/// </summary>
	[SerializeField, Header("ユーザー名(入力先)")]
	private Text mUserNameInput;

	/// <summary>
	/// 入力フィールド
	/// </summary>
	[SerializeField, Header("ユーザー名(インプット)")]
	private InputField mInputField;

	/// <summary>
	/// ユーザー情報設定ダイアログ
	/// </summary>
	[SerializeField, Header("ユーザー情報設定ダイアログ")]
	private tk2dSlicedController mUserDataDialog;

	/// <summary>
	/// 国旗ダイアログプレハブ
	/// </summary>
	[SerializeField, Header("国旗選択ダイアログ")]
	private NFDialogManager mNationalFlagDialogPref;
	/// <summary>
	/// The picker instance is created on the first NATIONAL_FLAG open and reused after that.
	/// </summary>
	private NFDialogManager mNationalFlagDialog;

	/// <summary>
	/// タッチガード
	/// </summary>
	[SerializeField, Header("タッチガード")]
	private GameObject mTouchGuard;

	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField, Header("ダイアログ文章")]
	private TextMesh[] mDialogTextNameEdit;
	#endregion

	#region 国旗選択ダイアログ
	/// <summary>
	/// ダイアログ
	/// </summary>
	private GameObject mDialog;

	/// <summary>
	/// 国旗(サムネイル)
	/// </summary>
	[SerializeField, Header("国旗")]
	private SpriteRenderer mNationalFlg;

	/// <summary>
	/// 国旗表示
	/// </summary>
	[SerializeField, Header("国旗表示")]
	private GameObject mNationalFlag;
	#endregion
	//===========================================================
	//
	//	プライベートメソッド
	//	
	//===========================================================
	/// <summary>
	/// ダイアログのタイプ.
	/// </summary>
	private DIALOG_TYPE mDialogType;

	/// <summary>
	/// 閉じている最中か
	/// </summary>
	private bool mCloseFlg;

	/// <summary>
	/// 国旗データ
	/// </summary>
	[SerializeField, Header("国旗リスト")]
	private NationalFlagData mNationalFlagData;

	/// <summary>
	/// The call back.
	/// </summary>
	private CallBackMethod mCallBack;
}
