using System.Linq;
using UnityEngine;
using Xunit;
using static MainScene;

// The challenge stage select (job 38), built as its prefab holds it and entered from the title.
public class ChallengeSelectTests : EngineTest
{
	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;

	static T Sprite<T>(Transform parent, string name) where T : tk2dSpriteController
	{
		var go = Child(parent, name);
		go.AddComponent<tk2dSprite>();
		return go.AddComponent<T>();
	}

	// a stage button: sprite, tk2d button, number, clear and selected marks
	static GameObject ButtonPrefab()
	{
		var pref = Host.Asset("StageButton");
		pref.AddComponent<tk2dSprite>();
		var click = pref.AddComponent<tk2dButton>();
		click.targetObject = pref;
		click.messageName = "ClickButton";
		var controller = pref.AddComponent<tk2dButtonController>();
		var button = pref.AddComponent<ChallengeSelect_Button>();
		var num = Add<NumberSpriteManager>(pref.transform, "Number");
		var digit = Host.Asset("Digit");
		digit.AddComponent<tk2dSprite>();
		num.mSpritePref = digit.AddComponent<tk2dSpriteController>();
		num.mFont = new[] { Host.Asset("Font").AddComponent<tk2dSpriteCollectionData>() };
		num.SIZE = 1;
		Set(num, "mSprite", new tk2dSpriteController[0]);	// serialized arrays load empty
		Set(button, "mClearMark", Sprite<tk2dSpriteController>(pref.transform, "ClearMark"));
		Set(button, "m_SelectedMark", Sprite<tk2dSpriteController>(pref.transform, "SelectedMark"));
		Set(button, "mButton", controller);
		Set(button, "mNum", num);
		pref.AddComponent<BoxCollider2D>().size = new Vector2(110, 110);
		return pref;
	}

	// the prefab "Scene_ChallengeSelect": pages of buttons on a scroll, arrows, "coming soon"
	static void RegisterPrefab()
	{
		var root = Host.Asset("Scene_ChallengeSelect");
		var select = root.AddComponent<Scene_ChallengeSelect>();
		var scroll = root.AddComponent<ScrollManager>();
		var pages = Child(root.transform, "Pages");
		var anchor = Child(pages.transform, "Anchor");
		anchor.transform.localPosition = new Vector3(-252, 200, 0);
		scroll.mScrollObj = pages;
		scroll.mEndAnchor = Child(root.transform, "EndAnchor");
		scroll.mScrollTypeHorizon = ScrollManager.SCROLL_TYPE.LEFT;
		scroll.mAutoScrollAnchor = new Vector3[0];
		scroll.AUTO_SCROLL_SPEED = 10;
		Set(select, "button", ButtonPrefab());
		Set(select, "anchor", anchor.transform);
		Set(select, "mButtonAreaList", new ChallengeSelect_ButtonAreaList[0]);
		select.mLeftArrow = Child(root.transform, "LeftArrow");
		select.mRightArrow = Child(root.transform, "RightArrow");
		select.mCommingSoon = Child(pages.transform, "ComingSoon");
		Set(select, "mCommingSoonText", Add<tk2dSprite>(select.mCommingSoon.transform, "Text"));
		select.mScrollManager = scroll;
		select.mLock = new GameObject[0];
		Set(select, "debugButton", Child(root.transform, "DebugButton"));
		Set(select, "mSelectTitleLogo", Sprite<tk2dSpriteController>(root.transform, "TitleLogo"));
		Host.Register("Scene_ChallengeSelect", root);
	}

	static void WaitFade()
	{
		Host.Tick();
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
	}

	static Scene_ChallengeSelect Enter()
	{
		RegisterPrefab();
		Build();
		WaitFade();
		Scenes.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT);
		WaitFade();
		return Object.FindObjectOfType<Scene_ChallengeSelect>();
	}

	static GameObject Button(int no) => GameObject.Find("Button" + no);
	static bool Unlocked(int no) => Button(no).GetComponent<tk2dSprite>().color == Color.white;

	/// <summary>A tap on a stage button: the finger goes down and up on it, and the tk2d button sends its message.</summary>
	static void Tap(int no)
	{
		var button = Button(no);
		Host.SetTouch(Camera.main.WorldToScreenPoint(button.transform.position));
		Host.Tick();
		Host.ReleaseTouch();
		Host.Tick();
		button.GetComponent<tk2dButton>().Click();
	}

	[Fact]
	public void Job38_ChallengeSelect_PagesRowsAndPickAStage()
	{
		// three clears in a row open the next row, two do not; a cleared stage is open in any row
		foreach (var no in new[] { 0, 1, 2, 5, 6, 27 }) GameSaveData.SaveStageData(no, "true");
		Scene_Challenge.SetSelectChallengeNo(125);
		var select = Enter();
		// the first visit shows the help and opens the first row
		Assert.True(SingletonCustom<Scene_Help>.Instance.IsShowHelp());
		SingletonCustom<Scene_Help>.Instance.CloseHelp();
		Host.Run(1f);
		int stages = Define.STAGE_NUM * SingletonCustom<ChallengeStageData>.Instance.GetAreaNum();
		Assert.Equal(stages + 20, Object.FindObjectsOfType<ChallengeSelect_Button>().Length);
		Assert.Equal(new[] { true, true, false, true, false }, new[] { 4, 9, 10, 27, 28 }.Select(Unlocked));
		Assert.True(GameSaveData.LoadBlockReleaseData(2));
		Assert.True(Button(1).transform.Find("ClearMark").gameObject.activeSelf);
		Assert.True(Button(125).transform.Find("SelectedMark").gameObject.activeSelf);
		Assert.False(Button(stages).GetComponent<tk2dButton>().enabled);

		// it opens on the page of the last stage played, 20 stages a page, 1000 apart; the last page is "coming soon"
		var pages = select.mScrollManager.mScrollObj.transform;
		Assert.Equal(-6000f, pages.localPosition.x, 1);
		Assert.True(select.transform.Find("Pages/ComingSoon/Text").gameObject.activeSelf);
		Assert.False(select.mRightArrow.activeSelf);
		for (int i = 0; i < 5; i++) select.ClickLeftArrowButton();
		Host.Run(1f);
		Assert.Equal(-1000f, pages.localPosition.x, 1);
		Assert.True(select.mRightArrow.activeSelf);
		Assert.False(select.transform.Find("Pages/ComingSoon/Text").gameObject.activeSelf);

		// a locked stage does nothing; an open one is picked and the challenge starts
		Tap(28);
		Host.Tick();
		Assert.False(Scenes.GetFadeFlg());
		Tap(27);
		Assert.Equal(27, Scene_Challenge.GetSelectChallengeNo());
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE));
	}
}
