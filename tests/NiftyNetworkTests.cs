// NiftyNetwork's jobs (15-24) run against the in-process backend (stubs/NCMB). Each device
// is its own save folder; the server is shared between them and fresh for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NCMB;
using UnityEngine;
using Xunit;

public class NiftyNetworkTests : EngineTest
{
	/// <summary>
	/// The save folder root set by the base constructor, read before On changes the variable; each
	/// device's folder is a subfolder of it, so On("me") always returns to the same saves.
	/// </summary>
	readonly string mHome;
	/// <summary>
	/// Replaced by every call to On, so each helper works on whichever device was started last.
	/// </summary>
	NiftyNetwork mNet;
	AccessDialog mDialog;

	/// <summary>
	/// Every test starts on the device "me" at noon of a fixed day in Japan.
	/// </summary>
	public NiftyNetworkTests()
	{
		mHome = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		At(2024, 5, 31, 12);
		On("me");
	}

	/// <summary>
	/// GetField on the runtime type finds public and non-public instance fields, but not private
	/// ones declared in a base class; an unknown name gives null, and SetField then throws.
	/// </summary>
	static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
	static void SetField(object target, string name, object value) => Field(target, name).SetValue(target, value);

	/// <summary>Pins the server's clock to a time in Japan (the code reads server time + 9 h).</summary>
	static void At(int y, int mo, int d, int h, int mi = 0) =>
		NCMBStore.ClockOffset = new DateTime(y, mo, d, h, mi, 0).AddHours(-9) - DateTime.UtcNow;

	/// <summary>Steps frames for some seconds, the server's clock going on with them.</summary>
	static void Pass(float seconds)
	{
		// The server clock is DateTime.UtcNow plus ClockOffset (see At), so the offset is raised
		// by the same seconds to keep server time in step with the frames just run.
		Host.Run(seconds);
		NCMBStore.ClockOffset += TimeSpan.FromSeconds(seconds);
	}

	/// <summary>Quits the app here and starts it on a device (own save folder, same server): the main scene's network object.</summary>
	void On(string device)
	{
		// Writes the quitting device's prefs before the save folder is switched under them, so
		// they are there when that device starts again.
		PlayerPrefs.Save();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(mHome, device));
		Restart();
		// The root stays inactive while components are added, so none of them starts before
		// accessDialog is wired in.
		var root = new GameObject("Scene_Main");
		root.SetActive(false);
		mNet = Make<NiftyNetwork>("NiftyNetwork", root.transform);
		mDialog = Make<AccessDialog>("AccessDialog", mNet.transform);
		// Hidden at start so tests can check that a call did not leave the dialog shown.
		mDialog.gameObject.SetActive(false);
		SetField(mNet, "accessDialog", mDialog);
		// Activating the root starts NiftyNetwork and the dialog with every field already in
		// place.
		root.SetActive(true);
	}

	/// <summary>Starts a call and steps frames until its callback.</summary>
	static T Await<T>(Action<Action<T>> start)
	{
		// The callback stores the value and raises done; RunUntil steps frames up to its limit of
		// 60, and the assert fails with "no answer" if the callback never comes.
		T got = default;
		bool done = false;
		start(v => { got = v; done = true; });
		Assert.True(Host.RunUntil(() => done, 60), "no answer");
		return got;
	}

	/// <summary>
	/// Each wrapper blocks until its call answers; SendRank always sends country 34 and ball
	/// "WhiteBall", which Job20 reads back from the ranking.
	/// </summary>
	NiftyNetwork.StageData Find(NiftyNetwork.FIND_MODE mode) => Await<NiftyNetwork.StageData>(cb => mNet.CallFindStage(mode, true, cb.Invoke));
	NiftyNetwork.StageData Choose(string id) => Await<NiftyNetwork.StageData>(cb => mNet.CallChooseStage(id, true, cb.Invoke));
	NiftyNetwork.StageData EndGame(int plays, bool clear, bool nice) => Await<NiftyNetwork.StageData>(cb => mNet.CallEndGame(plays, clear, nice, true, cb.Invoke));
	NiftyNetwork.StageData Daily() => Await<NiftyNetwork.StageData>(cb => mNet.CallChallengeStage(true, cb.Invoke));
	NiftyNetwork.MyStageData MyStages() => Await<NiftyNetwork.MyStageData>(cb => mNet.CallGetMyStageData(true, cb.Invoke));
	NiftyNetwork.ReturnServer Server() => Await<NiftyNetwork.ReturnServer>(cb => mNet.CallServer(true, cb.Invoke));
	NiftyNetwork.ReturnTime RetryTime() => Await<NiftyNetwork.ReturnTime>(cb => mNet.CallRetryTime(true, cb.Invoke));
	NiftyNetwork.ReturnGetRank Rank(bool today) => Await<NiftyNetwork.ReturnGetRank>(cb => mNet.CallGetRank(today, true, cb.Invoke));
	NiftyNetwork.ReturnSendRank SendRank(string name, string record) => Await<NiftyNetwork.ReturnSendRank>(cb => mNet.CallSendRank(name, 34, record, "WhiteBall", true, cb.Invoke));

	/// <summary>Uploads slot `slot` of this device as the challenge scene does; returns its stage id.</summary>
	string Upload(int slot, string name)
	{
		// The stage id already exists locally from the first run, so it is read back from the slot
		// after the send rather than from the answer.
		mNet.myStageData.stageList[slot].stageName = name;
		mNet.myStageData.stageList[slot].stageData = "data of " + name;
		Assert.True(Await<NiftyNetwork.MyStageData>(cb => mNet.CallSendMyStageData(slot, true, cb.Invoke)).success);
		return mNet.myStageData.stageList[slot].stageId;
	}

	/// <summary>Another player uploads a stage from their device.</summary>
	string Others(string name)
	{
		// Leaves the other device running; callers switch back with On("me") before acting as this
		// player.
		On("device-" + name);
		return Upload(0, name);
	}

	/// <summary>Another player plays today's challenge and sends a time; returns their id.</summary>
	string Ranked(string name, string record)
	{
		// Fetching today's challenge first gives the device a stage to rank against, as Job20
		// shows sending works after Daily.
		On("device-" + name);
		Daily();
		Assert.True(SendRank(name, record).success);
		return mNet.GetUserId();
	}

	// the backend's console: reads and edits rows
	static List<NCMBObject> Rows(string cls, string key, object value)
	{
		// Reads the backend directly, past NiftyNetwork; a query error is ignored and only the
		// list is passed on.
		var q = new NCMBQuery<NCMBObject>(cls);
		q.WhereEqualTo(key, value);
		return Await<List<NCMBObject>>(cb => q.FindAsync((list, e) => cb(list)));
	}

	static void Edit(NCMBObject row, string field, object value)
	{
		// Asserts the save returns no exception; it also inserts new rows, as ChallengeDay and
		// Job22 use it.
		row[field] = value;
		Assert.Null(Await<NCMBException>(cb => row.SaveAsync(cb.Invoke)));
	}

	/// <summary>
	/// The server settings are the one ServerData row whose field is 0.
	/// </summary>
	static NCMBObject ServerData() => Rows("ServerData", "field", 0)[0];

	static void ChallengeDay(string date, string data)
	{
		// The date is set first so the one save in Edit writes both columns.
		var row = new NCMBObject("ChallengeStage");
		row["date"] = date;
		Edit(row, "stageData", data);
	}

	[Fact]
	public void Job15_PlayerIdsAndLocalListsOnFirstRun()
	{
		// First run: a 20-character player id kept in prefs, 88 distinct 10-character stage ids,
		// the last slot already carrying the creator id, and no favourites.
		string id = mNet.GetUserId();
		var stages = mNet.myStageData.stageList.Select(s => s.stageId).ToArray();
		Assert.Equal(20, id.Length);
		Assert.Equal(id, PlayerPrefs.GetString(NiftyNetwork.DEFINE_CREATOR_ID));
		Assert.Equal(88, stages.Distinct().Count());
		Assert.All(stages, s => Assert.Equal(10, s.Length));
		Assert.Equal(id, mNet.myStageData.stageList[87].creatorId);
		Assert.Equal(0, mNet.GetRecommendNum());

		// The same folder keeps the id and every stage id; a new folder gets a new player id.
		On("me");
		Assert.Equal(id, mNet.GetUserId());
		Assert.Equal(stages, mNet.myStageData.stageList.Select(s => s.stageId));
		On("other");
		Assert.NotEqual(id, mNet.GetUserId());
	}

	[Fact]
	public void Job16_FetchAndUploadMyStages()
	{
		// Only slot 3 is uploaded, so slot 2 comes back with an empty name, and a finished fetch
		// leaves the dialog hidden.
		string id = Upload(3, "mine");
		var mine = MyStages();
		Assert.True(mine.success);
		Assert.Equal((id, "mine", "data of mine", 3, mNet.GetUserId()), (mine.stageList[3].stageId, mine.stageList[3].stageName, mine.stageList[3].stageData, mine.stageList[3].stageIndex, mine.stageList[3].creatorId));
		Assert.Equal("", mine.stageList[2].stageName);
		Assert.False(mDialog.gameObject.activeSelf);

		// Another player plays it twice, clears and marks it nice, which gives 2 plays, 1 clear
		// and 1 recommend on the owner's fetch.
		On("other");
		var found = Choose(id);
		Assert.Equal(("mine", "data of mine"), (found.stageName, found.stageData));
		EndGame(2, true, true);

		On("me");
		mine = MyStages();
		Assert.Equal((2L, 1L, 1), (mine.stageList[3].playNum, mine.stageList[3].clearNum, mine.stageList[3].recommend));

		// uploading again replaces the stage in its row and starts its counts anew
		Upload(3, "mine v2");
		// The counts are back at 0, and only one StageList row holds the id.
		mine = MyStages();
		Assert.Equal(("mine v2", 0L, 0), (mine.stageList[3].stageName, mine.stageList[3].playNum, mine.stageList[3].recommend));
		Assert.Single(Rows("StageList", "stageId", id));
	}

	[Fact]
	public void Job17_FindStagesInEachModeAndById()
	{
		// Four other stages: X is banned and "newer app" is given gimmick 3, which Choose reports
		// as unsupported.
		Upload(0, "own");
		string a = Others("A"), b = Others("B"), x = Others("X"), newer = Others("newer app");
		Edit(Rows("StageList", "stageId", x)[0], "state", (int)NiftyNetwork.STATE_KIND.BAN);
		Edit(Rows("StageList", "stageId", newer)[0], "gimmick", 3);
		On("me");
		Choose(a);
		EndGame(1, true, true);	// A: clear rate 100, my favourite
		On("me");	// the favourites list is kept across runs
		Assert.Equal(1, mNet.GetRecommendNum());

		// EASY picks A, cleared at 100 percent, HARD the unplayed B; FAVORITE gives A, the only
		// favourite.
		Assert.Equal(a, Find(NiftyNetwork.FIND_MODE.EASY).stageId);
		Assert.Equal(b, Find(NiftyNetwork.FIND_MODE.HARD).stageId);
		Assert.Equal(a, Find(NiftyNetwork.FIND_MODE.FAVORITE).stageId);
		// The other modes may give either playable stage but never the own, banned or unsupported
		// one.
		foreach (var mode in new[] { NiftyNetwork.FIND_MODE.RANDOM, NiftyNetwork.FIND_MODE.RECOMMEND, NiftyNetwork.FIND_MODE.NEW })
		{
			var got = Find(mode);
			Assert.True(got.success);
			Assert.Contains(got.stageId, new[] { a, b });
		}

		var byId = Choose(b);
		Assert.Equal((true, "B", "data of B"), (byId.success, byId.stageName, byId.stageData));
		// An unknown id fails with mismatch, a stage of a newer gimmick with unsupport.
		var none = Choose("nosuchstage");
		Assert.Equal((false, true), (none.success, none.mismatch));
		var unsupported = Choose(newer);
		Assert.Equal((false, true), (unsupported.success, unsupported.unsupport));
	}

	[Fact]
	public void FindStage_NeverBannedOrOwn_PlayedOnesLast_NoneLeftFails()
	{
		// With A and B the only playable stages, the second RANDOM gives whichever was not played
		// first.
		Upload(0, "own");
		string a = Others("A"), b = Others("B"), x = Others("X");
		Edit(Rows("StageList", "stageId", x)[0], "state", (int)NiftyNetwork.STATE_KIND.BAN);
		On("me");
		string first = Find(NiftyNetwork.FIND_MODE.RANDOM).stageId;
		Assert.Equal(first == a ? b : a, Find(NiftyNetwork.FIND_MODE.RANDOM).stageId);
		for (int i = 0; i < 4; i++)	// all played: any of them again, never the banned or own one
			Assert.Contains(Find(NiftyNetwork.FIND_MODE.RANDOM).stageId, new[] { a, b });

		// Once both are banned nothing is left: the call fails, frees the access flag and hides
		// the dialog.
		Edit(Rows("StageList", "stageId", a)[0], "state", (int)NiftyNetwork.STATE_KIND.BAN);
		Edit(Rows("StageList", "stageId", b)[0], "state", (int)NiftyNetwork.STATE_KIND.BAN);
		var none = Find(NiftyNetwork.FIND_MODE.RANDOM);
		Assert.False(none.success);
		Assert.False(mNet.GetAccessFlg());
		Assert.False(mDialog.gameObject.activeSelf);
	}

	[Fact]
	public void FindStage_FavouritesAllGone_FailsAndFreesTheAccess()
	{
		// A is a favourite, then banned, so the favourites search has nothing to return.
		string a = Others("A");
		On("me");
		Choose(a);
		EndGame(1, true, true);
		Edit(Rows("StageList", "stageId", a)[0], "state", (int)NiftyNetwork.STATE_KIND.BAN);
		var none = Find(NiftyNetwork.FIND_MODE.FAVORITE);
		Assert.Equal((false, false, false), (none.success, mNet.GetAccessFlg(), mDialog.gameObject.activeSelf));
	}

	[Fact]
	public void Job18_ReportAPlay_NextStageOrEndGame()
	{
		// NEW returns A or B; the other one is named second.
		string a = Others("A"), b = Others("B");
		On("me");
		string first = Find(NiftyNetwork.FIND_MODE.NEW).stageId, second = first == a ? b : a;
		// The best time set here is reported with the first stage in the CallNextStage call below.
		mNet.UpdateNowBestTime("00:05.00");
		// Reports the first stage (the later Choose shows 2 plays, 1 clear, 1 recommend) and
		// returns the other one; the favourite count becomes 1.
		var next = Await<NiftyNetwork.StageData>(cb => mNet.CallNextStage(2, true, true, true, cb.Invoke));
		Assert.Equal((true, second), (next.success, next.stageId));
		Assert.Equal(1, mNet.GetRecommendNum());

		// One failed play of the second stage: 1 play, 0 clears, clear rate 0.
		Assert.True(EndGame(1, false, false).success);
		var row = Rows("StageList", "stageId", second)[0];
		Assert.Equal((1L, 0L, 0.0), (Convert.ToInt64(row["playNum"]), Convert.ToInt64(row["clearNum"]), Convert.ToDouble(row["clearRate"])));

		// First stage: 1 clear of 2 plays gives clear rate 50.
		var played = Choose(first);
		Assert.Equal((2L, 1L, 50f, 1, "00:05.00"), (played.playNum, played.clearNum, played.clearRate, played.recommend, played.bestTime));
		Assert.True(mNet.isRecommendedCheck());
		mNet.UpdateNowBestTime("00:09.00");	// slower: the best time stays
		EndGame(1, true, false);	// favourite taken back
		played = Choose(first);
		// 2 clears of 3 plays: 2 / 3 × 100 = 66.67, checked to two decimals; the recommend goes
		// back to 0.
		Assert.Equal((3L, 2L, 0, "00:05.00"), (played.playNum, played.clearNum, played.recommend, played.bestTime));
		Assert.Equal(66.67, Convert.ToDouble(Rows("StageList", "stageId", first)[0]["clearRate"]), 2);
		Assert.Equal(0, mNet.GetRecommendNum());
	}

	[Fact]
	public void Job19_DailyChallengeStageAndDayRollover()
	{
		// One minute before midnight, so the rollover is reached within a few passes.
		At(2024, 5, 31, 23, 59);
		// a fresh backend: the seeded stage (a ball and a goal switch) on any day
		var seeded = Daily();
		Assert.True(seeded.success);
		// Object numbers 0 and 1 are the ball and goal switch of the seeded stage.
		Assert.Equal(new[] { 0, 1 }, StageEditDataManager.ConvertEditStageData(seeded.stageData).objData.Select(o => o.objNo));
		// With the seeded stage moved to a past date there is no stage for today or later, so the
		// fetch reports mismatch.
		Edit(Rows("ChallengeStage", "stageId", "seedstage0")[0], "date", "2024/01/01");
		Assert.True(Daily().mismatch);	// nothing set for today or later

		ChallengeDay("2024/05/31", "today");
		ChallengeDay("2024/06/01", "tomorrow");
		// A stage with 5 plays and a 40 percent clear rate is the one that fits the free day.
		string candidate = Others("C");
		var row = Rows("StageList", "stageId", candidate)[0];
		Edit(row, "playNum", 5);
		Edit(row, "clearRate", 40f);
		On("me");
		var got = Daily();
		Assert.Equal((true, "today"), (got.success, got.stageData));
		// fewer than 7 days ahead: a stage that fits fills the next free day
		Assert.Equal("data of C", Rows("ChallengeStage", "date", "2024/06/02")[0]["stageData"]);

		// 60 seconds left at 23:59; after 30 seconds of frames and server time about 30 remain,
		// and RetryTime does not ask for a switch yet.
		Assert.InRange(mNet.GetTimeLeft().TotalSeconds, 59, 60);
		Pass(30);
		Assert.InRange(mNet.GetTimeLeft().TotalSeconds, 29, 30);
		Assert.False(RetryTime().switchStage);
		// 61 seconds later midnight has passed: no time left, RetryTime asks for a switch, and the
		// next fetch gives the next day's stage with about 24 hours left.
		Pass(31);
		Assert.Equal(TimeSpan.Zero, mNet.GetTimeLeft());
		var time = RetryTime();
		Assert.True(time.success && time.switchStage);
		Assert.Equal("tomorrow", Daily().stageData);
		Assert.InRange(mNet.GetTimeLeft().TotalHours, 23.9, 24);
	}

	[Fact]
	public void Job20_SendAndReadTheRankingWithMyRank()
	{
		ChallengeDay("2024/05/31", "today");
		Ranked("p7", "00:07.00");
		Ranked("p3", "00:03.00");
		Ranked("p9", "00:09.00");
		On("me");
		// Before this device has played today it has no rank.
		Assert.False(Rank(true).myRank.num > 0);
		Daily();
		Assert.False(mNet.GetRegisteredFlg());
		var sent = SendRank("me", "00:05.00");
		Assert.Equal((true, false), (sent.success, sent.switchStage));
		Assert.True(mNet.GetRegisteredFlg());
		// Only a time faster than the sent 00:05.00 counts as a best score.
		Assert.True(mNet.isBestScore("00:04.99"));
		Assert.False(mNet.isBestScore("00:05.01"));

		// Sorted by time, 00:03, 00:05, 00:07, 00:09, so "me" is second, with the sent country and
		// ball.
		var rank = Rank(true);
		Assert.Equal(4, rank.count);
		Assert.Equal(new[] { "p3", "me", "p7", "p9" }, rank.rankList.Take(4).Select(r => r.userName));
		Assert.Equal(("00:05.00", 34, "WhiteBall"), (rank.rankList[1].record, rank.rankList[1].country, rank.rankList[1].ball));
		Assert.Equal((2, "00:05.00"), (rank.myRank.num, rank.myRank.record));
		// Nothing was sent the day before, so yesterday's list is empty.
		Assert.Equal(0, Rank(false).count);

		// Next day, today's list has moved to yesterday's with the same rank, and today's is
		// empty.
		At(2024, 6, 1, 12);
		Assert.Equal((4, 2), (Rank(false).count, Rank(false).myRank.num));
		Assert.Equal(0, Rank(true).count);
	}

	[Fact]
	public void Ranking_MyRankBeyondTheList_BannedLeftOut_StaleDayNotSaved()
	{
		ChallengeDay("2024/05/31", "today");
		string p3 = Ranked("p3", "00:03.00");
		Ranked("p5", "00:05.00");
		Ranked("p7", "00:07.00");
		On("me");
		// maxRanking is set on the row and saved by the Edit of banId in the same save.
		var server = ServerData();
		server["maxRanking"] = 2;
		Edit(server, "banId", "someone," + p3);
		// Reads the new settings: at most 2 rows and p3 banned.
		Server();
		Daily();
		SendRank("me", "00:08.00");
		// p3 is left out of the list and of the count, so with p5 and p7 ahead at 00:08.00 my rank
		// is 3, beyond the 2 listed rows.
		var rank = Rank(true);
		Assert.Equal(new[] { "p5", "p7" }, rank.rankList.Select(r => r.userName));
		Assert.Equal(3, rank.myRank.num);

		// the day changed since the stage was fetched: nothing is saved, the caller must switch stage
		At(2024, 6, 1, 12);
		// Sent after the day changed: success with switchStage, and the new day's ranking stays
		// empty.
		var sent = SendRank("me", "00:01.00");
		Assert.Equal((true, true), (sent.success, sent.switchStage));
		Assert.Equal(0, Rank(true).count);
	}

	[Fact]
	public void Job21_ServerDataVersionGateAndRankingReward()
	{
		// Defaults of a fresh backend: versions 1, state 0, 100 ranking rows, the default message
		// and no rank from yesterday.
		var s = Server();
		Assert.Equal((true, 1, 1, 0, 100, "現在お知らせはありません", -1), (s.success, s.android, s.ios, s.state, s.maxRanking, s.message, s.yesterdayRankNum));
		var row = ServerData();
		row["android"] = 2;
		Edit(row, "status", (int)NiftyNetwork.SERVER_KIND.MESSAGE);
		// With English chosen, the message comes back in English and the MESSAGE status is state
		// 1.
		PlayerPrefs.SetInt("LanguageNo", (int)Define.Language.English);
		Server();
		Assert.Equal((2, 1, "There is no news at the moment"), (mNet.returnServer.android, mNet.returnServer.state, mNet.returnServer.message));

		// yesterday's rank, for the reward, until it is taken
		ChallengeDay("2024/05/31", "today");
		// "fast" at 00:01.00 and me at 00:05.00 make me second; on the same day there is no
		// yesterday rank yet.
		Ranked("fast", "00:01.00");
		On("me");
		Daily();
		SendRank("me", "00:05.00");
		Assert.Equal(-1, Server().yesterdayRankNum);
		// The next morning one frame runs before the backend goes down, so the server row is read
		// but the rank count fails; the call fails and frees the access flag.
		At(2024, 6, 1, 8);
		bool? ok = null;
		mNet.CallServer(true, v => ok = v.success);
		Host.Tick();
		NCMBStore.Down = true;	// down after the server data was read: the rank count fails
		Assert.True(Host.RunUntil(() => ok != null, 60));
		Assert.Equal((false, false), (ok.Value, mNet.GetAccessFlg()));
		NCMBStore.Down = false;	// so the retry goes through
		// Once up again, yesterday's rank is 2, and after SetRewardFlg it is no longer reported.
		Assert.Equal(2, Server().yesterdayRankNum);
		mNet.SetRewardFlg();
		Assert.Equal(-1, Server().yesterdayRankNum);
	}

	[Fact]
	public void ServerAndTime_WithNoCallback_ApplyAndFreeTheAccess()
	{
		Edit(ServerData(), "maxRanking", 50);
		// Without a callback the answer is still stored in returnServer and the access flag is
		// freed; the clock shows Japan time, noon, within a minute.
		mNet.CallServer();
		Assert.True(Host.RunUntil(() => !mNet.GetAccessFlg(), 60));
		Assert.Equal((true, 50, false), (mNet.returnServer.success, mNet.returnServer.maxRanking, mDialog.gameObject.activeSelf));
		Assert.Equal(new DateTime(2024, 5, 31, 12, 0, 0), mNet.GetClock(), TimeSpan.FromMinutes(1));

		// One hour more on the server is seen only after CallRetryTime, and again the dialog is
		// left hidden.
		NCMBStore.ClockOffset += TimeSpan.FromHours(1);
		mNet.CallRetryTime();
		Assert.True(Host.RunUntil(() => !mNet.GetAccessFlg(), 60));
		Assert.False(mDialog.gameObject.activeSelf);
		Assert.Equal(new DateTime(2024, 5, 31, 13, 0, 0), mNet.GetClock(), TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void Job22_SupportPointsFromTheServer()
	{
		// No Support row for this player gives 0 points; a 500-point row is paid once and then
		// gives 0.
		var none = Await<NiftyNetwork.ReturnSupport>(cb => mNet.CallSupport(true, cb.Invoke));
		Assert.Equal((true, 0), (none.success, none.point));
		var grant = new NCMBObject("Support");
		grant[NiftyNetwork.FIELD_CREATOR_ID] = mNet.GetUserId();
		Edit(grant, NiftyNetwork.FIELD_POINT, 500);
		var got = Await<NiftyNetwork.ReturnSupport>(cb => mNet.CallSupport(true, cb.Invoke));
		Assert.Equal((true, 500), (got.success, got.point));
		Assert.Equal(0, Await<NiftyNetwork.ReturnSupport>(cb => mNet.CallSupport(true, cb.Invoke)).point);	// taken once
	}

	/// <summary>The edit-mode hub's heart row as its scene holds it: five hearts and the heal effect prefab.</summary>
	static HeartListManager Hearts()
	{
		// The hub's set-up: a DebugManager with DEBUG off and a heal effect prefab whose PLAY_TIME
		// of 1 second fits within each Pass(1.1f).
		Make<DebugManager>().DEBUG = false;
		var effect = Host.Asset("HeartHealEffect").AddComponent<HeartHealEffect>();
		var anchor = new GameObject("Anchor").transform;
		anchor.parent = effect.transform;
		SetField(effect, "mHealEffectAnchor", anchor);
		SetField(effect, "mHealEffectPref", Host.Asset("HealParticle").AddComponent<ParticleSystem>());
		SetField(effect, "mWaveEffect", Make<ParticleSystem>("Wave", effect.transform));
		SetField(effect, "PLAY_TIME", 1f);
		// The row stays inactive until the hearts and the effect are set, so HeartListManager
		// starts with them in place.
		var row = new GameObject("HeartList");
		row.SetActive(false);
		var list = row.AddComponent<HeartListManager>();
		// One sprite controller per heart, CHALLENGE_HEART_MAX of them; Job23 checks five.
		var hearts = new tk2dSpriteController[StageEditDataManager.CHALLENGE_HEART_MAX];
		for (int i = 0; i < hearts.Length; i++)
		{
			hearts[i] = Make<tk2dSpriteController>("Heart" + i, list.transform);
			hearts[i].gameObject.AddComponent<tk2dSprite>();
		}
		SetField(list, "mHeart", hearts);
		SetField(list, "mHeartHealEffectPref", effect);
		list.gameObject.SetActive(true);
		return list;
	}

	/// <summary>
	/// The texture each heart shows, in order, to tell lit hearts from unlit ones.
	/// </summary>
	static string[] Lit(HeartListManager list) =>
		((tk2dSpriteController[])Field(list, "mHeart").GetValue(list)).Select(h => h.TextureName).ToArray();

	[Fact]
	public void Job23_HeartsHealOverServerTime()
	{
		// Server time is fetched before the row is built, as the hub does, so the heal clock has a
		// time to start from.
		Server();	// the edit-mode hub fetches server time
		var list = Hearts();
		Pass(1.1f);	// the day's full heal: nothing to fill
		// Two of five spent leaves 3, and with server time unchanged a further pass heals nothing.
		list.ReduceHeart(2);	// the daily challenge started twice
		Assert.Equal(3, StageEditDataManager.GetHeartNum());
		Pass(1.1f);
		Assert.Equal(3, StageEditDataManager.GetHeartNum());

		// Each 10 minutes of server time, seen through RetryTime, heals one heart: 4 lit and 1
		// unlit, then all 5.
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(10);
		RetryTime();
		Pass(1.1f);
		Assert.Equal(4, StageEditDataManager.GetHeartNum());
		Assert.Equal(new[] { "challenge_heart_on", "challenge_heart_on", "challenge_heart_on", "challenge_heart_on", "challenge_heart_off" }, Lit(list));
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(10);
		RetryTime();
		Pass(1.1f);
		Assert.Equal(5, StageEditDataManager.GetHeartNum());
		Assert.All(Lit(list), t => Assert.Equal("challenge_heart_on", t));
		// Full again, so no heal is pending.
		Assert.Equal(0, mNet.StaminaHeal());	// full: the heal clock stopped
	}

	[Fact]
	public void HeartHeal_TenMinutesEach_RestCarried_NewDayFillsAll()
	{
		// Nothing heals before the first server time; the first one, on a new day, offers a full
		// refill until StaminaHealed takes it.
		Assert.Equal(0, mNet.StaminaHeal());	// no server time yet
		Server();
		Assert.Equal(StageEditDataManager.EDIT_LOCK_START_NUM, mNet.StaminaHeal());	// a new day fills them
		mNet.StaminaHealed(StageEditDataManager.EDIT_LOCK_START_NUM, true);
		Assert.Equal(0, mNet.StaminaHeal());

		// One spent heart starts the clock: 9 minutes give nothing, the tenth gives one heal.
		mNet.StaminaDamage();	// a heart spent: the heal clock starts
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(9);
		RetryTime();
		Assert.Equal(0, mNet.StaminaHeal());
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(1);
		RetryTime();
		Assert.Equal(1, mNet.StaminaHeal());
		mNet.StaminaHealed(1, false);
		Assert.Equal(0, mNet.StaminaHeal());
		// After that heal, 25 minutes more give two heals.
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(25);
		RetryTime();
		Assert.Equal(2, mNet.StaminaHeal());

		// Just past midnight the new day refills to EDIT_LOCK_START_NUM again.
		At(2024, 6, 1, 0, 1);
		RetryTime();
		Assert.Equal(StageEditDataManager.EDIT_LOCK_START_NUM, mNet.StaminaHeal());
	}

	[Fact]
	public void Job24_NetworkTestScreenAndPrefsListScreen()
	{
		TextMesh Text(string name) => Make<TextMesh>(name);
		// Fills every public field of a TestData with its own TextMesh so the screen has a text to
		// write for each.
		TestData Data(string name)
		{
			var d = Make<TestData>(name);
			foreach (var f in typeof(TestData).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) f.SetValue(d, Text(name + "." + f.Name));
			return d;
		}
		// The screen stays inactive until its texts and 88 slots, one per stage, are set.
		var screen = Make<TestNetwork>();
		screen.gameObject.SetActive(false);
		foreach (var f in new[] { "stateText", "staminaText", "waitText", "clockText", "idText" }) SetField(screen, f, Text(f));
		var slots = Enumerable.Range(0, 88).Select(i => Data("stage" + i)).ToArray();
		SetField(screen, "stageData", slots);
		SetField(screen, "otherStageData", Data("other"));
		screen.gameObject.SetActive(true);
		var state = (TextMesh)Field(screen, "stateText").GetValue(screen);
		// Each click waits until the call frees the access flag, then one more frame lets the
		// screen write its texts.
		void Click(string message) { screen.SendMessage(message); Assert.True(Host.RunUntil(() => !mNet.GetAccessFlg(), 60)); Host.Tick(); }

		// One frame lets the screen show this player's id.
		Host.Tick();
		Assert.Equal(mNet.GetUserId(), ((TextMesh)Field(screen, "idText").GetValue(screen)).text);
		Click("ClickStage0");
		Assert.Equal("ステージを登録しました", state.text);
		Click("ClickGetMyStage");
		Assert.Equal("ステージ名:", slots[0].stageName.text);
		Assert.Equal("プレイ回数:0", slots[0].playNum.text);
		Click("ClickRandomStage");
		Assert.Equal("通信に失敗しました", state.text);	// only my own stage is there
		Click("ClickSendRank");
		Assert.Equal("ランクを送信しました", state.text);
		Click("ClickGetRank");
		Assert.Equal("ランクを受信しました", state.text);
		Click("ClickSupport");
		// The support result is written only to the log.
		Assert.Contains("point:0", Host.Log);

		// hearts of the test screen: the day's full heal, one spent, back after 10 minutes of server time
		Click("ClickChallengeStage");
		// After the challenge call and one pass, test prefs hold 5 hearts; one spent gives 4, and
		// 10 minutes of server time bring back 5.
		Pass(1.1f);
		Assert.Equal(5, PlayerPrefs.GetInt("DEFINE_STAMINA_TEST3"));
		screen.SendMessage("ClickStaminaMinus");
		Pass(1.1f);
		Assert.Equal(4, PlayerPrefs.GetInt("DEFINE_STAMINA_TEST3"));
		NCMBStore.ClockOffset += TimeSpan.FromMinutes(10);
		Click("ClickChallengeStage");
		Pass(1.1f);
		Assert.Equal(5, PlayerPrefs.GetInt("DEFINE_STAMINA_TEST3"));

		// the prefs list screen: writes 10000 entries, reads them back on the next run
		var log = Text("log");
		// The log stays inactive until PrefsTest has its log field, so its start shows the count
		// of 0.
		log.gameObject.SetActive(false);
		var prefs = log.gameObject.AddComponent<PrefsTest>();
		SetField(prefs, "log", log);
		log.gameObject.SetActive(true);
		Host.Tick();
		Assert.Equal("Count:0", log.text);
		prefs.SendMessage("Write");
		Assert.Equal("Count:10000", log.text);
		// On a restart of the same device the new PrefsTest reads back all 10000 entries.
		On("me");
		log = Text("log");
		log.gameObject.SetActive(false);
		SetField(log.gameObject.AddComponent<PrefsTest>(), "log", log);
		log.gameObject.SetActive(true);
		Host.Tick();
		Assert.Equal("Count:10000", log.text);
	}

	[Fact]
	public void ServerDown_EveryCallFailsAndFreesTheAccess()
	{
		// The own stage is uploaded first, so the send below has a slot with data.
		Upload(0, "own");
		NCMBStore.Down = true;
		Assert.False(MyStages().success);
		Assert.False(Await<NiftyNetwork.MyStageData>(cb => mNet.CallSendMyStageData(0, true, cb.Invoke)).success);
		Assert.False(Find(NiftyNetwork.FIND_MODE.RANDOM).success);
		Assert.False(Choose("x").success);
		Assert.False(Daily().success);
		Assert.False(Server().success);
		Assert.False(RetryTime().success);
		Assert.False(SendRank("me", "00:01.00").success);
		Assert.False(Await<NiftyNetwork.ReturnSupport>(cb => mNet.CallSupport(true, cb.Invoke)).success);
		// After the failures the access flag is free and the dialog hidden.
		Assert.False(mNet.GetAccessFlg());
		Assert.False(mDialog.gameObject.activeSelf);

		NCMBStore.Down = false;	// back up: the retry goes through
		Assert.True(MyStages().success);
	}
}
