// Playing a challenge (jobs 41-46) and the rules they rest on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static ChallengeScene;

public class ChallengeTests : EngineTest
{
	// a new run of the app: the game's static state starts afresh
	static void NewRun()
	{
		// Resets the private static play counter by reflection, since static fields outlive a
		// single test; the last test counts on it starting from zero before it adds three plays.
		typeof(Challenge_Data).GetField("PlayCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		// A set retry flag makes the next scene skip the touch start (see the pause retry in
		// Job44), so every fresh run clears it.
		Scene_Challenge.RetryFlg = false;
		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.NONE);
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		// The main scene is rebuilt only after the static state is reset, so nothing built reads
		// state left over from an earlier test.
		MainScene.Build();
	}

	// the challenge-select screen picks a prefab stage and enters the scene
	static Scene_Challenge Play(int stageNo)
	{
		NewRun();
		Register();
		// The stage numbers are zero-based: Play(9) loads the stage the comments call stage 10.
		RegisterStage(stageNo);
		// The stage after it is registered too, because Next on a clear result moves the selection
		// to stageNo + 1; Play(9) ends with the selection at 10 in Job42.
		RegisterStage(stageNo + 1);
		// The number is set before Enter, as the select screen does before it changes scene.
		Scene_Challenge.SetSelectChallengeNo(stageNo);
		return Enter();
	}

	static void TouchStart(Scene_Challenge scene)
	{
		Host.Tick(2);
		// Touching the start area releases the ball. Job41 checks this: the touch-start text hides
		// and the ball stops being kinematic.
		Touch(Get<GameObject>(scene, "mTouchStartArea"));
	}

	static Challenge_Result Clear(Scene_Challenge scene)
	{
		TouchStart(scene);
		// A short real-time wait lets the play timer advance, so the clear has a time above zero
		// to record as the best time.
		System.Threading.Thread.Sleep(20);
		RollBallOntoGoal();
		// One second of play lets the goal register and the result object come up before it is
		// returned.
		Host.Run(1);
		return scene.mResultObject;
	}

	/// <summary>
	/// This checks activeInHierarchy, not activeSelf, so an object counts as shown only when all
	/// its parents are active too.
	/// </summary>
	static bool Active(object owner, string field) => Get<GameObject>(owner, field).activeInHierarchy;

	[Fact]
	public void Job41_PlayChallengeStage()
	{
		var scene = Play(0);
		Host.Tick(2);
		var ball = Get<Challenge_Ball>(scene, "m_Ball");
		var stage = Object.FindObjectOfType<Challenge_Stage>();
		var touchStart = Get<TextMesh>(scene, "mTouchStart");
		// Before the start touch the ball sits at the stage's first player anchor and stays
		// kinematic, so it cannot fall.
		Assert.Equal(stage.mPlayerAnchor[0].transform.position.x, ball.transform.position.x);
		Assert.True(touchStart.gameObject.activeSelf);
		Assert.True(ball.rigidbody2D.isKinematic);

		Touch(Get<GameObject>(scene, "mTouchStartArea"));
		Assert.False(touchStart.gameObject.activeSelf);
		Assert.False(ball.rigidbody2D.isKinematic);
		Assert.True(Active(scene, "mGiveUpButton"));

		var buttons = Get<Challenge_ControlButton[]>(Object.FindObjectOfType<Challenge_BoxManager>(), "mControlButton");
		// Control button 0 spins the stage with positive angular velocity.
		Touch(buttons[0].gameObject, 5);
		Assert.True(stage.rigidbody2D.angularVelocity > 0);
		// Button 1 has to turn the spin left by button 0 past zero, as the assert after it
		// requires.
		Touch(buttons[1].gameObject, 10);
		Assert.True(stage.rigidbody2D.angularVelocity < 0);

		System.Threading.Thread.Sleep(20);
		Host.Tick();
		// The timer text starts at "00:00.00". After the wait it must show some elapsed time.
		Assert.NotEqual("00:00.00", Get<TextMesh>(scene, "m_TimeCountMesh").text);

		RollBallOntoGoal();
		Host.Run(1);
		Assert.True(SingletonCustom<Challenge_StageManager>.Instance.IsGameClear());
		Assert.True(scene.mResultObject.IsClear());
		Assert.True(scene.mResultObject.mClearAnchor.activeInHierarchy);
		// On a clear the result takes over: the pause object is hidden and the retry button is
		// shown.
		Assert.False(scene.mPauseObject.gameObject.activeSelf);
		Assert.True(Active(scene, "mRetryButton"));
	}

	[Fact]
	public void Job42_ClearResult()
	{
		// stage 10 is the last of lane 2 and gives the star ball; two more of the lane are cleared
		GameSaveData.SetBallRelease("FireBall");
		Scene_Challenge.SetSelectBallName("FireBall");
		GameSaveData.SaveStageData(5, "true");
		GameSaveData.SaveStageData(6, "true");
		var scene = Play(9);
		var result = Clear(scene);

		// The clear pays 50 points, raised by the selected ball's reward bonus and truncated to an
		// int; a bonus of 0.5 would give (int)(50 * 1.5) = 75.
		Assert.Equal((int)(50 * (1 + GameSaveData.GetBallRewardBonus("FireBall"))), GameSaveData.GetGamePoint());
		Assert.True(GameSaveData.LoadStageData(9));
		Assert.True(GameSaveData.GetChallengeBestTime(9) < 3600);
		// Indexes 5, 6 and 9 are three clears in the lane, and that is enough to release block 3.
		Assert.True(GameSaveData.LoadBlockReleaseData(3));
		// Clearing the lane's last stage gives the star ball once; its release count goes from 0
		// to 1.
		Assert.Equal(1, GameSaveData.GetBallRelease("StarBall"));
		Host.Run(1);
		var dialog = Get<BallDialog>(result, "m_Dialog");
		Assert.True(Active(dialog, "mDialogObj"));
		// The ball dialog names the ball given, and its name must match the star ball.
		Assert.Equal("スター", Get<TextMesh>(dialog, "mBallName").text);
		dialog.ClickCloseButton();
		Assert.False(Active(dialog, "mDialogObj"));

		Host.Run(3);
		// The result buttons appear only after their three-second entrance; index 1 of the group
		// holds Next.
		Assert.True(Get<GameObject[]>(result, "m_Normal_Mode_Button_Group")[1].activeSelf);
		result.ClickNextButton();
		// The wait ends only when a new Scene_Challenge exists and the fade is over, so it cannot
		// end on the old scene.
		Host.RunUntil(() => Scene != null && Scene != scene && !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		Assert.Equal(10, Scene_Challenge.GetSelectChallengeNo());
		Assert.True(SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE));
	}

	[Fact]
	public void ReplayingAClearedStageGivesNoClearPointsAndTheBallOnce()
	{
		GameSaveData.SaveStageData(9, "true");
		GameSaveData.SetChallengeBestTime(9, 0.01f);
		var result = Clear(Play(9));
		// A stage already cleared pays no clear points on a replay.
		Assert.Equal(0, GameSaveData.GetGamePoint());
		// A slower run keeps the stored best time of 0.01, and the best mark stays hidden.
		Assert.Equal(0.01f, GameSaveData.GetChallengeBestTime(9));
		Assert.False(Get<GameObject>(result, "m_Best").activeSelf);
		// The star ball's release count stays at 0, so the ball is given only on the first clear.
		Assert.Equal(0, GameSaveData.GetBallRelease("StarBall"));
	}

	[Fact]
	public void ResultRetryAndTitle()
	{
		var result = Clear(Play(0));
		result.ClickRetryButton();
		// A retry from the result sets the retry counter to 2. The pause menu's retry in Job44
		// sets it to 1.
		Assert.Equal(2, Scene_Challenge.gsChallengeRetry);
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		// Scene here is the new scene loaded by the retry, so its result object's title button is
		// used without playing it.
		Scene.mResultObject.ClickTitleButton();
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		Assert.True(SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.TITLE));
	}

	[Fact]
	public void NextIsRefusedWhileTheNextLaneIsLocked()
	{
		// stage 5 ends lane 1 with only itself cleared: lane 2 stays locked
		var result = Clear(Play(4));
		Assert.False(GameSaveData.LoadBlockReleaseData(2));
		// The Next button is drawn gray when the lane after it is locked.
		Assert.Equal(Color.gray, Get<tk2dSprite>(result, "m_nextButton").color);
		Host.Run(3);
		result.ClickNextButton();
		// The click is refused: no fade starts and the selection stays on index 4.
		Assert.False(SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		Assert.Equal(4, Scene_Challenge.GetSelectChallengeNo());
	}

	[Fact]
	public void Job43_GiveUpAndRewardVideos()
	{
		// stage 5 ends lane 1; lane 2 is still locked
		GameSaveData.SaveBlockReleaseData(1, "true");
		var scene = Play(4);
		Fail(scene);
		var result = scene.mResultObject;
		Assert.True(result.mFailedAnchor.activeInHierarchy);
		Assert.False(result.IsClear());
		Assert.True(Active(scene, "mRetryButton"));

		// the video skips to the locked next stage
		var reward = Get<tk2dSprite>(result, "m_ChallengeFailRewardButton");
		// After a failure the reward button shows the video texture.
		Assert.Equal("Button_Video_00", reward.GetTextureName());
		result.VideoReward();
		Host.RunUntil(() => SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		// The failure video skips to the locked next stage (index 5) and a fade starts, with no
		// points given.
		Assert.Equal(5, Scene_Challenge.GetSelectChallengeNo());
		Assert.Equal(0, GameSaveData.GetGamePoint());
	}

	[Fact]
	public void FailureVideoGives100PointsWhereTheNextStageIsOpen()
	{
		GameSaveData.SaveBlockReleaseData(1, "true");
		var scene = Play(0);
		Fail(scene);
		scene.mResultObject.VideoReward();
		Host.Tick(3);
		// Where the next stage is already open, the failure video pays 100 points and opens a
		// dialog.
		Assert.Equal(100, GameSaveData.GetGamePoint());
		Assert.True(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog());
	}

	[Fact]
	public void ClearVideoDoublesThePoints()
	{
		var result = Clear(Play(0));
		Host.Run(3);
		result.VideoReward();
		Host.Tick(3);
		// Watching the video after a clear doubles the clear's 50 points, so 100 are held.
		Assert.Equal(100, GameSaveData.GetGamePoint());
		// The total-added counter still reads 50 after the video.
		Assert.Equal(50, GameSaveData.GetChallnegeTotalAddPoint());
		Assert.True(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog());
	}

	[Fact]
	public void Job44_PauseMenu()
	{
		var scene = Play(0);
		TouchStart(scene);
		var ball = Get<Challenge_Ball>(scene, "m_Ball");
		ball.rigidbody2D.velocity = new Vector2(3, -4);
		scene.ClickPauseButton();
		Host.Tick();
		var pause = scene.mPauseObject;
		Assert.True(pause.gameObject.activeSelf);
		// Pausing makes the ball kinematic, which freezes it mid-roll.
		Assert.True(ball.rigidbody2D.isKinematic);

		pause.ClickResumeButton();
		Host.Tick();
		Assert.False(pause.gameObject.activeSelf);
		Assert.False(ball.rigidbody2D.isKinematic);
		// Resuming restores the exact velocity set before the pause, so it is kept across the
		// pause.
		Assert.Equal(new Vector2(3, -4), ball.rigidbody2D.velocity);

		scene.ClickPauseButton();
		bool se = SingletonCustom<AudioManager>.Instance.GetSeFlg();
		pause.ClickSoundButton();
		// The sound button flips the sound-effect flag, whichever way it was set.
		Assert.NotEqual(se, SingletonCustom<AudioManager>.Instance.GetSeFlg());
		pause.ClickHelpButton();
		Assert.True(SingletonCustom<Scene_Help>.Instance.IsShowHelp());
		SingletonCustom<Scene_Help>.Instance.CloseHelp();

		pause.ClickRetryButton();
		Assert.True(Scene_Challenge.RetryFlg);
		// The pause menu's retry sets the flag and a retry count of 1.
		Assert.Equal(1, Scene_Challenge.gsChallengeRetry);
		Host.RunUntil(() => Scene != null && Scene != scene && !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		// a retry starts at once, without the touch start
		Host.Tick(3);
		// A retried scene starts at once: there is no touch-start text, the give-up button shows
		// and the ball is already dynamic.
		Assert.False(Get<TextMesh>(Scene, "mTouchStart").gameObject.activeSelf);
		Assert.True(Active(Scene, "mGiveUpButton"));
		Assert.False(Get<Challenge_Ball>(Scene, "m_Ball").rigidbody2D.isKinematic);

		Scene.ClickPauseButton();
		// Giving up from the pause menu of the new scene ends on the failed result.
		Scene.mPauseObject.ClickGiveup();
		Host.Run(1);
		Assert.True(Scene.mResultObject.mFailedAnchor.activeInHierarchy);
	}

	[Fact]
	public void PauseMenuStageSelectReturnsToTheSelectScreen()
	{
		var scene = Play(0);
		TouchStart(scene);
		scene.ClickPauseButton();
		scene.mPauseObject.ClickStageSelectButton();
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		Assert.True(SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT));
		// Going back to stage select clears the retry flag, so the next stage entered starts
		// fresh.
		Assert.False(Scene_Challenge.RetryFlg);
	}

	// the edit-mode hub fetches today's challenge stage from the server and enters the scene
	static Scene_Challenge PlayDailyChallenge()
	{
		// The fake server store is emptied so that only the row saved below exists.
		NCMB.NCMBStore.Reset();
		// The offset shifts the store's clock so its day matches the row's FIELD_DATE. The
		// AddHours(-9) turns a noon local time at UTC+9 into UTC.
		NCMB.NCMBStore.ClockOffset = new System.DateTime(2024, 6, 1, 12, 0, 0).AddHours(-9) - System.DateTime.UtcNow;
		NewRun();
		Register();
		var row = new NCMB.NCMBObject("ChallengeStage");
		row[NiftyNetwork.FIELD_DATE] = "2024/06/01";
		row[NiftyNetwork.FIELD_STAGE_DATA] = "1,2/0,0,0,0,0/3,5,1,0,1";
		// The save result is ignored; one tick lets the asynchronous save finish.
		row.SaveAsync(e => { });
		Host.Tick();
		// Challenge edit mode is set before the call, so the fetched stage is played as the daily
		// challenge.
		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE);
		var network = SingletonCustom<NiftyNetwork>.Instance;
		// The callback passes the fetched text, name, id and best time to StageEditDataManager,
		// with "0.00" as the fourth argument.
		network.CallChallengeStage(false, v => StageEditDataManager.SetEditStageData(v.stageData, v.stageName, v.stageId, "0.00", v.bestTime));
		// RunUntil returns false if the access flag never clears, which fails the test instead of
		// letting it hang on.
		Assert.True(Host.RunUntil(() => !network.GetAccessFlg()));
		network.HideDialog();
		// A retry count of zero makes this entry a first attempt.
		Scene_Challenge.gsChallengeRetry = 0;
		return Enter();
	}

	[Fact]
	public void StageTextPlacesItsPiecesOnTheGridAndAnEmptyTextPlaysTheDefaultStage()
	{
		NewRun();
		Register();
		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE);
		// An empty stage text makes the scene play the default edit stage.
		StageEditDataManager.SetEditStageData("", "", "", "0.00", Challenge_Data.DEFAULT_TIME);
		var scene = Enter();
		Host.Tick(3);
		// DEF_EDIT_STAGE: the ball at cell (1,1), the goal switch at (4,4)
		var origin = GameObject.Find("CreatePos").transform.position;
		// Converts a grid cell to world space: h steps right and v steps down by GRID_SIZE from
		// CreatePos, so Cell(1,1) is origin + (GRID_SIZE.x, -GRID_SIZE.y).
		Vector3 Cell(int h, int v) => origin + new Vector3(StageEdit_Stage.GRID_SIZE.x * h, -StageEdit_Stage.GRID_SIZE.y * v, 0);
		var ball = Get<Challenge_Ball>(scene, "m_Ball");
		// The scene's ball is the same object the edit-stage manager built, not a second ball.
		Assert.Same(SingletonCustom<Challenge_EditStageManager>.Instance.GetBall(), ball);
		Assert.True(ball.gameObject.activeInHierarchy);
		Assert.Equal(Cell(1, 1).x, ball.transform.position.x, 3);
		Assert.Equal(Cell(1, 1).y, ball.transform.position.y, 3);
		var goal = Object.FindObjectOfType<EditObj_GoalSwitch>();
		Assert.Equal(Cell(4, 4).x, goal.transform.position.x, 3);
		Assert.Equal(Cell(4, 4).y, goal.transform.position.y, 3);
		// The box manager turns the edit stage's own rigidbody, so the control buttons tilt the
		// placed pieces.
		Assert.Same(Object.FindObjectOfType<EditObj_Stage>().rigidbody2D, Get<Rigidbody2D>(Object.FindObjectOfType<Challenge_BoxManager>(), "mStage"));
	}

	static void Fail(Scene_Challenge scene)
	{
		TouchStart(scene);
		// Giving up after the start touch ends the attempt as a failure; one second lets the
		// failed result come up.
		scene.ClickGiveUpButton();
		Host.Run(1);
	}

	static bool Retried(Scene_Challenge old) =>
		Host.RunUntil(() => Scene != null && Scene != old && !SingletonCustom<SceneManager>.Instance.GetFadeFlg(), 600);

	[Fact]
	public void Job45_ChallengeRetryPaidByAHeart()
	{
		var scene = PlayDailyChallenge();
		Assert.True(Get<HeartListManager>(scene, "mHeartListManager").gameObject.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<EditObj_GoalSwitch>());
		Fail(scene);
		scene.ClickRetryButton();
		// A retry of the daily challenge takes one heart as soon as it is clicked.
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX - 1, StageEditDataManager.GetHeartNum());
		Assert.True(Retried(scene));
		Assert.Equal(1, Scene_Challenge.gsChallengeRetry);
		// The scene reload keeps the heart count.
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX - 1, StageEditDataManager.GetHeartNum());
		// each attempt at the daily challenge starts at the touch start
		Assert.True(Get<TextMesh>(Scene, "mTouchStart").gameObject.activeSelf);
	}

	[Fact]
	public void WithoutHeartsAVideoRefillsThemAndPointsPayTheRetry()
	{
		var scene = PlayDailyChallenge();
		Fail(scene);
		// All hearts are removed so that Retry has to offer the refill dialogs.
		Get<HeartListManager>(scene, "mHeartListManager").ReduceHeart(StageEditDataManager.CHALLENGE_HEART_MAX, false);
		var dialog = SingletonCustom<Tk2dDialogManager>.Instance;

		// a video refills the hearts, free
		GameSaveData.SetGamePoint(250);
		scene.ClickRetryButton();
		ClickDialog(0);
		// After dialog button 0 starts the video, the wait lasts until the hearts come back. The
		// second click then closes the dialog.
		Host.RunUntil(() => StageEditDataManager.GetHeartNum() > 0);
		Host.Tick();
		ClickDialog(0);
		Host.Tick(2);
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX, StageEditDataManager.GetHeartNum());
		// The refill fills all hearts and leaves the 250 points as they were.
		Assert.Equal(250, GameSaveData.GetGamePoint());

		// no video: 100 points pay, or a shortage is told
		Get<HeartListManager>(scene, "mHeartListManager").ReduceHeart(StageEditDataManager.CHALLENGE_HEART_MAX, false);
		GameSaveData.SetGamePoint(50);
		scene.ClickRetryButton();
		ClickDialog(1);
		Host.Tick(3);
		ClickDialog(0);
		Host.Tick(3);
		// With only 50 points the 100-point payment is refused, the points stay at 50 and a
		// shortage dialog stays open until it is closed.
		Assert.Equal(50, GameSaveData.GetGamePoint());
		Assert.True(dialog.IsOpenDialog());
		ClickDialog(0);
		Host.Tick(3);

		GameSaveData.SetGamePoint(150);
		scene.ClickRetryButton();
		ClickDialog(1);
		Host.Tick(3);
		ClickDialog(0);
		Host.Tick(3);
		// With 150 points the payment takes 100, leaving 50, and the retry goes ahead.
		Assert.Equal(50, GameSaveData.GetGamePoint());
		Assert.True(Retried(scene));
	}

	static void EnterName()
	{
		var entry = Object.FindObjectOfType<RankingEntryManager>();
		Assert.True(entry.IsShow());
		// The OK message is sent the same way a tk2d button sends it, by name.
		entry.SendMessage("ClickOkButton");
		Host.Run(1);
	}

	[Fact]
	public void Job46_NewDailyBestSendsTheRank()
	{
		StageEditDataManager.SetUserName("ace");
		StageEditDataManager.SetNationalFlag(34);
		var scene = PlayDailyChallenge();
		Clear(scene);
		EnterName();
		Host.RunUntil(() => SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.RANKING));
		var q = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
		int rows = 0;
		// The query counts the ranking rows under the user's name. Exactly one must exist, so the
		// new best is sent once.
		q.FindAsync((list, e) => rows = list.Count(o => (string)o[NiftyNetwork.FIELD_USER_NAME] == "ace"));
		Host.Tick(2);
		Assert.Equal(1, rows);
	}

	[Fact]
	public void AFailedRankSendIsRetriedOnYes()
	{
		StageEditDataManager.SetUserName("ace");
		StageEditDataManager.SetNationalFlag(34);
		var scene = PlayDailyChallenge();
		Clear(scene);
		// With the store down the send fails. A dialog opens and no scene change starts.
		NCMB.NCMBStore.Down = true;
		EnterName();
		Assert.True(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog());
		Assert.False(SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		NCMB.NCMBStore.Down = false;
		// Once the store is back, Yes (button 0) sends again and the scene moves on to the
		// ranking.
		ClickDialog(0);
		Assert.True(Host.RunUntil(() => SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.RANKING)));
	}

	[Fact]
	public void TheCentreOfMassIsTheMarkerInTheBodysOwnSpace()
	{
		var body = new GameObject("Weighted");
		// The body is inactive while its parts are added, so CenterOfMass_Change starts up only on
		// SetActive(true), after mCenterObj is set.
		body.SetActive(false);
		body.transform.position = new Vector3(100, 50, 0);
		body.transform.eulerAngles = new Vector3(0, 0, 90);
		var marker = MainScene.Child(body.transform, "Center");
		marker.transform.localPosition = new Vector3(0, -30, 0);
		body.AddComponent<Rigidbody>();
		body.AddComponent<CenterOfMass_Change>().mCenterObj = marker.transform;
		body.SetActive(true);
		// The body is at (100, 50) and turned 90°, so the marker sits at (130, 50) in world space.
		// The centre of mass still reads (0, -30): the marker's position in the body's own space.
		var centre = body.rigidbody.centerOfMass;
		Assert.Equal(0, centre.x, 3);
		Assert.Equal(-30, centre.y, 3);
	}

	[Fact]
	public void TheResultEffectsPlayAgainAfterAReset()
	{
		var result = Clear(Play(0));
		Host.Run(3);
		var clear = result.mClearMark;
		// animationReset hides the effects at once, and they play again within a second.
		clear.animationReset = true;
		Host.Tick();
		Assert.False(clear.SpeedEffect.activeSelf);
		Host.Run(1);
		Assert.True(clear.SpeedEffect.activeSelf);

		result.ClickRetryButton();
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		Fail(Scene);
		var over = Scene.mResultObject.mFailedMark;
		over.animationReset = true;
		Host.Tick();
		Assert.False(over.smokeEffect1.activeSelf);
		Host.Run(1);
		Assert.True(over.smokeEffect1.activeSelf);
		// The failed mark's text also grows back to a scale of 1.
		Assert.Equal(1, over.textGame.transform.localScale.x, 3);
	}

	[Fact]
	public void AUserStageFirstClearOnTheFourthPlayCountsOnFromThePointsHeld()
	{
		NewRun();
		var r = Register().transform;
		var scene = r.GetComponent<Scene_Challenge>();
		// This mode uses parts the registered prefab lacks: a heart button, the world record and
		// the other-mode button group. They are added here before the scene is entered.
		var heart = MainScene.Child(r, "HeartButton", false);
		heart.AddComponent<tk2dSprite>();
		heart.AddComponent<tk2dButton>();
		MainScene.Set(scene, "mHeartButton", heart.AddComponent<tk2dButtonController>());
		MainScene.Set(scene, "mWorldRecord", MainScene.Add<TextMesh>(r, "WorldRecord"));
		MainScene.Set(scene, "mWorldRecordAnchor", MainScene.Child(r, "WorldRecordAnchor", false));
		MainScene.Set(scene.mResultObject, "m_Other_Mode_Button_Group", new[] { MainScene.Child(r, "OtherTop", false), MainScene.Child(r, "OtherButtons", false) });
		GameSaveData.SetGamePoint(200);
		// Three plays are counted beforehand, so this clear is the fourth play.
		Challenge_Data.AddPlayCount(3);
		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.NEW);
		StageEditDataManager.SetEditStageData("", "", "", "0.00", Challenge_Data.DEFAULT_TIME);
		Scene_Challenge.gsChallengeRetry = 0;
		var result = Clear(Enter());
		Host.Run(3);
		var shown = Get<NumberSpriteManager>(result, "m_Nsm");
		Assert.True(GameSaveData.GetGamePoint() > 200);
		// The digits read from index 0 upward spell the total points held, so index 0 is the most
		// significant digit; 250 would read "2", "5", "0".
		Assert.Equal(GameSaveData.GetGamePoint().ToString(), string.Concat(Enumerable.Range(0, Get<int>(shown, "mDigitsNum")).Select(i => shown.GetNumber(i))));
	}
}
