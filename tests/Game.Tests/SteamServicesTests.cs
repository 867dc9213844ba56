using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, screenshots and DLC against the Steam stand-in (jobs 49, 55, 58).
/// </summary>
public class SteamServicesTests : GameTest
{
	[Fact]
	public void TheIntroUnlocksItsAchievementAndKeepsAHigherStatFromAnotherComputer()
	{
		SteamTestHooks.SetRunning(true);
		SteamUserStats.SetStat("WEEDS_REMOVED", 40);
		StartOwned();
		Play();

		PlayIntro();

		Assert.Contains("INTRODUCED_ALL_NPCS", SteamTestHooks.Achievements);
		Assert.Equal(1, SteamTestHooks.Stats["QUESTS_COMPLETED"]);
		Assert.Equal(40, SteamTestHooks.Stats["WEEDS_REMOVED"]);
	}

	[Fact]
	public void AfterTheTutorialTheScreenshotButtonWritesATaggedSteamScreenshot()
	{
		StartOwned();
		Play();
		PlayIntro();
		Assert.Null(GameObject.Find("UI").GetComponentInChildren<ScreenshotButton>());
		Manager<TutorialManager>.Instance.TutorialChainCompleted();
		SaveDataTests.Continue();
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		GameObject.Find("UI").GetComponentInChildren<ScreenshotButton>().MakeScreenshot();
		RunUntil(() => SteamTestHooks.Screenshots.Count == 1, 10);

		Assert.Equal(Screen.width * Screen.height * 3, SteamTestHooks.Screenshots[0].Length);
		Assert.Equal(new[] { SteamUser.GetSteamID() }, SteamTestHooks.ScreenshotTags(0));
		Assert.Equal(new[] { "design:Share:Shared:ShareScreenshot" }, GameAnalyticsSDK.GameAnalytics.Events.Skip(events));
	}

	[Fact]
	public void ADlcBoughtWhilePlayingIsCheckedWithTheServer()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		RunUntil(() => server.Requests.Contains("steam_ownership"));

		SteamTestHooks.SetDlcOwned(388780, true);
		RunUntil(() => server.Requests.Count(r => r == "steam_ownership") == 2);

		Assert.False(Manager<InAppPurchaseManager>.Instance.ContainsDLC(388780));
		Assert.Empty(SteamTestHooks.DlcInstallRequests);
	}
}
