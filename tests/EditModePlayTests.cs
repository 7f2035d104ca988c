// The parts of edit mode that run through the challenge scene: the edit-mode hub, the
// stage as played (round trip, gimmicks), test play and upload.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainScene;

public partial class EditModeTests
{
	/// <summary>The part of a piece that plays (inactive until the stage is played), with its gimmick.</summary>
	static T Play<T>(StageEdit_Obj piece, string name) where T : Component
	{
		// The new play object is created inactive under the piece's Body, so it turns with the
		// body and stays dormant until the builder activates the play side.
		var go = Child(piece.transform.Find("Body"), name, false);
		// Replaces mObj with the piece's current play objects plus this one, so every call adds
		// one more entry to the array.
		Set(piece, "mObj", piece.GetObj().Append(go).ToArray());
		// The gimmick component is added after the object is registered, and it is returned so the
		// caller can wire its fields.
		return go.AddComponent<T>();
	}

	/// <summary>Pieces: 0 ball, 1 goal switch, 2 a 3x1 bar growing along its length, 3 a block,
	/// 4 a moving platform, 5 a fall bar, 6 a piston, 7 a cross.</summary>
	static StageEdit_Obj[] Pieces()
	{
		// The order here is the piece number that stage text uses, so the third field of each
		// stage entry picks an element of this array by its index.
		var list = new[]
		{
			Piece("Ball", Vector2.one, Vector2.zero), Piece("GoalSwitch", Vector2.one, Vector2.zero),
			Piece("Bar", new Vector2(3, 1), new Vector2(1, 0)), Piece("Block", Vector2.one, Vector2.zero),
			Piece("Mover", Vector2.one, new Vector2(1, 0)), Piece("FallBar", new Vector2(2, 1), Vector2.zero),
			Piece("Piston", Vector2.one, new Vector2(0, 1)), Piece("Cross", Vector2.one, Vector2.zero),
		};
		// The ball starts kinematic; Job51 checks that it is no longer kinematic after
		// CreateEditStage, so the builder is what releases it.
		var ball = Play<Rigidbody2D>(list[0], "Ball");
		ball.isKinematic = true;
		// The tag is what lets code that compares against Challenge_Data.TAG_BALL recognise this
		// body as the ball.
		ball.tag = Challenge_Data.TAG_BALL;
		ball.gameObject.AddComponent<CircleCollider2D>();
		ball.gameObject.AddComponent<Challenge_Ball>();

		// The switch is wired to its Button child and to the piece that owns it, and it gets a
		// collider for the ball to hit.
		var goal = Play<EditObj_GoalSwitch>(list[1], "Switch");
		goal.gameObject.AddComponent<BoxCollider2D>();
		Set(goal, "mGoalSwitch", Child(goal.transform, "Button"));
		Set(goal, "mGoalSwitchObj", list[1]);
		Child(goal.transform, "Effect").AddComponent<ParticleSystem>();
		// The effect points back at the switch piece; Job51 reads this ParticleSystem's startColor
		// against EFFECT_COLOR[2] after the stage is built.
		Set(goal.transform.Find("Effect").gameObject.AddComponent<EditObj_SwitchEffect>(), "mSwitch", list[1]);

		// The mover carries a Platform child that travels along a path of exactly two points, P0
		// and P1, and it knows its own piece data.
		var mover = Play<EditObj_MoveObj>(list[4], "Mover");
		var path = Child(mover.transform, "Path").transform;
		Set(mover, "target", Child(mover.transform, "Platform").transform);
		Set(mover, "PathList", path);
		Set(mover, "PATH", new[] { Child(path, "P0").transform, Child(path, "P1").transform });
		Set(mover, "mObjData", list[4]);

		// The fall bar gets its own trigger collider and a 0.5 s wait; Job51 finds no Rigidbody2D
		// after twenty stays and one after forty, so the drop falls between those counts.
		var fall = Play<EditObj_FallBar>(list[5], "FallBar");
		Set(fall, "mCollider", fall.gameObject.AddComponent<BoxCollider2D>());
		Set(fall, "waitTime", 0.5f);

		// The piston reads its piece data for its length and runs on a one-second cycle; Job51
		// checks only that its x scale lies between 0.31 and 2.3.
		var piston = Play<EditObj_PistonBlock>(list[6], "Piston");
		Set(piston, "mObjData", list[6]);
		Set(piston, "m_AroundTime", 1f);

		// The cross needs a Rigidbody2D to turn; at speed 90, Job51 expects its z angle to be
		// between 150 and 190 degrees after the stage has run.
		var cross = Play<EditObj_Cross>(list[7], "Cross");
		cross.gameObject.AddComponent<Rigidbody2D>();
		cross.SetSpeed(90);
		// The array keeps index order, which is what both the stage text and the edit-to-play
		// comparison rely on.
		return list;
	}

	/// <summary>"Scene_EditMode": the main and search pages, the id input, the heart row, the points.</summary>
	static GameObject RegisterHub()
	{
		// The asset is registered only at the end, after every field is set, and it must be
		// registered before entering EDIT_MODE so the scene change can find it.
		var root = Host.Asset("Scene_EditMode");
		var r = root.transform;
		var hub = root.AddComponent<Scene_EditMode>();
		Set(hub, "mMainPage", Child(r, "MainPage"));
		// The search page starts inactive; the search test checks that ClickSearch makes it
		// active.
		Set(hub, "mSearchPage", Child(r, "SearchPage", false));
		Set(hub, "mStageID", Add<TextMesh>(r, "StageID"));
		// The hub gets both the input field and its Text; tests type an id by setting that Text
		// and ticking once so the change is read.
		var input = Add<InputField>(r, "Input");
		input.textComponent = Add<Text>(input.transform, "Text");
		Set(hub, "mStageIDInput", input.textComponent);
		Set(hub, "mInputField", input);

		Set(hub, "mHeartListManager", Hearts(r));

		// Set up like any number display here: one digit sprite prefab and one font asset per
		// FONT_TYPE value below MAX, named Font0 upward.
		var points = Add<NumberSpriteManager>(r, "HavePoint");
		points.mSpritePref = Sprite(Host.Asset("Digit").transform, "Digit");
		points.mFont = Enumerable.Range(0, (int)NumberSpriteManager.FONT_TYPE.MAX).Select(i => Host.Asset("Font" + i).AddComponent<tk2dSpriteCollectionData>()).ToArray();
		Set(hub, "mHavePoint", points);
		// Registered under the scene's name so that entering EDIT_MODE builds the hub from this
		// root.
		Host.Register("Scene_EditMode", root);
		return root;
	}

	/// <summary>
	/// The same heart row serves the hub and the challenge scene; the heal effect is a separate
	/// asset used as a prefab.
	/// </summary>
	static HeartListManager Hearts(Transform r)
	{
		var effect = Host.Asset("HeartHealEffect").AddComponent<HeartHealEffect>();
		Set(effect, "mHealEffectAnchor", Child(effect.transform, "Anchor").transform);
		Set(effect, "mHealEffectPref", Host.Asset("HealParticle").AddComponent<ParticleSystem>());
		Set(effect, "mWaveEffect", Add<ParticleSystem>(effect.transform, "Wave"));
		var hearts = Add<HeartListManager>(r, "HeartList");
		// One sprite per heart, from Heart0 up to CHALLENGE_HEART_MAX minus one, so the row can
		// show a full set.
		Set(hearts, "mHeart", Enumerable.Range(0, StageEditDataManager.CHALLENGE_HEART_MAX).Select(i => Sprite(hearts.transform, "Heart" + i)).ToArray());
		Set(hearts, "mHeartHealEffectPref", effect);
		return hearts;
	}

	/// <summary>
	/// Looked up on each access, so it is null until the hub scene has been entered.
	/// </summary>
	static Scene_EditMode Hub => Object.FindObjectOfType<Scene_EditMode>();
	static Scene_EditHelp EditHelp => SingletonCustom<Scene_EditHelp>.Instance;

	/// <summary>Pins the server's clock to a time in Japan (the code reads server time + 9 h).</summary>
	static void At(int y, int mo, int d, int h) => NCMB.NCMBStore.ClockOffset = new System.DateTime(y, mo, d, h, 0, 0).AddHours(-9) - System.DateTime.UtcNow;

	/// <summary>The backend's console schedules the daily challenge stage of a day.</summary>
	static void ChallengeDay(string date, string stage)
	{
		// One ChallengeStage row per day; the date uses yyyy/MM/dd, the same form the third hub
		// test builds from the clock.
		var row = new NCMB.NCMBObject("ChallengeStage");
		row["date"] = date;
		row["stageData"] = stage;
		// The empty callback discards the save result; the short run that follows gives the save
		// time to finish before the caller queries.
		row.SaveAsync(_ => { });
		Host.Run(0.1f);
	}

	[Fact]
	public void Job47_EditModeHub_ServerCheckRankingRewardAndDailyChallenge()
	{
		// Noon on May 31 in Japan makes May 31 today for the first fetch and the rank sent below.
		At(2024, 5, 31, 12);
		Start();
		RegisterHub();
		// yesterday I played the daily challenge and sent a time
		ChallengeDay("2024/05/31", StageEditDataManager.DEF_EDIT_STAGE);
		// A stage that differs from the default is scheduled for June 1, so the final assertion
		// can tell which day's stage was loaded.
		ChallengeDay("2024/06/01", "4,2/1,1,0,0,0/4,4,1,0,0");
		// Today's challenge is fetched first so that the rank sent next belongs to the May 31
		// stage.
		Net.CallChallengeStage();
		WaitServer();
		Net.CallSendRank("me", 34, "00:05.00", "WhiteBall");
		WaitServer();
		// Moving the clock to 08:00 on June 1 turns May 31 into yesterday, so entering the hub
		// checks yesterday's ranking and picks June 1's stage.
		At(2024, 6, 1, 8);

		Enter(SceneManager.SCENE_TYPE.EDIT_MODE);
		WaitServer();
		// the first visit explains the mode and opens the first page of slots; rank 1 yesterday pays once
		Assert.True(EditHelp.IsShow());
		Assert.True(StageEditDataManager.IsUnlockEditStage(StageEditDataManager.EDIT_STAGE_LOCK_NO - 1));
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.RANKIN_REWARD), DialogText);
		// The points equal the reward exactly, so the reward was paid once and was the only source
		// of points.
		Assert.Equal(StageEditDataManager.RANKING_REWARD_POINT, GameSaveData.GetGamePoint());
		Close();
		// The help is dismissed through its own click handler, as the player would close it.
		EditHelp.SendMessage("ClickHelp");

		// the daily challenge: explained the first time, then paid by a heart
		Hub.SendMessage("ClickChallenge");
		Assert.True(EditHelp.IsShow());
		EditHelp.SendMessage("ClickHelp");
		// The first click only shows the help; the heart is taken on this second click.
		Hub.SendMessage("ClickChallenge");
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX - 1, StageEditDataManager.GetHeartNum());
		// The larger bound leaves room for the fade and the fetch of the stage before the
		// challenge scene is current.
		Assert.True(Host.RunUntil(() => Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE), 600));
		Assert.Equal(StageEditDataManager.EDHIT_MODE.CHALLENGE, StageEditDataManager.GetEditModeType());
		Assert.Equal("4,2/1,1,0,0,0/4,4,1,0,0", StageEditDataManager.GetEditStageData());
	}

	[Fact]
	public void EditModeHub_SearchById_EmptyIdRefused()
	{
		Start();
		RegisterHub();
		var id = Upload(0, "Mine", "3,2/1,1,0,0,0/4,4,1,0,0", 0, 0, 0);
		// Edit mode is marked as opened here, unlike the first hub test, which does not mark it
		// and sees the help on entry.
		StageEditDataManager.OpenEditMode(true);
		Enter(SceneManager.SCENE_TYPE.EDIT_MODE);
		WaitServer();

		Hub.SendMessage("ClickSearch");
		Assert.True(Hub.transform.Find("SearchPage").gameObject.activeSelf);
		// With nothing typed, the search is refused with the enter-characters dialog and no scene
		// change.
		Hub.SendMessage("ClickSearchStart");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER), DialogText);
		Close();

		// The id is written straight into the field's Text, and one tick lets the hub read it
		// before the search starts.
		Hub.transform.Find("Input/Text").GetComponent<Text>().text = id;	// typed
		Host.Tick();
		Hub.SendMessage("ClickSearchStart");
		Assert.True(Host.RunUntil(() => Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE)));
		Assert.Equal(StageEditDataManager.EDHIT_MODE.SEARCH, StageEditDataManager.GetEditModeType());
		Assert.Equal((id, "Mine", "3,2/1,1,0,0,0/4,4,1,0,0"), (StageEditDataManager.GetEditStageId(), StageEditDataManager.GetEditStageName(), StageEditDataManager.GetEditStageData()));
	}

	[Fact]
	public void EditModeHub_NoHeart_VideoRefills_ThenPointsPay_RefusedWhenShort()
	{
		Start();
		RegisterHub();
		// Today's date in Japan, for example 20:00 UTC on May 31 gives "2024/06/01", so a stage is
		// scheduled for the day the hub will ask for.
		ChallengeDay(System.DateTime.UtcNow.AddHours(9).ToString("yyyy/MM/dd"), StageEditDataManager.DEF_EDIT_STAGE);
		StageEditDataManager.OpenEditMode(true);
		StageEditDataManager.OpenChallengeMode(true);
		GameSaveData.SetGamePoint(250);
		Enter(SceneManager.SCENE_TYPE.EDIT_MODE);
		WaitServer();
		// Hearts are emptied only after this refill, which would otherwise undo the setup.
		Host.Run(1.5f);	// the first visit of the day refills the hearts
		StageEditDataManager.SetHeartNum(0);

		// no heart: a video refills them all, free
		Hub.SendMessage("ClickChallenge");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD), DialogText);
		// Close presses button 0, which accepts the video; the hearts then refill to the maximum
		// and the points stay at 250.
		Close();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART), DialogText);
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX, StageEditDataManager.GetHeartNum());
		Assert.Equal(250, GameSaveData.GetGamePoint());
		Close();

		// no heart, no video: 100 points pay, refused when short
		StageEditDataManager.SetHeartNum(0);
		GameSaveData.SetGamePoint(50);
		Hub.SendMessage("ClickChallenge");
		// Button 1 declines the video, which leads on to the offer to pay with points.
		Dialog.ClickButton(1);
		Host.Run(0.1f);
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT), DialogText);
		// Accepting the point offer with 50 points is refused with the point-shortage dialog, and
		// no heart is given.
		Close();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE), DialogText);
		Close();
		// With 150 points the 100-point payment succeeds and leaves 50, which is checked below.
		GameSaveData.SetGamePoint(150);
		Hub.SendMessage("ClickChallenge");
		Dialog.ClickButton(1);
		Host.Run(0.1f);
		Close();
		Assert.Equal(50, GameSaveData.GetGamePoint());
		Assert.True(Host.RunUntil(() => Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE), 600));
		Assert.Equal(StageEditDataManager.EDHIT_MODE.CHALLENGE, StageEditDataManager.GetEditModeType());
	}

	/// <summary>The play side of a challenge: the builder of edit stages, as the challenge scene holds it.</summary>
	static Challenge_EditStageManager PlayStage(StageEdit_Obj[] play, Transform parent = null)
	{
		// Standalone, the root is kept inactive while its components are wired and is activated at
		// the end, so their start-up code finds every field set; under a parent it wakes with that
		// parent.
		var root = parent == null ? new GameObject("Challenge") : Child(parent, "Challenge");
		root.SetActive(parent != null);
		var r = root.transform;
		var builder = Add<Challenge_EditStageManager>(r, "EditStageManager");
		var box = Add<Challenge_BoxManager>(r, "BoxManager");
		// The box manager is present only to fill the builder's field and is kept from running.
		box.enabled = false;
		Set(builder, "m_BoxManager", box);
		var anchor = Child(r, "CreateAnchor");
		Set(builder, "mCreateAnchor", anchor);
		Set(builder, "mCreatePos", Child(anchor.transform, "CreatePos"));
		var stage = Add<EditObj_Stage>(anchor.transform, "Stage");
		stage.gameObject.AddComponent<Rigidbody2D>();
		Set(builder, "mStage", stage);
		Set(builder, "mBackGroud", Sprite(r, "BackGround"));
		// Pieces() is used as both the edit and the play prefab list, so stage text indices map to
		// the gimmick pieces.
		Set(builder, "mStageObjPref", ObjList(r, play, play));
		Set(builder, "mWeightCollider", new[] { Add<BoxCollider2D>(r, "Weight") });
		// The share anchor starts inactive.
		Set(builder, "mShareStageCreateAnchor", Child(r, "ShareAnchor", false));
		var stageManager = Add<Challenge_StageManager>(r, "StageManager");
		Set(stageManager, "DebugColorField", Child(r, "DebugColorField"));
		if (parent == null) root.SetActive(true);
		return builder;
	}

	[Fact]
	public void EditorStage_RoundTripsThroughTheTextToTheSamePiecesInPlay()
	{
		OpenEditor(0, "1,2/0,0,0,0,0/5,7,1,0,0");
		Slide(2, 0, 3);
		Click("ClickRotation");
		Click("ClickExpand");
		Click("ClickColor");
		// The edit pieces are captured before test play leaves the editor.
		var edit = Placed;
		Click("ClickTestPlay");

		// The play side is built standalone, outside any scene change, and given the text that
		// test play stored.
		var play = PlayStage(Pieces());
		play.SetStageData(StageEditDataManager.GetEditStageData());
		play.CreateEditStage();
		// Pieces are found under the root in hierarchy order and matched by index to the editor's
		// pieces.
		var pieces = play.transform.root.GetComponentsInChildren<StageEdit_Obj>();
		var origin = play.transform.root.Find("CreateAnchor/CreatePos").position;
		Assert.Equal(edit.Length, pieces.Length);
		for (int i = 0; i < edit.Length; i++)
		{
			// Positions are compared relative to each side's origin: cell (0,0) of the editor at
			// GRID, and CreatePos in play.
			Assert.Equal(edit[i].transform.position - GRID, pieces[i].transform.position - origin);
			Assert.Equal(edit[i].GetSize(false), pieces[i].GetSize(false));
			Assert.Equal(edit[i].transform.Find("Body").localRotation, pieces[i].transform.Find("Body").localRotation);
			// Every play piece reports colour number 2, not only the bar, after the single
			// ClickColor.
			Assert.Equal(2, pieces[i].GetColorNo());
		}
	}

	[Fact]
	public void Job51_StageGimmicks_InPlay()
	{
		MainScene.Build();
		Host.Tick();
		// Gimmicks are unpaused so that their updates run during the ticks below.
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		var play = PlayStage(Pieces());
		// the ball, the switch, a platform moving two cells, a fall bar, a piston two cells long, a cross
		play.SetStageData("2,2/0,0,0,0,0/5,7,1,0,0/0,2,4,2,0/0,4,5,0,0/3,3,6,2,0/5,0,7,0,0");
		play.CreateEditStage();
		var ball = play.GetBall();
		Assert.True(ball.gameObject.activeInHierarchy);
		Assert.False(ball.rigidbody2D.isKinematic);
		// One tick lets the gimmicks start before their state is read.
		Host.Tick();
		var root = play.transform.root;
		// GetComponentInChildren without the inactive flag finds only active components, so each
		// lookup also shows that the play objects were switched on.
		T Gimmick<T>() where T : Component => root.GetComponentInChildren<T>();
		Assert.Equal(StageEditDataManager.EFFECT_COLOR[2], Gimmick<EditObj_SwitchEffect>().GetComponent<ParticleSystem>().startColor);

		// the platform goes to the far end of its path and back
		var mover = Gimmick<EditObj_MoveObj>();
		var platform = mover.transform.Find("Platform");
		float start = platform.position.x, far = start;
		// Over 120 ticks the largest x reached is kept, so the far end is measured even if the
		// platform has already turned back.
		for (int i = 0; i < 120; i++) { Host.Tick(); far = Mathf.Max(far, platform.position.x); }
		// With G at 64, the platform must reach between 125 and 128 units from its start: two
		// cells, less up to 3 units.
		Assert.InRange(far - start, 2 * G - 3, 2 * G);
		// Ending more than a cell short of the far end shows the platform came back.
		Assert.True(platform.position.x < far - G);
		// stopped, it no longer moves the ball resting on it
		var ballCollider = ball.GetComponent<Collider2D>();
		mover.isStop = true;
		var rest = ball.transform.position;
		// A collision stay is sent on every tick, as the physics would send it, and the stopped
		// mover must leave the ball where it is.
		for (int i = 0; i < 5; i++) { Host.Tick(); mover.SendMessage("OnCollisionStay2D", new Collision2D(ballCollider)); }
		Assert.Equal(rest, ball.transform.position);

		// the piston pushes out along its length; the cross turns
		Assert.InRange(Gimmick<EditObj_PistonBlock>().transform.localScale.x, 0.31f, 2.3f);
		Assert.InRange(Gimmick<EditObj_Cross>().transform.eulerAngles.z, 150f, 190f);

		// the fall bar drops once the ball has stayed on it
		var fall = Gimmick<EditObj_FallBar>();
		// Trigger stays are sent each tick: twenty are not yet enough to drop the bar, forty are.
		for (int i = 0; i < 20; i++) { fall.SendMessage("OnTriggerStay2D", ballCollider); Host.Tick(); }
		Assert.Null(fall.GetComponent<Rigidbody2D>());
		for (int i = 0; i < 20; i++) { fall.SendMessage("OnTriggerStay2D", ballCollider); Host.Tick(); }
		Assert.NotNull(fall.GetComponent<Rigidbody2D>());
		// Once dropped, the bar has a Rigidbody2D and moves to layer 22.
		Assert.Equal(22, fall.gameObject.layer);

		// the ball on the switch clears the stage
		Assert.False(SingletonCustom<Challenge_StageManager>.Instance.IsGameClear());
		// The hit is sent straight to the switch with the ball's collider instead of waiting for
		// the physics.
		Gimmick<EditObj_GoalSwitch>().OnCollisionEnter2D(new Collision2D(ballCollider));
		Assert.True(SingletonCustom<Challenge_StageManager>.Instance.IsGameClear());
	}

	// the challenge scene's objects that no test here reads: made plain, one per field
	static void Fill(Component c, int depth)
	{
		// Fields are walked from the concrete type up to, but not including, MonoBehaviour;
		// DeclaredOnly reads each level's own fields once.
		for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			{
				var ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				// Only fields that hold a Unity object, or an array of them, and that are public
				// or marked SerializeField are filled; all others are skipped.
				if (!typeof(Object).IsAssignableFrom(ft) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
				var v = f.GetValue(c);
				// The cast makes == use Unity's null check, so destroyed objects count as empty; a
				// field that is already set is kept.
				if (!f.FieldType.IsArray) { if (v as Object == null) f.SetValue(c, Plain(c.transform, f.Name, ft, depth)); continue; }
				var list = v as System.Array;
				// A null or empty array becomes two new elements, for example a null Transform[]
				// field named mPos gets children mPos0 and mPos1.
				if (list == null || list.Length == 0) f.SetValue(c, list = System.Array.CreateInstance(ft, 2));
				for (int i = 0; i < list.Length; i++) if (list.GetValue(i) as Object == null) list.SetValue(Plain(c.transform, f.Name + i, ft, depth), i);
			}
	}
	static object Plain(Transform parent, string name, System.Type t, int depth)
	{
		// A bare GameObject gets a renderer, a particle system and a sprite, so code that reads
		// any of these from it finds one.
		if (t == typeof(GameObject)) { var g = Child(parent, name); g.AddComponent<MeshRenderer>(); g.AddComponent<ParticleSystem>(); g.AddComponent<tk2dSprite>(); return g; }
		if (t == typeof(Transform)) return Child(parent, name).transform;
		// Non-component assets are loaded from Resources by the field's name; if none exists the
		// result is null.
		if (!typeof(Component).IsAssignableFrom(t)) return Resources.Load(name, t);
		// Abstract component types cannot be added, so such fields stay null.
		if (t.IsAbstract) return null;
		// A component of the right type anywhere in the scene, even inactive, is reused, so fields
		// share the scene's real builder, hearts or dialog.
		var found = parent.root.GetComponentInChildren(t, true);	// one of the scene's own
		if (found != null) return found;
		var go = Child(parent, name);
		// Sprite controllers get a sprite of the matching kind added first, a sliced sprite for
		// the sliced controller.
		if (typeof(tk2dSpriteController).IsAssignableFrom(t)) go.AddComponent(t == typeof(tk2dSlicedController) ? typeof(tk2dSlicedSprite) : typeof(tk2dSprite));
		if (t == typeof(tk2dButtonController)) go.AddComponent<tk2dButton>();
		var c = go.AddComponent(t);
		if (c is NumberSpriteManager n)
		{
			n.mSpritePref = Sprite(Host.Asset("Digit").transform, "Digit");
			n.mFont = Enumerable.Range(0, (int)NumberSpriteManager.FONT_TYPE.MAX).Select(i => Host.Asset("Font" + i).AddComponent<tk2dSpriteCollectionData>()).ToArray();
		}
		// Only new components from the game's own assembly are filled in turn, and only while
		// depth is below 6, which caps the recursion.
		if (c is MonoBehaviour && t.Assembly == typeof(Scene_Challenge).Assembly && depth < 6) Fill(c, depth + 1);
		return c;
	}

	/// <summary>"Scene_Challenge" as a test play needs it: the scene with its stage builder on these pieces.</summary>
	static void RegisterChallenge()
	{
		var root = Host.Asset("Scene_Challenge");
		// The play side is built under the scene root, so it wakes together with the scene.
		PlayStage(Pieces(), root.transform);
		var scene = Add<Scene_Challenge>(root.transform, "Scene");
		Set(scene, "mTouchStartArea", Child(root.transform, "TouchStart"));
		scene.gameObject.AddComponent<BoxCollider2D>();
		Set(scene, "mUploadButton", Child(root.transform, "UploadButton", false));
		Set(scene, "mHeartListManager", Hearts(root.transform));
		// The upload dialog is made under the same root so Fill's search finds it for any field of
		// its type.
		UploadDialog(root.transform);
		// Fill runs last, after the wired parts exist, so it reuses them instead of making plain
		// copies.
		Fill(scene, 0);
		Host.Register("Scene_Challenge", root);
	}

	[Fact]
	public void Job50_TestPlayThenUploadWithANameAndShare()
	{
		// Slot 0 is empty, so the editor opens on the default stage.
		OpenEditor(0);
		// The challenge asset must be registered before test play enters the challenge scene.
		RegisterChallenge();
		Slide(2, 0, 5);
		// The expected text is the default stage plus the bar placed at column 0, row 5 below.
		var stage = "0,2/1,1,0,0,0/4,4,1,0,0/0,5,2,0,0";
		Click("ClickTestPlay");
		Assert.True(Host.RunUntil(() => Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE) && !Scenes.GetFadeFlg()));
		Host.Tick();
		// Three pieces are built: the ball, the switch and the bar.
		Assert.Equal(3, Object.FindObjectOfType<Challenge_EditStageManager>().transform.root.GetComponentsInChildren<StageEdit_Obj>().Length);

		Object.FindObjectOfType<Scene_Challenge>().ClickUploadButton();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.WANT_TO_UPLOAD), DialogText);
		// Closing presses yes on the confirm dialog, which opens the name dialog.
		Close();
		var upload = SingletonCustom<UploadDialogManager>.Instance;
		upload.transform.Find("NameInput/Text").GetComponent<Text>().text = "My stage";
		Host.Tick();
		upload.SendMessage("ClickYesButton");
		// The runs before and after the server wait cover the dialog's closing and the complete
		// dialog's opening.
		Host.Run(1);
		WaitServer();
		Host.Run(1);
		// uploaded: the complete dialog shows the id; the slot keeps the stage and the name
		var id = Net.myStageData.stageList[0].stageId;
		Assert.True(upload.IsShow());
		Assert.Equal(id, upload.GetStageID());
		Assert.Equal((stage, "My stage", true), (StageEditDataManager.GetEditStageDataBackUp(0), StageEditDataManager.GetEditStageNameBackUp(0), StageEditDataManager.IsSameUploadStage(0)));
		NiftyNetwork.StageData found = default;
		// Fetching the stage back by its id proves the server holds the name and text that were
		// sent.
		Net.CallChooseStage(id, true, v => found = v);
		WaitServer();
		Assert.Equal((true, "My stage", stage), (found.success, found.stageName, found.stageData));

		// share: a picture of the stage with its name and id
		upload.SendMessage("ClickYesButton");
		Assert.True(Host.RunUntil(() => ScreenShotManager.Instance.IsShowDialog()));
		ScreenShotManager.Instance.ClickScreenShotYesButton();
		// The share is shown by a line in the host's log that carries both the stage name and its
		// id.
		Assert.Contains(Host.Log, l => l.StartsWith("SocialConnector.Share") && l.Contains("My stage") && l.Contains(id));
	}
}
