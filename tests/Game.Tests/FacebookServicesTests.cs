using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// A test with the game's server and a Facebook account of the test's own (the Facebook stand-in's
/// hooks).
/// </summary>
public abstract class FacebookTest : GameTest
{
	protected readonly GameServer server = GameServer.Start();
	protected readonly string profileId = Guid.NewGuid().ToString("N");

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	/// <summary>
	/// Starts the program and logs in with the player's account from the splash's connect button,
	/// which starts the game.
	/// </summary>
	protected void StartAndLogIn()
	{
		FacebookTestHooks.SetUser(this.profileId, "Ann Example", "ann@example.com");
		StartOwned();
		((StartGameTransition)Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition")).Login();
		RunUntil(() => Manager<GameManager>.Instance.GameIsReady, 3000);
	}
}

/// <summary>
/// Facebook login and sharing.
/// </summary>
public class FacebookServicesTests : FacebookTest
{
	[Fact]
	public void LoggingInFromTheSplashStartsTheGameAndRegistersThePlayer()
	{
		StartAndLogIn();

		Assert.True(Manager<FacebookManager>.Instance.IsLoggedIn);
		Assert.Equal("Ann Example", Manager<FacebookManager>.Instance.LoggedInUser.DisplayName);
		Assert.Contains("Login publish_actions", FB.Requests);
		RunUntil(() => this.server.Requests.Contains("set_userdata"));
	}

	[Fact]
	public void TheNextDaysRewardIsSharedAsASteamScreenshot()
	{
		StartOwned();
		Play();
		PlayIntro();
		this.server.Ahead = TimeSpan.FromDays(1);
		SaveDataTests.Restart();
		SaveDataTests.Pick(0);
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;
		Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		RunUntil(() =>
		{
			Popup popup = Manager<MenuManager>.Instance.Popups.Current;
			if (popup != null && !(popup is DailyRewardPopup))
			{
				popup.Close();
			}
			return popup is DailyRewardPopup;
		});

		((DailyRewardPopup)Manager<MenuManager>.Instance.Popups.Current).Share();
		RunUntil(() => Manager<MenuManager>.Instance.Popups.Current is ShareMessagePopup);
		((ShareMessagePopup)Manager<MenuManager>.Instance.Popups.Current).Publish();

		Assert.Equal(Screen.width * Screen.height * 3, Assert.Single(SteamTestHooks.Screenshots).Length);
		Assert.Equal(new[] { SteamUser.GetSteamID() }, SteamTestHooks.ScreenshotTags(0));
		Assert.Contains("design:Share:Shared:ReceiveItem", GameAnalyticsSDK.GameAnalytics.Events.Skip(events));
	}
}
