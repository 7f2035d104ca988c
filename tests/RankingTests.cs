using System;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainScene;

// The ranking screen (job 39), entered through SceneManager and run on the in-process backend.
public class RankingTests : EngineTest
{
	static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;

	static Ranking_Item RankingItem(Transform parent, string name, bool active = true)
	{
		var row = Child(parent, name, active);
		row.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 80);
		var item = row.AddComponent<Ranking_Item>();
		Set(item, "mRank", Add<Text>(row.transform, "Rank"));
		Set(item, "mScore", Add<Text>(row.transform, "Name"));
		Set(item, "mDate", Add<Text>(row.transform, "Time"));
		Set(item, "mBall", Add<Image>(row.transform, "Ball"));
		Set(item, "mCountry", Add<Image>(row.transform, "Country"));
		Set(item, "mMyRankBand", Add<Image>(row.transform, "MyRankBand", false));
		return item;
	}

	// the prefab "Scene_Ranking": title, the list (its scroll waits disabled for the answer), my rank, the period buttons
	static void RegisterPrefab()
	{
		var root = Host.Asset("Scene_Ranking");
		var scene = root.AddComponent<Scene_Ranking>();
		var view = Child(root.transform, "View");
		view.AddComponent<RectTransform>();
		var content = Child(view.transform, "Content");
		content.AddComponent<RectTransform>();
		var list = content.AddComponent<Ranking_ItemManager>();
		var scroll = content.GetComponent<InfiniteScroll>();
		scroll.enabled = false;
		Set(scroll, "itemBase", RankingItem(content.transform, "Row", false).transform);
		Set(scroll, "instantiateItemCount", 8);
		var flags = Host.Asset("NationalFlagData").AddComponent<NationalFlagData>();
		Set(flags, "mNationalFlag", Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>("flag_" + i)).ToArray());
		var balls = Host.Asset("BallSpriteData").AddComponent<BallSpriteData>();
		Set(balls, "mBallSprite", new[] { "WhiteBall", "StarBall", "FireBall" }.Select(n => Resources.Load<Sprite>(n)).ToArray());
		var bands = new[] { Resources.Load<Sprite>("band_ja"), Resources.Load<Sprite>("band_en") };
		Set(list, "scrollRect", view.AddComponent<ScrollRect>());
		Set(list, "mNationalFlagData", flags);
		Set(list, "mBallSpriteData", balls);
		Set(list, "mInfiniteScroll", scroll);
		Set(list, "mMyRankBandTex", bands);
		Set(list, "mMyRank", RankingItem(root.transform, "MyRank"));
		Set(scene, "mTitle", Add<TextMesh>(root.transform, "Title"));
		Set(scene, "mItemManager", list);
		Set(scene, "mMyRankBand", Add<Image>(root.transform, "MyRankBand"));
		Set(scene, "mMyRankBandTex", bands);
		Set(scene, "mRankChangeButton", new[] { Child(root.transform, "ToPrevious"), Child(root.transform, "ToCurrent") });
		Host.Register("Scene_Ranking", root);
	}

	static void WaitFade()
	{
		Host.Tick();
		Assert.True(Host.RunUntil(() => !Scenes.GetFadeFlg()));
	}

	/// <summary>Another player's row on the server: a time on one day of May 2024.</summary>
	static void Ranked(string name, int country, string ball, int day, string record)
	{
		var row = new NCMBObject("ChallengeRanking");
		row["creatorId"] = "id-" + name;
		row["userName"] = name;
		row["country"] = country;
		row["ball"] = ball;
		row["month"] = "2024/05";
		for (int d = 1; d <= 31; d++) row[d + "days"] = d == day ? record : "00:00.00";
		row.SaveAsync(e => { });
	}

	static Transform Screen() => GameObject.Find("Scene_Ranking(Clone)").transform;
	static string Text(string path) => Screen().Find(path).GetComponent<Text>().text;
	static string Line(int index) => string.Join(" ", new[] { "Rank", "Name", "Time" }.Select(t => Text("View/Content/" + index + "/" + t)));
	static Transform Row(int index) => Screen().Find("View/Content/" + index);

	// the server's clock at noon of 31 May 2024 in Japan
	public RankingTests() { NCMBStore.ClockOffset = new DateTime(2024, 5, 31, 12, 0, 0).AddHours(-9) - DateTime.UtcNow; }

	[Fact]
	public void Job39_RankingList_WithMyRank_SwitchPeriod()
	{
		Ranked("p3", 3, "StarBall", 31, "00:03.00");
		Ranked("p7", 7, "FireBall", 31, "00:07.00");
		Ranked("p1", 1, "StarBall", 30, "00:01.00");
		var day = new NCMBObject("ChallengeStage");
		day["date"] = "2024/05/31";
		day["stageData"] = "today";
		day.SaveAsync(e => { });
		RegisterPrefab();
		Build();
		WaitFade();
		// my time of today, sent as the challenge scene sends it
		var network = SingletonCustom<NiftyNetwork>.Instance;
		bool sent = false;
		network.CallChallengeStage(true, d => network.CallSendRank("me", 5, "00:05.00", "WhiteBall", true, r => sent = r.success));
		Assert.True(Host.RunUntil(() => sent, 60));

		Scenes.NextScene(SceneManager.SCENE_TYPE.RANKING);
		WaitFade();
		Assert.True(Host.RunUntil(() => Row(0) != null, 60));
		Host.Tick();
		Assert.Equal(TextData.GetGameText(TextData.GAME_TEXT_TYPE.CURRENT_RANKINGS), Screen().Find("Title").GetComponent<TextMesh>().text);
		Assert.Equal(new[] { "1 p3 00:03.00", "2 me 00:05.00", "3 p7 00:07.00" }, Enumerable.Range(0, 3).Select(Line));
		Assert.Equal(("flag_3", "StarBall"), (Row(0).Find("Country").GetComponent<Image>().sprite.name, Row(0).Find("Ball").GetComponent<Image>().sprite.name));
		Assert.True(Row(1).Find("MyRankBand").gameObject.activeSelf);
		Assert.False(Row(0).Find("MyRankBand").gameObject.activeSelf);
		Assert.False(Row(3).gameObject.activeSelf);
		Assert.Equal(("2", TextData.GetGameText(TextData.GAME_TEXT_TYPE.YOUR_RANK), "00:05.00"), (Text("MyRank/Rank"), Text("MyRank/Name"), Text("MyRank/Time")));
		Assert.Equal("flag_5", Screen().Find("MyRank/Country").GetComponent<Image>().sprite.name);
		Assert.True(Screen().Find("ToPrevious").gameObject.activeSelf);

		// yesterday's ranking: the screen is built again; I did not play yesterday
		Screen().GetComponent<Scene_Ranking>().ClickChangeButton();
		WaitFade();
		Assert.True(Host.RunUntil(() => Row(0) != null, 60));
		Host.Tick();
		Assert.Equal(TextData.GetGameText(TextData.GAME_TEXT_TYPE.PREVIOUS_RANKINGS), Screen().Find("Title").GetComponent<TextMesh>().text);
		Assert.Equal("1 p1 00:01.00", Line(0));
		Assert.False(Row(1).gameObject.activeSelf);
		Assert.Equal(("", TextData.GetGameText(TextData.GAME_TEXT_TYPE.UNREGISTERED)), (Text("MyRank/Rank"), Text("MyRank/Name")));
		Assert.True(Screen().Find("ToCurrent").gameObject.activeSelf);
		Assert.False(Screen().Find("ToPrevious").gameObject.activeSelf);
	}

	// A failed fetch asks to retry; "yes" fetches again and shows the list.
	[Fact]
	public void Ranking_FailedFetchAsksToRetry()
	{
		Ranked("p3", 3, "StarBall", 31, "00:03.00");
		RegisterPrefab();
		Build();
		WaitFade();
		NCMBStore.Down = true;
		Scenes.NextScene(SceneManager.SCENE_TYPE.RANKING);
		WaitFade();
		var dialog = SingletonCustom<Tk2dDialogManager>.Instance;
		Assert.True(Host.RunUntil(dialog.IsOpenDialog, 60));
		Assert.Equal(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY), GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Message").GetComponent<TextMesh>().text);
		Assert.Null(Row(0));
		NCMBStore.Down = false;
		ChallengeScene.ClickDialog(0);
		Assert.True(Host.RunUntil(() => Row(0) != null, 60));
		Host.Tick();
		Assert.Equal("1 p3 00:03.00", Line(0));

		// "no" after a failed fetch goes back to the select screen
		NCMBStore.Down = true;
		Scenes.GetComponentInChildren<Scene_Ranking>().ClickChangeButton();
		WaitFade();
		Assert.True(Host.RunUntil(dialog.IsOpenDialog, 60));
		ChallengeScene.ClickDialog(1);
		Host.Tick();
		Assert.Equal(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT), GameObject.Find("Scene_Main/Tk2dDialogManager/Dialog/Message").GetComponent<TextMesh>().text);
		ChallengeScene.ClickDialog(0);
		WaitFade();
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.EDIT_MODE));
	}
}
