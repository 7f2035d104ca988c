/*
 * Tests that drive the engine host through the main scene's start-up, scene changes, dialogs, the
 * connecting overlay and the state machine. Each test builds the main scene with MainScene.Build,
 * advances frames with Host.Tick, Host.Run or Host.RunUntil, and then checks objects found by
 * hierarchy path or through singleton instances. SceneProbe counts prefab instantiations in a
 * static counter, so a test that reads it resets it before building. WaitFade is used after every
 * scene request to wait until the SceneManager's fade flag clears.
 */
using UnityEngine;
using Xunit;

// The start, scene changes, dialogs and the "connecting" overlay.
public class StartAndScenesTests : EngineTest
{
	/// <summary>
	/// Awake runs once for each instantiated copy, so Made counts how many times a probed scene
	/// prefab was built; the counter is static and outlives a single test.
	/// </summary>
	class SceneProbe : MonoBehaviour
	{
		public static int Made;
		void Awake() { Made++; }
	}

	/// <summary>
	/// Registers the probed asset under its own name, so a scene load by that name instantiates the
	/// copy that carries the probe.
	/// </summary>
	static GameObject ScenePrefab(string name)
	{
		var prefab = Host.Asset(name);
		prefab.AddComponent<SceneProbe>();
		Host.Register(name, prefab);
		return prefab;
	}

	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;

	/// <summary>
	/// The first Tick gives a just-requested scene change a frame to start fading, so the flag is
	/// polled only after the fade has had that frame to begin.
	/// </summary>
	static void WaitFade()
	{
		Host.Tick();
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
	}

	[Fact]
	public void Job01_StartTheGameFadesInToTheTitle()
	{
		MainScene.Build();
		Host.Tick();
		Assert.True(Scenes.GetFadeFlg());
		var fade = GameObject.Find("Scene_Main/LoadingManager/Fade");
		Assert.NotNull(fade);
		Assert.Equal(1f, fade.GetComponent<tk2dSprite>().color.a);
		// the first scene is loaded behind the loading screen, kept for at least 2 seconds
		Host.Run(1.5f);
		Assert.True(Scenes.GetFadeFlg());
		Assert.Contains("NEXT_SCENE -> TITLE", Host.Log);
		Assert.True(GameObject.Find("Scene_Main/LoadingManager/LoadingObject").activeSelf);
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.TITLE));
		Assert.False(fade.activeSelf);
		Assert.True(GameObject.Find("Scene_Title(Clone)").activeInHierarchy);
	}

	[Fact]
	public void Job02_ChangeSceneHidesCachedScenesAndRebuildsTheOthers()
	{
		ScenePrefab("Scene_Title");
		ScenePrefab("Scene_Challenge");
		SceneProbe.Made = 0;
		MainScene.Build();
		WaitFade();
		var title = GameObject.Find("Scene_Title(Clone)");

		Scenes.NextScene(SceneManager.SCENE_TYPE.CHALLENGE);
		Host.Tick();
		// a second request while fading is ignored
		Scenes.NextScene(SceneManager.SCENE_TYPE.RANKING);
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE));
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.TITLE));
		Assert.False(title.activeSelf);
		var challenge = GameObject.Find("Scene_Challenge(Clone)");

		Scenes.NextScene(SceneManager.SCENE_TYPE.TITLE);
		WaitFade();
		Assert.True(title.activeSelf);
		// Unity's overloaded == is true for a destroyed object, so this shows the uncached
		// challenge scene was destroyed, while the title was only hidden.
		Assert.True(challenge == null);

		Scenes.NextScene(SceneManager.SCENE_TYPE.CHALLENGE);
		WaitFade();
		Assert.NotNull(GameObject.Find("Scene_Challenge(Clone)"));
		Assert.Equal(3, SceneProbe.Made);	// title once, challenge twice

		// a scene named outright is shown and recorded, and a named scene is the one put away
		Scenes.LoadScene(SceneManager.SCENE_TYPE.TITLE);
		// LoadScene takes effect at once, with no tick or fade in between.
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.TITLE));
		Scenes.DestroyScene(SceneManager.SCENE_TYPE.CHALLENGE);
		Host.Tick();
		Assert.True(GameObject.Find("Scene_Challenge(Clone)") == null);
		Assert.True(title.activeSelf);
	}

	/// <summary>
	/// Dialog buttons call their target by method name; OpenDuringCall records whether the dialog
	/// still counts as open while the callback runs.
	/// </summary>
	class DialogTarget : MonoBehaviour
	{
		public string Called = "";
		public bool OpenDuringCall;
		void Yes() { Called += "yes"; OpenDuringCall = SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog(); }
		void No() { Called += "no"; }
	}

	/// <summary>
	/// Button i is found by its generated name, BUTTON_BASE_NAME followed by the index, under the
	/// dialog's Buttons node.
	/// </summary>
	static Tk2dDialogButton DialogButton(int i) =>
		GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Buttons/" + Tk2dDialogManager.BUTTON_BASE_NAME + i).GetComponent<Tk2dDialogButton>();

	[Fact]
	public void Job03_YesNoDialogCallsBackTheChosenTarget()
	{
		MainScene.Build();
		var target = Make<DialogTarget>();
		var dialog = SingletonCustom<Tk2dDialogManager>.Instance;
		// The three arrays are parallel, one entry per button: target object, button label and
		// method name to call.
		dialog.OpenDialog("ok?", new[] { target.gameObject, target.gameObject }, new[] { "Yes", "No" }, new[] { "yes", "no" });
		Assert.True(dialog.IsOpenDialog());
		var yes = DialogButton(0);
		var no = DialogButton(1);
		Assert.Equal("Button_Yes", yes.mTexture.TextureName);

		// The second click lands after the first has already been handled; Called stays "yes", and
		// the dialog is closed only after the next tick.
		yes.GetComponent<tk2dButton>().Click();	// tapped
		no.GetComponent<tk2dButton>().Click();
		Assert.Equal("yes", target.Called);
		Assert.True(target.OpenDuringCall);
		Host.Tick();
		Assert.False(dialog.IsOpenDialog());
		Assert.False(GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog") != null);
	}

	[Fact]
	public void DialogsWithoutTargetOrClosedDirectlyCallNothing()
	{
		MainScene.Build();
		var target = Make<DialogTarget>();
		var dialog = SingletonCustom<Tk2dDialogManager>.Instance;
		// The one-argument form has no target; clicking its button calls nothing and still closes
		// the dialog on the next tick.
		dialog.OpenDialog("note");
		DialogButton(0).ClickButton();
		Host.Tick();
		Assert.False(dialog.IsOpenDialog());

		dialog.OpenDialog("ok?", target.gameObject, "Yes");
		// DirectDialogClose closes at once without calling the button's method, so Called stays
		// empty.
		dialog.DirectDialogClose();
		Assert.False(dialog.IsOpenDialog());
		Host.Tick();
		Assert.Equal("", target.Called);
	}

	[Fact]
	public void Job04_ConnectingOverlayShownShiftedAndHidden()
	{
		MainScene.Build();
		var network = SingletonCustom<NiftyNetwork>.Instance;
		// The overlay is inactive until shown, so inactive children must be included in the
		// search.
		var overlay = network.GetComponentInChildren<AccessDialog>(true);
		var home = overlay.transform.localPosition;
		// The second true moves the overlay off its home position; HideDialog puts it back, and a
		// later show without that argument leaves it at home.
		network.ShowAccessDialog(true, true);
		Assert.True(overlay.gameObject.activeSelf);
		Assert.NotEqual(home, overlay.transform.localPosition);
		network.HideDialog();
		Assert.False(overlay.gameObject.activeSelf);
		Assert.Equal(home, overlay.transform.localPosition);
		network.HideDialog();
		network.ShowAccessDialog(true);
		Assert.Equal(home, overlay.transform.localPosition);
	}

	/// <summary>
	/// Enter runs once as the state's init, then Run runs each update until mStateTime exceeds 0.03
	/// s and SetState(null, true) clears the state.
	/// </summary>
	class States : StateBaseClass
	{
		public string Trace = "";
		public void Go() => SetState(Enter, Run, false);
		void Enter() { Trace += "i"; }
		void Run() { Trace += "u"; if (mStateTime > 0.03f) SetState(null, true); }
		new void Update() { base.Update(); }
	}

	[Fact]
	public void StatesRunTheirInitOnceThenUpdateWhateverThePause()
	{
		var s = Make<States>();
		// Even with the pause level at ALL, five ticks give "iuu": one init and two updates before
		// the time check ended the state.
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.ALL);
		s.Go();
		Host.Tick(5);
		Assert.Equal("iuu", s.Trace);
		// ALL counts as a GAME pause but GAME does not count as ALL; the level is reset to NONE
		// because the pause flag is static.
		Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
		Assert.False(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.ALL));
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
	}
}
