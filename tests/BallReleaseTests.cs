/*
 * Drives the ball-release screen end to end. RegisterPrefab assembles the screen's prefab and
 * wires each ball's BallSelectButton and tk2dButton to it. Enter registers the prefab, calls Build
 * and moves to the screen through SceneManager. Each test then taps balls or calls
 * Scene_BallRelease's handlers directly. Results are read back off the instantiated copy through
 * Screen: the texts, which children are shown, the points number rebuilt from its digit sprites,
 * and GameSaveData's points and releases. Each test sets the points first, because every price
 * check compares against them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MainScene;

// The ball screen (jobs 35-37), built as its prefab holds it and entered from the title.
public class BallReleaseTests : EngineTest
{
	/// <summary>
	/// The two arrays run in parallel by index, which is also each ball's left-to-right order.
	/// BALLS entries are parsed as GameSaveData.BALL_TYPE names, so they must match that enum's
	/// members exactly.
	/// </summary>
	static readonly string[] BALLS = { "WhiteBall", "StarBall", "FireBall" };
	static readonly string[] NAMES = { "白玉", "星玉", "火玉" };

	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;

	// the prefab "Scene_BallRelease": the balls 145 apart on a scroller, name, reward, price, buttons, points, buy dialog
	static void RegisterPrefab()
	{
		var root = Host.Asset("Scene_BallRelease");
		var scene = root.AddComponent<Scene_BallRelease>();
		var scroll = root.AddComponent<ScrollManager>();
		var balls = Child(root.transform, "Balls");
		var end = Child(root.transform, "EndAnchor");
		scroll.mScrollObj = balls;
		scroll.mEndAnchor = end;
		scroll.mScrollTypeHorizon = ScrollManager.SCROLL_TYPE.LEFT;
		scroll.mAutoScrollAnchor = new Vector3[0];
		scroll.AUTO_SCROLL_FLG = true;
		scroll.AUTO_SCROLL_SPEED = 10;
		var nameText = Add<TextMesh>(root.transform, "BallName");
		for (int i = 0; i < BALLS.Length; i++)
		{
			var ball = Child(balls.transform, BALLS[i]);
			// Balls sit at x = 0, 145 and 290. Centring the StarBall therefore shifts the Balls
			// parent to -145.
			ball.transform.localPosition = new Vector3(145 * i, 55, -1);
			ball.AddComponent<tk2dSprite>();
			var select = ball.AddComponent<BallSelectButton>();
			Set(select, "m_Target", scene);
			Set(select, "m_TextMesh", nameText);
			// Each Lock child is built hidden, so a lock the tests see shown was switched on by
			// the screen itself.
			Set(select, "m_LockSprite", Child(ball.transform, "Lock", false));
			Set(select, "m_BallName", NAMES[i]);
			Set(select, "m_EnglishBallName", BALLS[i]);
			Set(select, "m_BallType", System.Enum.Parse<GameSaveData.BALL_TYPE>(BALLS[i]));
			Set(select, "mScrollManager", scroll);
			// The button targets its own ball, so the stub's Click sends "ClickButton" to the
			// BallSelectButton on that same object.
			var button = ball.AddComponent<tk2dButton>();
			button.targetObject = ball;
			button.messageName = "ClickButton";
		}
		// The buy button and the buy dialog start hidden; the screen shows them only for a locked
		// ball.
		var buy = Add<tk2dSprite>(root.transform, "BuyButton", false);
		var dialog = Child(root.transform, "BuyCheckDialog", false);
		Set(scene, "m_StartButton", Add<tk2dSprite>(root.transform, "StartButton"));
		Set(scene, "priceMesh", Add<TextMesh>(buy.transform, "Price"));
		Set(scene, "m_BuyButton", buy);
		Set(scene, "m_BallNameText", nameText);
		Set(scene, "m_NumberSprite", Numbers(root.transform));
		Set(scene, "m_BallReleaseEffect", Add<ParticleSystem>(root.transform, "ReleaseEffect"));
		Set(scene, "m_VideoAdsButton", Child(root.transform, "VideoButton"));
		Set(scene, "m_Scroller", balls.AddComponent<AnchorScroller>());
		Set(scene, "m_ScrollEndAnchor", end.transform);
		Set(scene, "m_BallRewardText", Add<TextMesh>(root.transform, "RewardText"));
		Set(scene, "m_BallBuyCheckDialog", dialog);
		Set(scene, "m_BallBuyCheckDialogText", Add<TextMesh>(dialog.transform, "Text"));
		Set(scene, "m_DebugPointGetButton", Add<tk2dSprite>(root.transform, "DebugPointGet"));
		Set(scene, "m_TouchBlockObject", Child(root.transform, "TouchBlock"));
		Host.Register("Scene_BallRelease", root);
	}

	/// <summary>
	/// One digit template and a single sprite collection serve as the number's font. The stub
	/// collection names sprites as they are asked for, which lets Points read the digits back.
	/// </summary>
	static NumberSpriteManager Numbers(Transform parent)
	{
		var num = Add<NumberSpriteManager>(parent, "Points");
		var digit = Host.Asset("Digit");
		digit.AddComponent<tk2dSprite>();
		num.mSpritePref = digit.AddComponent<tk2dSpriteController>();
		num.mFont = new[] { Host.Asset("Font").AddComponent<tk2dSpriteCollectionData>() };
		num.SIZE = 1;
		return num;
	}

	/// <summary>
	/// The prefab is registered before anything enters the screen. The opening fade is waited out
	/// before asking for BALLRELEASE, and the transition's fade after it.
	/// </summary>
	static Scene_BallRelease Enter()
	{
		RegisterPrefab();
		Build();
		WaitFade();
		Scenes.NextScene(SceneManager.SCENE_TYPE.BALLRELEASE);
		WaitFade();
		return Object.FindObjectOfType<Scene_BallRelease>();
	}

	/// <summary>
	/// One tick first, then poll until the fade ends. The assertion fails the test if RunUntil
	/// gives up while the fade is still on.
	/// </summary>
	static void WaitFade()
	{
		Host.Tick();
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
	}

	/// <summary>
	/// Unity names an instantiated copy after its prefab with "(Clone)" appended, which is the name
	/// looked up here.
	/// </summary>
	static Transform Screen => GameObject.Find("Scene_BallRelease(Clone)").transform;
	static bool Shown(string path) => Screen.Find(path).gameObject.activeSelf;
	static string Text(string path) => Screen.Find(path).GetComponent<TextMesh>().text;
	/// <summary>
	/// Joins the sprite names of only the active digit children, in child order. This turns the
	/// shown number back into text, such as "250".
	/// </summary>
	static string Points() => string.Concat(Screen.Find("Points").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<tk2dSprite>().GetTextureName()));

	/// <summary>Taps a ball: the scroll centres it; a locked ball within the points also asks to buy it.</summary>
	static void Tap(string ball)
	{
		Screen.Find("Balls/" + ball).GetComponent<tk2dButton>().Click();
		// The second run gives the scroll and any dialog time to settle before the caller checks.
		Host.Run(1f);
	}

	[Fact]
	public void Job35_BrowseBalls_NamePriceAndBonus()
	{
		GameSaveData.SetGamePoint(250);
		Enter();
		Host.Tick(5);
		// The white ball is first and unlocked, so its name shows with an empty reward line.
		Assert.Equal(("白玉", ""), (Text("BallName"), Text("RewardText")));
		Assert.Equal("250", Points());
		Assert.True(Shown("StartButton"));
		Assert.False(Shown("BuyButton"));
		Assert.True(Shown("Balls/StarBall/Lock"));
		Assert.False(Shown("Balls/WhiteBall/Lock"));

		Tap("StarBall");
		// Precision 1 compares after rounding to one decimal place; -145 is the StarBall's 145
		// offset undone.
		Assert.Equal(-145f, Screen.Find("Balls").localPosition.x, 1);
		Assert.Equal(("星玉", "獲得ポイント10％アップ", "300P"), (Text("BallName"), Text("RewardText"), Text("BuyButton/Price")));
		Assert.True(Shown("BuyButton"));
		Assert.False(Shown("StartButton"));
		// 250 is below the StarBall's 300 price, so the buy button takes a non-white colour and
		// the tap opens no dialog.
		Assert.NotEqual(Color.white, Screen.Find("BuyButton").GetComponent<tk2dSprite>().color);	// short of points: greyed
		Assert.False(Shown("BuyCheckDialog"));
	}

	[Fact]
	public void Job36_BuyABall_ChargedOnce()
	{
		// 1000 covers the 300 price, so tapping the locked StarBall opens the buy dialog straight
		// away.
		GameSaveData.SetGamePoint(1000);
		var scene = Enter();
		Tap("StarBall");
		Assert.True(Shown("BuyCheckDialog"));
		Assert.Equal("ボールを購入しますか？", Text("BuyCheckDialog/Text"));
		// a second "yes" while the dialog closes buys nothing more
		scene.ClickYesButton();
		scene.ClickYesButton();
		Host.Run(1f);
		// 1000 - 300 = 700 shows the double "yes" was charged only once.
		Assert.Equal(700, GameSaveData.GetGamePoint());
		Assert.Equal("700", Points());
		// The release is recorded as 1 in the save data, and the lock, buttons and effect follow.
		Assert.Equal(1, GameSaveData.GetBallRelease("StarBall"));
		Assert.False(Shown("BuyCheckDialog"));
		Assert.False(Shown("Balls/StarBall/Lock"));
		Assert.True(Shown("StartButton"));
		Assert.False(Shown("BuyButton"));
		Assert.True(Screen.Find("ReleaseEffect").GetComponent<ParticleSystem>().isPlaying);

		// the buy button tapped again as the dialog shuts, before the buy lands, asks no second time
		GameSaveData.SetGamePoint(1000);
		// The reset to 1000 makes the FireBall affordable. The final 700 means its 300 was taken
		// once, and the later buy button press opened nothing.
		Tap("FireBall");
		scene.ClickYesButton();
		// 0.4 s lands inside the one second the dialog takes to shut after "yes".
		Host.Run(0.4f);
		scene.BallBuyButton();
		Host.Run(1f);
		Assert.False(Shown("BuyCheckDialog"));
		Assert.Equal(700, GameSaveData.GetGamePoint());
	}

	// Short of the price, neither a tap on the ball nor the buy button asks; "no" closes without buying.
	[Fact]
	public void BuyBall_RefusedWhenShort_NoKeepsThePoints()
	{
		// 299 is one point short of the 300 price.
		GameSaveData.SetGamePoint(299);
		var scene = Enter();
		Tap("StarBall");
		scene.BallBuyButton();
		Host.Run(0.5f);
		Assert.False(Shown("BuyCheckDialog"));

		// Exactly 300 is enough, so the price check includes equality.
		GameSaveData.SetGamePoint(300);
		Tap("FireBall");
		Assert.True(Shown("BuyCheckDialog"));
		scene.ClickNoButton();
		Host.Run(1f);
		Assert.False(Shown("BuyCheckDialog"));
		Assert.Equal(300, GameSaveData.GetGamePoint());
		// "No" leaves the points and the release count untouched.
		Assert.Equal(0, GameSaveData.GetBallRelease("FireBall"));
	}

	[Fact]
	public void Job37_ChooseABall_AndThePointVideo()
	{
		GameSaveData.SetGamePoint(250);
		// FireBall is released up front so it can be chosen later, while StarBall stays locked.
		GameSaveData.SetBallRelease("FireBall");
		var scene = Enter();
		// the 100-point video: the points and the buy button follow
		Tap("StarBall");
		scene.PlayVideoAds();
		Host.Tick(3);
		// 250 + 100 from the video gives 350, shown both in the save and on the digits.
		Assert.Equal(350, GameSaveData.GetGamePoint());
		Assert.Equal("350", Points());
		Assert.Equal(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.GET_100P), GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Message").GetComponent<TextMesh>().text);
		// 350 now covers the 300 price, so the buy button returns to white.
		Assert.Equal(Color.white, Screen.Find("BuyButton").GetComponent<tk2dSprite>().color);
		// a locked ball is not chosen
		scene.BallClick();
		Host.Tick();
		// No fade started, so choosing the locked StarBall left the scene as it was.
		Assert.False(Scenes.GetFadeFlg());

		Tap("FireBall");
		scene.BallClick();
		// The choice is recorded as soon as BallClick runs, before the fade to the select screen
		// finishes.
		Assert.Equal("FireBall", Scene_Challenge.GetSelectBallName());
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT));
	}
}
