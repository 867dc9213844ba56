using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, leaderboards and screenshots against the Steam stand-in (jobs 49, 50, 55).
/// </summary>
public class SteamServicesTests : GameTest
{
	private const ulong SteamId = 76561197960287930UL;

	/// <summary>
	/// Starts the Steam client (this test's own call) and puts its callback pump in the scene.
	/// </summary>
	private static void StartSteam()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetAppId(480);
		SteamTestHooks.SetUser(SteamId, "Player");
		new GameObject("SteamManager").AddComponent<SteamManager>();
	}

	[Fact]
	public void Achievements_BankProfitUnlocksAchievementAndStoresStat()
	{
		StartSteam();
		AchievementsManager achievements = ServiceScene.AddManager<AchievementsManager>();
		achievements.Initialize();

		achievements.HandleBankProfit(1200);
		achievements.HandleBankProfit(900);
		RunUntil(() => SteamTestHooks.Stats.ContainsKey("BANK_PROFIT"), 30);

		Assert.Equal(2100, SteamTestHooks.Stats["BANK_PROFIT"]);
		Assert.Contains("BANK_PROFIT_2000", SteamTestHooks.Achievements);
		Assert.Equal(new KeyValuePair<uint, uint>(1000, 2000), SteamTestHooks.AchievementProgress["BANK_PROFIT_2000"]);
	}

	[Fact]
	public void Achievements_LowerLocalCountNeverLowersSteamStat()
	{
		StartSteam();
		// Stored from another computer before this session.
		SteamUserStats.SetStat("WEEDS_REMOVED", 40);
		AchievementsManager achievements = ServiceScene.AddManager<AchievementsManager>();
		achievements.Initialize();

		achievements.HandleWeedRemoved();
		achievements.HandleGarbageCollected();
		RunUntil(() => SteamTestHooks.Stats.ContainsKey("GARBAGE_COLLECTED"), 30);

		Assert.Equal(40, SteamTestHooks.Stats["WEEDS_REMOVED"]);
		Assert.Equal(1, SteamTestHooks.Stats["GARBAGE_COLLECTED"]);
	}

	[Fact]
	public void Achievements_WithoutSteamNothingIsStored()
	{
		AchievementsManager achievements = ServiceScene.AddManager<AchievementsManager>();
		new GameObject("SteamManager").AddComponent<SteamManager>();
		achievements.Initialize();

		achievements.HandleBankProfit(2500);
		achievements.HandleVIPUnlocked();
		Host.Run(10);

		Assert.Empty(SteamTestHooks.Stats);
		Assert.Empty(SteamTestHooks.Achievements);
	}

	[Fact]
	public void Leaderboard_RecordUploadedAndSaved()
	{
		StartSteam();
		ServiceScene.Ui().Initialize();
		LeaderboardManager leaderboards = ServiceScene.AddManager<LeaderboardManager>();
		leaderboards.Initialize();

		leaderboards.SetLocalRecord("Tuna", 12.34f, ItemCollectableData.CollectableTypes.Fish);
		RunUntil(() => SteamTestHooks.LeaderboardScores.ContainsKey("Fish_Tuna"), 30);
		Assert.Equal(1234, SteamTestHooks.LeaderboardScores["Fish_Tuna"]);

		leaderboards.SetLocalRecord("Tuna", 10f, ItemCollectableData.CollectableTypes.Fish);
		Host.Run(5);
		Assert.Equal(12.34f, leaderboards.GetLocalRecord("Fish_Tuna"));
		Assert.Equal(1234, SteamTestHooks.LeaderboardScores["Fish_Tuna"]);

		Hashtable save = new Hashtable();
		leaderboards.GetData(save);
		Host.Reset();
		LeaderboardManager loaded = ServiceScene.AddManager<LeaderboardManager>();
		loaded.SetData(ServiceScene.Reload(save).GetHashtable("LeaderboardManager"));

		Assert.Equal(12.34f, loaded.GetLocalRecord("Fish_Tuna"));
	}

	[Fact]
	public void Leaderboard_ShellsShareOneBoardWithTheSumOfRecords()
	{
		StartSteam();
		ServiceScene.Ui().Initialize();
		LeaderboardManager leaderboards = ServiceScene.AddManager<LeaderboardManager>();
		leaderboards.Initialize();

		leaderboards.SetLocalRecord("Conch", 1.5f, ItemCollectableData.CollectableTypes.Shell);
		RunUntil(() => SteamTestHooks.LeaderboardScores.ContainsKey("Shells"), 30);
		leaderboards.SetLocalRecord("Scallop", 2.25f, ItemCollectableData.CollectableTypes.Shell);
		RunUntil(() => SteamTestHooks.LeaderboardScores["Shells"] != 150, 30);

		Assert.Equal(375, SteamTestHooks.LeaderboardScores["Shells"]);
		Assert.Equal(new[] { "Shells" }, SteamTestHooks.Leaderboards);
	}

	[Fact]
	public void Screenshot_WrittenToSteamAndTagged()
	{
		StartSteam();
		Screen.SetScreen(4, 2);
		ServiceScene.AddManager<NativeSocialManager>().Initialize();
		ServiceScene.AddManager<AnalyticsManager>().Initialize();
		ScreenshotButton button = new GameObject("ScreenshotButton").AddComponent<ScreenshotButton>();
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		button.MakeScreenshot();
		RunUntil(() => SteamTestHooks.Screenshots.Count == 1, 10);

		Assert.Equal(4 * 2 * 3, SteamTestHooks.Screenshots[0].Length);
		Assert.Equal(new[] { new CSteamID(SteamId) }, SteamTestHooks.ScreenshotTags(0));
		Assert.Equal(new[] { "design:Share:Shared:ShareScreenshot" }, GameAnalyticsSDK.GameAnalytics.Events.Skip(events).ToArray());
	}
}
