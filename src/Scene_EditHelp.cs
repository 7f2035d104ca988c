using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene_EditHelp.
/// </summary>
public class Scene_EditHelp : SingletonCustom<Scene_EditHelp>
{
	//=========================================================================
	//
	//	定数
	// 
	//=========================================================================
	/// <summary>
	/// ヘルプの種類
	/// </summary>
	public enum HELP_TYPE
	{
		EDIT_SELECT_ONLY,		//編集共通	のみ表示	
		STAGE_EDIT_ONLY,		//編集中 	のみ表示
		CHALLENGE_ONLY,			//チャレンジ のみ表示
		ALL,					//編集共通 + 編集中 + 閉じるボタン　全て表示
	}

	//===========================================================
	//
	//	パブリックメソッド
	//	
	//===========================================================
	/// <summary>
	/// ヘルプを開く
	/// </summary>
	/// <param name="_mode">Mode.</param>
	public void OpenHelp( HELP_TYPE _mode )
	{
		mHelpType = _mode; //表示しているヘルプの種類
		switch( mHelpType )
		{
			case HELP_TYPE.ALL:
				mPageNo = 0; //ページ初期化
			break;

			default:
				mPageNo = (int)_mode; //タイプヘルプを開く場合は、タイプ種類でページ数を設定する
			break;
		}
		SetHelpSprite( mPageNo ); //スプライト切り替え

		ShowHelp( true ); //表示
	}

	/// <summary>
	/// ヘルプをめくる
	/// </summary>
	private void ClickHelp()
	{
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
		
		mPageNo++;
		if( mPageNo < mHelpJpn.Length
			&& mHelpType == HELP_TYPE.ALL ) //最後ページまでいってない且つ表示しているヘルプの種類が、[全てのページ]なら次ページに移動
		{
			SetHelpSprite( mPageNo );
		}
		else
		{
			ShowHelp( false );
		}
	}

	/// <summary>
	/// [x] ボタンを押してヘルプを閉じる
	/// </summary>
	private void ClickCloseHelp()
	{
		SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
		
		ShowHelp( false ); //ヘルプを閉じる
	}

	/// <summary>
	/// ヘルプの表示を切り替え
	/// </summary>
	/// <param name="_flg">If set to <c>true</c> _flg.</param>
	public void ShowHelp( bool _flg = true )
	{
		mHelp.gameObject.SetActive( _flg ); //表示
		mBackGround.SetActive( _flg ); //本体表示
		mCloseButton.SetActive( ( mHelpType == HELP_TYPE.ALL ) ? _flg : false ); //「閉じるボタン」表示
	}

	/// <summary>
	/// ヘルプのスプライトを切り替える
	/// </summary>
	/// <param name="_no">No.</param>
	private void SetHelpSprite( int _no )
	{
		if ( Define.IsEnglishLanguage() ) //英語
		{
			mHelp.sprite = mHelpEng[ _no ];
		}
		else //日本語
		{
			mHelp.sprite = mHelpJpn[ _no ];
		}
	}

	/// <summary>
	/// ヘルプが表示しているか
	/// </summary>
	/// <returns><c>true</c>, if show was ised, <c>false</c> otherwise.</returns>
	public bool IsShow()
	{
		return mBackGround.activeSelf;
	}

	//=========================================================================
	//
	//	プライベートクラス
	// 
	//=========================================================================
	#region 編集中 :

	void Update()
	{
		//エスケープキーでダイアログを閉じる
		if (Input.GetKeyDown(KeyCode.Escape) && IsShow())
		{
			StartCoroutine(_CloseHelp());
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	IEnumerator _CloseHelp()
	{
		yield return null;
		ClickCloseHelp();

		Debug.Log("閉じるを押した時の処理");
	}
	#endregion

	/// <summary>
	/// ヘルプ
	/// </summary>
	[SerializeField, Header("ヘルプ")]
	private SpriteRenderer mHelp;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField, Header("背景")]
	private GameObject mBackGround;

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField, Header("閉じるボタン")]
	private GameObject mCloseButton;

	/// <summary>
	/// 日本語ヘルプ
	/// </summary>
	[SerializeField, Header("日本語ヘルプ")]
	private Sprite[] mHelpJpn;

	/// <summary>
	/// 英語ヘルプ
	/// </summary>
	[SerializeField, Header("英語ヘルプ")]
	private Sprite[] mHelpEng;

	/// <summary>
	/// 何ページ目を表示しているか
	/// </summary>
	private int mPageNo;

	/// <summary>
	/// 表示しているヘルプの種類
	/// </summary>
	private HELP_TYPE mHelpType;
}
