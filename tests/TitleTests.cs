// The title (jobs 25 and 26) and the result's share buttons (job 34).
using System.Linq;
using UnityEngine;
using Xunit;

public partial class TitleAndSideScreensTests
{
	// the title as its prefab holds it (with the shop), and the stages it shows
	static void RegisterTitle()
	{
		// Builds the title prefab by hand and sets its private fields by name, then registers it
		// together with one prefab per stage number the title lists; call it before
		// MainScene.Build, and again after every Restart.
		var prefab = Host.Asset("Scene_Title");
		var t = prefab.transform;
		var title = prefab.AddComponent<Scene_Title>();
		var sound = MainScene.Child(t, "SoundButton");
		sound.AddComponent<tk2dSprite>();
		sound.AddComponent<tk2dButton>();
		Set(title, "mSoundButton", sound.AddComponent<tk2dButtonController>());
		var ball = MainScene.Child(t, "Ball");
		ball.AddComponent<tk2dSprite>();
		ball.AddComponent<tk2dButton>();
		Set(title, "m_Ball", ball);
		var click = MainScene.Add<tk2dScaleAnimatin>(t, "ClickText");
		Set(title, "m_ClickText", click.gameObject.AddComponent<TraceObject>());
		Set(title, "StageAnchor", MainScene.Child(t, "StageAnchor").transform);
		Set(title, "mNewProduction", MainScene.Child(t, "New", false));
		Set(title, "mNewProductionMain", MainScene.Child(t, "NewMain", false));
		Set(title, "mShopManager", Shop(t));
		// The three menu buttons start inactive, so the later activeSelf check shows that the
		// title itself turns them on.
		Set(title, "mButtonObj", Many(i => MainScene.Child(t, "MenuButton" + i, false), 3));
		var popUp = MainScene.Add<TextMesh>(t, "ChallengePopUp");
		var tween = popUp.gameObject.AddComponent<TweenColor>();
		// The colour tween targets the popup's own object, which holds the TextMesh it fades.
		Set(tween, "m_target", popUp.gameObject);
		Set(title, "mChallengePopUp", tween);
		Set(title, "ballButton_Icon", MainScene.Add<tk2dSprite>(t, "BallIcon"));
		// The stage numbers come from the component's m_CreateStageNoList, so the stages follow
		// whatever list Scene_Title holds by default.
		Host.Register("Scene_Title", prefab);
		foreach (var no in Field<int[]>(title, "m_CreateStageNoList"))
		{
			var stage = Host.Asset("Challenge_Stage_" + no);
			stage.AddComponent<tk2dSprite>();
			stage.AddComponent<Rigidbody2D>();
			// Each stage gets one player anchor and is registered under the Title_ChallengeStage
			// path.
			stage.AddComponent<Challenge_Stage>().mPlayerAnchor = new[] { MainScene.Child(stage.transform, "PlayerAnchor") };
			Host.Register("Title_ChallengeStage/Challenge_Stage_" + no, stage);
		}
	}

	/// <summary>
	/// Looks the title up in the built scene rather than holding the prefab, so it finds the live
	/// instance.
	/// </summary>
	static Scene_Title Title => Object.FindObjectOfType<Scene_Title>();

	[Fact]
	public void Job25_FirstStart()
	{
		// The device language is set before the build because the first start takes its language
		// from it; the finally block puts it back to Japanese for the other tests.
		Application.systemLanguage = SystemLanguage.English;
		try
		{
			RegisterTitle();
			MainScene.Build();
			WaitFade();
			// English by the device, the first challenge stage chosen, the title shows stage 0
			Assert.True(Define.IsEnglishLanguage());
			Assert.Equal(new Color(0.8f, 0.9f, 0.93f, 1), Camera.main.backgroundColor);
			Assert.Equal(0, Scene_Challenge.GetSelectChallengeNo());
			Assert.Equal(1, PlayerPrefs.GetInt("PREF_FIRST_STARTING"));
			// Selection index 0 is shown as the stage named Challenge_Stage_1.
			Assert.Equal("Challenge_Stage_1(Clone)", Title.GetComponentInChildren<Challenge_Stage>().name);
			Assert.Equal(new Vector3(170, 690, -5), Title.transform.Find("Ball").localPosition);

			// the next start keeps the saved language whatever the device says
			Application.systemLanguage = SystemLanguage.Japanese;
			// The selection and language are saved before Restart, so the second start reads them
			// back from PlayerPrefs.
			Scene_Challenge.SetSelectChallengeNo(5);
			PlayerPrefs.Save();
			Restart();
			RegisterTitle();
			MainScene.Build();
			WaitFade();
			Assert.True(Define.IsEnglishLanguage());
			Assert.Equal(5, Scene_Challenge.GetSelectChallengeNo());
		}
		finally { Application.systemLanguage = SystemLanguage.Japanese; }
	}

	[Fact]
	public void Job26_TitleAndItsButtons()
	{
		RegisterTitle();
		MainScene.Build();
		WaitFade();
		var title = Title;
		var sound = title.transform.Find("SoundButton").GetComponent<tk2dButtonController>();
		// Lets 0.2 seconds pass so the title can show its menu buttons.
		Host.Run(0.2f);
		Assert.True(title.transform.Find("MenuButton0").gameObject.activeSelf);
		Assert.Equal("Button_SoundOn_Circle", sound.TextureName);

		title.ClickSoundButton();
		Assert.False(AudioManager.Instance.GetSeFlg() || AudioManager.Instance.GetBgmFlg());
		Assert.Equal("Button_SoundOff_Circle", sound.TextureName);
		title.ClickSoundButton();
		Assert.True(AudioManager.Instance.GetSeFlg());

		// help, no-ads shop and the quit dialog each keep the other buttons off while shown
		title.ClickHelpButton();
		Assert.True(Scene_Help.Instance.IsShowHelp());
		// While help is open the challenge button must not start a scene fade.
		title.ClickChallengeButton();
		Assert.False(Scenes.GetFadeFlg());
		Scene_Help.Instance.ClickCloseHelp();
		title.ClickNonAdButton();
		Host.Tick();
		var shop = title.GetComponentInChildren<ShopManager>();
		Assert.True(shop.IsShow());
		// The first Escape only closes the shop; the second Escape, after a spare tick, opens the
		// quit dialog.
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.False(shop.IsShow() || AppQuitDialog.Instance.IsShow());
		Host.Tick();
		Host.PressKey(KeyCode.Escape);
		Host.Tick();
		Assert.True(AppQuitDialog.Instance.IsShow());
		// With the quit dialog open, the edit button must not start a fade either.
		title.ClickStageEditButton();
		Assert.False(Scenes.GetFadeFlg());
		Host.Run(0.2f);
		AppQuitDialog.Instance.ClickCancelBtn();

		// the language turns and the title is shown again in it
		title.ClickLanguegeChangeButton();
		WaitFade();
		Assert.True(Define.IsEnglishLanguage() && title.isActiveAndEnabled);
		// After the switch to English, the sound button's texture name gains the _English suffix.
		Assert.Equal("Button_SoundOn_Circle_English", sound.TextureName);

		// the scene buttons
		foreach (var (click, scene) in new (System.Action, SceneManager.SCENE_TYPE)[] {
			(title.ClickChallengeButton, SceneManager.SCENE_TYPE.CHALLENGE_SELECT),
			(title.ClickBallReleaseButton, SceneManager.SCENE_TYPE.BALLRELEASE),
			(title.ClickStageEditButton, SceneManager.SCENE_TYPE.EDIT_MODE),
			(title.ClickDLStrikeGate, SceneManager.SCENE_TYPE.SCHOOL_SERIES) })
		{
			// Each button fades to its own scene and hides the title; going back to TITLE restores
			// it before the next pair.
			click();
			WaitFade();
			Assert.True(Scenes.CheckNowScene(scene));
			Assert.False(title.gameObject.activeSelf);
			Scenes.NextScene(SceneManager.SCENE_TYPE.TITLE);
			WaitFade();
		}
		// After the round of scene visits, the world-create flag for slot 0 is saved as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("PREF_WORLD_CREATE_0"));
		title.ClickAppButton();
		Assert.StartsWith("https://play.google.com/store/apps/dev?id=", Application.OpenedUrls.Last());
	}

	[Fact]
	public void Job34_TwitterAndLineShare()
	{
		MainScene.Build();
		WaitFade();
		// The result component is added to a bare object; its share buttons open their URLs in
		// click order, Twitter first and then LINE.
		var result = new GameObject("Challenge_Result").AddComponent<Challenge_Result>();
		result.ClickTwitterButton();
		result.ClickLineButton();
		Assert.StartsWith("https://twitter.com/intent/tweet?text=", Application.OpenedUrls[0]);
		Assert.StartsWith("https://line.me/R/msg/text/?", Application.OpenedUrls[1]);
	}
}
