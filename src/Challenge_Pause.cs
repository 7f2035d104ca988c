/*
 * Pause window for the challenge scene. OnEnable syncs the sound button textures, plays a button
 * sound, swaps window anchors in edit modes and shows the bottom banner. Every click handler first
 * ignores presses during a scene fade. Leaving from a shared-stage mode first sends the result
 * through NiftyNetwork.CallEndGame. On failure, a yes/no dialog calls RestartConnect or
 * CancelConnect by name. Outside code sets the three flags read by resume and end-game.
 */
using UnityEngine;
using System.Collections;

public class Challenge_Pause : MonoBehaviour
{
	public tk2dButtonController[]               mSoundButton;
	public Scene_Challenge                      m_Challenge;

	/// <summary>
	/// Sent as a CallEndGame argument; set only through SetHeartFlg.
	/// </summary>
	private bool                                mHeartFlg;

	[SerializeField]
	private GameObject[]						m_PauseWindowAnchor;

	private bool								mGameStartFlg;
	private bool								mChallengeStanbyFlg;

	public void OnEnable ()
	{
		if( SingletonCustom<AudioManager>.Instance.GetSeFlg() == false ) {
			for( int ii=0; ii<mSoundButton.Length; ii++ ) {
				// Texture is picked from the SE flag and the language only; the BGM flag is not
				// checked.
				mSoundButton[ii].TextureName = Define.IsEnglishLanguage()? "Button_SoundOff_English" : "Button_SoundOff";
			}
		}
		else {
			for( int ii=0; ii<mSoundButton.Length; ii++ ) {
				mSoundButton[ii].TextureName = Define.IsEnglishLanguage()? "Button_SoundOn_English" : "Button_SoundOn";
			}
		}

		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// 編集おしてきたやつだったらウィンドウを閉じる
		if ( StageEditDataManager.GetEditModeType () != StageEditDataManager.EDHIT_MODE.NONE ) {
			// Needs at least two anchors. In NONE mode both are left as placed in the scene.
			m_PauseWindowAnchor[0].SetActive( false );
			m_PauseWindowAnchor[1].SetActive( true );
		}

		// バナー表示
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}

	public void ClickResumeButton()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// Hiding the window first means the next SetActive(true) reruns OnEnable and resyncs the
		// textures.
		gameObject.SetActive( false );

		if ( mGameStartFlg == true ) {
			m_Challenge.Resume();
		}

		// The pause level is cleared to NONE only when the standby flag is off.
		if ( mChallengeStanbyFlg == false ) {
			//遊び方画面からチャレンジにきたら戻らない様にしてるので
			//つぶしておく
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		}

		// バナー表示
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}

	public void ClickRetryButton()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		// Set before NextScene reloads the CHALLENGE scene.
		Scene_Challenge.RetryFlg = true;

		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON );
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT );

		//tutorialからはえらばせてる
		if( Scene_Challenge.gsChallengeRetry != 2 ) {
			Scene_Challenge.gsChallengeRetry = 1;
		}
	}

	public void ClickHelpButton()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON );
		SingletonCustom<Scene_Help>.Instance.ShowHelp();
	}

	public void ClickSoundButton()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		// Both flags flip together, but only the SE flag decides the new textures and BGM, so the
		// two stay in step only if they started equal.
		SingletonCustom<AudioManager>.Instance.ReverseBgmFlg();
		SingletonCustom<AudioManager>.Instance.ReverseSeFlg();

		if( SingletonCustom<AudioManager>.Instance.GetSeFlg() == true ) {
			for( int ii=0; ii<mSoundButton.Length; ii++ ) {
				mSoundButton[ii].TextureName = Define.IsEnglishLanguage()? "Button_SoundOn_English" : "Button_SoundOn";
			}

			// ゲーム時のBGMに再生を切り替え
			AudioManager.BGM_INDEX bgmIndex = Challenge_Data.GetBgmIndex();
			SingletonCustom<AudioManager>.Instance.BgmPlay( bgmIndex, true);
		}
		else {
			for( int ii=0; ii<mSoundButton.Length; ii++ ) {
				mSoundButton[ii].TextureName = Define.IsEnglishLanguage()? "Button_SoundOff_English" : "Button_SoundOff";
			}

			// MAX_NUM is passed as the stop index.
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
		}
		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ClickTitleButton()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		Scene_Challenge.RetryFlg = false;

		// ボタンSEを再生
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT );
	}

	/// <summary>
	/// Marks failure, then reuses ClickResumeButton, which repeats the fade check and plays the
	/// sound.
	/// </summary>
	public void ClickGiveup()
	{
		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		// 失敗に変更
		SingletonCustom<Challenge_StageManager>.Instance.SetGameFailed( true );

		// ポーズ解除
		ClickResumeButton();
	}

	public void SetHeartFlg( bool _flg )
	{
		mHeartFlg = _flg;
	}

	/// <summary>
	/// RetryFlg is cleared before the fade check, so even a rejected press clears it. Modes not
	/// listed change no scene, but the sound still plays.
	/// </summary>
	public void ClickStageSelectButton()
	{
		// ステージ選択フラグをOFF
		Scene_Challenge.RetryFlg = false;

		// フェード中だったら押せない
		if ( SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true ) {
			return;
		}

		switch( StageEditDataManager.GetEditModeType() ) {
			case StageEditDataManager.EDHIT_MODE.NONE:	// Normal
				SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT );
				break;

			case StageEditDataManager.EDHIT_MODE.TEST:	//　テスト
				SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.STAGE_EDIT, LoadingManager.FADE_TYPE.OUT );
				break;

			case StageEditDataManager.EDHIT_MODE.RANDOM:		// みんなのおすすめStage選択から
			case StageEditDataManager.EDHIT_MODE.RECOMMENDED:	// みんなのおすすめStage選択から
			case StageEditDataManager.EDHIT_MODE.EASY:			// やさしい
			case StageEditDataManager.EDHIT_MODE.HARD:			// 難しい
			case StageEditDataManager.EDHIT_MODE.NEW:			// 新着
			case StageEditDataManager.EDHIT_MODE.MYLIST:		// マイリスト
			case StageEditDataManager.EDHIT_MODE.SEARCH:		// 検索
				// Scene change is deferred to CallbackEndGame.
				EndGame();
				break;

			case StageEditDataManager.EDHIT_MODE.CHALLENGE:						// 挑戦から
				SingletonCustom<SceneManager>.Instance.NextScene ( SceneManager.SCENE_TYPE.EDIT_MODE,LoadingManager.FADE_TYPE.OUT);
			break;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ゲームを終了する
	/// みんなのおすすめ、おすすめ、普通、難しいの時
	/// </summary>
	public void EndGame()
	{
		Debug.Log ("結果を送信...");
		// Sends the play count from StageEditDataManager and mHeartFlg; the other two bools are
		// always false here.
		SingletonCustom<NiftyNetwork>.Instance.CallEndGame ( StageEditDataManager.GetEditStagePlayNum (), false, mHeartFlg,false, CallbackEndGame );
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}

	/// <summary>
	/// 結果コールバック
	/// </summary>
	/// <param name="value">送信結果.</param>
	public void CallbackEndGame ( NiftyNetwork.StageData value )
	{
		// Success moves to EDIT_MODE. Failure opens a dialog whose handlers are given as the
		// strings "RestartConnect" and "CancelConnect", so those method names must match.
		if ( value.success ) {
			Debug.Log ("結果を送信しました");
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );
		} 
		else {
			Debug.Log ("通信に失敗しました");
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
			// タイムアウトダイアログを開く
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY ), 
				new GameObject[]{ gameObject, gameObject },
				new string[]{ "RestartConnect", "CancelConnect" }, 
				new string[]{ "yes", "no" } );
		}
	}

	/// <summary>
	///  再接続
	/// </summary>
	private void RestartConnect()
	{
		StartCoroutine( _RestartConnect() );
	}
	
	/// <summary>
	/// Waits for the dialog to close, then calls EndGame again. Repeated failures therefore cycle
	/// through the dialog as often as the player picks yes.
	/// </summary>
	private IEnumerator _RestartConnect()
	{
		// ダイアログが閉じるまで待つ
		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			yield return null;
		}
		
		EndGame();
	}

	/// <summary>
	/// キャンセル
	/// </summary>
	private void CancelConnect()
	{
		StartCoroutine( _CancelConnect() );
	}
	
	/// <summary>
	/// After the dialog closes, it opens a second confirm dialog that calls ReturnTitle by name.
	/// </summary>
	private IEnumerator _CancelConnect()
	{
		// ダイアログが閉じるまで待つ
		while( SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ) {
			yield return null;
		}

		Debug.Log("再送信しない");

		// タイトル画面へ戻るか確認のダイアログを開く
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.RETURN_SELECT ), gameObject, "ReturnTitle");
	}
	/// <summary>
	/// Despite its name, this goes to EDIT_MODE, not TITLE.
	/// </summary>
	private void ReturnTitle()
	{
		SingletonCustom<SceneManager>.Instance.NextScene ( SceneManager.SCENE_TYPE.EDIT_MODE,LoadingManager.FADE_TYPE.OUT);
	}

	/// <summary>
	/// When false, ClickResumeButton skips Resume.
	/// </summary>
	public void SetGameStartFlg( bool _flg )
	{
		mGameStartFlg = _flg;
	}
	/// <summary>
	/// When true, ClickResumeButton leaves the pause level as is.
	/// </summary>
	public void SetChallengeStanbyFlg( bool _flg )
	{
		mChallengeStanbyFlg = _flg;
	}
}
