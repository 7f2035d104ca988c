/*
 * Runs the result screen shown after a challenge stage ends. Outside code calls ChallengeClear or
 * ChallengeFailed, which award and save points, unlock stage lanes and balls, and choose which
 * button group to show for the current edit mode. On a clear, each earned amount goes into
 * pointGet and its label object into _labelList, in the same order. Update then steps through them
 * on unscaled time to slide each label in, raise the point counter and finally reveal the buttons.
 * StageDataCheck sets rewardType, which SelectRewardAd, VideoReward and VideoResult all read, so
 * it must run before them. For edit-mode stages, NextStage and EndGame send the result over the
 * network, and their callbacks either load the next stage or open retry dialogs that call back
 * into this object by method name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Challenge_Result : MonoBehaviour
{

    /* 編集イベント */
    public GameObject mClearAnchor;
    /// <summary>
    /// Root object switched on by ChallengeFailed, as mClearAnchor is by ChallengeClear.
    /// </summary>
    public GameObject mFailedAnchor;
    /// <summary>
    /// Setting animationStart on this mark is how ChallengeClear starts the clear effect;
    /// mFailedMark is started the same way on failure.
    /// </summary>
    public clearEffectScript mClearMark;
    public GameOverEffectScript mFailedMark;
    /// <summary>
    /// Point counter display. Update writes the running total to it, capped at
    /// GameSaveData.GAME_POINT_MAX, and VideoResult writes the saved total after a rewarded video.
    /// </summary>
    [SerializeField] private NumberSpriteManager m_Nsm = null;

    /// <summary>
    /// Label queued only on the first clear of a normal stage. Update calls
    /// GetComponent&lt;TweenPosition&gt;() on every queued label, so each label object needs that
    /// component, and its TweenColor children fade when the next label arrives.
    /// </summary>
    [SerializeField] private GameObject m_ClearPointGet			= null;
    /// <summary>
    /// Label for the bonus paid when the play count is a multiple of 4.
    /// </summary>
    [SerializeField] private GameObject m_OnceToFourTimesPointGet= null;
    /// <summary>
    /// Label for the bonus paid when the play count is a multiple of 10.
    /// </summary>
    [SerializeField] private GameObject m_OnceToTenTimesPointGet= null;
    /// <summary>
    /// Rewarded-video offer label. It is queued with a value of 0, so showing it does not move the
    /// counter. SelectRewardAd and PlayVideoAds hide it.
    /// </summary>
    [SerializeField] private GameObject m_Reward				= null;
    /// <summary>
    /// Delay passed to m_Dialog.Show when CheckBallRelease unlocks a ball.
    /// </summary>
    private float m_DelayTime = 1.1f;

    /// <summary>
    /// True after ChallengeClear and false after ChallengeFailed. It gates the label animation in
    /// Update, is sent to the server by NextStage and EndGame, and decides the retry counter in
    /// ClickRetryButton.
    /// </summary>
    private bool mClearFlg;            //チャレンジクリアフラグ
    private float mTime;               //クリアタイム
    private bool mIconAdFlg = false;           //広告ボタンフラグ
    /// <summary>
    /// In normal mode, ClickNextButton returns early while this is false. StageDataCheck clears it
    /// when there is no stage to move on to.
    /// </summary>
    private bool m_nextFlg;
    /// <summary>
    /// Records which request was last sent, so _RestartConnect repeats EndGame when true and
    /// NextStage when false.
    /// </summary>
    private bool mEndGameFlg;          //結果送信(EndGame)を要求したか
    /// <summary>
    /// Tinted gray when the next stage is unavailable and white when StageDataCheck finds it open.
    /// </summary>
    [SerializeField] private tk2dSprite m_nextButton;

    [SerializeField] private BallDialog m_Dialog = null;
    /// <summary>
    /// Seconds _ShowInterstitial waits before showing the failure interstitial.
    /// </summary>
    float FADE_IN_TIME = 0.25f;

    /// <summary>
    /// Point total before this result's additions. Update adds each dequeued value to it so the
    /// counter climbs one step per label instead of jumping to the final total.
    /// </summary>
    int prevPoint = 0;

    /// <summary>
    /// Stores the flag that NextStage and EndGame send to the server as mHeartFlg.
    /// </summary>
    public void SetHeartFlg(bool _flg)
    {
        mHeartFlg = _flg;
    }

    /// <summary>
    /// Receives the record string from ChallengeClear as is; NextStage and EndGame also log it.
    /// </summary>
    [SerializeField] private TextMesh m_Time = null;
    /// <summary>
    /// Shown only when ChallengeClear reports a new record.
    /// </summary>
    [SerializeField] private GameObject m_Best = null;

    //レクタングルダイアログ
    [Header("レクタングルダイアログ")]
    [SerializeField] private GameObject mAdDialog = null;
    private bool mShorRectangleFlg;
    /// <summary>
    /// Set to true by ClickCloseRectangle.
    /// </summary>
    private bool mDisableRectangleFlg;
    [Header("ボタンアンカー")]
    [SerializeField]
    private GameObject[] mButtonAnchor = new GameObject[0];
    [Header("ステセレボタン")]
    [SerializeField] private GameObject[] mStageSelectButton = new GameObject[0];

    [Header("戻るボタン")]
    [SerializeField] private GameObject[] mReturnButton = new GameObject[0];

    [Header("タイトルボタン")]
    [SerializeField] private GameObject mTitleButton = null;

    [Header("次へボタン")]
    [SerializeField] private GameObject[] mNextButton = new GameObject[0];
    [Header("もどるボタン(検索時)")]
    [SerializeField] private GameObject[] mReturnButtonSearch = new GameObject[0];

    [Header("クリアエフェクト")]
    [SerializeField] private GameObject mClearEffect = null;

    [Header("ゲームオーバーエフェクト")]
    [SerializeField] private GameObject mGameOverEffect = null;

    [Header("クリア時間")]
    [SerializeField] private GameObject mTimeLabel = null;

    [Header("ポイントラベル")]
    [SerializeField] private GameObject mPointLabelsAnchor = null;

    [Header("お気に入り登録促進")]
    [SerializeField] private GameObject m_FavoriteAnchor = null;

    [Header("ランキングボタン")]
    [SerializeField] private GameObject[] mRankingButton = new GameObject[0];

    //リトライボタン
    [Header("リトライボタン")]
    [SerializeField] private GameObject[] mRetryButton = new GameObject[0];

    /// <summary>
    /// Sum of the points this clear added. The reward label is queued only when this is nonzero,
    /// and VideoReward adds the same amount again as the doubled reward.
    /// </summary>
    private int totalAddPoint = 0;
    /// <summary>
    /// Set only through SetHeartFlg and sent with each network request.
    /// </summary>
    private bool mHeartFlg;
    private static readonly string PREF_OPEN_ERASER = "PREF_OPEN_ERASER";

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // Test plays from the stage editor hide every navigation anchor, leaving only the group
        // chosen below.
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
        {
            for (int i = 0; i < mButtonAnchor.Length; i++) mButtonAnchor[i].SetActive(false);
        }
        // Start turns on element 0 of one of the three mode groups. Element 1 of the same group
        // (the buttons) is turned on later, after the label animation or directly on a retry, so
        // each group array needs at least two entries.
        if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE)
        {
            if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
            {
                m_Challenge_Mode_Button_Group[0].SetActive(true);
                Debug.Log("モード：チャレンジ");
            }
            else
            {
                m_Other_Mode_Button_Group[0].SetActive(true);
                Debug.Log("モード：その他");
            }
        }
        else
        {
            m_Normal_Mode_Button_Group[0].SetActive(true);
        }


    }

    //リワードボタン
    [Header("リワードボタン")]
    [SerializeField] private tk2dSprite m_ChallengeFailRewardButton = null;

    /// <summary>
    /// Holds one point value per label, in step with _labelList. Update's state 2 dequeues exactly
    /// one value after each label it shows.
    /// </summary>
    Queue<int> pointGet = new Queue<int>();

    /// <summary>
    /// Assigned only inside ChallengeClear, always in the same branch that sets
    /// pointLabelAnimationFlg. Update reads its Count only while that flag is set.
    /// </summary>
    Queue<GameObject> _labelList;
    /// <summary>
    /// The label currently on screen. When the next label arrives, it is pushed up and faded out.
    /// </summary>
    GameObject prevLabel;

    [Header("ノーマルモードのボタン群")]
    [SerializeField] private GameObject[] m_Normal_Mode_Button_Group = new GameObject[0];

    [Header("チャレンジモードのボタン群")]
    [SerializeField] private GameObject[] m_Challenge_Mode_Button_Group = new GameObject[0];

    [Header("その他モードのボタン群")]
    [SerializeField] private GameObject[] m_Other_Mode_Button_Group = new GameObject[0];

    [Header("ポイントラベルテキスト：クリア")]
    [SerializeField] private TextMesh m_PointLabelText_CLEAR = null;

    [Header("ポイントラベルテキスト：プレゼント50P")]
    [SerializeField] private TextMesh m_PointLabelText_PRESENT_50P = null;

    [Header("ポイントラベルテキスト：プレゼント100P")]
    [SerializeField] private TextMesh m_PointLabelText_PRESENT_100P = null;

    /// <summary>
    /// クリア状態
    /// </summary>
    public void ChallengeClear(bool newRecord, string record)
    {
        // Plays the clear sound and effect, then fills the two queues that Update animates. The
        // saved point total is raised at once, while the counter on screen catches up during the
        // animation.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CLEAR);

        mClearMark.animationStart = true;

        mClearFlg = true;
        m_nextFlg = true;
        m_Time.text = record;
        m_Time.fontSize = 32;
        m_Best.SetActive(newRecord);

        // Normal (non-edit) stages pay a first-clear bonus plus play-count bonuses, and they
        // update lane unlocks through StageDataCheck.
        if (StageEditDataManager.GetEditModeType () == StageEditDataManager.EDHIT_MODE.NONE) {
			prevPoint = GameSaveData.GetGamePoint ();
			Queue<GameObject> pointLabelTextQueue = new Queue<GameObject> ();
			// A false result means this stage has never been cleared. Saving it as cleared here,
			// before StageDataCheck(true) runs, matters because StageDataCheck counts cleared
			// stages in the lane, so this clear counts toward the three needed.
			if (GameSaveData.LoadStageData (Scene_Challenge.GetSelectChallengeNo ()) == false) {
                //ポイント増加処理
				GameSaveData.SaveStageData (Scene_Challenge.GetSelectChallengeNo (), "true");
                // The bonus scales the 50-point base, and the cast truncates. A bonus of 0.2 gives
                // 50 × 1.2 = 60, and 0.25 gives 62.5, which becomes 62. Mathf.Abs keeps the amount
                // from going negative.
                int _addValue1 = (int)Mathf.Abs(50 * (1 + GameSaveData.GetBallRewardBonus(Scene_Challenge.GetSelectBallName())));
				m_PointLabelText_CLEAR.text = "CLEAR     " + _addValue1 + "P";
				GameSaveData.AddGamePoint (_addValue1);
				pointGet.Enqueue (_addValue1);

                totalAddPoint += _addValue1;

				pointLabelTextQueue.Enqueue (m_ClearPointGet);
				// The stage number passed here is the selected index plus one, the same number
				// StageDataCheck works with.
				CheckBallRelease (Scene_Challenge.GetSelectChallengeNo () + 1);
			}
			// The two bonuses are checked separately, so a count that is a multiple of 20, such as
			// 20 or 40, pays both and queues both labels. A count of 0 also passes both tests.
			int _playCnt = Challenge_Data.GetPlayCount ();
			Debug.Log ("PLAYCOUNT_" + _playCnt);
			if (_playCnt % 4 == 0) {
				Debug.Log ("50PGET");
				int _addValue2 = (int)Mathf.Abs(50 * (1 + GameSaveData.GetBallRewardBonus(Scene_Challenge.GetSelectBallName())));
				m_PointLabelText_PRESENT_50P.text = "PRESENT     " + _addValue2 + "P";
				GameSaveData.AddGamePoint (_addValue2);
				pointGet.Enqueue (_addValue2);
                totalAddPoint += _addValue2;
				pointLabelTextQueue.Enqueue (m_OnceToFourTimesPointGet);
			}
			if (_playCnt % 10 == 0) {
				Debug.Log ("100PGET");
				int _addValue3 = (int)Mathf.Abs(100 * (1 + GameSaveData.GetBallRewardBonus(Scene_Challenge.GetSelectBallName())));
				m_PointLabelText_PRESENT_100P.text = "PRESENT     " + _addValue3 + "P";
				GameSaveData.AddGamePoint (_addValue3);
				pointGet.Enqueue (_addValue3);
                totalAddPoint += _addValue3;
				pointLabelTextQueue.Enqueue (m_OnceToTenTimesPointGet);
			}
            // The video offer goes last and only when something was earned, because VideoReward
            // pays totalAddPoint again.
            if(AdManager.Instance.IsCanPlayVideoAd(false) && totalAddPoint != 0)
            {
                pointGet.Enqueue(0);
                pointLabelTextQueue.Enqueue(m_Reward);
            }

			_labelList = pointLabelTextQueue;
			// Starts the step sequence in Update. The queue may be empty, in which case Update
			// shows the buttons on its first frame.
			pointLabelAnimationFlg = true;

			// Runs after the first-clear save above, so the lane count includes this stage. It may
			// also disable the next button.
			StageDataCheck (true);
        }


        //編集モードなら
        else
        {
            //お気に入り促進
            if (StageEditDataManager.GetEditModeType () != StageEditDataManager.EDHIT_MODE.TEST && !StageEditDataManager.CheckEditModeType (StageEditDataManager.EDHIT_MODE.CHALLENGE) &&
                StageEditDataManager.GetPlayCount () > 0 && StageEditDataManager.GetPlayCount () % 10 == 0 && !Scene_Challenge.gsIsHeart)
            {
                m_FavoriteAnchor.SetActive (true);
            }
            // SEARCH results, and the last MYLIST entry, have no next stage to offer, so the
            // normal anchors are swapped for the search return buttons.
            if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.SEARCH || 
				(StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.MYLIST && SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() == SingletonCustom<NiftyNetwork>.Instance.GetmyListNum()))
            {
                for (int i = 0; i < mButtonAnchor.Length; i++) mButtonAnchor[i].SetActive(false) ;
                for (int i = 0; i < mReturnButtonSearch.Length; i++) mReturnButtonSearch[i].SetActive(true) ;
            }

            //テスト・マイリスト・チャレンジ以外なら

            if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST
                && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.MYLIST
                && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
            {
                if (Scene_Challenge.gsChallengeRetry == 0)
                {

                    // Edit-mode clears have no first-clear bonus; only the two play-count bonuses
                    // and the video offer can be queued.
                    pointLabelAnimationFlg = true;
                    prevPoint = GameSaveData.GetGamePoint();
                    Queue<GameObject> pointLabelTextQueue = new Queue<GameObject>();

                    int _playCnt = Challenge_Data.GetPlayCount();

                    Debug.Log("プレイ回数 = " + _playCnt);

                    if (_playCnt % 4 == 0)
                    {
                        int _addValue2 = (int)Mathf.Abs(50 * (1 + GameSaveData.GetBallRewardBonus(Scene_Challenge.GetSelectBallName())));
                        m_PointLabelText_PRESENT_50P.text = "PRESENT     " + _addValue2 + "P";
                        GameSaveData.AddGamePoint(_addValue2);
                        pointGet.Enqueue(_addValue2);
                        totalAddPoint += _addValue2;
                        pointLabelTextQueue.Enqueue(m_OnceToFourTimesPointGet);
                    }
                    if (_playCnt % 10 == 0)
                    {
                        int _addValue3 = (int)Mathf.Abs(100 * (1 + GameSaveData.GetBallRewardBonus(Scene_Challenge.GetSelectBallName())));
                        m_PointLabelText_PRESENT_100P.text = "PRESENT     " + _addValue3 + "P";
                        GameSaveData.AddGamePoint(_addValue3);
                        pointGet.Enqueue(_addValue3);
                        totalAddPoint += _addValue3;
                        pointLabelTextQueue.Enqueue(m_OnceToTenTimesPointGet);
                    }
                    if (AdManager.Instance.IsCanPlayVideoAd(false) && totalAddPoint != 0)
                    {
                        pointGet.Enqueue(0);
                        pointLabelTextQueue.Enqueue(m_Reward);
                    }

                    _labelList = pointLabelTextQueue;
				}
                else
                {
                    // A retry skips the animation: the interstitial shows at once and element 1 of
                    // the mode's button group is turned on directly.
                    Debug.Log("インステ_エディット");
                    AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.EDIT_CLEAR);
                    if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
                        m_Other_Mode_Button_Group[1].SetActive(true);
                    else
                        m_Challenge_Mode_Button_Group[1].SetActive(true);

                }
			}
			else
			{
				// TEST, MYLIST and CHALLENGE clears award no points. They show the interstitial
				// and buttons right away, and pointLabelAnimationFlg stays false.
				Debug.Log("インステ_エディット");
				AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.EDIT_CLEAR);
				if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
					m_Other_Mode_Button_Group[1].SetActive(true);
				else
					m_Challenge_Mode_Button_Group[1].SetActive(true);
			}
        }
		// Turned on after the queues are built, whichever branch ran above.
		mClearAnchor.SetActive(true);

        //アプリのレビュー
		if (PlayerPrefs.GetInt (Define.SAVE_REVIEW_FLG + Define.REVIEW_VERSION_NO) == 0) {
			PlayerPrefs.SetInt (Define.SAVE_CHALLENGE_REVIEW_COUNT + Define.REVIEW_VERSION_NO, PlayerPrefs.GetInt (Define.SAVE_CHALLENGE_REVIEW_COUNT + Define.REVIEW_VERSION_NO) + 1);
			PlayerPrefs.Save ();
			if (PlayerPrefs.GetInt (Define.SAVE_CHALLENGE_REVIEW_COUNT + Define.REVIEW_VERSION_NO) == Define.REVIEW_START_INTERVAL ||
				PlayerPrefs.GetInt (Define.SAVE_CHALLENGE_REVIEW_COUNT + Define.REVIEW_VERSION_NO) % Define.REVIEW_INTERVAL == 0) {
				ShowReview ();
			}
		}
	}

    /// <summary>
    /// Waits FADE_IN_TIME seconds, then shows the game-over interstitial for normal mode or the
    /// edit-mode one otherwise.
    /// </summary>
    IEnumerator _ShowInterstitial()
    {
        yield return new WaitForSeconds(FADE_IN_TIME);

        if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
        {
            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.GAMEOVER);
        }
        else
        {
            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.EDIT_GAMEOVER);
        }
    }

    /// <summary>
    /// Adds unscaled delta only while timeScale is above zero, so a pause freezes the label steps.
    /// It is reset to 0 after each value is added.
    /// </summary>
    float currentUnScaleTime = 0f;
    bool pointLabelAnimationFlg = false;
    /// <summary>
    /// Step state for the label sequence. 0 clears prevLabel, 1 waits past 0.3 s and shows the next
    /// label, 2 waits past 0.6 s and adds its value, and 3 means every label is done.
    /// </summary>
    int stateIndex = 0;

	void Update()
    {
        if (mClearFlg && pointLabelAnimationFlg)
        {
            if (Time.timeScale > 0f) currentUnScaleTime += Time.unscaledDeltaTime;
			// With nothing queued, for example a replayed normal stage on a play count with no
			// bonus, the buttons and interstitial appear on the first frame and the sequence ends.
			if (_labelList.Count == 0 && stateIndex == 0) {   // ラベルがなかったら
				Debug.Log ("ラベルなし");
				//ボタンを表示させる
				if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
				{
					m_Normal_Mode_Button_Group[1].SetActive(true);
				}
				else
				{
					if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
						m_Challenge_Mode_Button_Group[1].SetActive(true);
					else
						m_Other_Mode_Button_Group[1].SetActive(true);
				}
				
				pointLabelAnimationFlg = false;
				currentUnScaleTime = 0f;

                if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
                {
                    Debug.Log("インステ_通常");
                    AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.CLEAR);
                }
                else
                {
                    Debug.Log("インステ_エディット");
                    AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.EDIT_CLEAR);
                }
                
                return;
            }
			switch (stateIndex)
			{
			case 0:
				// Runs for one frame only, so a new sequence never pushes a label left over from
				// an earlier one.
				prevLabel = null;
				stateIndex++;
				break;
			case 1:
				// The timer is not reset between states 1 and 2, so each label appears about 0.3 s
				// after the previous value and its own value is added at about 0.6 s.
				if (currentUnScaleTime > 0.3f)
				{
					if (_labelList.Count != 0)
					{
						if(prevLabel != null)
						{
							// Moves the old label 100 local units up over 0.4 s from where it
							// stands and fades its children, making room for the new label.
							Vector3 position = prevLabel.transform.localPosition + new Vector3(0,100,0);
							prevLabel.GetComponent<TweenPosition>().Play(prevLabel.transform.localPosition,position, 0.4f, 0f);
							TweenColor[] tcs;
							tcs = prevLabel.GetComponentsInChildren<TweenColor>();
							foreach(TweenColor tc in tcs) tc.Play();
						}
                        GameObject _label = _labelList.Dequeue();
						_label.GetComponent<TweenPosition>().Play();
						prevLabel = _label;
						stateIndex++;
					}
					else
					{
						// No label remains, so the sequence goes to the finishing check below. The
						// timer is already past 0.3 s here, so that check passes on this same
						// frame.
						stateIndex = 3;
					}
				}
				break;
			case 2:
				if (currentUnScaleTime > 0.6f)
				{
					// Takes the value paired with the label just shown; the reward label adds 0.
					int point = pointGet.Dequeue();
					prevPoint += point;
                    // Only the display is capped; prevPoint keeps counting past GAME_POINT_MAX.
                    m_Nsm.SetNumber(prevPoint <= GameSaveData.GAME_POINT_MAX ? prevPoint.ToString() : GameSaveData.GAME_POINT_MAX.ToString(),-1,-1);
                    
					currentUnScaleTime = 0f;
					stateIndex = 1;

					// After the final value the interstitial shows at once, and the buttons follow
					// about 0.3 s later through state 1 and the check below.
					if (_labelList.Count == 0)
					{
                        if(StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
                        {
                            Debug.Log("インステ_通常");
                            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.CLEAR);
                        }
                        else
                        {
                            Debug.Log("インステ_エディット");
                            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.EDIT_CLEAR);
                        }
					}
                }
				break;
			}

			// Reveals the mode's buttons and stops the sequence. stateIndex goes back to 0 so a
			// later run starts clean.
			if(_labelList.Count == 0 && stateIndex == 3 && currentUnScaleTime > 0.1f)
			{
				if(StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
				{
					m_Normal_Mode_Button_Group[1].SetActive(true);
				}
				else
				{
					if(StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
						m_Challenge_Mode_Button_Group[1].SetActive(true);
					else
						m_Other_Mode_Button_Group[1].SetActive(true);
				}

				pointLabelAnimationFlg = false;
				currentUnScaleTime = 0f;

				stateIndex = 0;
			}
        }
	}

    /// <summary>
    /// Looks up the ball tied to this stage number and returns when there is none or it was already
    /// released. It saves the release before showing the dialog, so the dialog appears once per
    /// ball. The Japanese name is used only when the system language is Japanese; every other
    /// language gets the English name.
    /// </summary>
    void CheckBallRelease(int _stageNum)
    {
        //報酬の獲得時にボールを獲得したかどうか
        if (Challenge_Data.BallNames.ContainsKey(_stageNum) == false) return;

        string _ballName = Challenge_Data.BallNames[_stageNum];
        if(GameSaveData.GetBallRelease(_ballName) == 1)
        {
            return;
        }
        string _releaseBallName = Challenge_Data.BallNameJapanese[_ballName];
        if(Application.systemLanguage != SystemLanguage.Japanese)
        {
            _releaseBallName = Challenge_Data.BallNameEnglish[_ballName];
        }
        //表示
        GameSaveData.SetBallRelease(_ballName);
        m_Dialog.Show(m_DelayTime, _releaseBallName, _ballName);
    }

    //レビューボタン
	public void ShowReview()
	{
		// Sets the three button captions, then shows the prompt. Only an accepting answer opens
		// the store page and sets the flag that stops ChallengeClear from counting further. Any
		// other answer leaves the counter running, so the prompt returns at the next interval.
		DialogManager.Instance.SetLabel(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.REVIEW_RATE_NOW), TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.REVIEW_LATER), TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.REVIEW_CLOSE));
		DialogManager.Instance.ShowSelectDialog(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.REVIEW_DIALOG_TEXT), 
		(bool result) =>
		{
			if (result) 
			{
				//レビューページへ飛ぶ
				Application.OpenURL(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.MARKET_URL));
				PlayerPrefs.SetInt(Define.SAVE_REVIEW_FLG + Define.REVIEW_VERSION_NO, 1);
				PlayerPrefs.Save();
			}
		});
	}


    /// <summary>
    /// 失敗状態
    /// </summary>
    public void ChallengeFailed(bool _editMode)
    {
        // The interstitial coroutine waits before showing the ad. StageDataCheck(false) works out
        // rewardType without saving any unlock, and it must run before SelectRewardAd, which picks
        // the video button sprite from it.
        StartCoroutine(_ShowInterstitial());
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GAMEOVER);
        StageDataCheck(false);
        SelectRewardAd();

        if (_editMode)
        {
            //お気に入り促進
            if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST && !StageEditDataManager.CheckEditModeType (StageEditDataManager.EDHIT_MODE.CHALLENGE) && Random.Range (0,10) > 8 && !Scene_Challenge.gsIsHeart)
            {
                m_FavoriteAnchor.SetActive (true);
            }
            if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.SEARCH
                || (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.MYLIST && SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() == SingletonCustom<NiftyNetwork>.Instance.GetmyListNum()))
            {
                for (int i = 0; i < mButtonAnchor.Length; i++) mButtonAnchor[i].SetActive(false);
                for (int i = 0; i < mReturnButtonSearch.Length; i++) mReturnButtonSearch[i].SetActive(true);
            }
        }
        mFailedMark.animationStart = true;
        mClearFlg = false;        //クリアフラグ
        mFailedAnchor.SetActive(true);
    }

    /// <summary>
    /// Cast to int to index RewardAd_SpriteText, so the order here fixes which sprite each reward
    /// shows: SKIP_STAGE gets the first sprite, POINT_GET the second, POINT_DOUBLE_GET the third.
    /// </summary>
    private enum RewardType
    {
        SKIP_STAGE,
        POINT_GET,
        POINT_DOUBLE_GET,
    }

    private string[] RewardAd_SpriteText = new string[3] { "Button_Video_00", "Button_Video_01", "Button_Video_02" };
    /// <summary>
    /// StageDataCheck overwrites this on every result, and VideoReward switches it to
    /// POINT_DOUBLE_GET after a clear.
    /// </summary>
    private RewardType rewardType = RewardType.POINT_GET;
    /// <summary>
    /// Stages are grouped in lanes of five, using the 1-based stage number. Lane n covers saved
    /// indices (n − 1) × 5 to n × 5 − 1, and the next lane is released once three of those are
    /// cleared. Unlocks are written only when _isClear is true, so a failure just decides
    /// rewardType.
    /// </summary>
    void StageDataCheck(bool _isClear)
    {
        int _stageNum = Scene_Challenge.GetSelectChallengeNo() + 1;

        // The final stage of all areas has no next stage, so it offers points rather than a skip,
        // and after a clear the next button is grayed out and disabled.
        if (_stageNum == Define.STAGE_NUM * SingletonCustom<ChallengeStageData>.Instance.GetAreaNum())
        {
            Debug.Log("<color=yellow>STAGE_IS_END</color>");
            rewardType = RewardType.POINT_GET;
            if (_isClear)
            {
                m_nextFlg = false;
                m_nextButton.color = Color.gray;
            }
            return;
        }
        
        // The stage is not the fifth of its lane, so the next stage sits in the same lane.
        if (_stageNum % 5 != 0)
        {   // 最終"列"でなければ
            Debug.Log("NO_LAST_STAGE");

            if (_isClear) GameSaveData.LoadBlockReleaseData(Scene_Challenge.GetSelectChallengeNo());

            // Index 7 is stage 8, and CeilToInt(8 / 5f) = 2, so it is in lane 2. Index 4 is stage
            // 5, which is lane 1.
            int _laneNum = Mathf.CeilToInt((Scene_Challenge.GetSelectChallengeNo() + 1) / 5f);// 何列目のステージを遊んだか
            Debug.Log("チャレンジ番号" + (Scene_Challenge.GetSelectChallengeNo() + 1) + "列番号" + _laneNum);

            bool _isUnlocked = GameSaveData.LoadBlockReleaseData(_laneNum);
            Debug.Log("<color=red> THIS_STAGE_LANE_BLOCK_UNLOCK </color>/ " + _isUnlocked);

            if (_isUnlocked)
            {   // 次のステージは解放されているか
                rewardType = RewardType.POINT_GET;
                Debug.Log("NEXT_STAGE_<color=yellow>UNLOCK</color>");
            }
            else
            {   // 次のステージが未解放のとき
                // For lane 2 this scans saved indices 5 to 9 inclusive.
                int _beginLaneNum = (_laneNum - 1) * 5;
                int _endLaneNum = _laneNum * 5 - 1;

                int _clearNum = 0;
                for (int i = _beginLaneNum; i <= _endLaneNum; i++)
                {
                    if (GameSaveData.LoadStageData(i))
                    {
                        _clearNum++;
                    }
                }

                // On a clear, meeting the three-stage rule releases the following lane. rewardType
                // set here is then overwritten by the next-stage check below.
                if (_clearNum >= 3)
                {   // 3つクリアなら開放
                    rewardType = RewardType.POINT_GET;
                    if(_isClear)
                    {
                        Debug.Log("開放 / " + (_laneNum + 1)+ "列目");
                        GameSaveData.SaveBlockReleaseData(_laneNum + 1, "true");
                    }
                }


                // The video offers a skip only when the stage right after this one has no clear
                // record.
                if (GameSaveData.LoadStageData(Scene_Challenge.GetSelectChallengeNo() + 1) == true)
                {   // 次のステージ解放されているか
                    rewardType = RewardType.POINT_GET;
                    Debug.Log("NEXT_STAGE_<color=yellow>UNLOCK</color>");
                }
                else
                {
                    rewardType = RewardType.SKIP_STAGE;
                    Debug.Log("NEXT_STAGE_<color=red>LOCK</color>");
                }
            }
        }
        else
        {
            // A stage number that is a multiple of five ends its lane, so the next stage lives in
            // lane + 1, and that lane's release decides the outcome.
            Debug.Log("LAST_STAGE");
            

            int _laneNum = Mathf.CeilToInt((Scene_Challenge.GetSelectChallengeNo() + 1) / 5f); // 何列目のステージを遊んだか

            // Index 9 is stage 10 in lane 2, so this reads lane 3's release.
            bool _isUnlocked = GameSaveData.LoadBlockReleaseData(_laneNum + 1);

            if (_isUnlocked == false)
            {   // 開放できるかどうか
                Debug.Log("開放処理開始");

                int _beginLaneNum = (_laneNum - 1) * 5;
                int _endLaneNum = _laneNum * 5 - 1;

                int _clearNum = 0;
                for (int i = _beginLaneNum; i <= _endLaneNum; i++)
                {
                    if (GameSaveData.LoadStageData(i))
                    {
                        _clearNum++;
                    }
                }

                if (_clearNum >= 3)
                {   // 3つクリアなら開放

                    // Same three-of-five rule as above, but here it also whitens the next button,
                    // because releasing the lane opens the next stage at once.
                    if (_isClear)
                    {
                        Debug.Log("開放 / " + (_laneNum + 1) + "列目");
                        GameSaveData.SaveBlockReleaseData(_laneNum + 1, "true");
                    }
                    rewardType = RewardType.POINT_GET;
                    m_nextButton.color = Color.white;
                }
                else if (GameSaveData.LoadStageData(Scene_Challenge.GetSelectChallengeNo() + 1) == true)
                {   // 次のステージ解放されているか
                    m_nextButton.color = Color.white;
                    rewardType = RewardType.POINT_GET;
                    Debug.Log("NEXT_STAGE_<color=yellow>UNLOCK</color>");
                }
                else
                {
                    // Neither the lane nor the next stage is open, so the next button is disabled
                    // and the video offers a skip instead.
                    m_nextFlg = false;
                    m_nextButton.color = Color.gray;
                    rewardType = RewardType.SKIP_STAGE;
                    Debug.Log("NEXT_STAGE_<color=red>LOCK</color>");
                }



            }
            else
            {
                rewardType = RewardType.POINT_GET;
                Debug.Log("NEXT_STAGE_<color=yellow>UNLOCK</color>");
            }
        }
    }

    /// <summary>
    /// ボタン処理
    /// </summary>
    public void ClickTitleButton()
    {
        // Every scene change in this class is refused while a fade is running, so repeated taps do
        // not start a second transition.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT);
        Scene_Challenge.RetryFlg = false;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    /// <summary>
    /// Records the retry for ChallengeClear: 2 after a clear, and 1 after a failure unless an
    /// earlier clear already set 2. Any nonzero value blocks the edit-mode point bonuses.
    /// </summary>
    public void ClickRetryButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        Scene_Challenge.RetryFlg = false;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
        if (mClearFlg)
            Scene_Challenge.gsChallengeRetry = 2;
        else if (Scene_Challenge.gsChallengeRetry != 2)
            Scene_Challenge.gsChallengeRetry = 1;
    }

    //チャレンジ選択へ
    public void ClickChallengeButton()
    {
        // Normal and CHALLENGE modes go back to stage select. The online modes send the final
        // result through EndGame, and SEARCH does nothing but play the sound.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        Scene_Challenge.RetryFlg = false;
        switch (StageEditDataManager.GetEditModeType())
        {
            case StageEditDataManager.EDHIT_MODE.NONE:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT);
                break;
            case StageEditDataManager.EDHIT_MODE.RANDOM:
		    case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
            case StageEditDataManager.EDHIT_MODE.EASY:
            case StageEditDataManager.EDHIT_MODE.HARD:
            case StageEditDataManager.EDHIT_MODE.NEW:
            case StageEditDataManager.EDHIT_MODE.MYLIST:
                Debug.Log("次のステージを探しています...");
                EndGame();
                break;
            case StageEditDataManager.EDHIT_MODE.SEARCH:
                break;
            case StageEditDataManager.EDHIT_MODE.CHALLENGE:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT);
                break;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    public void ClickNextButton()
    {
        // In normal mode the button stays inert while StageDataCheck has disabled it. Otherwise it
        // moves the selected index on by one and reloads the challenge scene.
        if (!m_nextFlg && StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE) return;
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        Scene_Challenge.RetryFlg = false;
        switch (StageEditDataManager.GetEditModeType())
        {
            case StageEditDataManager.EDHIT_MODE.NONE:
                Scene_Challenge.SetSelectChallengeNo(Scene_Challenge.GetSelectChallengeNo() + 1);
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT);
                break;
            case StageEditDataManager.EDHIT_MODE.RANDOM:
		    case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
            case StageEditDataManager.EDHIT_MODE.EASY:
            case StageEditDataManager.EDHIT_MODE.HARD:
            case StageEditDataManager.EDHIT_MODE.NEW:
            case StageEditDataManager.EDHIT_MODE.MYLIST:
                Debug.Log("次のステージを探しています...");
                NextStage();
                break;
            case StageEditDataManager.EDHIT_MODE.SEARCH:
                break;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    //ランキングボタン
    public void ClickRankingButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        Scene_Challenge.RetryFlg = false;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    //もどるボタン
    public void ClickReturnButton()
    {
        // Editor tests go back to the stage editor and CHALLENGE goes to edit mode. Every other
        // mode reports the result through EndGame, whose callback changes scene.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        Scene_Challenge.RetryFlg = false;
        switch (StageEditDataManager.GetEditModeType())
        {
            case StageEditDataManager.EDHIT_MODE.TEST:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.STAGE_EDIT, LoadingManager.FADE_TYPE.OUT);
                break;
            case StageEditDataManager.EDHIT_MODE.CHALLENGE:
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
                break;
            default:
                EndGame();
                break;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    //リワード広告閉じる
    public void ClickCloseRectangle()
    {
        // Only sets the flag and plays the sound.
        mDisableRectangleFlg = true;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    //ツイートボタン
    public void ClickTwitterButton()
    {
        // Picks the share text by language and hands it to AdManager; no fade is started here.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        
        //シェア文章
        if (Define.IsEnglishLanguage())
        { 
            AdManager.Instance.ShowShareTwitter("[World Spin]" + System.Environment.NewLine + 
		                                    "An action-puzzle game that anyone can enjoy!!" + System.Environment.NewLine + 
		                                    "Playing the \'\'World Spin\'\' current" + System.Environment.NewLine + 
		                                    "https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.turnworldcenter&hl=en");
        }
        else
        {
            AdManager.Instance.ShowShareTwitter("[World Spinで回る]" + System.Environment.NewLine + 
                                            "手軽に簡単に誰でもできるアクションパズルが登場！！" + System.Environment.NewLine + 
                                            "現在 World Spin をプレイ中！" + System.Environment.NewLine + 
                                            "https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.turnworldcenter&hl=ja");
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    //ラインボタン
    public void ClickLineButton()
    {
        //シェア文章
        if (Define.IsEnglishLanguage())
        {
            // Same share text as ClickTwitterButton, sent through ShowShareLine, with no fade
            // check before it.
            AdManager.Instance.ShowShareLine("[World Spin]" + System.Environment.NewLine + 
		                                 "An action-puzzle game that anyone can enjoy!!" + System.Environment.NewLine + 
		                                 "Playing the \'\'World Spin\'\' current" + System.Environment.NewLine + 
		                                 "https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.turnworldcenter&hl=en");
        }
        else
        {
            AdManager.Instance.ShowShareLine("[World Spin]" + System.Environment.NewLine + 
                                             	"手軽に簡単に誰でもできるアクションパズルが登場！！" + System.Environment.NewLine + 
                                             	"現在 World Spin をプレイ中！" + System.Environment.NewLine + 
                                             	"https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.turnworldcenter&hl=ja");
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
    }

    /// <summary>
    /// クリア状態取得
    /// </summary>
    /// <returns></returns>
    public bool IsClear()
    {
        // The flag from the last ChallengeClear or ChallengeFailed call.
        return mClearFlg;
    }

    /// <summary>
    /// 次のステージへ
    /// </summary>
    public void NextStage()
    {
        // Clears mEndGameFlg so a failed request is retried as NextStage. It sends the play count
        // with the clear and heart flags, and CallbackGetStage handles the reply.
        Debug.Log("次のステージを探しています...");
        Debug.Log ("クリア時間 = " + m_Time.text);
        Scene_Challenge.RetryFlg = false;
        mEndGameFlg = false;
        SingletonCustom<NiftyNetwork>.Instance.CallNextStage(StageEditDataManager.GetEditStagePlayNum(), mClearFlg, mHeartFlg, false, CallbackGetStage);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    /// <summary>
    /// 次のステージがない場合
    /// </summary>
    public void EndGame()
    {
        // Sets mEndGameFlg so a failed request is retried as EndGame; CallbackEndGame handles the
        // reply.
        Debug.Log("結果を送信...");
        Debug.Log ("クリア時間 = " + m_Time.text);
        Scene_Challenge.RetryFlg = false;
        mEndGameFlg = true;
        SingletonCustom<NiftyNetwork>.Instance.CallEndGame(StageEditDataManager.GetEditStagePlayNum(), mClearFlg, mHeartFlg, false, CallbackEndGame);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    /// <summary>
    /// On failure it opens a yes/no dialog whose buttons call RestartConnect or CancelConnect on
    /// this object by name, so those method names must stay as they are.
    /// </summary>
    public void CallbackGetStage(NiftyNetwork.StageData value)
    {
        Scene_Challenge.RetryFlg = false;
        if (value.success)
        {
            Debug.Log("ステージが見つかりました");
        }
        else
        {
            Debug.Log("通信に失敗しました");
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                 TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY),
                 new[] { gameObject, gameObject }, new[] { "RestartConnect", "CancelConnect" },
                new[] { "yes", "no" }, -1f, 0f);
            return;
        }
        // Resets the play count for the newly fetched stage, and passes the clear rate from
        // CheckClearRate formatted with two decimals, so 0.3333 is stored as "0.33".
        StageEditDataManager.ResetEditStagePlayNum();
        StageEditDataManager.SetEditStageData(value.stageData, value.stageName, value.stageId, NiftyNetwork.CheckClearRate(value.playNum, value.clearNum).ToString("F2"), value.bestTime);
        Debug.Log("ステージID : " + value.stageId);
        // Marks the coming play as a first attempt, which lets ChallengeClear pay edit-mode
        // bonuses again.
        Scene_Challenge.gsChallengeRetry = 0;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT);
    }

    /// <summary>
    /// Success goes to edit mode. Failure offers the same retry dialog as CallbackGetStage.
    /// </summary>
    public void CallbackEndGame(NiftyNetwork.StageData value)
    {
        Scene_Challenge.RetryFlg = false;
        if (value.success)
        {
            Debug.Log("結果を送信しました");
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
        }
        else
        {
            Debug.Log("通信に失敗しました");
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY),
                new[] { gameObject, gameObject }, new[] { "RestartConnect", "CancelConnect" },
                new[] { "yes", "no" }, -1f, 0f);
        }
    }

    void RestartConnect()
    {
        StartCoroutine(_RestartConnect());
    }

    /// <summary>
    /// Waits until the dialog that called it has closed before sending the request again, so the
    /// new dialog or scene change does not overlap it.
    /// </summary>
    IEnumerator _RestartConnect()
    {
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() == true) yield return null;
        if (!mEndGameFlg)
        {
            NextStage();
        }
        else
        {
            EndGame();
        }
    }

    void CancelConnect()
    {
        StartCoroutine(_CancelConnect());
    }

    /// <summary>
    /// Once the retry dialog closes, it asks to return. Its only answer calls ReturnTitle by name,
    /// which loads the EDIT_MODE scene.
    /// </summary>
    IEnumerator _CancelConnect()
    {
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() == true) yield return null;
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT),
                gameObject, "ReturnTitle");
    }

    void ReturnTitle()
    {
        StartCoroutine(_ReturnTitle());
    }

    IEnumerator _ReturnTitle()
    {
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() == true) yield return null;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
    }

    /// <summary>
    /// When no video can play, both video buttons are hidden. Otherwise the fail button's sprite is
    /// chosen by rewardType, and SetSprite is called only when the sprite actually differs.
    /// </summary>
    void SelectRewardAd()
    {
        if(AdManager.Instance.IsCanPlayVideoAd(false) == false)
        {
            m_ChallengeFailRewardButton.gameObject.SetActive(false);
			m_Reward.SetActive(false);
            return;
        }

        tk2dSprite _tk2dSprite = m_ChallengeFailRewardButton;
        if (_tk2dSprite == null) return;

        string _nextSpriteName = RewardAd_SpriteText[(int)rewardType];
        int _spriteid = _tk2dSprite.GetSpriteIdByName(_nextSpriteName);

        if (_tk2dSprite.spriteId != _spriteid)
        {
            _tk2dSprite.SetSprite(_spriteid);
        }
    }

    /// <summary>
    /// After a failure, POINT_GET adds a flat 100 points before the video plays, and SKIP_STAGE
    /// just plays it. After a clear, the points earned are added a second time.
    /// </summary>
    public void VideoReward()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0F, 1F, 1F);
        if (SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())
        {
            if (rewardType == RewardType.POINT_GET)
            {
                GameSaveData.SetGamePoint(GameSaveData.GetGamePoint() + 100);
                PlayVideoAds();

            }
            else if(rewardType == RewardType.SKIP_STAGE)
            {
                PlayVideoAds();
            }
        }
        else
        {
            // Switched here so PlayVideoAds hides the clear reward label and VideoResult shows the
            // doubled message.
            rewardType = RewardType.POINT_DOUBLE_GET;
            Debug.Log(totalAddPoint);
            GameSaveData.SetGamePoint(GameSaveData.GetGamePoint() + totalAddPoint);

            // Saved for VideoResult's message. Earning 60 and 50 gives totalAddPoint 110: another
            // 110 is added here and the dialog reports 220.
            GameSaveData.SetChallengeTotalAddPoint(totalAddPoint);
            PlayVideoAds();
        }
    }

    /// <summary>
    /// Starts the video with VideoResult as its completion callback, then hides whichever reward
    /// button was used, so it cannot be pressed twice.
    /// </summary>
    void PlayVideoAds()
    {
        AdManager.Instance.PlayVideoAd(VideoResult);
        if(rewardType == RewardType.POINT_GET || rewardType == RewardType.SKIP_STAGE)
        {
            m_ChallengeFailRewardButton.gameObject.SetActive(false);
        }
        else
        {
            m_Reward.SetActive(false);
        }
    }

    void VideoResult()
    {
        // Skip moves on to the next stage. The point rewards show a dialog and refresh the counter
        // from the saved total, which VideoReward already raised.
        switch (rewardType)
        {
            case RewardType.SKIP_STAGE:
                NextChallenge();
                break;
            case RewardType.POINT_GET:
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                    TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.GET_100P),
                        null, string.Empty, -1f, 0, -1f, 160 * 1);
                m_Nsm.SetNumber(GameSaveData.GetGamePoint().ToString());
                break;
			case RewardType.POINT_DOUBLE_GET:
				// The array is indexed by the int value of Define.GetLanguage(), so the entry
				// order follows that value.
				string[] _text = { GameSaveData.GetChallnegeTotalAddPoint () * 2 + "Pゲット!!",
					"Got " + GameSaveData.GetChallnegeTotalAddPoint () * 2 + "P!!" ,
					GameSaveData.GetChallnegeTotalAddPoint () * 2 + "P 획득!!"};
				SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
					_text[(int)Define.GetLanguage()],
					null, string.Empty, -1f, 0, -1f, 160 * 1);
				m_Nsm.SetNumber(GameSaveData.GetGamePoint().ToString());
                break;
                
        }
    }

    /// <summary>
    /// Same routing as ClickNextButton, but without the m_nextFlg check or the button sound, so a
    /// skip video can advance past a locked stage.
    /// </summary>
    void NextChallenge()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        switch (StageEditDataManager.GetEditModeType())
        {
            case StageEditDataManager.EDHIT_MODE.NONE:
                Scene_Challenge.SetSelectChallengeNo(Scene_Challenge.GetSelectChallengeNo() + 1);
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT);
                break;
            case StageEditDataManager.EDHIT_MODE.RANDOM:
		    case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
            case StageEditDataManager.EDHIT_MODE.EASY:
            case StageEditDataManager.EDHIT_MODE.HARD:
            case StageEditDataManager.EDHIT_MODE.NEW:
            case StageEditDataManager.EDHIT_MODE.MYLIST:
                Debug.Log("次のステージを探しています...");
                NextStage();
                break;
            case StageEditDataManager.EDHIT_MODE.SEARCH:
                break;
        }
    }
}
