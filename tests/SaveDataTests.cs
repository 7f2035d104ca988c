using System.Linq;
using UnityEngine;
using Xunit;

// The player's save data, the edit-mode data and the ad manager (jobs 5-7).
public class SaveDataTests : EngineTest
{
	// Job 5: points, balls, stage clears, lanes, best times and the language are there after a restart.
	[Fact]
	public void Job05_SaveData_KeptAcrossRuns()
	{
		Make<Challenge_Debug>().Click1000PGet();
		GameSaveData.SetBallRelease("FireBall");
		GameSaveData.SaveStageData(3, "true");
		GameSaveData.SaveBlockReleaseData(2, "true");
		GameSaveData.SetChallengeBestTime(3, 12.5f);
		GameSaveData.SetLanguage((int)Define.Language.English);
		Restart();
		Assert.Equal(1000, GameSaveData.GetGamePoint());
		Assert.Equal(1, GameSaveData.GetBallRelease("FireBall"));
		Assert.True(GameSaveData.LoadStageData(3));
		Assert.False(GameSaveData.LoadStageData(4));
		Assert.True(GameSaveData.LoadBlockReleaseData(2));
		Assert.Equal(12.5f, GameSaveData.GetChallengeBestTime(3));
		Assert.True(Define.IsEnglishLanguage());
	}

	[Fact]
	public void Points_CappedAtMaxAndFlooredAtZero()
	{
		GameSaveData.SetGamePoint(GameSaveData.GAME_POINT_MAX - 10);
		GameSaveData.AddGamePoint(100);
		Assert.Equal(GameSaveData.GAME_POINT_MAX, GameSaveData.GetGamePoint());
		GameSaveData.ReduceGamePoint(GameSaveData.GAME_POINT_MAX + 5);
		Assert.Equal(0, GameSaveData.GetGamePoint());
	}

	// A fresh save has the white ball; the ball icon shows while a locked ball's price is within the points.
	[Fact]
	public void Balls_WhiteAlwaysReleased_AllowBuyNeedsPriceOfALockedBall()
	{
		Assert.Equal(1, GameSaveData.GetBallRelease("WhiteBall"));
		Assert.Equal(0, GameSaveData.GetBallRelease("StarBall"));
		GameSaveData.SetGamePoint(GameSaveData.GetBallBuyPoint("StarBall") - 1);
		Assert.False(GameSaveData.CheckBall_AllowBuy());
		GameSaveData.AddGamePoint(1);
		Assert.True(GameSaveData.CheckBall_AllowBuy());
		foreach (var name in System.Enum.GetNames(typeof(GameSaveData.BALL_TYPE))) GameSaveData.SetBallRelease(name);
		Assert.False(GameSaveData.CheckBall_AllowBuy());
	}

	// Scene_Challenge shows dashes above 3599 s and takes any time below the best as a new record.
	[Fact]
	public void Stages_UnsetBestTimeBeatenByAnyTime_OutOfRangeNotCleared()
	{
		Assert.True(GameSaveData.GetChallengeBestTime(7) > 3599f);
		Assert.True(59 * 60 + 59.99f < GameSaveData.GetChallengeBestTime(7));
		Assert.False(GameSaveData.LoadStageData(-5));
		Assert.False(GameSaveData.LoadBlockReleaseData(1));
	}

	// Job 6: slots, unlocks, names, stage text, flags, hearts and the ranking entry are kept across runs.
	[Fact]
	public void Job06_EditData_KeptAcrossRuns()
	{
		Assert.False(StageEditDataManager.IsOpenEditMode());
		StageEditDataManager.OpenEditMode(true);
		for (int i = 0; i < StageEditDataManager.EDIT_STAGE_LOCK_NO; i++) StageEditDataManager.UnlockEditStage(i, true);
		StageEditDataManager.SetEditStageNameBackUp(1, "my stage");
		StageEditDataManager.SetEditStageDataBackUp(1, StageEditDataManager.DEF_EDIT_STAGE);
		StageEditDataManager.SetSameUploadStage(1, true);
		StageEditDataManager.SetHeartNum(StageEditDataManager.GetHeartNum() - 2);
		StageEditDataManager.SetUserName("player");
		StageEditDataManager.SetNationalFlag(7);
		StageEditDataManager.AddPlayCount(1);
		Restart();
		Assert.True(StageEditDataManager.IsOpenEditMode());
		Assert.False(StageEditDataManager.IsOpenChallengeMode());
		Assert.True(StageEditDataManager.IsUnlockEditStage(StageEditDataManager.EDIT_STAGE_LOCK_NO - 1));
		Assert.False(StageEditDataManager.IsUnlockEditStage(StageEditDataManager.EDIT_STAGE_LOCK_NO));
		Assert.Equal("my stage", StageEditDataManager.GetEditStageNameBackUp(1));
		Assert.Equal(StageEditDataManager.DEF_EDIT_STAGE, StageEditDataManager.GetEditStageDataBackUp(1));
		Assert.True(StageEditDataManager.IsSameUploadStage(1));
		Assert.False(StageEditDataManager.IsSameUploadStage(2));
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX - 2, StageEditDataManager.GetHeartNum());
		Assert.Equal("player", StageEditDataManager.GetUserName());
		Assert.Equal(7, StageEditDataManager.GetNationalFlag());
		Assert.Equal(1, StageEditDataManager.GetPlayCount());
	}

	// The text is read into every piece; a stage without pieces has no objData; the default stage has one ball and a switch.
	[Fact]
	public void StageText_Read_EmptyStage_DefaultHasBallAndSwitch()
	{
		const string text = "3,2/0,5,0,0,0/2,1,4,2,3/5,7,1,1,0";
		var data = StageEditDataManager.ConvertEditStageData(text);
		Assert.Equal(3, data.backColor);
		Assert.Equal(Define.GIMMICK_VERSION_NO, data.stageVersion);
		Assert.Equal(new[] { 0, 4, 1 }, data.objData.Select(o => o.objNo));
		Assert.Equal((2, 1, 2, 3), (data.objData[1].h, data.objData[1].v, data.objData[1].scaling, data.objData[1].rot));

		var empty = StageEditDataManager.ConvertEditStageData("1,2");
		Assert.Null(empty.objData);

		var def = StageEditDataManager.ConvertEditStageData(StageEditDataManager.DEF_EDIT_STAGE);
		Assert.Single(def.objData, o => o.objNo == 0);
		Assert.Single(def.objData, o => o.objNo == 1);
		Assert.InRange(def.backColor, 0, StageEditDataManager.BACK_COLOR.Length - 1);
	}

	// Hearts start full and stay within 0..CHALLENGE_HEART_MAX (HeartListManager lights that many hearts).
	[Fact]
	public void Hearts_StartFull_ClampedToZeroAndMax()
	{
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX, StageEditDataManager.GetHeartNum());
		StageEditDataManager.SetHeartNum(StageEditDataManager.GetHeartNum() + StageEditDataManager.CHALLENGE_HEART_MAX);
		Assert.Equal(StageEditDataManager.CHALLENGE_HEART_MAX, StageEditDataManager.GetHeartNum());
		StageEditDataManager.SetHeartNum(-1);
		Assert.Equal(0, StageEditDataManager.GetHeartNum());
	}

	// Job 7: banners and interstitials while ads are on; the no-ads purchase stops them, also after a restart.
	[Fact]
	public void Job07_Ads_OnOffKeptAcrossRestart()
	{
		var ad = Make<AdManager>();
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
		AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);
		Assert.Contains("AdManager: banner BOTTOM shown", Host.Log);
		Assert.Contains("AdManager: interstitial LOAD", Host.Log);

		ad.NotAvailableAd();
		Restart();
		Make<AdManager>();
		Assert.False(AdManager.IsAvailablAdFlg);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
		AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.CLEAR);
		Assert.Contains("AdManager: banner BOTTOM hidden", Host.Log);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("AdManager: interstitial"));
		Assert.True(AdManager.Instance.IsCanPlayVideoAd(true));
		Assert.False(AdManager.Instance.IsCanPlayVideoAd(false));

		AdManager.Instance.AvailableAd();
		Assert.True(AdManager.IsAvailablAdFlg);
	}

	// The 100-point video adds its points before the callback, on a later frame; the heart video adds none.
	[Fact]
	public void Video_PointVideoAdds100BeforeCallback_HeartVideoAddsNothing()
	{
		Make<AdManager>();
		int seen = -1;
		AdManager.Instance.PlayVideoAd(() => seen = GameSaveData.GetGamePoint(), false);
		Assert.Equal(-1, seen);
		Host.Tick(2);
		Assert.Equal(100, seen);

		seen = -1;
		AdManager.Instance.PlayVideoAd(() => seen = GameSaveData.GetGamePoint());
		Host.Tick(2);
		Assert.Equal(100, seen);
		Assert.Equal(100, GameSaveData.GetGamePoint());
	}
}
