/*
 * Runs one play of a stage, from building it to the result screen, and keeps in PlayerPrefs the
 * small player settings that play reads. Init lays out the HUD for the current edit mode and hands
 * control to a chain of state methods. StateCreateStage picks the stage data, StateTouchWaitInit
 * and StateTouchWait wait for a touch, and StateCheckGameEnd runs the stopwatch until
 * Challenge_StageManager reports failure or clear. StateGameEndWait then leads to StateGameFailed
 * or StateGameClear. Pause, retry, return, give-up, heart, screenshot and upload buttons act on
 * that flow, mostly through dialogs that are handed method names on this object and through
 * NiftyNetwork requests whose callbacks choose the next scene. The static RetryFlg and the
 * gsChallengeRetry and gsIsHeart prefs carry state across the scene reload that a retry performs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SetState, mStateTime, mIntervalTime, SetPauseFlg, CheckPauseFlg and Update are not declared in
/// this class and are used as inherited from StateBaseClass.
/// </summary>
public class Scene_Challenge:StateBaseClass {
	public Scene_Challenge() {
	
	}
	/// <summary>
	/// These are the PlayerPrefs keys for the static settings below. Every setter calls
	/// PlayerPrefs.Save straight after writing, so the value is stored before any scene change that
	/// follows.
	/// </summary>
	public static readonly string PREF_SELECT_CHALLENGE_NO = "PREF_SELECT_CHALLENGE_NO";
	public static string PREF_SELECT_BALL_NAME = "PREF_SELECT_BALL_NAME";
	private static string PREF_TRAIL_FLAG = "PREF_TRAIL_FLG";
	private static string PREF_BACK_COLOR = "PREF_BACK_COLOR";
	private static readonly string PREF_CHALLENGE_RETRY = "PREF_CHALLENGE_RETRY";
	private static readonly string PREF_HEART = "PREF_HEART";

	//次のステージセレクトの何番目に行くか
	public static void SetSelectChallengeNo(int _no) {
		PlayerPrefs.SetInt(PREF_SELECT_CHALLENGE_NO, _no);
		PlayerPrefs.Save();
	}

	//ステージセレクトの何番かを返す
	public static int GetSelectChallengeNo() {
		// The number is kept zero-based: Init displays it plus one, so a stored 0 appears as stage
		// 1. Debug_Next steps it up by one before reloading the scene.
		return PlayerPrefs.GetInt(PREF_SELECT_CHALLENGE_NO, 0);
	}

	//ボールを_nameにする
	public static void SetSelectBallName(string _name) {
		PlayerPrefs.SetString(PREF_SELECT_BALL_NAME, _name);
		PlayerPrefs.Save();
	}

	//ボールの名前を返す
	public static string GetSelectBallName() {
		// Returns "WhiteBall" when no ball has been stored. UserEnterCallBack and _RestartSendRank
		// send this name along with the rank.
		return PlayerPrefs.GetString(PREF_SELECT_BALL_NAME, "WhiteBall");
	}

	//軌跡をつけるか
	public static void SetTrailFlg(bool _flg) {
		// The flag is stored as 1 or -1, not 1 or 0. GetTrailFlg treats only 1 as true, so the
		// default -1 and any other stored value both mean no trail.
		int flg = (_flg ? 1 : -1);
		PlayerPrefs.SetInt(PREF_TRAIL_FLAG, flg);
		PlayerPrefs.Save();
	}
	public static bool GetTrailFlg() {
		return PlayerPrefs.GetInt(PREF_TRAIL_FLAG, -1) == 1;
	}

	//背景色
	public static void SetBackColor(int _colorNo) {
		PlayerPrefs.SetInt(PREF_BACK_COLOR, _colorNo);
		PlayerPrefs.Save();
	}
	public static int GetBackColor() {
		// This is an index into StageEditDataManager.BACK_COLOR. Outside edit modes, Init replaces
		// it with a random index before each fresh play and leaves it unchanged on a retry.
		return PlayerPrefs.GetInt(PREF_BACK_COLOR, 0);
	}

	//今がリトライ何回目か
	//0 通常プレイ
	//1 リトライ
	//2 クリア後のリトライ
	public static int gsChallengeRetry {
		get {
			// StageRetry writes this value. It becomes 2 when the stage was already cleared;
			// otherwise it becomes 1, unless it is already 2, so a 2 survives later retries.
			// StateGameEndWait uses it to decide which play counters go up. Init reloads the heart
			// state from the network only when it is 0.
			return PlayerPrefs.GetInt(PREF_CHALLENGE_RETRY, 0);
		}
		set {
			PlayerPrefs.SetInt(PREF_CHALLENGE_RETRY, value);
			PlayerPrefs.Save();
		}
	}
	//今選んでるステージはハートにしてるか
	public static bool gsIsHeart {
		get {
			// Stored as 1 or 0. Because it lives in PlayerPrefs, it survives the scene reload of a
			// retry: Init overwrites it from NiftyNetwork only when gsChallengeRetry is 0, and
			// otherwise keeps what ClickHeartButton last wrote.
			return PlayerPrefs.GetInt(PREF_HEART, 0) == 1;
		}
		set {
			PlayerPrefs.SetInt(PREF_HEART, (value ? 1 : 0));
			PlayerPrefs.Save();
		}
	}
	
	//リトライしたかどうか(終了時に送るステージプレイ回数の調整に使用)
	static bool retryFlg = false;
	//リトライの手段
	enum RETRY_TYPE {
		HEART,
		POINT
	}
	/// <summary>
	/// Set just before CallRetryTime. CallbackRetryTime uses it to decide whether a failed request
	/// gives back one heart or RETRY_NEED_POINT points.
	/// </summary>
	RETRY_TYPE mRetryType;

	/// <summary>
	/// The backing field is static, so the value outlives the scene reload done by StageRetry, and
	/// the next instance's Init and StateCreateStage can see it. ClickRetryButton sets it.
	/// ClickReturnButton, EndGame, CallbackEndGame and the cancel and return-to-menu coroutines
	/// clear it.
	/// </summary>
	public static bool RetryFlg {
		get {
			return retryFlg;
		}
		set {
			retryFlg = value;
		}
	}

	public Challenge_Pause mPauseObject = null;
	public Challenge_Result mResultObject = null;
	/// <summary>
	/// Number of seconds between refreshes of the time-left text in CHALLENGE mode. Update counts
	/// mTimeLeftUpdateInterval down from this value.
	/// </summary>
	private float TIME_LEFT_UPDATE_INTERVAL = 1;//何秒に一回時間更新か
	/// <summary>
	/// In NONE mode this value is passed unchanged to Challenge_StageManager.CreateStage from
	/// StateCheckGameEndInit; -1 is its default here.
	/// </summary>
	[SerializeField]
	[Header("全ステージを一覧で表示")]
	private int STAGE_LIST_DEBUG = -1;
	/// <summary>
	/// The shortest span of real time, in seconds, between sending a retry request and reloading
	/// the stage. _StageRetry waits out whatever remains of it after the callback arrives.
	/// </summary>
	private float MIN_CONNECTING_TIME = 2.0f;
	public GameObject m_PointView = null;
	[Header("チャレンジ用ポイント表示")]
	[SerializeField]
	private GameObject mChallengePointView = null;

	//ステージが終わったかどうか
	bool gameStartFlg = false;
	/// <summary>
	/// Becomes true once StateGameEndWait reaches a failed or cleared result. Resume,
	/// ClickScreenShotButton, the screenshot coroutine, the Escape handling in Update,
	/// ClickMyListNextButton, OnApplicationPause and EndGame all branch on it. Init,
	/// StateTouchWaitInit and StateCheckGameEndInit reset it to false.
	/// </summary>
	bool mGameEndFlg = false;
	public bool GameStartFlg {
		get {
			return gameStartFlg;
		}
		set {
			gameStartFlg = value;
		}
	}
	
	Texture2D mScreenShotTex = null;
	public tk2dButtonController mEveryPlayRecordButton = null;

	[SerializeField]
	tk2dButton mPauseButton = null;

	[SerializeField]
	private NumberSpriteManager stageNoDisplay = null;

	[Header("所持ポイント")]
	[SerializeField]
	NumberSpriteManager[] mPointDisplay = null;

	[SerializeField]
	TextMesh m_BestTimeMesh = null;

	[SerializeField]
	TextMesh m_TimeCountMesh = null;
	[SerializeField]
	[Header("タイム表示アンカー")]
	GameObject[] mTimeTextAnchor = null;

	/// <summary>
	/// Measures the play time shown in m_TimeCountMesh and used for records and rank sending. It is
	/// created in Init and reset and started when the touch wait ends; on a retry or in TEST mode,
	/// StateCheckGameEndInit starts it instead. Pause, screenshot and game end stop it, and Resume
	/// starts it again.
	/// </summary>
	System.Diagnostics.Stopwatch m_StopWatch = null;

	[SerializeField]
	Challenge_Ball			m_Ball = null;
	/// <summary>
	/// Holds the stage data string chosen by StateCreateStage. It is empty in NONE mode; otherwise
	/// it is the edit stage data, or DEF_EDIT_STAGE when that is empty.
	/// </summary>
	string					mStageDataTemp = null;

	[Header("リトライボタン")]
	[SerializeField]
	GameObject				mRetryButton = null;

	[Header("ギブアップボタン")]
	[SerializeField]
	GameObject				mGiveUpButton = null;

	[Header("アップロードボタン")]
	[SerializeField]
	GameObject				mUploadButton = null;

	[SerializeField]
	[Header("戻るボタン")]
	GameObject				mReturnButton = null;

	[Header("ステージ数アンカー")]
	[SerializeField]
	GameObject mStageNumAnchor = null;
	[SerializeField]
	[Header("ステージ名アンカー")]
	GameObject mStageNameAnchor = null;
	[SerializeField]
	[Header("ステージ名")]
	TextMesh mStageName = null;
	[Header("ステージ追加情報")]
	[SerializeField]
	TextMesh mStageAddInfo = null;
	[SerializeField]
	[Header("ハート")]
	tk2dButtonController mHeartButton;
	[SerializeField]
	[Header("マイリスト操作用")]
	GameObject mMyListController;
	[SerializeField]
	[Header("マイリストのページ数(?/?)")]
	TextMesh mMyListNum;
	[SerializeField]
	[Header("マイリスト次へボタン")]
	tk2dButton mMyListNextButton;
	[SerializeField]
	[Header("ハートリスト")]
	HeartListManager mHeartListManager;

	[SerializeField]
	[Header("エントリーダイアログ")]
	RankingEntryManager mRankingEntryManager = null;

	/// <summary>
	/// Countdown in unscaled seconds to the next UpdateTimeLeft call. Init and Update refill it
	/// from TIME_LEFT_UPDATE_INTERVAL.
	/// </summary>
	float mTimeLeftUpdateInterval = 0;
	/// <summary>
	/// Cached pieces of the TIME_LIMIT text, split on '|'. UpdateTimeLeft uses the first four
	/// pieces: before the hours, between hours and minutes, between minutes and seconds, and after
	/// the seconds.
	/// </summary>
	string[] mTimeLeftStr = null;

	[SerializeField]
	[Header("Touch Start文字")]
	TextMesh mTouchStart = null;
	[SerializeField]
	[Header("TouchStartエリア")]
	GameObject mTouchStartArea = null;
	/// <summary>
	/// A copy of the label colour taken in StateTouchWaitInit. StateTouchWait changes only its
	/// alpha and writes it back to the label each frame.
	/// </summary>
	Color mTouchStartColor;
	[SerializeField]
	[Header("Touch Start演出速度")]
	float START_ANI_SPEED;
	/// <summary>
	/// Unscaled seconds accumulated by StateTouchWait and fed into the sine that pulses the Touch
	/// Start label.
	/// </summary>
	float mTouchStartAniTime;

	/// <summary>
	/// The Time.realtimeSinceStartup value recorded when a retry request is sent. _StageRetry
	/// measures MIN_CONNECTING_TIME from this point.
	/// </summary>
	float mConnectStartTime;

	[SerializeField]
	[Header("World Recordアンカー")]
	GameObject mWorldRecordAnchor = null;
	[SerializeField]
	[Header("World Record")]
	TextMesh mWorldRecord = null;

	[Header("背景")]
	[SerializeField]
	tk2dSprite mBackGroud = null;

	//=========================================================
	//初期化
	//=========================================================
	public override void Init()
	{
		// Stops the BGM and registers StateCreateStage as the first state. The rest of Init only
		// sets up the display, the stopwatch, the banner and the saved background colour, choosing
		// the layout by edit mode.
		SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
		SetState(StateCreateStage, true);
		// The stored number is zero-based, so it is shown plus one.
		stageNoDisplay.SetNumber((GetSelectChallengeNo() + 1).ToString(), -1.0f, -1.0f, NumberSpriteManager.FONT_TYPE.MAX);
		for (int i = 0; i < mPointDisplay.Length; i++)
		{
			// Each point display shows the same saved point total.
			mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString(), -1.0f, -1.0f, NumberSpriteManager.FONT_TYPE.MAX);
		}
		if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
		{
			//マイページ,ランキングTOPから来た時にベストタイムを更新
			float _bestTime = GameSaveData.GetChallengeBestTime(GetSelectChallengeNo());
			// A DateTime "mm" field shows only 0 to 59 minutes. A best time above 3599 seconds
			// (59:59), including an unset large default, is therefore shown as dashes in a smaller
			// font.
			if (_bestTime > 3599f)
			{
				m_BestTimeMesh.text = "−−:−−.−−";
				m_BestTimeMesh.characterSize = 8.925f;
			}
			else
			{
				// The seconds are added to DateTime tick 0 and formatted as mm:ss.ff. The "ff"
				// specifier shows hundredths without rounding, so 83.456 seconds gives "01:23.45".
				DateTime startTime = new DateTime(0);
				DateTime newGameTime = startTime.AddSeconds(GameSaveData.GetChallengeBestTime(GetSelectChallengeNo()));
				m_BestTimeMesh.text = newGameTime.ToString("mm:ss.ff");
			}
		}
		AudioManager.BGM_INDEX _index = Challenge_Data.GetBgmIndexNext();
		SingletonCustom<AudioManager>.Instance.BgmPlay(_index, true, 0.0f, 1.0f, 1.0f);
		mGameEndFlg = false;
		m_StopWatch = new System.Diagnostics.Stopwatch();
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
		// A texture the size of the current screen in ARGB32, created once per scene.
		mScreenShotTex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		//チャレンジ判定
		if (!StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
		{
			// Edit-mode play hides the point view and the stage number. It then moves the second
			// time anchor to the first anchor's position before hiding the first, so the remaining
			// time text takes that slot.
			m_PointView.SetActive(false);
			mStageNumAnchor.SetActive(false);
			//時間d表示位置調整
			mTimeTextAnchor[1].transform.position = mTimeTextAnchor[0].transform.position;
			mTimeTextAnchor[0].SetActive(false);
			//ステージ名表示位置調整
			mStageName.text = StageEditDataManager.GetEditStageName();
			mStageNameAnchor.SetActive(true);
			//編集モードのプレイの仕方
			if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST))
			{
				mGiveUpButton.SetActive(false);
				mReturnButton.SetActive(false);
				for (int i = 0; i < mTimeTextAnchor.Length; i++)
				{
					mTimeTextAnchor[i].SetActive(false);
				}
				// The ID is read from the player's own stage list at the current edit stage index,
				// the same slot that StageUpload later writes into.
				mStageAddInfo.text = "ID: " + SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageId;
				mStageAddInfo.color = Color.white;
				mStageAddInfo.gameObject.SetActive(true);
				//アップロードボタンの位置に
				mGiveUpButton.transform.SetLocalPositionX(-mReturnButton.transform.localPosition.x);
				mGiveUpButton.transform.SetLocalPositionY(mReturnButton.transform.localPosition.y);
			}
			else if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE))
			{
				mGiveUpButton.SetActive(false);
				// In CHALLENGE mode the stage-name label shows a fixed caption instead of the
				// stage name. The heart list and the challenge point view appear, and the
				// extra-info text shows the time left, filled at once and then refreshed by
				// Update.
				mStageName.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.THIS_TIME_CHALLENGE_STAGE);
				if (Define.IsEnglishLanguage())
				{
					mStageName.characterSize = 8;
				}
				mHeartListManager.gameObject.SetActive(true);
				UpdateTimeLeft();
				mStageAddInfo.gameObject.SetActive(true);
				mTimeLeftUpdateInterval = TIME_LEFT_UPDATE_INTERVAL;
				mChallengePointView.SetActive(true);
			}
			else
			{
				mGiveUpButton.SetActive(false);
				if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.MYLIST)
				{
					Debug.Log("マイリストプレイ");
					mMyListController.SetActive(true);
					//送信データの現在の一覧を取る
					mMyListNum.text = SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() + "/" + SingletonCustom<NiftyNetwork>.Instance.GetmyListNum();
					//ページ数を確認し、終端の場合「次」ボタンを非表示にする
					if (SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() == SingletonCustom<NiftyNetwork>.Instance.GetmyListNum())
					{
						mMyListNextButton.gameObject.SetActive(false);
					}
				}
				if (Define.IsEnglishLanguage())
				{
					// The clear percentage arrives as a string and is appended as it is, so
					// "12.50" shows as "12.50％".
					mStageAddInfo.text = "Clear %      " + StageEditDataManager.GetEditClearPercent() + "％";
				}
				else
				{
					mStageAddInfo.text = "クリア率      " + StageEditDataManager.GetEditClearPercent() + "％";
				}
				mStageAddInfo.gameObject.SetActive(true);
				mHeartButton.gameObject.SetActive(true);
				// Only a fresh play, with gsChallengeRetry at 0, reads the heart state from the
				// network. After a retry reload, the pref keeps the choice the player made before
				// the reload.
				if (gsChallengeRetry == 0)
				{
					gsIsHeart = SingletonCustom<NiftyNetwork>.Instance.isRecommendedCheck();
				}
				// The heart state itself is held in the button's texture name. IsHeart reads it
				// back by comparing against the two "On" names, so the names used here must match
				// those in IsHeart and ClickHeartButton.
				if (Define.IsEnglishLanguage())
				{
					if (gsIsHeart)
					{
						mHeartButton.TextureName = "Button_Heart_On_English";
					}
					else
					{
						mHeartButton.TextureName = "Button_Heart_Off_English";
					}
				}
				else
				{
					if (gsIsHeart)
					{
						mHeartButton.TextureName = "Button_Heart_On";
					}
					else
					{
						mHeartButton.TextureName = "Button_Heart_Off";
					}
				}
				// The pause and result panels receive the same heart state. This has to come after
				// the texture change, because IsHeart reads the texture.
				mPauseObject.SetHeartFlg(IsHeart());
				mResultObject.SetHeartFlg(IsHeart());
				// The clear percentage is compared as text, so only exactly "0.00" counts. That
				// value, or a world record equal to Challenge_Data.DEFAULT_TIME, shows dashes
				// instead of a time.
				if (StageEditDataManager.GetEditClearPercent() == "0.00" || StageEditDataManager.GetEditWorldRecord() == Challenge_Data.DEFAULT_TIME)
				{
					mWorldRecord.text = "−−:−−.−−";
					mWorldRecord.characterSize = 8.675f;
				}
				else
				{
					mWorldRecord.text = StageEditDataManager.GetEditWorldRecord();
				}
				mWorldRecordAnchor.SetActive(true);
			}
		}
		else
		{
			// Not in an edit mode: the give-up button stays hidden until the run starts, and a
			// background colour is applied.
			mGiveUpButton.SetActive(false);
			//背景色をランダムにする
			if (!RetryFlg)
			{
				// The array is sized for three exclusions: the current background index and the
				// colours at indices 4 and 5. Exclusion compares colour values, not indices. For
				// example, with eight colours and current index 0, the candidates are 1, 2, 3, 6
				// and 7. A retry skips this block and keeps the previous colour.
				int[] _backNo = new int[StageEditDataManager.BLOCK_COLOR.Length - 3];
				int _backIndex = 0;
				for (int i = 0; i < StageEditDataManager.BLOCK_COLOR.Length; i++)
				{
					if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[GetBackColor()])
					{
						continue;
					}
					if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[4])
					{
						continue;
					}
					if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[5])
					{
						continue;
					}
					_backNo[_backIndex] = i;
					_backIndex++;
				}
				// The integer form of Random.Range excludes its upper bound, so any slot from 0 to
				// Length-1 can be chosen.
				SetBackColor(_backNo[UnityEngine.Random.Range(0, _backNo.Length)]);
			}
			mBackGroud.color = StageEditDataManager.BACK_COLOR[GetBackColor()];
		}
	}

	//ステージ生成して次に移動する
	public void StateCreateStage()
	{
		// Chooses the stage data by mode. NONE leaves it empty, because StateCheckGameEndInit
		// builds the numbered stage through Challenge_StageManager. Each listed edit mode reads
		// the edit stage data and falls back to DEF_EDIT_STAGE when it is an empty string.
		switch (StageEditDataManager.GetEditModeType())
		{
			case StageEditDataManager.EDHIT_MODE.NONE:
				mStageDataTemp = "";
				break;
			case StageEditDataManager.EDHIT_MODE.TEST:
			case StageEditDataManager.EDHIT_MODE.RANDOM:
			case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
			case StageEditDataManager.EDHIT_MODE.EASY:
			case StageEditDataManager.EDHIT_MODE.HARD:
			case StageEditDataManager.EDHIT_MODE.NEW:
			case StageEditDataManager.EDHIT_MODE.MYLIST:
			case StageEditDataManager.EDHIT_MODE.SEARCH:
			case StageEditDataManager.EDHIT_MODE.CHALLENGE:

				mStageDataTemp = StageEditDataManager.GetEditStageData();
				if (mStageDataTemp == "")
				{
					mStageDataTemp = StageEditDataManager.DEF_EDIT_STAGE;
				}
				Debug.Log("" + mStageDataTemp);
				break;
		}
		if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE)
		{
			// Only edit modes hand the data to Challenge_EditStageManager; it is built from that
			// data later, in StateTouchWaitInit or StateCheckGameEndInit.
			SingletonCustom<Challenge_EditStageManager>.Instance.SetStageData(mStageDataTemp);
		}

		//プレイ回数加算
		StageEditDataManager.AddEditStagePlayNum();
		Debug.Log("プレイ回数" + StageEditDataManager.GetEditStagePlayNum());
		Debug.Log("EDIT_TYPE -> " + StageEditDataManager.GetEditModeType());

		// Picks the next pair of state methods. NONE in the CHALLENGE scene, and every edit mode
		// other than TEST and CHALLENGE, go to the touch wait on a fresh play. On a retry
		// (RetryFlg set), they go straight to StateCheckGameEndInit and StateCheckGameEnd, so play
		// starts without a touch. TEST and CHALLENGE always go to the touch wait.
		if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE)
			 && StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
		{
			if (!RetryFlg)
			{
				m_StopWatch.Stop();
				SetState(StateTouchWaitInit, StateTouchWait, false);
			}
			else
			{
				SetState(StateCheckGameEndInit, StateCheckGameEnd, false);
			}
		}
		else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{
			SetState(StateTouchWaitInit, StateTouchWait, false);
		}
		else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			SetState(StateTouchWaitInit, StateTouchWait, false);
		}
		else
		{
			if (!RetryFlg)
			{
				m_StopWatch.Stop();
				SetState(StateTouchWaitInit, StateTouchWait, false);
			}
			else
			{
				SetState(StateCheckGameEndInit, StateCheckGameEnd, false);
			}
		}
		// Sets the inherited mIntervalTime to 1 second after the next state has been chosen.
		mIntervalTime = 1.0f;
	}

	//=========================================================
	//Touch Start　ステージ中一時停止用
	//=========================================================
	void StateTouchWaitInit()
	{
		// Sets PAUSE_LEVEL.GAME, which StateTouchWait keeps setting every frame until the touch.
		// In the CHALLENGE scene the stage is built by calling StateCheckGameEndInit, which also
		// marks the game as started. Elsewhere the edit stage is built directly and m_Ball is
		// taken from it.
		mGameEndFlg = false;
		SetPauseFlg(PAUSE_LEVEL.GAME);
		if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE))
		{
			StateCheckGameEndInit();
			// The Touch Start label sits at y -300 in the CHALLENGE scene and at y 0 elsewhere.
			mTouchStart.transform.SetLocalPositionY(-300);
		}
		else
		{
			SingletonCustom<Challenge_EditStageManager>.Instance.CreateEditStage();
			m_Ball = SingletonCustom<Challenge_EditStageManager>.Instance.GetBall();
			mTouchStart.transform.SetLocalPositionY(0);
		}
		mTouchStartColor = mTouchStart.color;
		mTouchStart.gameObject.SetActive(true);
		// Puts the pause panel into standby until StateTouchWait clears the flag on touch.
		mPauseObject.SetChallengeStanbyFlg(true);
	}

	void StateTouchWait()
	{
		SetPauseFlg(PAUSE_LEVEL.GAME);
		//Touch Start表示
		mTouchStartAniTime += Time.unscaledDeltaTime;
		// Alpha is sin(t * speed) * 0.5 + 0.5, which stays within 0 to 1. With START_ANI_SPEED 2,
		// t = 0.785 s gives sin(1.57) ≈ 1 for full alpha, and t = 2.36 s gives about 0. Unscaled
		// time keeps the pulse moving whatever Time.timeScale is.
		mTouchStartColor.a = Mathf.Sin(mTouchStartAniTime * START_ANI_SPEED) * 0.5f + 0.5f;
		mTouchStart.color = mTouchStartColor;
		// && binds tighter than ||. The wait therefore ends either on a touch-down inside
		// mTouchStartArea, or as soon as the stage reports failure, touch or not.
		if (SingletonCustom<TouchManager>.Instance.CheckHitObject(mTouchStartArea, 0) && SingletonCustom<TouchManager>.Instance.CheckTouchDown(0)
			|| SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())
		{

			mTouchStart.gameObject.SetActive(false);
			// Reset and then Start, so the run is timed from zero and any earlier elapsed time is
			// dropped.
			m_StopWatch.Reset();
			m_StopWatch.Start();
			mPauseObject.SetGameStartFlg(true);
			mPauseObject.SetChallengeStanbyFlg(false);
			mGiveUpButton.SetActive(true);
			// TEST mode shows the return button again after Init hid it.
			if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST))
			{
				mReturnButton.SetActive(true);
			}
			// The state switches to StateCheckGameEnd, and the pause is lifted only after the
			// buttons and flags above are set.
			SetState(StateCheckGameEnd, true);
			SetPauseFlg(PAUSE_LEVEL.NONE);
		}
	}

	//=========================================================
	//ゲーム終了チェック
	//=========================================================
	public void StateCheckGameEndInit()
	{
		// Clears the end flag and marks the game as started. On a retry it also starts the
		// stopwatch, shows the give-up button and lifts the pause, because StateCreateStage
		// skipped the touch wait. TEST mode starts the stopwatch here too.
		mGameEndFlg = false;
		GameStartFlg = true;
		mPauseObject.SetGameStartFlg(true);
		if (RetryFlg)
		{
			m_StopWatch.Start();
			mGiveUpButton.SetActive(true);
			SetPauseFlg(PAUSE_LEVEL.NONE);
		}
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{
			m_StopWatch.Start();
		}

		// NONE builds the numbered stage. Every listed edit mode builds the edit stage from the
		// data set in StateCreateStage and takes m_Ball from the newly built stage, which Resume
		// later calls.
		switch (StageEditDataManager.GetEditModeType())
		{
			case StageEditDataManager.EDHIT_MODE.NONE:
				SingletonCustom<Challenge_StageManager>.Instance.CreateStage(STAGE_LIST_DEBUG);
				break;
			case StageEditDataManager.EDHIT_MODE.TEST:
			case StageEditDataManager.EDHIT_MODE.RANDOM:
			case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
			case StageEditDataManager.EDHIT_MODE.EASY:
			case StageEditDataManager.EDHIT_MODE.HARD:
			case StageEditDataManager.EDHIT_MODE.NEW:
			case StageEditDataManager.EDHIT_MODE.MYLIST:
			case StageEditDataManager.EDHIT_MODE.SEARCH:
			case StageEditDataManager.EDHIT_MODE.CHALLENGE:
				SingletonCustom<Challenge_EditStageManager>.Instance.CreateEditStage();
				m_Ball = SingletonCustom<Challenge_EditStageManager>.Instance.GetBall();
				break;
		}
	}
	public void StateCheckGameEnd()
	{
		// The time text is refreshed on every call. As soon as the stage reports failure or clear,
		// the stopwatch stops, so the end time is frozen for the result and records.
		m_TimeCountMesh.text = new DateTime(0).Add(m_StopWatch.Elapsed).ToString("mm:ss.ff");
		//ゲーム失敗か成功をしてるか
		if (SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed() || SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
		{
			m_StopWatch.Stop();
			SetState(StateGameEndWait, true);
		}
	}
	public void StateGameEndWait()
	{
		// The time text keeps being refreshed. A clear waits until the inherited mStateTime
		// reaches 0.5 before anything is recorded, while a failure moves on at once. If neither
		// holds any more, control returns to StateCheckGameEnd.
		m_TimeCountMesh.text = new DateTime(0).Add(m_StopWatch.Elapsed).ToString("mm:ss.ff");
		//リザルト表示
		if (SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
		{
			if (mStateTime >= 0.5f)
			{
				//ポーズボタン押せなくする
				mPauseObject.gameObject.SetActive(false);
				mGameEndFlg = true;
				if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE)
				{
					//編集モードクリア時のプレイ回数加算処理　最初で弾く
					if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
					{
						// Play counters for online edit modes other than TEST and CHALLENGE. A
						// first play (gsChallengeRetry 0) outside MYLIST adds to both counters. A
						// retry during play (1) adds only to StageEditDataManager. A retry after a
						// clear (2) adds to neither.
						if (gsChallengeRetry < 2)
						{
							StageEditDataManager.AddPlayCount(1);
							Debug.Log("カウント加算");
						}
						if (gsChallengeRetry == 0
							&& StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.MYLIST)
						{
							Challenge_Data.AddPlayCount(1);
							Debug.Log("カウント加算");
						}
					}
				}
				else
				{
					//選択画面でのプレイ回数
					Challenge_Data.AddPlayCount(1);

				}
				//プレイ回数加算処理　ここまで
				m_StopWatch.Stop();
				SetState(StateGameClear, true);
			}
		}
		else if (SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())
		{
			//ポーズボタン押せなくする
			mPauseObject.gameObject.SetActive(false);
			mGameEndFlg = true;
			m_StopWatch.Stop();
			SetState(StateGameFailed, true);
		}
		else
		{
			mGameEndFlg = false;
			SetState(StateCheckGameEnd, true);
		}
	}
	public void StateGameFailed()
	{
		Debug.Log("StateGameFailed");
		// Shows the retry button; the give-up button is hidden only in NONE mode. The result panel
		// is told whether this is an edit mode. The null state leaves the state chain with no next
		// step.
		mRetryButton.SetActive(true);
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
		{
			mGiveUpButton.SetActive(false);
		}
		mResultObject.gameObject.SetActive(true);
		mResultObject.ChallengeFailed(StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE);
		SetState(null, true);
	}

	public void StateGameClear()
	{
		Debug.Log("StateGameClear");
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
		{
			mGiveUpButton.SetActive(false);
		}
		mResultObject.gameObject.SetActive(true);
		bool _isNewBestTime = false;
		//新記録か確認
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE
			|| StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			float _bestTime = 0;
			// The time is cut, not rounded, to hundredths: 12.3456 s becomes floor(1234.56) / 100
			// = 12.34, matching the hundredths in the mm:ss.ff text.
			float _newTime = Mathf.Floor((float)m_StopWatch.Elapsed.TotalSeconds*100.0f)/100.0f;
			if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
			{
				_bestTime = GameSaveData.GetChallengeBestTime(GetSelectChallengeNo());
				// Only a strictly smaller time counts as new, so equalling the saved best does not
				// overwrite it.
				_isNewBestTime = _newTime < _bestTime;
			}
			else
			{
				// In CHALLENGE mode, NiftyNetwork.isBestScore makes the comparison from the
				// displayed mm:ss.ff text.
				_isNewBestTime = SingletonCustom<NiftyNetwork>.Instance.isBestScore(m_TimeCountMesh.text);
			}

			if (DebugManager.Instance.IsShowLog())
			{
				Debug.Log("newRecord = " + _isNewBestTime);
				Debug.Log("ClearTime = " + _newTime
				+ " : ClearTime = " + new DateTime(0).AddSeconds(m_StopWatch.Elapsed.TotalSeconds).ToString("mm:ss.ff")
				+ " : ClearTime = " + new DateTime(0).Add(m_StopWatch.Elapsed).ToString("mm:ss.ff"));
			}

			if (_isNewBestTime)
			{
				//Best Time
				if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
				{
					// In NONE mode the new best time is saved per stage number. Init reads it back
					// to show on the next visit.
					GameSaveData.SetChallengeBestTime(GetSelectChallengeNo(), _newTime);
				}
				else
				{
					//編集モードプレイ時
					//ランキング登録　Tapjoy認証済判定
					if (SingletonCustom<NiftyNetwork>.Instance.GetRegisteredFlg())
					{
						// A player who passes GetRegisteredFlg first sees the Best Time dialog,
						// which is given this object and ChallengeNewRecord as its callback name,
						// and that callback opens the name entry. Anyone else gets the entry
						// dialog at once. Both paths end in UserEnterCallBack.
						SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("Best Time!!" + Environment.NewLine + m_TimeCountMesh.text, gameObject, "ChallengeNewRecord");
						Debug.Log("Best Timeダイアログ");
					}
					else
					{
						mRankingEntryManager.OpenDialog(UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME);
						Debug.Log("エントリーダイアログを表示する");
					}
				}
			}
		}
		else if (!StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST)
				 && SingletonCustom<NiftyNetwork>.Instance.isBestTimeNowData(m_TimeCountMesh.text))
		{
			//グローバルニューレコード
			Debug.Log("現状ベスト策定");

			//ニューレコードダイアログ生成
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("Best Time!!" + Environment.NewLine + m_TimeCountMesh.text, null, string.Empty);
			// Online edit modes other than TEST and CHALLENGE check against the current global
			// best. A new best updates NiftyNetwork's cached time and the edit world record, and
			// is flagged as new for the result panel.
			SingletonCustom<NiftyNetwork>.Instance.UpdateNowBestTime(m_TimeCountMesh.text);
			StageEditDataManager.SetEditWorldRecord(m_TimeCountMesh.text);
			_isNewBestTime = true;
		}
		mResultObject.ChallengeClear(_isNewBestTime,m_TimeCountMesh.text);
		// TEST mode offers the upload button after a clear; every other mode offers retry.
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{
			mUploadButton.SetActive(true);
		}
		else
		{
			mRetryButton.SetActive(true);
		}
		SetState(null, true);
	}

	//=========================================================
	//Pauseボタン
	//=========================================================

	public void ClickPauseButton()
	{
		// Does nothing while a network access, fade, edit help or dialog is active (see
		// IsButtonActive).
		if (!IsButtonActive())
		{
			return;
		}

		// Shows the pause panel, pauses the game and stops the stopwatch. Resume undoes the
		// stopwatch and ball part of this.
		mPauseObject.gameObject.SetActive(true);
		//ゲームを止める(Resumeで再開)
		SetPauseFlg(PAUSE_LEVEL.GAME);
		m_StopWatch.Stop();
	}
	public void Resume()
	{
		// The stopwatch and ball restart only while the game has not ended, so calls after the end
		// leave the final time untouched.
		if (!mGameEndFlg)
		{
			m_StopWatch.Start();
			m_Ball.Resume();
		}
	}

	//=========================================================
	//演出系
	//=========================================================

	//----------------------------------
	//スクリーンショット
	//----------------------------------

	public void ClickScreenShotButton()
	{
		if (!IsButtonActive())
		{
			return;
		}
		// The screenshot is refused while a network access, fade, upload dialog, screenshot dialog
		// or other dialog is active.
		if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() ||
			SingletonCustom<SceneManager>.Instance.GetFadeFlg() ||
			SingletonCustom<UploadDialogManager>.Instance.IsShow() ||
			ScreenShotManager.Instance.IsShowDialog() ||
			SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			return;
		}
		// The game is paused first. The stopwatch stops only before the end, because after the end
		// it is already stopped.
		SetPauseFlg(PAUSE_LEVEL.GAME);
		if (!mGameEndFlg)
		{
			m_StopWatch.Stop();
			Debug.Log("Stop");
		}
		StartCoroutine(ScreenShot());
	}

	IEnumerator ScreenShot() 
	{
		//カメラ起動確認
		SingletonCustom<PermissionsCheck>.Instance.CheckPermissionContacts();
		// Yields one frame at a time until the permission check finishes.
		while(SingletonCustom<PermissionsCheck>.Instance.IsCheckWait()){
			Debug.Log("確認中は処理を止める");
			yield return null;
		}
		Debug.Log("確認完了 : " + SingletonCustom<PermissionsCheck>.Instance.IsPermit());
		// Without permission the capture is skipped entirely, and the tail of the coroutine
		// reopens the pause panel instead.
		if(SingletonCustom<PermissionsCheck>.Instance.IsPermit()){
			Debug.Log("許可されていない場合、処理をしない");
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_CAMERA);
			if(mGameEndFlg){
				mResultObject.gameObject.SetActive(false);
			}
			m_PointView.SetActive(false);
			mChallengePointView.SetActive(false);
			// Waiting for the end of the frame lets the hidden result and point views disappear
			// from the rendered frame before the capture.
			yield return new WaitForEndOfFrame();
			// Share text with the stage ID is set only for online stage modes, meaning any mode
			// other than NONE, TEST and CHALLENGE.
			if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
			{
				ScreenShotManager.Instance.SetShareText(
					TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.SHARE_MAIN)
					+ TextData.GetGameText(TextData.GAME_TEXT_TYPE.STAGE_ID)
					+ "[" + StageEditDataManager.GetEditStageId() + "]" + Environment.NewLine
					, TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL)
				);
			}
			ScreenShotManager.Instance.ShowScreenShot(true);
			while(!ScreenShotManager.Instance.IsCompleteScreeShot()){
				yield return null;
			}
			// After the capture, a finished game gets its result panel back, while a running game
			// gets the pause panel through ClickPauseButton, which also keeps the stopwatch
			// stopped.
			if(mGameEndFlg){
				mResultObject.gameObject.SetActive(true);
			}else{
				ClickPauseButton();
			}
			// The point view returns only in NONE mode and the challenge point view only in
			// CHALLENGE mode, matching what Init showed.
			if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
			{
				m_PointView.SetActive(true);
			}
			if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE))
			{
				mChallengePointView.SetActive(true);
			}
			while(ScreenShotManager.Instance.IsShowDialog()) {
				yield return null;
			}
		}
		// A finished game has its pause lifted. A running game whose permission was refused gets
		// the pause panel, which in the permitted case was already opened above.
		if (mGameEndFlg)
		{
			SetPauseFlg(PAUSE_LEVEL.NONE);
		}
		else if (!SingletonCustom<PermissionsCheck>.Instance.IsPermit())
		{
			ClickPauseButton();
		}
	}

	//---------------------------------
	//おすすめ取り消し
	//--------------------------------
	void ClickHeartButton()
	{
		// Turning the heart on is refused when the stage is not yet recommended on the server and
		// the recommendation count has reached its maximum. Recommending one of the player's own
		// stages is also refused. Both refusals only show a dialog.
		if (!SingletonCustom<NiftyNetwork>.Instance.isRecommendedCheck()
			&& SingletonCustom<NiftyNetwork>.Instance.GetRecommendNum() >= SingletonCustom<NiftyNetwork>.Instance.GetRecommendMaxNum()
			)
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.UNABLE_ADD_FAVORITES), null, string.Empty, -1, 0, Define.IsEnglishLanguage() ? 625 : 550);
		}
		else if (IsMyStage())
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.DONT_RECOMMENDED_MY_STAGE), null, string.Empty, -1, 0, Define.IsEnglishLanguage() ? 600 : 675);
		}
		else
		{
			// Toggles the texture. Because IsHeart reads the texture, every call after this point
			// sees the new state.
			if (Define.IsEnglishLanguage())
			{
				if (IsHeart())
				{
					mHeartButton.TextureName = "Button_Heart_Off_English";
				}
				else
				{
					mHeartButton.TextureName = "Button_Heart_On_English";
				}
			}
			else
			{
				if (IsHeart())
				{
					mHeartButton.TextureName = "Button_Heart_Off";
				}
				else
				{
					mHeartButton.TextureName = "Button_Heart_On";
				}
			}
			// Stores the new state so that a retry reload keeps it, and passes it to the pause and
			// result panels.
			gsIsHeart = IsHeart();
			mPauseObject.SetHeartFlg(IsHeart());
			mResultObject.SetHeartFlg(IsHeart());
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	bool IsMyStage()
	{
		// A linear scan of the player's own stages by stage ID. An empty list gives false.
		for (int i = 0; i < SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList.Length; i++)
		{
			if (SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[i].stageId == StageEditDataManager.GetEditStageId())
			{
				return true;
			}
		}
		return false;
	}
	void ClickMyListNextButton()
	{
		// Ignored once the game has ended, while buttons are blocked, or during a fade. Otherwise
		// the result panel moves on through NextStage.
		if (mGameEndFlg)
		{
			return;
		}
		if (!IsButtonActive())
		{
			return;
		}

		if (mGameEndFlg || SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}
		mResultObject.NextStage();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	void Update()
	{
		// The base Update is called first.
		base.Update();
		//戻るボタン
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape does nothing while a network access, fade, upload, screenshot, dialog or
			// ranking entry is showing.
			if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() ||
				SingletonCustom<SceneManager>.Instance.GetFadeFlg() ||
				SingletonCustom<UploadDialogManager>.Instance.IsShow() ||
				ScreenShotManager.Instance.IsShowDialog() ||
				SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ||
				mRankingEntryManager.IsShow())
			{
				return;
			}
			// After the end, Escape acts as the return button. While paused, it resumes unless
			// help is showing. During play, it opens the pause panel.
			if (mGameEndFlg)
			{
				ClickReturnButton();
			}
			else if (mPauseObject.gameObject.activeSelf)
			{
				if (!SingletonCustom<Scene_Help>.Instance.IsShowHelp())
				{
					mPauseObject.ClickResumeButton();
				}
			}
			else
			{
				ClickPauseButton();
			}
		}
		//タイム表示更新
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			// Unscaled delta time keeps the countdown to the next time-left refresh independent of
			// Time.timeScale.
			mTimeLeftUpdateInterval -= Time.unscaledDeltaTime;
			if (mTimeLeftUpdateInterval <= 0)
			{
				UpdateTimeLeft();
				mTimeLeftUpdateInterval = TIME_LEFT_UPDATE_INTERVAL;
				Debug.Log("PROCESS");
			}
		}
	}

	void FixedUpdate()
	{
		// Refreshes the time text in physics steps as well, but only while the stage has neither
		// failed nor been cleared.
		if (!SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed() && !SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
		{
			m_TimeCountMesh.text = new DateTime(0).Add(m_StopWatch.Elapsed).ToString("mm:ss.ff");
		}
	}

	void UpdateTimeLeft()
	{
		// Each field is formatted with "D2", so 1 hour, 5 minutes and 9 seconds read "01:05:09".
		// The English text appends the TIME_LIMIT text after the clock.
		if (Define.IsEnglishLanguage())
		{
			mStageAddInfo.text
			= SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Hours.ToString("D2") + ":" +
					SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Minutes.ToString("D2") + ":" +
					SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Seconds.ToString("D2") + TextData.GetGameText(TextData.GAME_TEXT_TYPE.TIME_LIMIT);
		}
		else
		{
			if (mTimeLeftStr == null || mTimeLeftStr.Length == 0)
			{
				// The split pieces are cached on first use. With pieces "A|B|C|D", the example
				// time above reads "A01B05C09D".
				mTimeLeftStr = TextData.GetGameText(TextData.GAME_TEXT_TYPE.TIME_LIMIT).Split('|');
			}
			mStageAddInfo.text
				= mTimeLeftStr[0]
					+ SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Hours.ToString("D2")
					+ mTimeLeftStr[1]
					+ SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Minutes.ToString("D2")
					+ mTimeLeftStr[2]
					+ SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Seconds.ToString("D2")
					+ mTimeLeftStr[3];
		}
	}

	//中断状態から戻ったときに呼ばれる
	void OnApplicationPause(bool _flg)
	{
		// The flag is not read. Whenever the game has not ended, any open dialog is closed and the
		// pause panel opens.
		if (!mGameEndFlg)
		{
			if (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
			{
				SingletonCustom<Tk2dDialogManager>.Instance.DirectDialogClose();
			}
			ClickPauseButton();
		}
	}

	//=========================================================
	//リトライ
	//=========================================================
	public void ClickRetryButton()
	{
		// Retry is blocked while buttons are inactive and while CheckPauseFlg reports
		// PAUSE_LEVEL.GAME.
		if (!IsButtonActive())
		{
			return;
		}
		if (CheckPauseFlg(PAUSE_LEVEL.GAME))
		{
			return;
		}
		RetryFlg = true;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		//チャレンジ判定
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			// In CHALLENGE mode, a retry costs one heart when at least one is left. The retry
			// request is then sent, and CallbackRetryTime decides whether the stage reloads or the
			// cost is refunded.
			if (StageEditDataManager.GetHeartNum() >= 1)
			{
				mHeartListManager.ReduceHeart(1, true);
				mRetryType = RETRY_TYPE.HEART;
				//ローラー表示
				AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

				//リトライ回数を送信
				SingletonCustom<NiftyNetwork>.Instance.CallRetryTime(false, CallbackRetryTime);

				//通信時間計測
				mConnectStartTime = Time.realtimeSinceStartup;
			}
			//ハート不足
			else
			{
				//動画視聴振興用
				if (StageEditDataManager.IsHsVideoAdConfi() && AdManager.Instance.IsCanPlayVideoAd(true))
				{
					// With no hearts, the player is offered a video ad when the ad config allows
					// it and an ad can play. Otherwise paying points is offered. Each dialog is
					// given this object and method names on it for the yes and no buttons.
					SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD), new[] { gameObject, gameObject }, new[] { "VideoAdAddHeartYes", "VideoAdAddHeartNo" }, new[] { "yes", "no" }, -1, 0, 650, 450);
				}
				else
				{
					SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT), new[] { gameObject, null }, new[] { "RetryPointReduse", string.Empty }, new[] { "yes", "no" }, -1, 0, 650, 450);
				}
			}
		}
		else
		{
			// Every other mode reloads at once without any cost or request.
			StageRetry();
		}

	}
	//ステージを破棄してリトライ
	IEnumerator _StageRetry()
	{
		//最低通信時間計測
		do
		{
			// The do-while yields at least one frame, then holds until MIN_CONNECTING_TIME has
			// passed since the request. A callback after 0.5 s waits about 1.5 s more, while one
			// after 3 s waits a single frame.
			yield return null;
		} while (Time.realtimeSinceStartup - mConnectStartTime <= MIN_CONNECTING_TIME);
		StageRetry();
	}
	void StageRetry(float _loadingDelay = 0)
	{
		// Destroys the current scene and loads the CHALLENGE scene again, with an optional loading
		// delay. The static RetryFlg and the prefs written below carry over to the new instance.
		SingletonCustom<SceneManager>.Instance.DestroyScene(SceneManager.SCENE_TYPE.MAX);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.IN, false, _loadingDelay);
		//クリアしてるかしてないか　
		if (mResultObject.IsClear())
		{
			//クリア後なら
			gsChallengeRetry = 2;
		}
		else if(gsChallengeRetry != 2)
		{
			//普通にプレイしてる最中なら
			gsChallengeRetry = 1;
		}
	}
	void VideoAdAddHeartYes()
	{
		// Plays the video ad; VideoAdAddHeartCallBack runs when it reports back.
		AdManager.Instance.PlayVideoAd(VideoAdAddHeartCallBack, true);
	}
	void VideoAdAddHeartCallBack()
	{
		// The stored heart count is set to CHALLENGE_HEART_MAX. The dialog's callback,
		// FullRecoveryHeart, then fills the heart list. No retry starts here; the player has to
		// press retry again.
		Debug.Log("動画視聴でハート回復コールバック");
		//ハート取得数設置
		StageEditDataManager.SetHeartNum(StageEditDataManager.CHALLENGE_HEART_MAX);
		//ハートが回復するダイアログ
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
			TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART),
			gameObject,
			"FullRecoveryHeart",
			-1,
			0,
			Define.IsEnglishLanguage() ? 600 : 625,
			-1,
			true
		);
	}
	void FullRecoveryHeart()
	{
		mHeartListManager.AddHeart(StageEditDataManager.CHALLENGE_HEART_MAX, true);
	}

	void VideoAdAddHeartNo()
	{
		StartCoroutine(_VideoAdAddHeartNo());
	}
	IEnumerator _VideoAdAddHeartNo()
	{
		// Waits until the current dialog has closed before opening the point-payment dialog, then
		// counts the refusal of the video ad.
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT), new[] { gameObject, null }, new[] { "RetryPointReduse", string.Empty }, new[] { "yes", "no" }, -1, 0, 650, 450);
		StageEditDataManager.AddHsVideoAdConfiCnt();
	}

	void RetryPointReduse()
	{
		StartCoroutine(_RetryPointReduse());
	}
	IEnumerator _RetryPointReduse()
	{
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		// If enough points remain, RETRY_NEED_POINT is deducted, every display is refreshed, and
		// the same retry request as the heart path is sent. Otherwise only a shortage dialog
		// appears.
		if (GameSaveData.GetGamePoint() >= StageEditDataManager.RETRY_NEED_POINT)
		{
			Debug.Log("ポイントを消費してリトライ");
			GameSaveData.ReduceGamePoint(StageEditDataManager.RETRY_NEED_POINT);
			for (int i = 0; i < mPointDisplay.Length; i++)
			{
				mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString(), -1.0f, -1.0f, NumberSpriteManager.FONT_TYPE.MAX);
			}
			mRetryType = RETRY_TYPE.POINT;
			//ローラー表示
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
			//リトライ回数を送信
			SingletonCustom<NiftyNetwork>.Instance.CallRetryTime(false, CallbackRetryTime);

			//通信時間計測
			mConnectStartTime = Time.realtimeSinceStartup;
		}
		else
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE), null, string.Empty, -1, 0, Define.IsEnglishLanguage() ? 625 : 600);
		}
	}


	//=========================================================
	//戻る
	//=========================================================
	public void ClickReturnButton()
	{
		if (!IsButtonActive())
		{
			return;
		}

		// Clears RetryFlg so that the next visit starts as a fresh play.
		RetryFlg = false;

		// NONE returns to challenge select, TEST to the stage editor and CHALLENGE to edit mode.
		// Other online modes go through EndGame, whose callback changes the scene once the result
		// has been sent.
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT, false);
		}
		else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.STAGE_EDIT, LoadingManager.FADE_TYPE.OUT, false);
		}
		else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
		}
		else
		{
			EndGame();
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//=========================================================
	//ギブアップ
	//========================================================
	public void ClickGiveUpButton()
	{
		// Marks the stage as failed only once. During a fade it stops there. Otherwise Resume
		// restarts the stopwatch and the ball, and StateCheckGameEnd then sees the failure, stops
		// the stopwatch and moves on to the result.
		if(!SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())
		{
			SingletonCustom<Challenge_StageManager>.Instance.SetGameFailed(true);
			if(SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
				return;
			}
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
			Resume();
			SetPauseFlg(PAUSE_LEVEL.NONE);
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
		}
	}

	//---------------------------
	//リトライ回数送信コールバック
	//--------------------------
	public void CallbackRetryTime(NiftyNetwork.ReturnTime value)
	{
		// On success, the server's switchStage flag decides between returning to the menu and
		// reloading for the retry.
		if (value.success)
		{
			Debug.Log("ランクを送信しました");
		}
		else
		{
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
			// A failed request refunds exactly what was paid: one heart, or RETRY_NEED_POINT
			// points with the displays refreshed. A timeout dialog then appears and no reload
			// happens.
			switch (mRetryType)
			{
				case RETRY_TYPE.HEART:
					mHeartListManager.AddHeart(1, false);
					break;
				case RETRY_TYPE.POINT:
					GameSaveData.AddGamePoint(StageEditDataManager.RETRY_NEED_POINT);
					for (int i = 0; i < mPointDisplay.Length; i++)
					{
						mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString(), -1.0f, -1.0f, NumberSpriteManager.FONT_TYPE.MAX);
					}
					break;
			}
			SingletonCustom<NiftyNetwork>.Instance.HideDialog();
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT), null, string.Empty);
			Debug.Log("通信に失敗しました");
			return;
		}
		if (value.switchStage)
		{
			// When the stage has switched, the dialog's callback ReturnSelectMenu takes the player
			// back to edit mode instead of retrying.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FINISH_CHALLENGE_STAGE), gameObject, "ReturnSelectMenu", -1, 0, Define.IsEnglishLanguage() ? 625 : 700, Define.IsEnglishLanguage() ? -1 : 500);
			SingletonCustom<NiftyNetwork>.Instance.HideDialog();
		}
		else
		{
			StartCoroutine(_StageRetry());
		}
	}

	//・コールバック
	void RestartSendRank()
	{
		StartCoroutine(_RestartSendRank());
	}
	IEnumerator _RestartSendRank()
	{
		// Waits until the failure dialog has closed before sending again.
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{//送信終わってないならダイアログの破棄も待ってから再送信
			yield return null;
		}
		// Resends the rank using the stopwatch's elapsed time, which was stopped at the end of the
		// game, together with the stored user name, flag and ball name.
		SingletonCustom<NiftyNetwork>.Instance.CallSendRank(StageEditDataManager.GetUserName(), StageEditDataManager.GetNationalFlag(), new DateTime(0).AddSeconds(m_StopWatch.Elapsed.TotalSeconds).ToString("mm:ss.ff"), GetSelectBallName(), false, CallbackSendRank);
	}
	//=========================================================
	//エディットステージアップロード　エディットステージページから移動
	//========================================================
	public void ClickUploadButton()
	{
		if (!IsButtonActive())
		{
			return;
		}

		// Asks for confirmation first. Yes calls OpenUploadDialog and no calls CancelUpload on
		// this object.
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.WANT_TO_UPLOAD),
															   new GameObject[] { gameObject, gameObject },
															   new string[] { "OpenUploadDialog", "CancelUpload" },
															   new string[] { "yes", "no" },
															   -1, 0, 650);
		SingletonCustom<Tk2dDialogManager>.Instance.ShowBackFade();
		Debug.Log("アップロードしますか？");
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//命名ダイアログ　表示
	public void OpenUploadDialog()
	{
		// Opens the name editor prefilled with the current edit stage name; confirming it calls
		// StageUpload.
		SingletonCustom<UploadDialogManager>.Instance.OpenDialog(StageEditDataManager.GetEditStageName(), StageUpload, UploadDialogManager.DIALOG_TYPE.NAME_EDIT);
	}

	//アップロード処理　「決定」を押したとき
	public void StageUpload(string _name)
	{
		Debug.Log("アップロードする");

		//登録データをアップロードするデータと同じに
		SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageData = StageEditDataManager.GetEditStageData();
		SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageName = _name;
		StageEditDataManager.SetEditStageNameBackUp(StageEditDataManager.GetEditStageNo(), _name);
		StageEditDataManager.SetEditStageName(_name);
		mStageName.text = _name;

		//ステージを登録
		SendMyStageData(StageEditDataManager.GetEditStageNo());

		//再アップロード用
		StageEditDataManager.SetEditStageDataBackUp(StageEditDataManager.GetEditStageNo(), StageEditDataManager.GetEditStageData());

		StageEdit_Stage.SetStageEditFlg(false);
	}

	//アップロードしない
	public void CancelUpload()
	{
	}

	//ステージ情報の登録
	void SendMyStageData(int index)
	{
		Debug.Log("作ったステージを登録しています...");
		// Sends the stage at this index, with CallbackSendStageData as the callback.
		SingletonCustom<NiftyNetwork>.Instance.CallSendMyStageData(index, true, CallbackSendStageData);
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{
		}
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}

	//コールバック
	public void CallbackSendStageData(NiftyNetwork.MyStageData value)
	{
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
		{

		}
		else
		{
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
		}
		// A failed send shows a timeout dialog, placed lower when ads are available, and stops
		// there.
		if (value.success)
		{
			Debug.Log("ステージを登録しました");
		}
		else
		{
			Debug.Log("通信に失敗しました");
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT), null, string.Empty, -1, AdManager.IsAvailablAdFlg ? -250 : 0);
			SingletonCustom<Tk2dDialogManager>.Instance.ShowBackFade();
			return;
		}
		// On success, the stage ID the server returned for this slot is shown once other dialogs
		// have closed, and the slot is marked as uploaded.
		StartCoroutine(_ShowUploadDialog(value.stageList[StageEditDataManager.GetEditStageNo()].stageId));
		StageEditDataManager.SetSameUploadStage(StageEditDataManager.GetEditStageNo(), true);
	}
	IEnumerator _ShowUploadDialog(string _stageId)
	{
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		SingletonCustom<UploadDialogManager>.Instance.OpenDialog(_stageId, UploadComplete, UploadDialogManager.DIALOG_TYPE.COMPLETE);
	}

	//アップロード完了報告(共有するかどうか)
	//UploadDialog参照
	public void UploadComplete(string _button)
	{
		// "yes" from the completion dialog starts the share capture, and "no" returns to the stage
		// editor. Any other value does nothing.
		switch (_button)
		{
			case "yes":
				ShareEditStage();
				break;
			case "no":
				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.STAGE_EDIT, LoadingManager.FADE_TYPE.OUT, false);
				break;
			default:
				break;
		}
	}

	//シェアチャレンジボタン（ステージクリア画面参照）→撮影ボタンを押下したとき
	void ShareEditStage()
	{
		Debug.Log("ShareEditStage");
		// Pauses the game before the capture coroutine starts; _ShareEditStage lifts the pause at
		// its end.
		SetPauseFlg(PAUSE_LEVEL.GAME);
		StartCoroutine(_ShareEditStage());
	}

	IEnumerator _ShareEditStage()
	{
		Debug.Log("_ShareEditStage");
		//カメラ起動確認
		SingletonCustom<PermissionsCheck>.Instance.CheckPermissionContacts();
		while (SingletonCustom<PermissionsCheck>.Instance.IsCheckWait())
		{
			Debug.Log("確認中は処理を止める");
			yield return null;
		}
		Debug.Log("確認完了 : " + SingletonCustom<PermissionsCheck>.Instance.IsPermit());
		if (SingletonCustom<PermissionsCheck>.Instance.IsPermit())
		{
			Debug.Log("許可されていない場合、処理をしない");
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_CAMERA);
			mResultObject.gameObject.SetActive(false);
			m_PointView.SetActive(false);
			mChallengePointView.SetActive(false);
			//全体のキャプチャ
			SingletonCustom<Challenge_EditStageManager>.Instance.CreateShareStage();
			// After CreateShareStage, the capture waits for the end of the frame so the shared
			// stage view is rendered.
			yield return new WaitForEndOfFrame();
			if (Define.IsEnglishLanguage())
			{
				ScreenShotManager.Instance.SetShareText("Check it out! I uploaded a new stage!"
				+ Environment.NewLine + "Stage Name:" + SingletonCustom<UploadDialogManager>.Instance.GetStageName()
				+ Environment.NewLine + "ID[" + SingletonCustom<UploadDialogManager>.Instance.GetStageID()
				+ "]" + Environment.NewLine, TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
			}
			else
			{
				ScreenShotManager.Instance.SetShareText("挑戦！ 新ステージをアップロード！"
				+ Environment.NewLine + "ステージ名:" + SingletonCustom<UploadDialogManager>.Instance.GetStageName()
				+ Environment.NewLine + "ステージID["+SingletonCustom<UploadDialogManager>.Instance.GetStageID() 
				+ "]" + Environment.NewLine , TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
			}
			ScreenShotManager.Instance.ShowScreenShot(true);
			while (!ScreenShotManager.Instance.IsCompleteScreeShot())
			{
				yield return null;
			}
			//共有
			mResultObject.gameObject.SetActive(true);
			// Restores the result panel and the normal stage view once the capture is done, then
			// waits until the share dialog closes.
			SingletonCustom<Challenge_EditStageManager>.Instance.ShowShareEditStage(false);
			while (ScreenShotManager.Instance.IsShowDialog())
			{
				yield return null;
			}
		}
		// The pause is lifted whether or not permission was given.
		SetPauseFlg(PAUSE_LEVEL.NONE);
		Debug.Log("ポーズ解除");
	}

	//エディットモードステージ送信
	public void EndGame()
	{
		Debug.Log("結果を送信...");

		// Clears RetryFlg, then sends the play count, whether the stage was cleared (the result
		// must say clear and the game must have ended) and the heart state.
		RetryFlg = false;

		//ゲーム終了の結果を送信
		SingletonCustom<NiftyNetwork>.Instance.CallEndGame(StageEditDataManager.GetEditStagePlayNum(), mResultObject.IsClear() && mGameEndFlg, IsHeart(), false, CallbackEndGame);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
	}

	//・コールバック
	public void CallbackEndGame(NiftyNetwork.StageData value)
	{
		RetryFlg = false;

		// On success the scene changes to edit mode. On failure a dialog offers RestartConnect,
		// which sends again, or CancelConnect, which asks to return to the menu.
		if (value.success)
		{
			Debug.Log("結果を送信しました");
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
		}
		else
		{
			Debug.Log("通信に失敗しました");
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY), new[] { gameObject, gameObject }, new[] { "RestartConnect", "CancelConnect" }, new[] { "yes", "no" }, -1, 0);
			return;
		}
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
	}
	//編集モード失敗時　ステージアップロードの続行を問う　ここより下
	void RestartConnect()
	{
		StartCoroutine(_RestartConnect());
	}
	IEnumerator _RestartConnect()
	{
		// Waits for the failure dialog to close before calling EndGame again.
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		EndGame();
	}
	void CancelConnect()
	{
		StartCoroutine(_CancelConnect());
	}
	IEnumerator _CancelConnect()
	{
		// Clears RetryFlg at once, waits for the open dialog to close, then asks whether to return
		// to the menu.
		RetryFlg = false;
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT), gameObject, "ReturnSelectMenu");
	}
	void ReturnSelectMenu()
	{
		StartCoroutine(_ReturnSelectMenu());
	}
	IEnumerator _ReturnSelectMenu()
	{
		// Clears RetryFlg and waits for any open dialog to close before loading edit mode.
		RetryFlg = false;
		while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
		{
			yield return null;
		}
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
	}


	//=============================================================================
	//ローカル機能
	//=============================================================================
	bool IsHeart()
	{
		// Derives the heart state from the button texture name; only the two "On" textures count
		// as true.
		return ((mHeartButton.TextureName == "Button_Heart_On") || (mHeartButton.TextureName == "Button_Heart_On_English"));
	}

	//======================================
	//ニューレコード
	//======================================	
	//---------------------------------
	//このスクリプトはゲームクリア時にニューレコードだった場合　
	//ダイアログを表示し　ユーザーネームと国タイプを返す
	//ダイアログを表示などの処理を書くスクリプトでは最後に
	//＞＞Scene_Challenge.cs　にメッソドを定義
	//---------------------------------
	private void UserEnterCallBack(string _userName, int _nationalFlag)
	{
		if (DebugManager.Instance.IsShowLog())
		{
			Debug.Log("_userName = " + _userName);
			Debug.Log("_nationalFlag = " + _nationalFlag);
		}
		// When IsNonEffectiveName returns true, this method stops there; it has been given this
		// method as the callback.
		if (mRankingEntryManager.IsNonEffectiveName(_userName, UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME))
		{
			return;
		}
		// Stores the entered name and flag, then sends the rank with the stopped stopwatch's time
		// and the selected ball name.
		StageEditDataManager.SetUserName(_userName);
		StageEditDataManager.SetNationalFlag(_nationalFlag);
		SingletonCustom<NiftyNetwork>.Instance.CallSendRank(_userName, _nationalFlag, new DateTime(0).AddSeconds(m_StopWatch.Elapsed.TotalSeconds).ToString("mm:ss.ff"), GetSelectBallName(), false, CallbackSendRank);
	}
	public void CallbackSendRank(NiftyNetwork.ReturnSendRank value)
	{
		// On failure a retry dialog is shown whose yes button calls RestartSendRank, and the scene
		// stays. On success the scene moves to the ranking, after a notice if the server reports
		// that the stage has switched.
		if (value.success)
		{
			if (DebugManager.Instance.IsShowLog())
			{
				Debug.Log("ランクを送信しました");
			}
		}
		else
		{
			if (DebugManager.Instance.IsShowLog())
			{
				Debug.Log("通信に失敗しました");
			}
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY), new[] { gameObject, null }, new[] { "RestartSendRank", string.Empty }, new[] { "yes", "no" });
			SingletonCustom<NiftyNetwork>.Instance.HideDialog();
			return;
		}
		if (value.switchStage)
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FINISH_AGGREGATE), null, string.Empty, -1, 0, 650, Define.IsEnglishLanguage() ? 450 : -1);
			SingletonCustom<NiftyNetwork>.Instance.HideDialog();
		}
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT, false);
	}
	//チャレンジ用ニューレコードダイアログ
	private void ChallengeNewRecord()
	{
		// Called from the Best Time dialog for registered players; it opens the same name entry
		// that unregistered players get directly.
		mRankingEntryManager.OpenDialog(UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME);
		Debug.Log("エントリーダイアログを表示する");

	}

	bool IsButtonActive()
	{
		// Buttons are active only while there is no network access, no fade, no edit help and no
		// open dialog.
		return !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()
			&& !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow()
			&& !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog();
	}
	//Debug
	public void Debug_Next()
	{
		// Advances the stored stage number by one and reloads the CHALLENGE scene, which then
		// shows the next numbered stage.
		SetSelectChallengeNo(GetSelectChallengeNo() + 1);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT, false);
	}
}
