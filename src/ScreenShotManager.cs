/*
 * Captures the screen into textures, writes them as PNG or JPEG files and asks the Android media
 * scanner to index them, then shows a capture on a scene object with a confirmation dialog and
 * shares it through SocialConnector. Start runs Initialize, which picks the save folder for the
 * platform and fixes one timestamp for the whole session. Every file name comes from GetNextName,
 * which advances a counter. ShowScreenShot builds the target texture and runs _ShowScreenShot,
 * which captures through ScreenShot and sizes the display object. The Yes, No and Back paths then
 * share or hide the dialog, and a test OnGUI panel drives the same calls when TEST is set.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// スクリプト上から値を入れるための独自属性
/// </summary>
public class LabelAttribute : PropertyAttribute
{
	/// <summary>
	/// Values given to the attribute, kept as passed; nothing here joins them.
	/// </summary>
	public readonly object[] Label;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="Label">ラベルの文字列.　複数渡されたら繋げる.</param>
	public LabelAttribute( params object[] Label )
	{
		this.Label = Label;
	}
}

/// <summary>
/// スクリーンショットを管理するクラス.
/// </summary>
public class ScreenShotManager : MonoBehaviour
{
	private static ScreenShotManager instance;
	/// <summary>
	/// Returns whatever Awake stored, so it is null until the first ScreenShotManager has woken.
	/// </summary>
	public static ScreenShotManager Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// Substituted for [count] in file names; Initialize resets it to 0.
	/// </summary>
	private int mSaveCount = 0; // セーブした回数.

	[Label("SS表示用オブジェクト")][SerializeField] GameObject	mScreenShotObject;
	string mTexturePath;
	string mCameraRollPath;

	/// <summary>
	/// Shared capture target: written by Initialize, ShowScreenShot and ScreenShot(ref), read by
	/// CaptureScreen_GetTexture and displayed by _ShowScreenShot.
	/// </summary>
	Texture2D mScreenShotTextrue = null;

	[SerializeField][Label("ダイアログのオブジェクト")] GameObject	mDialogObject;
	[Label("ダイアログのテキスト")][SerializeField] TextMesh mDialogText;

	//カスタムのテキスト表示用の変数.
	bool mCustumTextFlg = false;
	/// <summary>
	/// Used in place of the default share text only while mCustumTextFlg is true; SetShareText sets
	/// both.
	/// </summary>
	string mCustumText;
	string mCustumUrl;

	int mFontSize;
	bool mShowScreenShot;

	//======================
	//Android
	[Label("保存先:Android"),SerializeField]string SAVE_DIR_ANDROID  = "../../../../DCIM/Camera/";
	//iOS
	[SerializeField][Label("保存先:iOS")]string SAVE_DIR_IOS		  = string.Empty;
	//mac
	[Label("保存先:Editor")][SerializeField]string SAVE_DIR_EDITOR   = "/Users/apple/Desktop";
	//
	private string mSaveDirPath = string.Empty;

	//======================
	[SerializeField][Label("保存名")]string SAVE_NAME				= "img_[count]_[time]";	//保存名　[count] は連番、[time] は日付に置き換わります。
	//
	[Label("タイムスタンプ")]public string TIME_STAMP_FORMAT		= "yyyy_MM_dd_HH_mm_ss";
	private string mTimeStamp = string.Empty;
	
	//========================
	[Label("画像の縦幅")][SerializeField]float IMAGE_HEIGHT = 480f;
	[Label("テスト")][SerializeField]bool TEST = true;
	
	//===========================
	bool mCompleteScreeShot = true;
	float BUTTON_SIZE_W = 0.5f;
	float BUTTON_SIZE_Y = 0.05f;
	float SAPCE_SIZE	= 0.01f;
	float BUTTON_MARGIN	= 0.1f;
	float FONT_SIZE		= 0.05f;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		//=========================
		//多重起動防止
		if (null == instance)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		DebugInit();
	}

	void Start()
	{
		Initialize();
	}



	/////////////////////////////
	/// <summary>
	/// スクリーンショットを管理するクラスの初期化.
	/// </summary>
	public void	Initialize()
	{
		// Screen-sized texture so CaptureScreen_GetTexture has a target even if ShowScreenShot is
		// never called.
		mScreenShotTextrue = new Texture2D( Screen.width , Screen.height , TextureFormat.RGB24 , false );

		mSaveCount = 0;

		// Taken once, so every file saved this session carries the same [time] value; only the
		// counter tells them apart.
		mTimeStamp = DateTime.Now.ToString (TIME_STAMP_FORMAT);
		
		//プラットフォームに応じて使用するファイル保存先を判定
		if (Application.platform == RuntimePlatform.Android)
		{//Android用の場合
			// On platforms other than these three mSaveDirPath stays empty, and Path.Combine then
			// yields a bare file name.
			mSaveDirPath = GetExternalStorageDir();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{//iOS用の場合
			mSaveDirPath = Application.persistentDataPath;
		}
		else if (Application.isEditor)
		{//テスト用
			mSaveDirPath = SAVE_DIR_EDITOR;
		}
	}




	//以下を呼び出せば撮影できます。プラス、言語設定での値を反映させています。 撮影先は下記になります。
	//Android ... /storage/emulated/0/sdcard/DCIM/Camera/
	//xcodeで接続して実機からも確認できます。  XCode → window → Devices

	/// <summary>
	/// スクリーンショットを保存.
	/// </summary>
	/// <param name="ImageFormat">Image format. PNG , JPG/JPEG .</param>
	public void	ScreenSave( string ImageFormat = "PNG" )
	{
		// Accepts "jpg" or "png" in any case; only "JPG" is renamed, so any other unknown value
		// falls through to PNG in GetNextName and CaptureScreen.
		ImageFormat = ImageFormat.ToUpper();
		
		//JPEG対応
		if (ImageFormat == "JPG")
		{
			ImageFormat = "JPEG";
		}
		
		// The file is written later, at the end of the frame, not before this method returns.
		StartCoroutine(CaptureScreen(Path.Combine(mSaveDirPath,GetNextName(ImageFormat)) , ImageFormat ));
	}

	//スクリーンショットを予め取得しておいて成功なら表示するようにする.

	public string ScreenShot(string ImageFormat = "PNG")
	{
		//JPEG対応
		if (ImageFormat == "JPG")
		{
			// Unlike ScreenSave this overload does not upper-case, so only the exact string "JPG"
			// selects JPEG.
			ImageFormat = "JPEG";
		}

		// Stored so that sharing and the write-check callbacks use the last captured path.
		mTexturePath = Path.Combine(mSaveDirPath, GetNextName( ImageFormat ));
		// Passing Directory.Exists as the save flag means the image is only written to disk when
		// the folder already exists; otherwise only the texture is filled.
		StartCoroutine( CaptureScreen_GetTexture(mTexturePath , Directory.Exists(mSaveDirPath) , ImageFormat ) );
		// Returned at once, while the capture coroutine has not yet run.
		return mTexturePath;
	}
	public string ScreenShot( ref Texture2D tex , string ImageFormat = "PNG")
	{
		//JPEG対応
		if (ImageFormat == "JPG")
		{
			ImageFormat = "JPEG";
		}
		
		mTexturePath = Path.Combine(mSaveDirPath, GetNextName( ImageFormat ));
		// The caller's texture becomes the capture target, so its size decides which screen area
		// is read.
		mScreenShotTextrue = tex;

		StartCoroutine( CaptureScreen_GetTexture(mTexturePath , Directory.Exists(mSaveDirPath) , ImageFormat ) );
		return mTexturePath;
	}

	//NextNameを取得.
	public string	GetNextName( string _imageFormat = "PNG" )
	{
		// Example with SAVE_NAME "img_[count]_[time]", count 3 and format "JPEG": "img_3_" plus
		// the session stamp plus ".jpg", after which the counter is 4.
		string buff = SAVE_NAME.Replace("[count]" , mSaveCount.ToString() );
		
		buff = buff.Replace("[time]" , mTimeStamp );

		if( _imageFormat == "JPEG" )
		{//JPEG
			buff = buff + ".jpg";
		}
		else
		{//_imageFormat == "PNG"
			buff = buff + ".png";
		}

		// Advanced on every call, including captures that end up not being saved.
		mSaveCount++;

		return buff;
	}
	
	
	//読み込みスクリーンショット保存.
	public IEnumerator CaptureScreen(string _path , string ImageFormat = "PNG" )
	{
		//WaitForEndOfFrameで画面が細かく画かれた後にこの下の処理が走って自分で画いた画面を撮影.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		// A full-screen texture separate from mScreenShotTextrue, so this save path leaves the
		// displayed image untouched.
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		//用意したTexture2Dに対して、ReadPixels()を使って特定の範囲のピクセル情報を書き込む
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		//Apply()を呼び出して実際に反映する
		tex.Apply();

		byte[] bytes;
		
		//ライブラリ側でJPEG対応.
		if( ImageFormat == "JPEG" )
		{
			bytes = tex.EncodeToJPG();
		}
		else
		{
			bytes = tex.EncodeToPNG();
		}
		
		//テクスチャを破棄してメモリを開放する.
		Destroy(tex);

		// Synchronous write; it throws if the folder is missing, and the scan below does not run
		// then.
		File.WriteAllBytes(_path, bytes);			//スクリーンショット保存.

		// Waits one frame after writing before the scan is requested.
		yield return 0;
		bytes = null;
		
		//ライブラリ側でJPEG対応.
		ScanMedia( _path , ImageFormat );
	}


	//撮影してテクスチャに取得し、指定があれば保存.
	public IEnumerator CaptureScreen_GetTexture( string _path , bool _save = true , string _imageFormat = "PNG" )
	{
		//WaitForEndOfFrameで画面が細かく画かれた後にこの下の処理が走って自分で画いた画面を撮影.
		yield return new WaitForEndOfFrame();
		
		if( mScreenShotTextrue == null )
		{
			mScreenShotTextrue = new Texture2D( Screen.width , Screen.height , TextureFormat.RGB24 , false );
		}

		//用意したTexture2Dに対して、ReadPixels()を使って特定の範囲のピクセル情報を書き込む
		mScreenShotTextrue.ReadPixels(new Rect(Screen.width - mScreenShotTextrue.width, Screen.height - mScreenShotTextrue.height,mScreenShotTextrue.width,mScreenShotTextrue.height), 0, 0);
		//Apply()を呼び出して実際に反映する
		mScreenShotTextrue.Apply();

		if( _save == true )
		{
			byte[] bytes;
			
			//ライブラリ側でJPEG対応.
			if( _imageFormat == "JPEG" )
			{
				bytes = mScreenShotTextrue.EncodeToJPG();
			}
			else
			{
				bytes = mScreenShotTextrue.EncodeToPNG();
			}
			
			File.WriteAllBytes(_path, bytes);			//スクリーンショット保存.
			
			yield return 0;
			bytes = null;
			
			//ライブラリ側でJPEG対応.
			ScanMedia( _path , _imageFormat );
		}
	}

	/////////////////////////////
	/// <summary>
	/// Android用MediaScanner走査.
	/// 保存したら走査に来るので、これはAndroidの保存時のみ行う処理です。
	/// Androidだと保存しても反映されていないように見えるから。
	/// </summary>
	public	void ScanMedia( string _path , string ImageFormat = "PNG" )
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		//本処理で走査にいく.
		//2014	06/12 - Android - OK.
		//		06/12 - iPhone iPad get error			null .
		using (var classPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			// Uses the application context of the current Unity activity as the Context argument
			// for scanFile.
			using (var objActivity = classPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
				using (var objScanner = objActivity.Call<AndroidJavaObject>("getApplicationContext")) {
					using (var mediaScanner = new AndroidJavaClass("android.media.MediaScannerConnection")) {

						//ライブラリ側でJPEG対応.
						if( ImageFormat == "JPEG" )
						{
							// The MIME type must match the encoding chosen above; the null last
							// argument means no completion listener is registered.
							mediaScanner.CallStatic("scanFile", objScanner, new string[] { _path }, new string[] { "image/jpeg" }, null);
						}
						else
						{
							mediaScanner.CallStatic("scanFile", objScanner, new string[] { _path }, new string[] { "image/png" }, null);
						}
					}
				}
			}
		}
	}


	/////////////////////////////
	/// <summary>
	/// Android用保存場所取得
	/// </summary>
	public string GetExternalStorageDir()
	{
		// Fallback value, replaced whenever the Java call below returns a path.
		string ret_dir_path = SAVE_DIR_ANDROID;
		
		using (var file_class = new AndroidJavaClass("android.os.Environment"))
		{
			using (var obj_file = file_class.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
			{
				// External storage root plus the DCIM camera folder, created if absent, so later
				// saves land in the device gallery folder.
				ret_dir_path = obj_file.Call<string>("toString") + "/DCIM/Camera/";
				
				if(!Directory.Exists(ret_dir_path))
				{
					Directory.CreateDirectory(ret_dir_path);
				}
			}
		}
		
		return ret_dir_path;
	}


	/// <summary>
	/// 画像が書き込まれるまで待機
	/// </summary>
	private IEnumerator WaitUntilFinishedWriting(System.Action callback)
	{
		// Polls once per frame until the file at mTexturePath exists, then runs the callback; it
		// never ends if the write never happens.
		while (!File.Exists(mTexturePath))
		{
			Debug.Log (">>>>> Temporary Screenshot have not been written yet.");
			yield return null;
		}

		Debug.Log (">>>> Temporary Screenshot have been Written.");
		callback();
	}
	
	/// <summary>
	/// 指定されたパスの画像をライブラリとして表示します	
	/// </summary>
	/// <param name="errorDescription">Error description.</param>
	private void DidImageWriteToAlbum(string errorDescription)
	{
		// Returns silently when the last capture file exists; the error text is logged only
		// otherwise.
		if (mTexturePath.Length > 0 && File.Exists( mTexturePath ) == true)
		{
			return;
		}
		
		Debug.Log (">>>>> An Error Occured. Error Description is..." + errorDescription);
	}
	
	/// <summary>
	/// SDカードへの書き込みに成功したら
	/// </summary>
	private	void DidImagePath( string _path )
	{
		// Only stores the reported path; nothing in this class reads mCameraRollPath.
		mCameraRollPath = _path;
		return;
	}

	////////////////////
	/// <summary>
	/// スクリーンショットの表示.
	/// 一回だけやると表示がバグる時がある.
	/// </summary>
	public void ShowScreenShot( bool _flg , int _width = -1 , int _height = -1 )
	{
		// Cleared here and set again at the end of _ShowScreenShot, so IsCompleteScreeShot reports
		// false while the capture is running.
		mCompleteScreeShot = false;
		
		if( mScreenShotTextrue != null ){ Destroy( mScreenShotTextrue ); }

		if( _width > 0 || _height > 0 )
		{
			// Either size given replaces only that side; ShowScreenShot(true, 540) on a 1080x1920
			// screen makes a 540x1920 texture.
			mScreenShotTextrue = new Texture2D( _width > 0 ? _width : Screen.width , _height > 0 ? _height : Screen.height , TextureFormat.RGB24 , false );
		}
		else
		{
			mScreenShotTextrue = new Texture2D( Screen.width , Screen.height , TextureFormat.RGB24 , false );
		}

		StartCoroutine(_ShowScreenShot(_flg));
	}

	/// <summary>
	/// スクリーンショットを画像に貼って独自UIに反映させて表示.
	/// </summary>
	/// <param name="_flg">TRUE;表示 / FALSE : 非表示.</param>
	private IEnumerator _ShowScreenShot( bool _flg )
	{
		//表示.
		if( _flg == true )
		{
			yield return new WaitForEndOfFrame();
			
			// Passing "JPG" makes the saved copy a JPEG, and the ref overload captures into the
			// texture built by ShowScreenShot.
			ScreenShot( ref mScreenShotTextrue , "JPG" );

			// Second wait so the capture coroutine started above has its own end-of-frame pass
			// before the texture is assigned and sized.
			yield return new WaitForEndOfFrame();


			if( mScreenShotTextrue == null ){ Debug.Log( "mScreenShotTextrue == null" ); }
			else
			{
				// Uses the legacy renderer shortcut, so mScreenShotObject needs a Renderer
				// component.
				mScreenShotObject.renderer.material.mainTexture = mScreenShotTextrue;

				//リサイズ.
				float size_x  = mScreenShotTextrue.width;
				// With IMAGE_HEIGHT 480 the base size is 48; a 1080x1920 capture gives x = 48 *
				// 0.5625 = 27 and z = 48, keeping the image's aspect ratio.
				float size_y  = mScreenShotTextrue.height;
				
				//floatの時はそのままの数字で比率を求めとくといい.
				mScreenShotObject.transform.localScale = new Vector3( IMAGE_HEIGHT * 0.1f * (size_x / size_y), 1f ,IMAGE_HEIGHT * 0.1f );
			}
		}

		//最後に変更後のを持ってきて入れ替える.
		mScreenShotObject.SetActive( _flg );
		mDialogObject.SetActive( _flg );

		// Set last so callers polling IsCompleteScreeShot see true only after the texture and
		// scale are in place.
		mCompleteScreeShot = true;
	}

	/// <summary>
	/// スクリーンショットを画像に貼って独自UIに反映させてツイートする.
	/// </summary>
	public void ShareScreeShot()
	{
		if( mCustumTextFlg == true )
		{
			// Shares the file at mTexturePath, the most recent capture path, whether or not that
			// file has been written yet.
			SocialConnector.Share(mCustumText , mCustumUrl , mTexturePath );
		}
		else
		{
			SocialConnector.Share( 
			                       TextData.GetOtherText( TextData.OTHER_TEXT_TYPE.SHARE_MAIN ) ,
			                      TextData.GetOtherText( TextData.OTHER_TEXT_TYPE.STORE_URL ) ,
			                      mTexturePath
			                     );
		}

		//ダイアログのテキストを非表示.
		mCustumTextFlg = false;
	}


	public void ShareScreeShot( string _text , string _url )
	{
		// Appends a line break to the text and leaves mCustumTextFlg unchanged, so a pending
		// custom text still applies to the next default share.
		SocialConnector.Share( _text + Environment.NewLine , _url , mTexturePath );
	}



	//実際に表示するときのスケールの倍率を取得.
	public void SetScaleThumbnail( Vector2 _scale )
	{
		// CalcManager.mCalcVector3 is used as a scratch vector; the result is written back to the
		// object's scale.
		CalcManager.mCalcVector3 = mScreenShotObject.transform.localScale;
		// Multiplies the current scale, so repeated calls compound: two calls with 0.5 leave a
		// quarter until _ShowScreenShot sets the scale again.
		CalcManager.mCalcVector3.x *= _scale.x;
		CalcManager.mCalcVector3.z *= _scale.y;
		mScreenShotObject.transform.localScale = CalcManager.mCalcVector3;
	}

	//表示するテキストを入れ替える.
	public void SetShareText( string _text , string _url )
	{
		// The custom text is used by the next share or Yes press, after which the flag is cleared.
		mCustumTextFlg	= true;
		mCustumText		= _text;
		mCustumUrl		= _url;
	}


	/// <summary>
	/// OSの言語フラグがアメリカの時はtrue.
	/// </summary>
	public static bool IsEnglishLanguage()
	{
		// Selects which of the two fixed share messages the Yes button sends.
		return Define.IsEnglishLanguage();
	}


	/// <summary>
	/// ダイアログのYESボタンを押した時の処理.
	/// </summary>
	public void ClickScreenShotYesButton()
	{
		if( mCustumTextFlg == true )
		{
			// Custom text from SetShareText wins over the language-specific message below.
			SocialConnector.Share(mCustumText , mCustumUrl, mTexturePath );
		}
		else
		{
			if( IsEnglishLanguage() == true )
			{
				SocialConnector.Share(  "An action-puzzle game that anyone can enjoy!!" + Environment.NewLine +
				                      	"Playing the ''World Spin'' current" + Environment.NewLine 
				                      , "https://play.google.com/store/apps/details?id=com.example.worldspin&hl=en"
				                      , mTexturePath );
			}
			else
			{
				SocialConnector.Share(   
				                      "手軽に簡単に誰でもできるアクションパズルが登場！！" + Environment.NewLine +
				                      "現在 World Spin をプレイ中！" + Environment.NewLine 
                                      , "https://play.google.com/store/apps/details?id=com.example.worldspin&hl=jp"
                                      , mTexturePath);
			}
		}

		// Hides the image and dialog after sharing, so IsShowDialog turns false.
		mScreenShotObject.SetActive(false);
		mDialogObject.SetActive(false);

		mCustumTextFlg = false;
		
		// Needs an AudioManager reachable through SingletonCustom.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ダイアログのNOボタンを押した時の処理.
	/// </summary>
	public void ClickScreenShotNoButton()
	{
		mScreenShotObject.SetActive(false);
		mDialogObject.SetActive(false);
		
		mCustumTextFlg = false;
		
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	//BtnBackボタンで戻る.
	void Update()
	{
		//BtnBackボタン.
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			// The Escape key, Android's back key, only closes the dialog while both the image and
			// the dialog are active.
			if( IsShowDialog() == true )
			{
				StartCoroutine( _CloseDialog() );
			}
		}
	}

	/// <summary>
	/// BackキーでDialogを非表示にする.
	/// </summary>
	private IEnumerator _CloseDialog()
	{
		yield return null;	//Dialog内でUpdateを呼んでいるので一周遅らせる処理が必要.

		//単純に非表示にするだけでいいはず.
		mScreenShotObject.SetActive(false);
		// Closes the same way as the No button but plays no sound.
		mDialogObject.SetActive(false);
		
		mCustumTextFlg = false;
	}

	//スクリーンショット撮影確認のダイアログが撮影完了しているかどうか取得.
	public bool IsCompleteScreeShot(){ return mCompleteScreeShot; }
	//スクリーンショット撮影確認のダイアログが表示されているかどうか取得.
	public bool IsShowDialog(){ return mScreenShotObject.activeSelf && mDialogObject.activeSelf; }



	/////////////////////////////////////
	/// 各メーカー用のデバッグ関数.
	/////////////////////////////////////
	/// <summary>
	/// デバッグ初期化.
	/// </summary>
	private void DebugInit()
	{
		if( TEST == true )
		{
			// Example: a 1080-pixel-wide screen gives 1080 * 0.05 = 54 for the rich-text size of
			// the debug buttons.
			mFontSize = (int)(Screen.width * FONT_SIZE);
		}
	}
	
	void OnGUI()
	{
		// The test panel is drawn only when TEST is set, and TEST defaults to true.
		if( TEST == false ){ return; }

		GUILayout.BeginVertical("DebugArea");
		
		// Top gap is 10% of screen height while a capture is shown and 35% otherwise; on a
		// 1920-pixel screen that is 192 or 672.
		if( mShowScreenShot == true ){ GUILayout.Space(Screen.height * SAPCE_SIZE * 10 ); }
		else						{ GUILayout.Space(Screen.height * SAPCE_SIZE * 35 ); }

		GUILayout.BeginHorizontal ("Area");
		GUILayout.Space(Screen.height * BUTTON_MARGIN );
		GUILayout.BeginVertical ("Button");
		{
			if( mShowScreenShot == true )
			{

				// Each button is half the screen wide and 5% of its height tall.
				if(GUILayout.Button("<size=" + mFontSize + "><b>スクショ非表示</b></size>" , GUILayout.Width(Screen.width * BUTTON_SIZE_W ) , GUILayout.Height(Screen.height * BUTTON_SIZE_Y) ))
				{
					ShowScreenShot(false);
					mShowScreenShot = false;
				}

				GUILayout.Space(Screen.height * SAPCE_SIZE );

				if(GUILayout.Button("<size=" + mFontSize + "><b>シェアする</b></size>" , GUILayout.Width(Screen.width * BUTTON_SIZE_W ) , GUILayout.Height(Screen.height * BUTTON_SIZE_Y) ))
				{
					ShareScreeShot();
				}

				GUILayout.Space(Screen.height * SAPCE_SIZE );

			}
			else
			{

				if(GUILayout.Button("<size=" + mFontSize + "><b>スクショ撮影</b></size>" , GUILayout.Width(Screen.width * BUTTON_SIZE_W ) , GUILayout.Height(Screen.height * BUTTON_SIZE_Y) ))
				{
					// The flag is set before the call, so the panel switches to its hide and share
					// buttons on the next OnGUI pass.
					mShowScreenShot = true;
					ShowScreenShot(true);
				}

				GUILayout.Space(Screen.height * SAPCE_SIZE );
				
			}

		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}

}
