// The edit-mode hub, my stage slots, the stage editor, test play and upload, the gimmicks.
// The screens are built as their prefabs hold them and entered through SceneManager.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainScene;

public partial class EditModeTests : EngineTest
{
	const float G = 64;	// StageEdit_Stage.GRID_SIZE
	static readonly Vector3 GRID = new Vector3(-160, 250, 0);	// cell (0,0) of the editor

	/// <summary>
	/// Walks the class and then each base class, including static fields, and throws
	/// MissingFieldException once no level declares the name.
	/// </summary>
	static T Get<T>(object o, string field)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(o);
		}
		throw new System.MissingFieldException(field);
	}

	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;
	static Tk2dDialogManager Dialog => SingletonCustom<Tk2dDialogManager>.Instance;
	/// <summary>
	/// The text of the open dialog is read from the dialog manager's private mMessage TextMesh.
	/// </summary>
	static string DialogText => Get<TextMesh>(Dialog, "mMessage").text;
	static string Text(TextData.DIALOG_TEXT_TYPE type) => TextData.GetDialogText(type);

	static void Enter(SceneManager.SCENE_TYPE scene)
	{
		Scenes.NextScene(scene);
		// Entering waits for both the fade to end and the scene to be current; one extra tick lets
		// the new scene run its first update.
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg() && Scenes.CheckNowScene(scene)));
		Host.Tick();
	}

	static void Start()
	{
		MainScene.Build();
		Host.Tick();
		// Start is done only once the opening fade has ended and no server access is pending.
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg() && !Net.GetAccessFlg()));
	}

	// a finger on a world position (the main camera shows one unit per pixel around the origin)
	static void Touch(Vector3 world)
	{
		// For example Cell(0,0), at (-160, 250), becomes the screen point 160 left of and 250
		// above the centre.
		Host.SetTouch(new Vector2(Screen.width / 2f + world.x, Screen.height / 2f + world.y));
		Host.Tick();
	}
	static void Release() { Host.ReleaseTouch(); Host.Tick(); }
	/// <summary>
	/// Rows go down the screen: Cell(1,2) is GRID plus (64, -128), that is (-96, 122).
	/// </summary>
	static Vector3 Cell(int h, int v) => GRID + new Vector3(G * h, -G * v, 0);

	/// <summary>A piece prefab: the hit area on the root, a body that turns, the overlap frame, play objects.</summary>
	static StageEdit_Obj Piece(string name, Vector2 size, Vector2 expand, params GameObject[] play)
	{
		var root = Host.Asset(name);
		var hit = root.AddComponent<BoxCollider2D>();
		hit.size = size * G;
		// A piece's root sits on its first cell, so the hit box is shifted to cover the rest; a
		// 3x1 bar gets size (192, 64) and offset (64, 0).
		hit.offset = new Vector2((size.x - 1) * G / 2, -(size.y - 1) * G / 2);
		var obj = root.AddComponent<StageEdit_Obj>();
		var body = Child(root.transform, "Body");
		Set(obj, "mSize", size);
		Set(obj, "mExpandSize", expand);
		Set(obj, "mHitArea", hit);
		Set(obj, "mBody", body.transform);
		Set(obj, "mOverlapFrame", Child(root.transform, "OverlapFrame", false));
		Set(obj, "mColorSprite", new[] { body.AddComponent<tk2dSprite>() });
		// Play objects are parented to Body, so they turn with it.
		foreach (var p in play) p.transform.parent = body.transform;
		Set(obj, "mObj", play);
		return obj;
	}

	/// <summary>Pieces 0 ball, 1 goal switch, 2 a 3x1 bar that grows along its length, 3 a block.</summary>
	static StageEdit_Obj[] EditPieces() => new[]
	{
		Piece("Ball", Vector2.one, Vector2.zero),
		Piece("GoalSwitch", Vector2.one, Vector2.zero),
		Piece("Bar", new Vector2(3, 1), new Vector2(1, 0)),
		Piece("Block", Vector2.one, Vector2.zero),
	};

	static StageEdit_ObjList ObjList(Transform parent, StageEdit_Obj[] edit, StageEdit_Obj[] play = null)
	{
		var list = Add<StageEdit_ObjList>(parent, "ObjList");
		Set(list, "mEditStageObjPref", edit);
		// Without a separate play list, the same pieces serve as edit and play prefabs.
		Set(list, "mStageObjPref", play ?? edit);
		return list;
	}

	/// <summary>"Scene_StageEdit": the grid, its select frame, the background and the palette.</summary>
	static void RegisterEditor()
	{
		var root = Host.Asset("Scene_StageEdit");
		var r = root.transform;
		var stage = root.AddComponent<StageEdit_Stage>();
		var pieces = EditPieces();
		Set(stage, "mObjList", ObjList(r, pieces));
		Set(stage, "mGridAnchor", Child(r, "Grid").transform);
		// The grid is placed at GRID so that Cell() lands on its cells.
		stage.transform.Find("Grid").localPosition = GRID;
		var frame = Add<StageEdit_SelectFrame>(r, "SelectFrame");
		frame.gameObject.AddComponent<tk2dSlicedSprite>();
		Set(frame, "mFrame", frame.gameObject.AddComponent<tk2dSlicedController>());
		Set(stage, "mSelectFrame", frame);
		Set(stage, "mBackGroud", Sprite(r, "BackGround"));

		var manager = Add<StageEdit_ObjManager>(r, "ObjManager");
		// One palette button per piece, each with a G by G collider at Palette(i), so a touch at
		// Palette(no) hits button no.
		var buttons = new StageEdit_ObjButton[pieces.Length];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Add<StageEdit_ObjButton>(manager.transform, "Button" + i);
			buttons[i].transform.localPosition = Palette(i);
			buttons[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(G, G);
		}
		Set(manager, "mStage", stage);
		Set(manager, "mObjButton", buttons);
		Set(manager, "mSelectFrame", Child(manager.transform, "Frame"));
		Host.Register("Scene_StageEdit", root);
	}
	/// <summary>
	/// Buttons sit 80 apart on one row: Palette(2) is (-40, -450).
	/// </summary>
	static Vector3 Palette(int i) => new Vector3(-200 + 80 * i, -450, 0);

	static StageEdit_Stage Editor => Object.FindObjectOfType<StageEdit_Stage>();
	/// <summary>
	/// Button 0 is the dialog's first button; the short run lets the dialog close.
	/// </summary>
	static void Close() { Dialog.ClickButton(0); Host.Run(0.1f); }
	static void Click(string message) { Editor.SendMessage(message); Host.Tick(); }
	/// <summary>
	/// Pieces come back in hierarchy order, so the two default pieces come first and the next one
	/// placed is index 2.
	/// </summary>
	static StageEdit_Obj[] Placed => Editor.transform.Find("Grid").GetComponentsInChildren<StageEdit_Obj>();

	// drag piece _no out of the palette onto a cell
	static void Slide(int no, int h, int v)
	{
		// The piece is picked up at its palette button and held on the target cell over two frames
		// before release.
		Touch(Palette(no));
		Touch(Cell(h, v));
		Touch(Cell(h, v));
		Release();
	}

	static void Drag(int h0, int v0, int h1, int v1)
	{
		Touch(Cell(h0, v0));
		Touch(Cell(h1, v1));
		Release();
	}

	static void OpenEditor(int slot, string stageText = null)
	{
		Start();
		RegisterEditor();
		// The slot's saved text is written before entering, so the editor loads it on start.
		if (stageText != null) StageEditDataManager.SetEditStageDataBackUp(slot, stageText);
		StageEditDataManager.SetEditStageNo(slot);
		Enter(SceneManager.SCENE_TYPE.STAGE_EDIT);
	}

	[Fact]
	public void Job49_StageEditor_PlaceMoveTurnGrowDeleteThenTestPlay()
	{
		OpenEditor(0);
		// an empty slot starts as the default stage: the ball and the goal switch
		Assert.Equal(2, Placed.Length);

		Slide(2, 0, 3);		// place a bar over (0..2, 3)
		Drag(1, 3, 2, 2);	// take it by its middle: it now starts at (1, 2)
		Click("ClickRotation");	// upright: (1, 2..4)
		Click("ClickExpand");	// one longer: (1, 2..5)
		var bar = Placed[2];
		// Three cells long, turned upright, then grown by one gives a size of 1 by 4.
		Assert.Equal(new Vector2(1, 4), bar.GetSize(false));
		Assert.Equal(Cell(1, 2), bar.transform.position);

		Slide(2, 3, 7);		// another bar, then delete it
		Assert.Equal(4, Placed.Length);
		Click("ClickDelete");
		// In delete mode, touching the middle cell, 4, of the bar placed from (3,7) removes it;
		// the second ClickDelete leaves the mode.
		Touch(Cell(4, 7));
		Release();
		Click("ClickDelete");
		Host.Tick();
		Assert.Equal(3, Placed.Length);

		Click("ClickTestPlay");
		Assert.Equal(StageEditDataManager.EDHIT_MODE.TEST, StageEditDataManager.GetEditModeType());
		// The bar's entry reads column 1, row 2, piece 2, followed by the values that its one turn
		// and one expand left.
		Assert.Equal("0,2/1,1,0,0,0/4,4,1,0,0/1,2,2,1,1", StageEditDataManager.GetEditStageData());
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE));
		// nothing is saved to the slot until the player saves or uploads
		Assert.Equal(string.Empty, StageEditDataManager.GetEditStageDataBackUp(0));
	}

	[Fact]
	public void StageEditor_RefusesNoGoal_TooManyPieces_SecondBall()
	{
		// the ball and 30 blocks, no goal switch
		var text = "0,2/0,0,0,0,0";
		// Blocks fill rows of six, i=1 at (1,0) up to i=30 at (0,5), so none sits on the ball at
		// (0,0); with the ball that makes 31 pieces.
		for (int i = 1; i <= 30; i++) text += "/" + (i % 6) + "," + (i / 6) + ",3,0,0";
		OpenEditor(0, text);

		Click("ClickTestPlay");
		// Without a goal switch, test play is refused before the piece count is checked.
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.BALL_AND_SWITCH), DialogText);
		Dialog.ClickButton(0);
		Host.Run(0.1f);

		Slide(1, 1, 7);		// the switch makes 32 pieces
		Click("ClickTestPlay");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.OBJECT_NUM_OVER), DialogText);
		Dialog.ClickButton(0);
		Host.Run(0.1f);

		Slide(0, 3, 7);		// a second ball is refused
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.BALL_ONLY_ONE), DialogText);
		Assert.Equal(32, Placed.Length);
		// After three seconds the editor is still current, so neither refusal started test play.
		Host.Run(3);
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.STAGE_EDIT));
	}

	[Fact]
	public void StageEditor_ChangesToAnUploadedStageAskBeforeOverwriting()
	{
		// The slot is flagged as matching its upload before the editor opens.
		StageEditDataManager.SetSameUploadStage(2, true);
		OpenEditor(2, StageEditDataManager.DEF_EDIT_STAGE);
		Drag(4, 4, 5, 6);	// move the goal switch
		Click("ClickReturn");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.CHECK_STAGE_OVERWRITE), DialogText);
		Dialog.ClickButton(1);	// no: stay and keep the slot
		Host.Run(0.1f);
		Assert.Equal(StageEditDataManager.DEF_EDIT_STAGE, StageEditDataManager.GetEditStageDataBackUp(2));
		Assert.True(StageEditDataManager.IsSameUploadStage(2));

		Click("ClickReturn");
		Dialog.ClickButton(0);
		Assert.True(Host.RunUntil(() => Scenes.CheckNowScene(SceneManager.SCENE_TYPE.EDIT_SELECT)));
		// The saved text now has the goal switch at 5,6, where it was dragged, and the slot no
		// longer matches its upload.
		Assert.Equal("0,2/1,1,0,0,0/5,6,1,0,0", StageEditDataManager.GetEditStageDataBackUp(2));
		Assert.False(StageEditDataManager.IsSameUploadStage(2));
	}

	/// <summary>"Scene_EditSelect": four slots of a page, the page arrows and number.</summary>
	static void RegisterSelect()
	{
		var root = Host.Asset("Scene_EditSelect");
		var r = root.transform;
		var select = root.AddComponent<Scene_EditSelect>();
		// One page shows four slots, each with its name input, record texts, thumbnail anchor and
		// lock.
		var slots = new EditSelect_Stage[4];
		for (int i = 0; i < slots.Length; i++)
		{
			var slot = slots[i] = Add<EditSelect_Stage>(r, "Stage" + i);
			var t = slot.transform;
			var input = Add<InputField>(t, "Input");
			input.textComponent = Add<Text>(input.transform, "Text");
			Set(slot, "mStageNameInput", input.textComponent);
			Set(slot, "mInputField", input);
			foreach (var f in new[] { "mStageName", "mPlayNum", "mClearNum", "mClearRate", "mRecommend" }) Set(slot, f, Add<TextMesh>(t, f));
			Set(slot, "mText", new[] { Add<TextMesh>(t, "Label") });
			Set(slot, "mStar", Child(t, "Star"));
			Set(slot, "mCreateAnchor", Add<EditObj_Stage>(t, "Anchor"));
			Set(slot, "mBackGroud", Sprite(t, "BackGround"));
			Set(slot, "mCreateText", Child(t, "CreateText"));
			Set(slot, "mUnlockEffect", Add<ParticleSystem>(t, "UnlockEffect"));
			var lockObj = Add<EditSelect_Lock>(t, "Lock");
			Set(lockObj, "mText", Add<TextMesh>(lockObj.transform, "Text"));
			Set(lockObj, "mLock", Sprite(lockObj.transform, "Key"));
			Set(slot, "mUnlockAnchor", lockObj);
		}
		Set(select, "mStage", slots);
		// The thumbnails are built from the editor's pieces.
		Set(select, "mStageObjPref", ObjList(r, EditPieces()));
		Set(select, "mPrevButton", Child(r, "Prev"));
		Set(select, "mNextButton", Child(r, "Next"));
		Set(select, "mPageText", Add<TextMesh>(r, "Page"));
		Host.Register("Scene_EditSelect", root);
	}

	static NiftyNetwork Net => SingletonCustom<NiftyNetwork>.Instance;
	/// <summary>
	/// Waits until no server access is pending, then ticks once so the callbacks' results are
	/// shown.
	/// </summary>
	static void WaitServer() { Assert.True(Host.RunUntil(() => !Net.GetAccessFlg())); Host.Tick(); }
	/// <summary>
	/// Ordered by name, Stage0 to Stage3, so an index matches the slot's place on the page.
	/// </summary>
	static EditSelect_Stage[] Slots => Object.FindObjectsOfType<EditSelect_Stage>().OrderBy(s => s.name).ToArray();
	/// <summary>
	/// A count is shown as the number followed by the game's count text.
	/// </summary>
	static string Count(int n) => n + TextData.GetGameText(TextData.GAME_TEXT_TYPE.COUNT);

	// uploads slot _no of my stages as the test play does, then sets its play record on the server
	static string Upload(int no, string name, string stage, long playNum, long clearNum, long recommend)
	{
		Net.myStageData.stageList[no].stageData = stage;
		Net.myStageData.stageList[no].stageName = name;
		// The stage is sent as test play sends it; the send assigns the stage id read back below.
		Net.CallSendMyStageData(no);
		WaitServer();
		var id = Net.myStageData.stageList[no].stageId;
		// The server's row for this id is then given the play, clear and recommend counts the test
		// wants shown.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		query.WhereEqualTo(NiftyNetwork.FIELD_STAGE_ID, id);
		query.FindAsync((rows, e) =>
		{
			rows[0][NiftyNetwork.FIELD_PLAY_NUM] = playNum;
			rows[0][NiftyNetwork.FIELD_CLEAR_NUM] = clearNum;
			rows[0][NiftyNetwork.FIELD_RECOMMEND] = recommend;
			rows[0].SaveAsync(_ => { });
		});
		// The short run lets the query and the save finish before the id is returned.
		Host.Run(0.2f);
		return id;
	}

	[Fact]
	public void Job48_MyStageSlots_PagesThumbnailsStatsRenamePick()
	{
		Start();
		StageEditDataManager.SetEditPageNo(0);	// the page is held in memory only: a test run before may have turned it
		RegisterSelect();
		RegisterEditor();
		// Every slot below the lock number is unlocked, so only the later pages stay locked.
		for (int i = 0; i < StageEditDataManager.EDIT_STAGE_LOCK_NO; i++) StageEditDataManager.UnlockEditStage(i, true);
		const string stage = "2,2/1,1,0,0,0/4,4,1,0,0/0,6,2,0,0";
		StageEditDataManager.SetEditStageNameBackUp(1, "Mine");
		StageEditDataManager.SetEditStageDataBackUp(1, stage);
		StageEditDataManager.SetSameUploadStage(1, true);
		// Eight plays and two clears give the clear rate checked below: 2 / 8 = 25.00％.
		Upload(1, "Mine", stage, 8, 2, 3);

		Enter(SceneManager.SCENE_TYPE.EDIT_SELECT);
		WaitServer();
		var slots = Slots;
		Assert.Equal("1/" + StageEditDataManager.EDIT_STAGE_PAGE_NUM, Object.FindObjectOfType<Scene_EditSelect>().transform.Find("Page").GetComponent<TextMesh>().text);
		// the empty slot offers "create"; slot 1 shows its stage in small, its name and its record
		Assert.Empty(slots[0].GetComponentsInChildren<StageEdit_Obj>());
		Assert.True(slots[0].transform.Find("CreateText").gameObject.activeSelf);
		Assert.Equal(3, slots[1].GetComponentsInChildren<StageEdit_Obj>().Length);
		Assert.Equal("Mine", slots[1].GetStageName());
		Assert.Equal(Count(8), Get<TextMesh>(slots[1], "mPlayNum").text);
		Assert.Equal(Count(2), Get<TextMesh>(slots[1], "mClearNum").text);
		Assert.Equal("25.00％", Get<TextMesh>(slots[1], "mClearRate").text);
		Assert.Equal("3", Get<TextMesh>(slots[1], "mRecommend").text);
		Assert.True(Get<GameObject>(slots[1], "mStar").activeSelf);

		// a new name is kept and the record goes: the stage must be uploaded again
		Get<Text>(slots[1], "mStageNameInput").text = "Renamed";
		// One tick lets the slot read the typed name, store it and reset the upload flag.
		Host.Tick();
		Assert.Equal("Renamed", StageEditDataManager.GetEditStageNameBackUp(1));
		Assert.False(StageEditDataManager.IsSameUploadStage(1));
		Assert.Equal(Count(0), Get<TextMesh>(slots[1], "mPlayNum").text);

		// the next page holds slots 4..7, still locked
		Object.FindObjectOfType<Scene_EditSelect>().SendMessage("ClickNext");
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
		Host.Tick();
		Assert.Equal(1, StageEditDataManager.GetEditPageNo());
		Assert.All(Slots, s => Assert.True(s.transform.Find("Lock").gameObject.activeSelf));
		Object.FindObjectOfType<Scene_EditSelect>().SendMessage("ClickPrev");
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
		Host.Tick();

		// pick slot 1: the editor opens on its stage
		Slots[1].ClickFrame();
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
		Host.Tick();
		Assert.Equal(1, StageEditDataManager.GetEditStageNo());
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.STAGE_EDIT));
		Assert.Equal(3, Placed.Length);
	}

	[Fact]
	public void MyStageSlots_UnlockWithPoints_RefusedWhenShort()
	{
		Start();
		RegisterSelect();
		GameSaveData.SetGamePoint(1500);
		// Page 1 is shown, so Slots[0] is slot 4.
		StageEditDataManager.SetEditPageNo(1);
		Enter(SceneManager.SCENE_TYPE.EDIT_SELECT);
		WaitServer();

		Slots[0].ClickFrame();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.CHECK_UNLOCK_FRAME), DialogText);
		Dialog.ClickButton(0);
		Host.Run(1);
		// Unlocking slot 4 took 1000 of the 1500 points, leaving 500.
		Assert.Equal(500, GameSaveData.GetGamePoint());
		Assert.True(StageEditDataManager.IsUnlockEditStage(4));
		Assert.False(Slots[0].transform.Find("Lock").gameObject.activeSelf);

		Slots[1].ClickFrame();
		// With 500 points left, slot 5 is refused as too expensive; button 1 then closes without a
		// change.
		Assert.StartsWith(Text(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE), DialogText);
		Dialog.ClickButton(1);
		Host.Run(1);
		Assert.Equal(500, GameSaveData.GetGamePoint());
		Assert.False(StageEditDataManager.IsUnlockEditStage(5));
	}

	/// <summary>The upload pop-ups (name edit, complete) as the challenge scene holds them.</summary>
	static UploadDialogManager UploadDialog(Transform parent)
	{
		var upload = Add<UploadDialogManager>(parent, "UploadDialog");
		var t = upload.transform;
		// Two inputs, the name and the id, each with a Text that the manager reads.
		var inputs = new[] { Add<InputField>(t, "NameInput"), Add<InputField>(t, "IdInput") };
		foreach (var input in inputs) input.textComponent = Add<Text>(input.transform, "Text");
		Set(upload, "mInputField", inputs);
		Set(upload, "mStageDataInput", inputs.Select(i => i.textComponent).ToArray());
		Set(upload, "mStageName", Add<TextMesh>(t, "StageName"));
		Set(upload, "mStageId", Add<TextMesh>(t, "StageId"));
		Set(upload, "mTouchBlock", Child(t, "TouchBlock", false));
		Set(upload, "mTouchGuard", Child(t, "TouchGuard", false));
		foreach (var d in new[] { "mNameEditDialog", "mCompleteDialog" })
		{
			// Each pop-up is an inactive child named after its field, which is how the last test
			// finds mNameEditDialog.
			var dialog = Child(t, d, false);
			dialog.AddComponent<tk2dSlicedSprite>();
			Set(upload, d, dialog.AddComponent<tk2dSlicedController>());
		}
		Set(upload, "mDialogTextNameEdit", new[] { Add<TextMesh>(t, "NameEditText") });
		Set(upload, "mDialogTextComplete", new[] { Add<TextMesh>(t, "CompleteText") });
		return upload;
	}

	[Fact]
	public void UploadNameDialog_RefusesEmptyAndBlankNames_ClosesOnceInPlace()
	{
		Start();
		var upload = UploadDialog(null);
		string named = null;
		int calls = 0;
		// The callback records the name and counts its calls, so the test can see whether and how
		// often a name was accepted.
		upload.OpenDialog("Old name", n => { named = n; calls++; }, UploadDialogManager.DIALOG_TYPE.NAME_EDIT);
		var dialog = upload.transform.Find("mNameEditDialog");
		// The shown position is kept to check that reopening the dialog puts it back in the same
		// place.
		var shown = dialog.localPosition;
		var typed = upload.transform.Find("NameInput/Text").GetComponent<Text>();
		// An empty name and a name of only spaces, ASCII around an ideographic one, get different
		// refusals.
		foreach (var (name, refusal) in new[] { ("", TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER), (" \u3000 ", TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_NONBLANK_CHARACTER) })
		{
			typed.text = name;
			Host.Tick();
			upload.SendMessage("ClickYesButton");
			Assert.Equal(Text(refusal), DialogText);
			Close();
			Host.Run(1);
			// After each refusal the name dialog stays open.
			Assert.True(upload.IsShow());
		}
		// No after a refused name: nothing is named
		upload.SendMessage("ClickNoButton");
		Host.Run(1);
		Assert.False(upload.IsShow());
		Assert.Equal(0, calls);

		// opened again in the same place; Escape while it shrinks after Yes does not close it twice
		upload.OpenDialog("Old name", n => { named = n; calls++; }, UploadDialogManager.DIALOG_TYPE.NAME_EDIT);
		Assert.Equal(shown, dialog.localPosition);
		typed.text = "My stage";
		Host.Tick();
		upload.SendMessage("ClickYesButton");
		// Escape is pressed while the dialog is closing after Yes; the callback must still run
		// only once.
		Host.PressKey(KeyCode.Escape);
		Host.Run(1);
		Assert.False(upload.IsShow());
		Assert.Equal(("My stage", 1), (named, calls));
	}
}
