/*
 * Shows one shared dialog built at runtime. OpenDialog sets the text and box, spawns one button
 * per label in a centred row, and stores parallel target and method arrays. A button reports its
 * index through ClickButton, which closes the dialog and sends the matching method name to the
 * matching target with SendMessage. IsOpenDialog stays true until the frame after the click, so
 * the same press is not read again as screen input.
 */
using UnityEngine;

// tk2dで作った汎用ダイアログ
public class Tk2dDialogManager : SingletonCustom<Tk2dDialogManager>
{
	public const string BUTTON_BASE_NAME = "Button";

	[SerializeField]
	private GameObject			mDialogObj;			// ダイアログ本体（マネージャーの子）
	[SerializeField]
	private Transform			mButtonAnchor;		// ボタンの親（ダイアログ本体の子）
	[SerializeField]
	private Tk2dDialogButton	mButtonPref;		// ボタンのプレハブ
	[SerializeField]
	private TextMesh			mMessage;			// 本文
	[SerializeField]
	private tk2dSlicedSprite	mMessageBox;		// 本文の枠
	[SerializeField]
	private GameObject			mBackFade;			// 背景を暗くする
	[SerializeField]
	private float				mButtonSpace = 20.0f;

	private float		mDefCharSize;
	private Vector2		mDefBoxSize;
	private GameObject[]	mTargets;
	private string[]	mMethods;
	private bool		mOpenFlg;
	private int			mCloseFrame = -1;		// 閉じたフレーム（次のフレームで閉じた扱い）

	private void Awake()
	{
		mDefCharSize = mMessage.characterSize;
		mDefBoxSize = mMessageBox.dimensions;
		mDialogObj.SetActive( false );
		mBackFade.SetActive( false );
	}

	private void Update()
	{
		if( mCloseFrame >= 0 && Time.frameCount > mCloseFrame ){
			mCloseFrame = -1;
			mOpenFlg = false;
		}
	}

	/// <summary>
	/// ボタン１つのダイアログ
	/// </summary>
	public void OpenDialog( string _text, GameObject _target = null, string _method = "", float _charSize = -1, float _posY = 0, float msgBoxW = -1, float msgBoxH = -1, bool _backFade = false )
	{
		// Wraps the one target and method in single-element arrays with an "OK" label.
		OpenDialog( _text, new GameObject[]{ _target }, new string[]{ _method }, new string[]{ "OK" }, _charSize, _posY, msgBoxW, msgBoxH );
		if( _backFade ){
			ShowBackFade();
		}
	}

	/// <summary>
	/// ボタン複数のダイアログ（"yes"/"no"は画像のボタン）
	/// </summary>
	public void OpenDialog( string _text, GameObject[] _targets, string[] _methods, string[] _labels, float _charSize = -1, float _posY = 0, float msgBoxW = -1, float msgBoxH = -1 )
	{
		mTargets = _targets;
		mMethods = _methods;
		mOpenFlg = true;
		mCloseFrame = -1;

		mMessage.text = _text;
		// A zero or negative size argument keeps the size read in Awake.
		mMessage.characterSize = _charSize > 0 ? _charSize : mDefCharSize;
		mMessageBox.dimensions = new Vector2( msgBoxW > 0 ? msgBoxW : mDefBoxSize.x, msgBoxH > 0 ? msgBoxH : mDefBoxSize.y );
		mDialogObj.transform.localPosition = new Vector3( mDialogObj.transform.localPosition.x, _posY, mDialogObj.transform.localPosition.z );

		ClearButtons();
		float _width = 0.0f;
		Tk2dDialogButton[] _buttons = new Tk2dDialogButton[ _labels.Length ];
		for( int i = 0; i < _labels.Length; i++ ){
			_buttons[i] = Instantiate( mButtonPref );
			_buttons[i].name = BUTTON_BASE_NAME + i;
			_buttons[i].transform.parent = mButtonAnchor;
			_buttons[i].gameObject.SetActive( true );
			_buttons[i].SetButtonText( _labels[i] );
			_width = Mathf.Max( _width, _buttons[i].GetWidth() );
		}
		// 横に並べる
		for( int i = 0; i < _buttons.Length; i++ ){
			// Centres the row, with each slot as wide as the widest button plus the spacing. For
			// example, two buttons of width 100 with spacing 20 sit at -60 and +60.
			_buttons[i].transform.localPosition = new Vector3( ( i - ( _buttons.Length - 1 ) * 0.5f ) * ( _width + mButtonSpace ), 0.0f, 0.0f );
		}
		mDialogObj.SetActive( true );
	}

	/// <summary>
	/// ボタンが押された（Tk2dDialogButtonから）
	/// </summary>
	public void ClickButton( int _no )
	{
		// Once a close is pending, further clicks in that frame are ignored.
		if( !mOpenFlg || mCloseFrame >= 0 ){
			return;
		}
		Close();
		mCloseFrame = Time.frameCount;
		// An index beyond the targets, a null target or an empty method closes the dialog without
		// a callback.
		if( _no < mTargets.Length && mTargets[_no] != null && !string.IsNullOrEmpty( mMethods[_no] ) ){
			mTargets[_no].SendMessage( mMethods[_no] );
		}
	}

	public bool IsOpenDialog()
	{
		return mOpenFlg;
	}

	/// <summary>
	/// コールバックを呼ばずに閉じる
	/// </summary>
	public void DirectDialogClose()
	{
		// Clears both flags at once, so screen input resumes in the same frame.
		Close();
		mOpenFlg = false;
		mCloseFrame = -1;
	}

	public void ShowBackFade()
	{
		mBackFade.SetActive( true );
	}

	private void Close()
	{
		ClearButtons();
		mDialogObj.SetActive( false );
		mBackFade.SetActive( false );
	}

	private void ClearButtons()
	{
		foreach( Transform _child in mButtonAnchor ){
			// Deactivated first because Destroy takes effect later in the frame. This keeps old
			// buttons hidden when new ones are spawned right after.
			_child.gameObject.SetActive( false );
			Destroy( _child.gameObject );
		}
	}
}
