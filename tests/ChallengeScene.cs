// The challenge scene as its prefab ("Scene_Challenge") holds it, with the fields that the challenge
// jobs touch, and a prefab stage. SceneManager instantiates the prefab when the scene is entered.
using System.Reflection;
using UnityEngine;
using static MainScene;

/// <summary>
/// Register has to run before Enter, which looks the scene up on the copy made of the registered
/// prefab. RegisterStage indexes ChallengeStageData's stage list, so that singleton must already
/// hold the area and name for the stage number given.
/// </summary>
public static class ChallengeScene
{
	public const int STAGE_AREA = 0;

	/// <summary>Reads a field of a component (the test's view into the scene).</summary>
	public static T Get<T>(object target, string field)
	{
		// Walks from the runtime type up through each base type with DeclaredOnly, because
		// GetField with NonPublic does not return private fields declared on a base class. The
		// most derived declaration of the name wins. A field of another type than T throws
		// InvalidCastException at the cast. A name found on no level throws MissingFieldException
		// naming the runtime type.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new System.MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>
	/// The BoxCollider2D of the given size is what Touch aims at through its bounds centre; the
	/// position is local to the parent.
	/// </summary>
	static GameObject Box(Transform parent, string name, Vector2 pos, Vector2 size, bool active = true)
	{
		var go = Child(parent, name, active);
		go.transform.localPosition = pos;
		go.AddComponent<BoxCollider2D>().size = size;
		return go;
	}

	/// <summary>
	/// Fills one sprite collection per FONT_TYPE below MAX, each on its own asset named Font0,
	/// Font1 and so on. All of them share one digit template carrying a tk2dSprite and its
	/// controller.
	/// </summary>
	static NumberSpriteManager Number(Transform parent, string name)
	{
		var number = Add<NumberSpriteManager>(parent, name);
		var digit = Host.Asset("Digit");
		digit.AddComponent<tk2dSprite>();
		number.mSpritePref = digit.AddComponent<tk2dSpriteController>();
		number.mFont = new tk2dSpriteCollectionData[(int)NumberSpriteManager.FONT_TYPE.MAX];
		for (int i = 0; i < number.mFont.Length; i++) number.mFont[i] = Host.Asset("Font" + i).AddComponent<tk2dSpriteCollectionData>();
		return number;
	}

	static ParticleSystem Particle(Transform parent, string name) => Add<ParticleSystem>(parent, name);

	/// <summary>A prefab stage: a turning box with the ball's start anchor and the goal switch.</summary>
	public static Challenge_Stage RegisterStage(int stageNo)
	{
		var root = Host.Asset("Challenge_Stage");
		root.AddComponent<tk2dSprite>();
		root.AddComponent<Rigidbody2D>();
		var stage = root.AddComponent<Challenge_Stage>();
		var start = Child(root.transform, "PlayerAnchor");
		// The ball starts at (-100, 100), the diagonally opposite corner from the goal switch
		// placed below at (100, -100).
		start.transform.localPosition = new Vector3(-100, 100, 0);
		stage.mPlayerAnchor = new[] { start };
		Child(root.transform, "Wall").AddComponent<tk2dSprite>().SetSprite(2);

		var goal = Box(root.transform, "GoalSwitch", new Vector2(100, -100), new Vector2(60, 20));
		// RollBallOntoGoal finds the goal through this EditObj_GoalSwitch component, whose switch
		// child and goal effect are filled in below.
		goal.tag = "GoalCheck";
		goal.AddComponent<tk2dSprite>();
		var sw = goal.AddComponent<EditObj_GoalSwitch>();
		Set(sw, "mGoalSwitch", Child(goal.transform, "Switch"));
		var effect = Add<GoalEffectScript>(goal.transform, "GoalEffect");
		effect.buttonEffect = new[] { Particle(effect.transform, "Particle0"), Particle(effect.transform, "Particle1") };
		Set(sw, "mGallEffect", effect);

		var data = SingletonCustom<ChallengeStageData>.Instance;
		// The key follows areas of 20 stages: stageNo / 20 picks the area and the stageList entry,
		// and stageNo % 20 picks the prefab name within it. For example, stage 45 registers
		// stageList[2].stagePrefabName[5] under ChallengeStage/Area_2/. A number past the list's
		// areas or names throws while indexing.
		Host.Register("ChallengeStage/Area_" + (stageNo / 20) + "/" + data.stageList[stageNo / 20].stagePrefabName[stageNo % 20], stage);
		return stage;
	}

	/// <summary>Builds the scene prefab and registers it for SceneManager.</summary>
	public static GameObject Register()
	{
		var root = Host.Asset("Scene_Challenge");
		var r = root.transform;
		var scene = root.AddComponent<Scene_Challenge>();

		// the ball
		var ball = Child(r, "Ball", false);
		// The ball is built inactive, with the same tag and radius-20 circle as the ball piece in
		// BuildEditStage.
		ball.tag = Challenge_Data.TAG_BALL;
		ball.AddComponent<CircleCollider2D>().radius = 20;
		var challengeBall = ball.AddComponent<Challenge_Ball>();
		var effector = ball.AddComponent<BallEffector>();
		// Each effect child starts hidden with a trail and a particle child. BallEffector receives
		// them in creation order.
		var effects = new GameObject[11];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = Child(ball.transform, "Effect" + i, false);
			effects[i].AddComponent<TrailRenderer>();
			Particle(effects[i].transform, "Particle");
		}
		Set(effector, "m_BallEffects", effects);
		Set(scene, "m_Ball", challengeBall);

		// tilting: the box manager and its two control buttons
		var box = Add<Challenge_BoxManager>(r, "BoxManager");
		// Only the right button gets mButtonType set; the left keeps the field's default value.
		// The box manager receives them as left, then right.
		var left = Box(box.transform, "LeftButton", new Vector2(-200, -450), new Vector2(150, 150)).AddComponent<Challenge_ControlButton>();
		var right = Box(box.transform, "RightButton", new Vector2(200, -450), new Vector2(150, 150)).AddComponent<Challenge_ControlButton>();
		Set(right, "mButtonType", Challenge_ControlButton.BUTTON_TYPE.RIGHT);
		Set(box, "mControlButton", new[] { left, right });
		Set(box, "mStageTurnSpeed", 10f);

		var stageManager = Add<Challenge_StageManager>(r, "Challenge_StageManager");
		Set(stageManager, "m_BoxManager", box);
		Set(stageManager, "mBall", ball.GetComponent<Rigidbody2D>());
		Set(stageManager, "DebugColorField", Child(r, "DebugColorField", false));

		// header: stage number, points, times, background
		Set(scene, "stageNoDisplay", Number(r, "StageNo"));
		// The scene holds its point displays as an array, here of one number.
		Set(scene, "mPointDisplay", new[] { Number(r, "Point") });
		scene.m_PointView = Child(r, "PointView");
		Set(scene, "mChallengePointView", Child(r, "ChallengePointView", false));
		Set(scene, "m_BestTimeMesh", Add<TextMesh>(r, "BestTime"));
		Set(scene, "m_TimeCountMesh", Add<TextMesh>(r, "TimeCount"));
		// The anchors are in the order best time, then current time.
		Set(scene, "mTimeTextAnchor", new[] { Child(r, "BestTimeAnchor"), Child(r, "TimeAnchor") });
		Set(scene, "mStageNumAnchor", Child(r, "StageNumAnchor"));
		Set(scene, "mStageNameAnchor", Child(r, "StageNameAnchor", false));
		Set(scene, "mStageName", Add<TextMesh>(r, "StageName"));
		Set(scene, "mStageAddInfo", Add<TextMesh>(r, "StageAddInfo", false));
		Set(scene, "mBackGroud", Add<tk2dSprite>(r, "BackGround"));

		// buttons
		Set(scene, "mRetryButton", Child(r, "RetryButton", false));
		Set(scene, "mGiveUpButton", Child(r, "GiveUpButton"));
		Set(scene, "mUploadButton", Child(r, "UploadButton", false));
		Set(scene, "mReturnButton", Child(r, "ReturnButton"));

		// touch start
		var touchStart = Add<TextMesh>(r, "TouchStart", false);
		touchStart.text = "Touch Start";
		Set(scene, "mTouchStart", touchStart);
		Set(scene, "mTouchStartArea", Box(r, "TouchStartArea", Vector2.zero, new Vector2(640, 600)));
		Set(scene, "START_ANI_SPEED", 3f);

		var ready = Add<ReadyGoEffect>(r, "ReadyGo");
		ready.readyGo_TextSprite_Jp = Child(ready.transform, "ReadyGo_Jp", false);
		ready.readyGo_TextSprite_Jp.AddComponent<tk2dSprite>();
		ready.readyGo_TextSprite_En = Child(ready.transform, "ReadyGo_En", false);
		ready.readyGo_TextSprite_En.AddComponent<tk2dSprite>();
		Set(ready, "scene_Challenge", scene);

		// These parts attach to the scene or to the box manager built above, so they have to come
		// after those exist.
		BuildPause(r, scene);
		BuildResult(r, scene);
		BuildEditStage(r, box);
		BuildDailyChallenge(r, scene);

		Host.Register("Scene_Challenge", root);
		return root;
	}

	static void BuildPause(Transform r, Scene_Challenge scene)
	{
		// The pause starts inactive and points back at the scene, which keeps it as mPauseObject.
		// Its sound button carries a sprite, a tk2dButton and the controller the pause holds.
		var pause = Add<Challenge_Pause>(r, "Pause", false);
		pause.m_Challenge = scene;
		var sound = Child(pause.transform, "SoundButton");
		sound.AddComponent<tk2dSprite>();
		sound.AddComponent<tk2dButton>();
		pause.mSoundButton = new[] { sound.AddComponent<tk2dButtonController>() };
		// The normal window comes first and is shown; the edit window comes second and is hidden.
		Set(pause, "m_PauseWindowAnchor", new[] { Child(pause.transform, "Window"), Child(pause.transform, "EditWindow", false) });
		scene.mPauseObject = pause;
	}

	// a point label of the result: it slides in and fades its text
	static GameObject Label(Transform parent, string name, out TextMesh text)
	{
		// Each label has its own TweenPosition and a child Text whose TweenColor targets that text
		// over 0.3 seconds. The TextMesh is returned through text so callers can wire both the
		// label and its text.
		var label = Child(parent, name);
		label.AddComponent<TweenPosition>();
		text = Add<TextMesh>(label.transform, "Text");
		var fade = text.gameObject.AddComponent<TweenColor>();
		Set(fade, "m_target", text.gameObject);
		Set(fade, "m_TweenTime", 0.3f);
		return label;
	}

	static void BuildResult(Transform r, Scene_Challenge scene)
	{
		var result = Add<Challenge_Result>(r, "Result", false);
		var t = result.transform;

		// The clear and failed anchors start hidden. Each holds its effect with the parts the
		// effect script drives: two materials for the clear text, and one for the game-over text.
		result.mClearAnchor = Child(t, "ClearAnchor", false);
		var clear = Add<clearEffectScript>(result.mClearAnchor.transform, "ClearEffect");
		clear.textClearParent = Child(clear.transform, "TextParent");
		clear.textClear = Child(clear.textClearParent.transform, "Text");
		clear.textClear.AddComponent<MeshRenderer>();
		clear.text_Mat = new[] { new Material(), new Material() };
		clear.SpeedEffect = Child(clear.transform, "SpeedEffect", false);
		clear.SpeedEffect.AddComponent<ParticleSystem>();
		result.mClearMark = clear;

		result.mFailedAnchor = Child(t, "FailedAnchor", false);
		var over = Add<GameOverEffectScript>(result.mFailedAnchor.transform, "GameOverEffect");
		over.textGameParent = Child(over.transform, "GameParent");
		over.textGame = Child(over.textGameParent.transform, "Game");
		over.textGame.AddComponent<tk2dSprite>();
		over.textOverParent = Child(over.transform, "OverParent");
		over.textOver = Child(over.textOverParent.transform, "Over");
		over.textOver.AddComponent<tk2dSprite>();
		over.text_Mat = new Material();
		over.smokeEffect0 = Particle(over.transform, "Smoke0").gameObject;
		over.smokeEffect1 = Particle(over.transform, "Smoke1").gameObject;
		result.mFailedMark = over;

		Set(result, "m_Nsm", Number(t, "Point"));
		Set(result, "m_Time", Add<TextMesh>(t, "Time"));
		Set(result, "m_Best", Child(t, "Best", false));
		Set(result, "m_ClearPointGet", Label(t, "ClearPointGet", out var clearText));
		Set(result, "m_PointLabelText_CLEAR", clearText);
		// The 50-point label fills the OnceToFour fields and the 100-point label the OnceToTen
		// fields. The reward label's text is discarded.
		Set(result, "m_OnceToFourTimesPointGet", Label(t, "Present50", out var present50));
		Set(result, "m_PointLabelText_PRESENT_50P", present50);
		Set(result, "m_OnceToTenTimesPointGet", Label(t, "Present100", out var present100));
		Set(result, "m_PointLabelText_PRESENT_100P", present100);
		Set(result, "m_Reward", Label(t, "Reward", out _));
		Set(result, "m_nextButton", Add<tk2dSprite>(t, "NextButton"));
		Set(result, "m_ChallengeFailRewardButton", Add<tk2dSprite>(t, "RewardButton"));
		// Both button groups are listed top first, then buttons, and all four objects start
		// hidden.
		Set(result, "m_Normal_Mode_Button_Group", new[] { Child(t, "NormalTop", false), Child(t, "NormalButtons", false) });
		Set(result, "m_Challenge_Mode_Button_Group", new[] { Child(t, "ChallengeTop", false), Child(t, "ChallengeButtons", false) });

		// the new-ball pop-up
		var dialog = Add<BallDialog>(t, "BallDialog");
		// The pop-up body starts hidden under the active BallDialog, with the name text and ball
		// sprite inside the body.
		var body = Child(dialog.transform, "Dialog", false);
		Set(dialog, "mDialogObj", body);
		Set(dialog, "mBallName", Add<TextMesh>(body.transform, "Name"));
		Set(dialog, "mBallSprite", Add<tk2dSprite>(body.transform, "Ball"));
		Set(result, "m_Dialog", dialog);

		scene.mResultObject = result;
	}

	// a piece of the stage text: its grid cell is the hit area, mObj its play objects
	static StageEdit_Obj Piece(string name, out GameObject play)
	{
		// Each piece is a prefab asset whose root BoxCollider2D is its hit area. Its Body carries
		// the colour sprite. The Play child under the Body starts hidden, is the only entry in
		// mObj, and is returned through play.
		var root = Host.Asset(name);
		var piece = root.AddComponent<StageEdit_Obj>();
		var body = Child(root.transform, "Body");
		Set(piece, "mHitArea", root.AddComponent<BoxCollider2D>());
		Set(piece, "mBody", body.transform);
		Set(piece, "mOverlapFrame", Child(root.transform, "OverlapFrame", false));
		Set(piece, "mColorSprite", new[] { body.AddComponent<tk2dSprite>() });
		play = Child(body.transform, "Play", false);
		Set(piece, "mObj", new[] { play });
		return piece;
	}

	// Challenge_EditStageManager builds a stage from its text with the pieces of StageEdit_ObjList (0 the ball, 1 the goal switch)
	static void BuildEditStage(Transform r, Challenge_BoxManager box)
	{
		var edit = Add<Challenge_EditStageManager>(r, "Challenge_EditStageManager");
		Set(edit, "m_BoxManager", box);
		var anchor = Child(r, "CreateAnchor");
		var stage = Add<EditObj_Stage>(anchor.transform, "Stage");
		stage.gameObject.AddComponent<Rigidbody2D>();
		var createPos = Child(stage.transform, "CreatePos");
		createPos.transform.localPosition = new Vector3(-175, 175, 0);
		Set(edit, "mCreatePos", createPos);
		Set(edit, "mCreateAnchor", anchor);
		Set(edit, "mStage", stage);
		Set(edit, "mWeightCollider", new[] { stage.gameObject.AddComponent<BoxCollider2D>() });
		Set(edit, "mShareStageCreateAnchor", Child(r, "ShareStageAnchor", false));
		var back = Child(r, "EditBackGround");
		back.AddComponent<tk2dSprite>();
		Set(edit, "mBackGroud", back.AddComponent<tk2dSpriteController>());

		var pieces = new[] { Piece("Piece_Ball", out var ball), Piece("Piece_GoalSwitch", out var goal) };
		// The ball piece's play object matches the scene's ball: same tag, radius-20 circle and
		// Challenge_Ball.
		ball.tag = Challenge_Data.TAG_BALL;
		ball.AddComponent<CircleCollider2D>().radius = 20;
		ball.AddComponent<Challenge_Ball>();
		// The goal piece gets a 60 by 20 box like the prefab stage's goal. Its switch refers back
		// to its own piece through mGoalSwitchObj.
		goal.AddComponent<BoxCollider2D>().size = new Vector2(60, 20);
		var sw = goal.AddComponent<EditObj_GoalSwitch>();
		Set(sw, "mGoalSwitch", Child(goal.transform, "Switch"));
		Set(sw, "mGoalSwitchObj", pieces[1]);
		var list = Add<StageEdit_ObjList>(r, "StageEdit_ObjList");
		// The same array serves as both the play and the edit prefabs, so each index means the
		// same piece in either list.
		Set(list, "mStageObjPref", pieces);
		Set(list, "mEditStageObjPref", pieces);
		Set(edit, "mStageObjPref", list);
	}

	// the daily challenge's hearts and the ranking entry for a new best time
	static void BuildDailyChallenge(Transform r, Scene_Challenge scene)
	{
		// The heart list starts hidden and holds CHALLENGE_HEART_MAX hearts, Heart0 upwards, each
		// a sprite with its controller.
		var hearts = Add<HeartListManager>(r, "HeartList", false);
		var heart = new tk2dSpriteController[StageEditDataManager.CHALLENGE_HEART_MAX];
		for (int i = 0; i < heart.Length; i++)
		{
			var h = Child(hearts.transform, "Heart" + i);
			h.AddComponent<tk2dSprite>();
			heart[i] = h.AddComponent<tk2dSpriteController>();
		}
		Set(hearts, "mHeart", heart);
		// The heal effect is its own asset template, with a separate particle prefab, an anchor, a
		// wave particle and fixed values of 40, 180 and 0.5.
		var fx = Host.Asset("HeartHealEffect");
		var heal = fx.AddComponent<HeartHealEffect>();
		Set(heal, "mHealEffectPref", Host.Asset("HealParticle").AddComponent<ParticleSystem>());
		Set(heal, "mHealEffectAnchor", Child(fx.transform, "Anchor").transform);
		Set(heal, "mWaveEffect", Particle(fx.transform, "Wave"));
		Set(heal, "mMoveLength", 40f);
		Set(heal, "mRotSpeed", 180f);
		Set(heal, "PLAY_TIME", 0.5f);
		Set(hearts, "mHeartHealEffectPref", heal);
		Set(scene, "mHeartListManager", hearts);

		var entry = Add<RankingEntryManager>(r, "RankingEntry");
		// The name dialog starts hidden. It carries a TextMesh for the name together with UI Text
		// and InputField components, all wired into RankingEntryManager.
		var dialog = Child(entry.transform, "UserDataDialog", false);
		dialog.AddComponent<tk2dSlicedSprite>();
		Set(entry, "mUserDataDialog", dialog.AddComponent<tk2dSlicedController>());
		Set(entry, "mUserName", Add<TextMesh>(dialog.transform, "UserName"));
		Set(entry, "mUserNameInput", Add<UnityEngine.UI.Text>(dialog.transform, "UserNameInput"));
		Set(entry, "mInputField", Add<UnityEngine.UI.InputField>(dialog.transform, "InputField"));
		Set(entry, "mNationalFlg", Add<SpriteRenderer>(dialog.transform, "NationalFlag"));
		Set(entry, "mNationalFlag", Child(dialog.transform, "NationalFlagButton"));
		Set(entry, "mTouchGuard", Child(entry.transform, "TouchGuard", false));
		var flags = Add<NationalFlagData>(entry.transform, "NationalFlagData");
		// The array holds NATIONAL_FLAG_NUM slots, every one null, so no flag sprite is supplied
		// here.
		Set(flags, "mNationalFlag", new Sprite[StageEditDataManager.NATIONAL_FLAG_NUM]);
		Set(entry, "mNationalFlagData", flags);
		Set(scene, "mRankingEntryManager", entry);
	}

	/// <summary>The running scene (after SceneManager loaded it).</summary>
	public static Scene_Challenge Scene => Object.FindObjectOfType<Scene_Challenge>();

	/// <summary>Enters the challenge scene through SceneManager and waits for the fade to end.</summary>
	public static Scene_Challenge Enter()
	{
		// Waits out any fade before asking for CHALLENGE and again after it. Scene is read only
		// once the copy exists.
		Host.Tick();
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE);
		Host.RunUntil(() => !SingletonCustom<SceneManager>.Instance.GetFadeFlg());
		return Scene;
	}

	/// <summary>Clicks button i of the yes/no dialog.</summary>
	public static void ClickDialog(int i)
	{
		// GameObject.Find returns only active objects, so the dialog must be showing, or
		// GetComponent is called on null and throws. The stub's Click then sends its message only
		// while the button is active and enabled.
		GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Buttons/" + Tk2dDialogManager.BUTTON_BASE_NAME + i).GetComponent<tk2dButton>().Click();
	}

	/// <summary>A finger on an object (its collider's centre) for a few frames.</summary>
	public static void Touch(GameObject target, int frames = 1)
	{
		// Aims at the centre of the collider's world bounds projected through Camera.main, so the
		// target needs a Collider2D. The finger stays down for the given frames, and one tick
		// after release lets the lift register.
		var world = target.GetComponent<Collider2D>().bounds.center;
		Host.SetTouch(Camera.main.WorldToScreenPoint(world));
		Host.Tick(frames);
		Host.ReleaseTouch();
		Host.Tick();
	}

	/// <summary>What the engine's physics does when the ball rolls onto the goal switch.</summary>
	public static void RollBallOntoGoal()
	{
		// Takes the ball from the scene's m_Ball and the first EditObj_GoalSwitch found, and puts
		// the ball on the goal. It then sends OnCollisionEnter2D to each side, goal first, with
		// the two colliders in swapped order. The goal's message uses SendMessage's default, which
		// requires a receiver; the ball may ignore its own.
		var ball = Get<Challenge_Ball>(Scene, "m_Ball").gameObject;
		var goal = Object.FindObjectOfType<EditObj_GoalSwitch>();
		ball.transform.position = goal.transform.position;
		Collider2D ballCollider = ball.GetComponent<Collider2D>(), goalCollider = goal.GetComponent<Collider2D>();
		goal.SendMessage("OnCollisionEnter2D", new Collision2D(ballCollider, goalCollider));
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(goalCollider, ballCollider), SendMessageOptions.DontRequireReceiver);
	}
}
