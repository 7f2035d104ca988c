/*
 * Runs the title menu. On the very first launch it seeds saved preferences and may switch the
 * language. On every enable it replaces the decorative stage with one loaded from Resources,
 * places the ball on it, syncs sound and ads, and advances a session counter. Start reveals the
 * animated menu buttons after a short wait. Each public Click handler first asks IsButtonActive,
 * which holds input off while a shop, help, dialog, fade, network access or quit prompt is up, and
 * then changes scene or opens UI. Several flags and counters persist between runs through
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class Scene_Title : MonoBehaviour {

    //1日おきに出現するステージ番号
    private int[] m_CreateStageNoList = {
                                          1,
                                         35,
                                         36,
                                         40,
                                         49,
                                         55,
                                         57,
                                         58,
                                         59,
                                         61,

                                         64,
                                         68,
                                         74,
                                         81,
                                         82,
                                         85,
                                         89,
                                         90,
                                         91,
                                        107,

                                        108,
                                        110,
                                        111,
                                        113,
                                        117,
                                        120
                                        };

    //一新されたステージのインデックス
    private int StageNumber = -1;

    /// <summary>
    /// Its texture switches between sound-on and sound-off art, with English variants, to match the
    /// AudioManager SE flag.
    /// </summary>
    [SerializeField]
    private tk2dButtonController mSoundButton;
    [SerializeField]
    private GameObject m_Ball;
    /// <summary>
    /// Text that follows the ball; OnEnable multiplies its offset and its scale animation by the
    /// stage's player anchor scale.
    /// </summary>
    [SerializeField]
    private TraceObject m_ClickText;
    [SerializeField]
    private Transform StageAnchor;
    /// <summary>
    /// The stage instantiated by the last OnEnable, kept so that the next OnEnable can destroy it
    /// before making a new one.
    /// </summary>
    private GameObject m_Stage;

	//最初から始めるフラグ
	private string PREF_FIRST_STARTING = "PREF_FIRST_STARTING";

    //ワールド作成ボタンを押したか
    private string PREF_WORLD_CREATE = "PREF_WORLD_CREATE_0";

    /// <summary>
    /// Stays false until the first OnEnable. After that, each enable counts as a return to the
    /// title, which shows an interstitial and keeps the BGM running unless coming back from the
    /// challenge scene.
    /// </summary>
    private bool mStartFlg = false;
    /// <summary>
    /// ShowLetItPlayChallenge plays the challenge pop-up only while this object is inactive.
    /// </summary>
    [SerializeField]
    [Header( "New演出(エディット)")]
    private GameObject mNewProduction;
    [SerializeField]
    [Header( "New演出(メイン)")]
    private GameObject mNewProductionMain;

    /// <summary>
    /// Cleared on first launch and when the challenge button is pressed; IsMainNewProduction treats
    /// a missing key as 1.
    /// </summary>
    private string PREF_MAIN_NEW = "PREF_MAIN_NEW_0";

    private Rigidbody2D[] mStageObjList;

    [Header( "ショップ")]
    [SerializeField]
    private ShopManager mShopManager;

    //コミュニティへのアクセス時のフラグ
    private bool mCommunityLoadFlg = false;
    /// <summary>
    /// Counts calls to ShowLetItPlayChallenge between pop-ups.
    /// </summary>
    private string PREF_POP_UP_CNT = "PREF_POP_UP_CNT";
    /// <summary>
    /// Counts title enables between balloon showings; it is read and advanced in OnEnable.
    /// </summary>
    private string PREF_BALLOON_CNT = "PREF_BALLOON_CNT";

    //コミュニティへのアクセス時にメニューを戻すための時間
    private float COMMUNITY_INIT_TIME = 4.0f;
    private float mCommunityInitTime = 0.0f;

    //メニューボタンが表示されているか
    private bool mButtonShowFlg = false;

    /// <summary>
    /// All of these are activated together by _StartButtonAnimation 0.1 seconds after Start.
    /// </summary>
    [Header( "アニメーションするボタン" )]
    [SerializeField]
    private GameObject[] mButtonObj;

	[SerializeField]
	[Header("チャレンジポップアップ")]
	private TweenColor mChallengePopUp;

    [SerializeField]
    [Header("BallButton_Icon")]
    private tk2dSprite ballButton_Icon;

    private string PREF_POINT_PRESENT = "PREF_POINT_PRESENT_0";

    // Use this for initialization
    void Awake () {

        // A missing key reads as 0, so this block runs only while the flag is still unset and then
        // writes it below.
        if( PlayerPrefs.GetInt( PREF_FIRST_STARTING, 0 ) == 0 )
		{
            PlayerPrefs.SetInt( PREF_MAIN_NEW, 0 );

            GameSaveData.SetBallRelease("WhiteBall");
			PlayerPrefs.SetInt( PREF_FIRST_STARTING, 1 );

			Scene_Challenge.SetSelectChallengeNo( 0 );

			if ( Application.systemLanguage != SystemLanguage.Japanese)
			{
				// On non-Japanese systems the language is toggled, which also requests a reload of
				// the title scene.
				_ClickLanguegeChangeButton();
			}
			SingletonCustom<SceneManager>.Instance.BackGroundUpdateColor();
            // Forces the first entry of m_CreateStageNoList on first launch; OnEnable then places
            // the ball at a fixed local position instead of on the stage's anchor.
            StageNumber = 0;
		}

        mButtonShowFlg = false;
        mCommunityInitTime = 0.0f;
    }

    private bool isShowBalloon;
	// Use this for initialization
	void OnEnable () {

        StageEditDataManager.SetEditModeType( StageEditDataManager.EDHIT_MODE.NONE );

        if( m_Stage != null )
        {
            // Destroy takes effect at the end of the frame, so the old stage still exists while
            // the new one is built below.
            Destroy( m_Stage );
        }

        //ステージ番号がマイナス
        if( StageNumber == -1 )
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to 25 over the 26 stage numbers.
            StageNumber = Random.Range( 0, m_CreateStageNoList.Length );
        }

        // The index picks a stage number, not a file: index 2 loads
        // Title_ChallengeStage/Challenge_Stage_36.
        Challenge_Stage chalStage = ( Resources.Load( "Title_ChallengeStage/Challenge_Stage_" + m_CreateStageNoList[StageNumber] ) as GameObject ).GetComponent<Challenge_Stage>();
        Challenge_Stage stage = Instantiate( chalStage, StageAnchor.position, StageAnchor.rotation );
        stage.transform.SetLocalScale( 1, 1, 1 );
        m_Stage = stage.gameObject;

        //ボールの移動
        if( StageNumber != 0 )
        {
            // Every stage except index 0 carries the ball's start point in its first player
            // anchor.
            Vector3 pos = stage.mPlayerAnchor[0].transform.position;
            m_Ball.transform.position = pos;
        } else {
            m_Ball.transform.localPosition = new Vector3( 170.0f, 690.0f, -50.0f );
        }
        m_Ball.transform.SetLocalPositionZ( -5.0f );
        m_Stage.transform.SetParent( transform );
        // Kinematic mode keeps physics from moving the stage body, and the loop below turns off
        // collision detection for every body under the stage.
        m_Stage.rigidbody2D.isKinematic = true;

        // The anchor's scale sizes both the ball button and the tracing text, so a stage drawn
        // smaller shrinks them alike.
        m_Ball.GetComponent<tk2dButton>().DefScaleChange(stage.mPlayerAnchor[ 0 ].transform.localScale);
        m_ClickText.SetOffsetMultiper( stage.mPlayerAnchor[ 0 ].transform.localScale.x );

        m_ClickText.GetComponent<tk2dScaleAnimatin>().SetScaleMultiPer( stage.mPlayerAnchor[ 0 ].transform.localScale.x );

        mStageObjList = m_Stage.GetComponentsInChildren<Rigidbody2D>();
        foreach( Rigidbody2D row in mStageObjList )
        {
            row.collisionDetectionMode = CollisionDetectionMode2D.None;
        }

        if( SingletonCustom<AudioManager>.Instance.GetSeFlg() == false )
        {
            mSoundButton.TextureName = ( Define.IsEnglishLanguage() == false ) ? "Button_SoundOff_Circle" : "Button_SoundOff_Circle_English";
            SingletonCustom<AudioManager>.Instance.BgmStop();
        } else {
            mSoundButton.TextureName = ( Define.IsEnglishLanguage() == false ) ? "Button_SoundOn_Circle" : "Button_SoundOn_Circle_English";
            // With sound on, the menu BGM restarts only on the first enable or when returning from
            // the challenge scene; other returns leave the current BGM playing.
            if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.CHALLENGE ) == true || mStartFlg == false )
            {
                SingletonCustom<AudioManager>.Instance.BgmStop();

                SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU);
            }
        }

        //ロードからは表示しない
        if(mStartFlg == true)
        {
            // The first enable only sets mStartFlg, so the interstitial appears only on later
            // returns to the title.
            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);
        }
        else{
            mStartFlg = true;
        }
        // Reset so that the next enable draws a random stage again, including after the forced
        // first-launch stage.
        StageNumber = -1;

        // A missing key reads as 2, so the balloon shows on the first enable. The count then runs
        // 0, 1, 2 and shows the balloon again, so it appears on enables 1, 4, 7 and so on.
        if (PlayerPrefs.GetInt(PREF_BALLOON_CNT, 2) == 2)
        {
            isShowBalloon = true;
            PlayerPrefs.SetInt(PREF_BALLOON_CNT, 0);
        }
        else
        {
            isShowBalloon = false;
            PlayerPrefs.SetInt(PREF_BALLOON_CNT, PlayerPrefs.GetInt(PREF_BALLOON_CNT, 0) + 1);
        }

        PlayerPrefs.Save();

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

        // The ball button icon is shown only while CheckBall_AllowBuy reports true.
        if (GameSaveData.CheckBall_AllowBuy())
        {
            ballButton_Icon.gameObject.SetActive(true);
        }
        else
        {
            ballButton_Icon.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        StartCoroutine( _StartButtonAnimation() );
    }

    void OnDisable()
    {
    }

    //チャレンジボタンを押した場合
    public void ClickChallengeButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        // Leaving for challenge select also clears the edit mode and the main New flag before the
        // start sound plays.
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT );
        StageEditDataManager.SetEditModeType( StageEditDataManager.EDHIT_MODE.NONE );
        PlayerPrefs.SetInt( PREF_MAIN_NEW, 0 );
        PlayerPrefs.Save();
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_START );
    }
    //ボール解放ボタンを押した場合
    public void ClickBallReleaseButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.BALLRELEASE, LoadingManager.FADE_TYPE.OUT );

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //ステージエディットボタンを押した場合
    public void ClickStageEditButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        // Records that the world create button was pressed; IsClickWorldCreate reads it back.
        PlayerPrefs.SetInt( PREF_WORLD_CREATE, 1 );
        PlayerPrefs.Save();

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_START );
        
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );
    }

    //ヘルプボタンを押した場合
    public void ClickHelpButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        SingletonCustom<Scene_Help>.Instance.ShowHelp();

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //広告削除ボタンを押した場合
    public void ClickNonAdButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        mShopManager.OpenDialog( ShopManager.SHOP_TYPE.NON_AD );

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

    }
    //ボール選択ボタンを押した場合
    public void ClickBallSelectButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.BALLRELEASE, LoadingManager.FADE_TYPE.OUT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //コミュニティボタンを押した場合
    public void ClickCommunityButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //アクセスしてなかったら表示する
    private void ShowConnectionTimeOut()
    {
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT ), null );
    }

    //音声ボタン
    public void ClickSoundButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        // The BGM and SE flags are flipped together, and the button texture and the BGM then
        // follow the SE flag alone.
        SingletonCustom<AudioManager>.Instance.ReverseBgmFlg();
        SingletonCustom<AudioManager>.Instance.ReverseSeFlg();

        if( SingletonCustom<AudioManager>.Instance.GetSeFlg() == false )
        {
            mSoundButton.TextureName = ( Define.IsEnglishLanguage() == false ) ? "Button_SoundOff_Circle" : "Button_SoundOff_Circle_English";
            SingletonCustom<AudioManager>.Instance.BgmStop();
        } else {
            mSoundButton.TextureName = ( Define.IsEnglishLanguage() == false ) ? "Button_SoundOn_Circle" : "Button_SoundOn_Circle_English";
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU);
        }

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //アプリボタン
    public void ClickAppButton()
    {
        if( IsButtonActive() == false ){
            return;
        }
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //言語切り替えボタン
    public void ClickLanguegeChangeButton()
    {
        if( IsButtonActive() == false )
        {
            return;
        }

        _ClickLanguegeChangeButton();

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    //言語切り替えボタンを押した場合
    public void _ClickLanguegeChangeButton()
    {
        // The help check is repeated here because first-launch Awake calls this method directly,
        // skipping the IsButtonActive gate.
        if( SingletonCustom<Scene_Help>.Instance.IsShowHelp() == true )
        {
            return;
        }

		//英語だった場合
		if( Define.IsEnglishLanguage() == true )
		{
			// Writes 0 when the current language is English and 1 otherwise, flipping the saved
			// language before the title scene reloads.
			GameSaveData.SetLanguage( 0 );
        }
		else 
		{
			GameSaveData.SetLanguage( 1 );
        }
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT );
    }

	// Update is called once per frame
	void Update () {
        //バックボタン
        if( Input.GetKeyDown( KeyCode.Escape ) && IsButtonActive() == true )
        {
            // Escape is the Android back key in Unity; it opens the quit dialog only when no other
            // UI is blocking input.
            SingletonCustom<AppQuitDialog>.Instance.Show( true );
            Debug.Log( "アプリ終了" );
			return;
        }

    }

    IEnumerator _StartButtonAnimation()
    {
        mCommunityInitTime = 0.0f;
        // WaitForSeconds uses scaled time, so a zero time scale would keep the buttons hidden.
        yield return new WaitForSeconds( 0.1f );

        for( int i = 0; i < mButtonObj.Length; i++)
        {
            mButtonObj[i].SetActive( true );
        }
    }

    //操作可能か
    bool IsButtonActive()
    {
        // True only when no shop dialog, fade, network access, help, dialog, community load or
        // quit dialog is active; every Click handler returns early otherwise.
        return ( mShopManager.IsShow() == false &&
                 SingletonCustom<SceneManager>.Instance.GetFadeFlg() == false &&
                 SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() == false &&
                 SingletonCustom<Scene_Help>.Instance.IsShowHelp() == false &&
                 SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() == false &&
                 mCommunityLoadFlg == false &&
                 SingletonCustom<AppQuitDialog>.Instance.IsShow() == false );
    }

    //ワールド作成ボタンを押したか
    private bool IsClickWorldCreate()
    {
        // A missing key counts as not pressed.
        return PlayerPrefs.GetInt( PREF_WORLD_CREATE, 0 ) == 1;
    }

    private bool IsMainNewProduction()
    {
        // A missing key counts as set, so the main New effect stays on until first launch or the
        // challenge button clears it.
        return PlayerPrefs.GetInt( PREF_MAIN_NEW, 1 ) == 1;
    }

    public void ShowLetItPlayChallenge() {
        // Returns early on sessions that show the balloon. Otherwise only non-English players are
        // considered, and only while mNewProduction is inactive.
        if (isShowBalloon) {
            return;
        }

        int IntervalSession = 4;

        if ( Define.IsEnglishLanguage() == false && mNewProduction.activeSelf == false ) {
            // The count defaults to IntervalSession, so the first eligible call plays the pop-up.
            // Afterwards the count goes 0, 1, 2, 3, 4, and the pop-up plays again on the fifth
            // eligible call after each showing.
            int popupCnt = PlayerPrefs.GetInt( PREF_POP_UP_CNT, IntervalSession );
            if (popupCnt == IntervalSession) {
                mChallengePopUp.Play();
                PlayerPrefs.SetInt(PREF_POP_UP_CNT, 0);
            }
            else {
                PlayerPrefs.SetInt(PREF_POP_UP_CNT, PlayerPrefs.GetInt(PREF_POP_UP_CNT, 0) + 1);
            }
            PlayerPrefs.Save();
        }
    }

    public void ShowWorldSpin2017Balloon() {
        if (! isShowBalloon) {
            return;
        }
    }

    public void ClickDLStrikeGate() {
        if( IsButtonActive() == false )
        {
            return;
        }

        // Moves to the SCHOOL_SERIES scene with the common button sound.
        SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.SCHOOL_SERIES, LoadingManager.FADE_TYPE.OUT );
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    public void Click2017Button() {
        if( IsButtonActive() == false )
        {
            return;
        }
        string url = string.Empty; 
        // The two store links differ only in their language parameter, which is chosen from the
        // current language.
        if( Define.IsEnglishLanguage() == true )
        {
            url = "market://details?id=jp.co.dravito.lormerio.turnworldcenter2017&hl=en";
        }
        else {
            url = "market://details?id=jp.co.dravito.lormerio.turnworldcenter2017&hl=jp";
        }
        Application.OpenURL( url );
    }
}
