/*
 * Runs the menu for playing shared stages. When enabled it resets the main and search pages, calls
 * the server and shows the saved points. Its buttons then fetch a stage by random, recommended,
 * easy, hard, new, my-list, typed ID or challenge mode, and every fetch reports to
 * CallbackGetStage, which stores the stage and moves to the play scene. A challenge costs one
 * heart. With no hearts left, the player can watch a video ad that refills them or pay points, and
 * each dialog answer is routed back to this object by method name. IsButtonActive blocks input
 * while a request, fade, help panel, dialog or challenge launch is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scene_EditMode : MonoBehaviour {
    /// <summary>
    /// Picks which of the two pages is shown, and decides whether Escape returns to the main page
    /// or goes to the title.
    /// </summary>
    bool mShowSearchPage = false;

    [Header("メインページ")]
    [SerializeField] GameObject mMainPage = null;
    [Header("検索ページ")]
    [SerializeField] GameObject mSearchPage = null;

    [Header("ステージID")]
    [SerializeField] TextMesh mStageID = null;
    [Header("ステージ名(インプット)")]
    [SerializeField] Text mStageIDInput = null;
    [Header("ステージ名(インプット)")]
    [SerializeField] InputField mInputField = null;
    [Header("ハートリスト")]
    [SerializeField] HeartListManager mHeartListManager = null;

    [Header("所持ポイント")]
    [SerializeField] NumberSpriteManager mHavePoint = null;

    /// <summary>
    /// チャレンジ中フラグ.
    /// </summary>
    bool mMoveChallengeStage = false;

    /// <summary>
    /// ランキング遷移フラグ.
    /// </summary>
    bool mMoveChallengeRank = false;

    /// <summary>
    /// Real time recorded just before the challenge request; _NextChallenge measures from it.
    /// </summary>
    float mConnectStartTime = 0.0f;
    /// <summary>
    /// Fast replies are held back until this many seconds have passed. For example, a reply after
    /// 1.2 s waits about 1.8 s more.
    /// </summary>
    float MIN_CONNECTING_TIME = 3.0f;  // 最低演出時間
    //=============================================================================
    // 初期化
    //=============================================================================
    void Start() {
        //--------------------------------------------------
        // エディットモード解放済みかどうか
        //--------------------------------------------------
        if(!StageEditDataManager.IsOpenEditMode()) {
            // On the first visit the help panel and the edit-mode unlock take the place of the
            // interstitial ad shown on later visits.
            SingletonCustom<Scene_EditHelp>.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.EDIT_SELECT_ONLY);
            StageEditDataManager.OpenEditMode(true);

            //ステージの編集モードを全て開放する
            for(int i = 0;i < StageEditDataManager.EDIT_STAGE_LOCK_NO;i++) {
                // Unlocks stage indices 0 up to EDIT_STAGE_LOCK_NO minus one. A limit of 0 unlocks
                // nothing.
                StageEditDataManager.UnlockEditStage(i,true);
            }
        } else {
            AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);
        }
        // Clears the launch flag so that IsButtonActive does not stay blocked by a value left from
        // before.
        mMoveChallengeStage = false;
    }
    //=============================================================================
    // 有効化時
    //=============================================================================
    void OnEnable() {
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM,true);

        //前のシーンがゲーム中だった
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.CHALLENGE)) {
            Debug.Log("BGM");
            // Swaps back to the menu music only when returning from the play scene. From other
            // scenes the current BGM keeps playing.
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM); 
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU,true,0.0f);
        }
                

        //ページ初期化
        mSearchPage.SetActive(mShowSearchPage = false);
        // Every enable starts on the main page, whichever page was open when the object was last
        // disabled.
        mMainPage.SetActive(!mShowSearchPage);

        // All three text fields are cleared together, so Update's copy from the input into
        // mStageID starts from an empty ID.
        string resetInputText = string.Empty;
        mStageIDInput.text = resetInputText;
        mStageID.text = resetInputText;
        mInputField.text = resetInputText;

        //サーバー通信
        StartCallServer();

        //所持ポイント表示更新
        mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString());
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    /// <summary>
    /// サーバー通信開始.
    /// </summary>
    void StartCallServer() {
        // Passes CallbackServer as the completion handler. The same method is the "yes" target of
        // the retry dialog, so a failed call can be retried.
        SingletonCustom<NiftyNetwork>.Instance.CallServer(true,new NiftyNetwork.CompleteServer(CallbackServer));
    }

    //=============================================================================
    // ステージ編集選択画面への遷移
    //=============================================================================
    void ClickEditSelect() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // ランダムでステージを探す
    //=============================================================================
    void ClickRandom() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindRandomStage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 指定ステージの検索画面に行く
    //=============================================================================
    void ClickSearch() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        mSearchPage.SetActive(mShowSearchPage = true);
        mMainPage.SetActive(!mShowSearchPage);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 指定ステージの開始ボタン
    //=============================================================================
    void ClickSearchStart() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        // With an empty ID no request is sent and only a prompt appears. The button sound plays in
        // both cases.
        if(mStageID.text == string.Empty) {
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER),null,string.Empty);
        } else {
            ChooseStage();
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // おすすめステージを探す
    //=============================================================================
    void ClickRecommended() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindRecommendStage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // かんたんステージを探す
    //=============================================================================
    void ClickEasy() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindEasyStage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // むずかしいステージを探す
    //=============================================================================
    void ClickHard() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindHardStage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // チャレンジ押下時の処理
    //=============================================================================
    void ClickChallenge() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        // Unlike the other buttons, the sound plays before the server checks, so a blocked
        // challenge still sounds.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Resetting this flag makes MoveChallenge start a stage instead of opening the ranking.
        // The flag also carries this choice through a notice dialog and MoveChallengeStage.
        mMoveChallengeRank = false;
        if(!IsActiveChallenge()) {
            return;
        }

        //ハートを減らす処理
        MoveChallenge();
    }
    //=============================================================================
    // チャレンジ処理
    //=============================================================================
    void MoveChallengeStage() {
        // This is the dialog target that IsActiveChallenge sets for a state 1 notice, so the
        // challenge continues once that notice is confirmed.
        StartCoroutine(_MoveChallenge());
    }

    /// <summary>
    /// Waits for the notice dialog to close first, because MoveChallenge may open another dialog.
    /// </summary>
    IEnumerator _MoveChallenge() {
        //ダイアログ表示待ち
        while(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()) {
            yield return null;
        }
        MoveChallenge();
    }

    void MoveChallenge() {
        // The ranking path costs no heart and sends no request.
        if(mMoveChallengeRank) {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING);
        } else {
            //チャレンジ初回
            if(!StageEditDataManager.IsOpenChallengeMode()) {
                // The first challenge press only shows the help and marks challenge mode open. No
                // heart is spent and no stage is fetched until the next press.
                SingletonCustom<Scene_EditHelp>.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.CHALLENGE_ONLY);
                StageEditDataManager.OpenChallengeMode(true);
            } else {
                //ハートがあり
                if(StageEditDataManager.GetHeartNum() >= 1) {
                    //ハートを減らす
                    mHeartListManager.ReduceHeart(1);

                    //チャレンジ
                    mMoveChallengeStage = true;
                    // The launch flag is set before the coroutine so that all buttons are blocked
                    // during its one-second wait and the request, until CallbackGetStage clears
                    // it.
                    StartCoroutine(_ChallengeStage());
                    //ハートなし
                } else {
                    //無料ビデオ広告を再生できる場合
                    if(StageEditDataManager.IsHsVideoAdConfi() && AdManager.Instance.IsCanPlayVideoAd()) {
                        // "yes" calls VideoAdAddHeartYes and "no" calls VideoAdAddHeartNo on this
                        // object. Both are reached only through these strings, so renaming them
                        // means updating the strings too.
                        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD),new GameObject[] { gameObject,gameObject },new string[] { "VideoAdAddHeartYes","VideoAdAddHeartNo" },new string[] { "yes","no" },msgBoxW: 650.0f,msgBoxH: 450.0f);
                        //ビデオ広告再生不可能
                    } else {
                        // Only "yes" has a target (PlayPointReduse). "No" has no object and an
                        // empty method name.
                        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT),new GameObject[] { gameObject,null },new string[] { "PlayPointReduse",string.Empty },new string[] { "yes","no" },msgBoxW: 650.0f,msgBoxH: 450.0f);
                    }
                }
            }
        }
    }

    void VideoAdAddHeartYes() {
        // Hearts are restored only when the ad reports completion through VideoAdAddHeartCallBack.
        AdManager.Instance.PlayVideoAd(new AdManager.CompleteVideoAdCallMethod(VideoAdAddHeartCallBack));
    }

    /// <summary>
    /// ビデオ広告でハート回復時のコールバック.
    /// </summary>
    void VideoAdAddHeartCallBack() {
        //ハートを満タン回復
        StageEditDataManager.SetHeartNum(StageEditDataManager.CHALLENGE_HEART_MAX);
        // The saved heart count is set to the maximum first. The heart list on screen is only
        // refilled after this dialog calls FullRecoveryHeart.
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART),gameObject,"FullRecoveryHeart",msgBoxW: (!Define.IsEnglishLanguage()) ? 625.0f : 600.0f);
    }

    /// <summary>
    /// Refreshes the heart display after the stored count was already set by
    /// VideoAdAddHeartCallBack.
    /// </summary>
    void FullRecoveryHeart() {
        //ハートゲージを満タンにする
        mHeartListManager.AddHeart(StageEditDataManager.CHALLENGE_HEART_MAX,_production: true);
    }

    /// <summary>
    /// Turning down the ad leads to the point-payment offer rather than ending the flow.
    /// </summary>
    void VideoAdAddHeartNo() {
        StartCoroutine(_VideoAdAddHeartNo());
    }

    IEnumerator _VideoAdAddHeartNo() {
        //ダイアログ表示待ち
        while(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()) {
            yield return null;
        }

        // Opens the same point dialog as when no ad can be played, with "yes" routed to
        // PlayPointReduse.
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT),new GameObject[] { gameObject,null },new string[] { "PlayPointReduse",string.Empty },new string[] { "yes","no" },msgBoxW: 650.0f,msgBoxH: 450.0f);

        // The counter is increased after each refused ad, and MoveChallenge checks
        // IsHsVideoAdConfi before offering the ad.
        StageEditDataManager.AddHsVideoAdConfiCnt();
    }

    /// <summary>
    /// Starts the payment in a coroutine so that it waits for the confirming dialog to close.
    /// </summary>
    void PlayPointReduse() {
        StartCoroutine(_PlayPointReduse());
    }

    /// <summary>
    /// ポイント消費してプレイするハートを減らす処理.
    /// </summary>
    IEnumerator _PlayPointReduse() {
        //ダイアログ表示待ち
        while(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()) {
            yield return null;
        }
        //ポイントがある場合
        if(GameSaveData.GetGamePoint() >= StageEditDataManager.RETRY_NEED_POINT) {
            //ポイント消費処理
            GameSaveData.ReduceGamePoint(StageEditDataManager.RETRY_NEED_POINT);
            // Points pay for the play instead of a heart, so the heart list is left unchanged. For
            // example, 250 points with a cost of 100 leave 150 on display.
            mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString());

            //チャレンジ
            mMoveChallengeStage = true;
            StartCoroutine(_ChallengeStage());
            //ポイント不足
        } else {
            // When points are short, nothing is deducted and no request is made.
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE),null,string.Empty,msgBoxW: !Define.IsEnglishLanguage() ? 600.0f : 625.0f);
        }
    }

    /// <summary>
    /// チャレンジマーク押下時の処理.
    /// </summary>
    void ClickChallengeMark() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Marks the ranking route so that, once IsActiveChallenge passes, MoveChallenge opens the
        // ranking scene.
        mMoveChallengeRank = true;

        if(!IsActiveChallenge()) {
            return;
        }
        MoveChallenge();
    }
    //=============================================================================
    // ボール選択画面に行く
    //=============================================================================
    void ClickBallSelect() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.BALLRELEASE);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 新作ステージを探す
    //=============================================================================
    void ClickNew() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindNewStage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // マイリストステージを探す
    //=============================================================================
    void ClickMyList() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        FindMyListtage();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 指定して検索するのOk
    //=============================================================================
    void ClickOk() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        // Only records the search mode. No request is sent; ClickSearchStart sends it.
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.SEARCH);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 指定して検索するの戻る
    //=============================================================================
    void ClickReturn() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        // Returns to the main page but keeps the typed ID, which OnEnable clears only on the next
        // enable.
        mSearchPage.SetActive(mShowSearchPage = false);
        mMainPage.SetActive(!mShowSearchPage);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    //=============================================================================
    // タイトルへ
    //=============================================================================
    void ClickTitle() {
        //デモ開始中は操作を受付しない 
        if(!IsButtonActive()) {
            return;
        }
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // 更新
    //=============================================================================
    void Update() {
        //デモ開始中は操作を受付しない 
        if(Input.GetKeyDown(KeyCode.Escape) && IsButtonActive()) {
            // Escape closes the search page first. Only from the main page does it go to the
            // title.
            if(mShowSearchPage) {
                ClickReturn();
            } else if(!SingletonCustom<Scene_EditHelp>.Instance.IsShow()) {
                ClickTitle();
            }
        }

        //カーソルの表示ズレ修正
        if(mStageID.text != mStageIDInput.text) {
            // Moves the caret to 0 on the frame the input text changes.
            mInputField.caretPosition = 0;
        }
        // Mirrors the input text into the display each frame. ClickSearchStart checks this copy
        // for emptiness, and ChooseStage sends it.
        mStageID.text = mStageIDInput.text;
    }
    //=============================================================================
    // ランダムでステージを探す
    //=============================================================================
    public void FindRandomStage() {
        Debug.Log("ランダムでステージを探しています...");
        // The mode is set before the request because CallbackGetStage reads it to choose between
        // the challenge delay and an immediate scene change. The other Find methods work the same
        // way.
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.RANDOM);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        // The banner hidden on the line above comes back only when CallbackGetStage reports a
        // failure.
        SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RANDOM,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // おすすめステージを探す
    //=============================================================================
    public void FindRecommendStage() {
        Debug.Log("おすすめのステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.RECOMMENDED);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RECOMMEND,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }	
    //=============================================================================
    // かんたんステージを探す
    //=============================================================================
    public void FindEasyStage() {
        Debug.Log("かんたんのステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.EASY);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.EASY,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // むずかしいステージを探す
    //=============================================================================
    public void FindHardStage() {
        Debug.Log("難しいのステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.HARD);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.HARD,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // 新作ステージを探す
    //=============================================================================
    public void FindNewStage() {
        Debug.Log("新作のステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.NEW);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.NEW,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // マイリストステージを探す
    //=============================================================================
    public void FindMyListtage() {
        // With a count of 0 or less, only a notice appears. No mode is set and no request is sent.
        if(SingletonCustom<NiftyNetwork>.Instance.GetRecommendNum() <= 0) {
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.NO_MYLIST),null,string.Empty,msgBoxW: !Define.IsEnglishLanguage() ? 600.0f : -1.0f);
        } else {
            Debug.Log("マイリストのステージを探しています...");
            StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.MYLIST);
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
            SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.FAVORITE,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
        }
    }
    //=============================================================================
    // 指定したステージを探す
    //=============================================================================
    public void ChooseStage() {
        Debug.Log("指定してステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.SEARCH);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        // Sends the mirrored display text, which ClickSearchStart has already checked for
        // emptiness.
        SingletonCustom<NiftyNetwork>.Instance.CallChooseStage(mStageID.text,false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // チャレンジステージを探す
    //=============================================================================
    IEnumerator _ChallengeStage() {
        // Holds for one second after the heart is spent. Buttons stay blocked by
        // mMoveChallengeStage during this wait.
        yield return new WaitForSeconds(1.0f);
        Debug.Log("チャレンジのステージを探しています...");
        StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        // Uses unscaled real time, which _NextChallenge compares against MIN_CONNECTING_TIME.
        mConnectStartTime = Time.realtimeSinceStartup;
        SingletonCustom<NiftyNetwork>.Instance.CallChallengeStage(false,new NiftyNetwork.CompleteOtherStageData(CallbackGetStage));
    }
    //=============================================================================
    // ステージデータ取得完了
    //=============================================================================
    public void CallbackGetStage(NiftyNetwork.StageData value) {
        //チャレンジ中フラグ解除
        mMoveChallengeStage = false;

        // The launch flag above is cleared before this check, so buttons unblock whether the fetch
        // succeeds or fails.
        if(value.success) {
            Debug.Log("ステージが見つかりました");
        } else {
            Debug.Log("通信に失敗しました");
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
            //idが違う
            if(value.mismatch) {
                // Failure reasons are checked in order: an ID mismatch wins over an unsupported
                // stage, and anything else is reported as a timeout.
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.ID_DIFFERENT),null,string.Empty);
                //対応していないバージョン
            } else if(value.unsupport) {
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.NOT_CORRESPOND_STAGE),null,string.Empty,msgBoxW: !Define.IsEnglishLanguage() ? -1f : 600f);
            } else {
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT),null,string.Empty);
            }
            return;
        }

        //取得したステージデータをセット
        StageEditDataManager.SetEditStageData(value.stageData,value.stageName,value.stageId,NiftyNetwork.CheckClearRate(value.playNum,value.clearNum).ToString("F2"),value.bestTime);
        //リトライ回数リセット
        StageEditDataManager.ResetEditStagePlayNum();
        // Per-stage play counters restart for the newly fetched stage. The clear rate above is
        // formatted with two decimals, so 12.3456 becomes "12.35".
        Scene_Challenge.gsChallengeRetry = 0;

        //チャレンジの場合
        if(StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE) {
            // Only challenge fetches wait for the minimum connection time. Every other mode
            // switches scenes at once.
            StartCoroutine(_NextChallenge());
        } else {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE);
        }
    }

    /// <summary>
    /// 次にチャレンジ.
    /// </summary>
    IEnumerator _NextChallenge() {
        //指定時間まで待つ
        do {
            // Being a do-while loop, it yields at least one frame even if the minimum time has
            // already passed. It then destroys all scenes and loads the play scene with a fade.
            yield return null;
        } while((Time.realtimeSinceStartup - mConnectStartTime) <= MIN_CONNECTING_TIME);

        //全シーンを破棄
        SingletonCustom<SceneManager>.Instance.DestroyScene(SceneManager.SCENE_TYPE.MAX);
        //次のシーンをセット
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE,LoadingManager.FADE_TYPE.IN);
    }
    //=========================================================================
    // ヘルプ表示
    //=========================================================================
    void ClickHelp() {
        if(!IsButtonActive()) {
            return;
        }
        SingletonCustom<Scene_EditHelp>.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.ALL);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    //=============================================================================
    // サーバー通信コールバック webapi
    //=============================================================================
    public void CallbackServer(NiftyNetwork.ReturnServer value) {
        // A failure opens a retry dialog: "yes" runs StartCallServer again, and "no" goes through
        // CancelConnect toward the title.
        if(value.success) {
            Debug.Log("サーバーデータを受信しました");
        } else {
            Debug.Log("通信に失敗しました");
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY),new GameObject[] { gameObject,gameObject },new string[] { "StartCallServer","CancelConnect" },new string[] { "yes","no" });
            return;
        }
        // The reward is given only when the rank is between 1 and RANKING_BOADER inclusive, so a
        // rank of 0 gets nothing. SetRewardFlg is reported to the network object after the points
        // are added.
        Debug.Log("android:" + value.android + "iOS:" + value.ios + "message:" + value.message + "state:" + value.state + "maxRanking:"+ value.maxRanking + "yesterdayRankNum:"+ value.yesterdayRankNum);

        //ランキング報酬あり
        if(value.yesterdayRankNum > 0 && value.yesterdayRankNum <= StageEditDataManager.RANKING_BOADER) {
            //報酬追加
            GameSaveData.AddGamePoint(StageEditDataManager.RANKING_REWARD_POINT);
            mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString());
            SingletonCustom<NiftyNetwork>.Instance.SetRewardFlg();
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RANKIN_REWARD),null,string.Empty,msgBoxW: !Define.IsEnglishLanguage() ? 650.0f : -1.0f);
        }
    }
    //=========================================================================
    // チャレンジモードが押下可能かどうか
    //=========================================================================
    bool IsActiveChallenge() {
        // Reads the server result cached on the network object, so this check depends on the call
        // made from OnEnable.
        int mainPackageVersion = SingletonCustom<NiftyNetwork>.Instance.returnServer.android;

        //弾くバージョン以下ならアップデートしてもらう
        if(1 < mainPackageVersion) {
            // When the server's android value is greater than 1, the update prompt opens and the
            // challenge is refused before the state is checked.
            RequestAppUpdate();
            return false;
        }

        // State 0 lets the challenge go ahead. States 1 and 2 both show the server message, but
        // only 1 continues through MoveChallengeStage once confirmed.
        switch(SingletonCustom<NiftyNetwork>.Instance.returnServer.state) {
            //通知なし
            case 0:
                break;
            //通知あり
            case 1:                
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(SingletonCustom<NiftyNetwork>.Instance.returnServer.message,gameObject,"MoveChallengeStage",msgBoxW: 600.0f,msgBoxH: 500.0f);
                return false;
            //チャレンジ押下不可
            case 2:
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(SingletonCustom<NiftyNetwork>.Instance.returnServer.message,null,string.Empty,msgBoxW: 600.0f,msgBoxH: 500.0f);
                return false;
        }
        // Any state other than 1 or 2 also lets the challenge go ahead.
        return true;
    }
    //=========================================================================
    // アプリバージョンアップを促す
    //=========================================================================
    void RequestAppUpdate() {
        //タイアログ表示
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_APP_UPDATE),gameObject,"AppUpdate" ,msgBoxW: 650.0f);
    }
    //=========================================================================
    // アプリアップデートへ
    //=========================================================================
    void AppUpdate() {
            // Opens the store address taken from the text table.
            Application.OpenURL(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.MARKET_URL));
    }
    //=========================================================================
    // タイトルに戻る
    //=========================================================================
    void CancelConnect() {
        // Waits for the retry dialog to close before asking whether to return to the title.
        StartCoroutine(_CancelConnect());
    }
    IEnumerator _CancelConnect() {
        //ダイアログ表示待ち
        while(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()) {
            yield return null;
        }

        // Only confirming this dialog calls ReturnTitle. Otherwise the player stays on this
        // screen.
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_TITLE),gameObject,"ReturnTitle");
    }
    void ReturnTitle() {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE);
    }
    //=========================================================================
    // ボタンが押下できるかどうか
    //=========================================================================
    bool IsButtonActive() {
        // Input is accepted only when there is no network access in progress, no fade, no help
        // panel, no open dialog and no challenge launch pending.
        return !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() && !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() && !mMoveChallengeStage;
    }
}
