/*
 * Checks services that the game drives from its own events: the level-up reminder kept in the
 * save, the absence of an ad offer on a level-up, and analytics for a new player. Each test
 * compares the request or event lists against a count taken before the action, so entries from
 * earlier tests don't count.
 */
using System;
using System.Collections;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Notifications, advertisements and analytics.
/// </summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server, which Dispose
	/// stops before the base cleanup.
	/// </summary>
	private readonly GameServer server = GameServer.Start();

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void TheLevelUpReminderIsScheduledSavedAndLoaded()
	{
		StartOwned();
		Play();
		PlayIntro();
		DateTime saved = DateTime.Parse(HandleData.LastSaveDate);

		SaveDataTests.Continue();

		Hashtable record = Prime31.Json.decode(PlayerPrefs.GetString(HandleData.SAVE_ID)).ToHashtable();
		// After a continue the save holds exactly one scheduled notification, whose Type is the
		// level-up value stored as integer text.
		Hashtable reminder = Assert.Single(record.GetHashtable("NotificationManager").GetArrayList("Scheduled").Cast<object>()).ToHashtable();
		Assert.Equal(((int)ScheduledNotification.NotificationType.Levelup).ToString(), reminder.Get("Type"));
		// The fire date lies two days after the first save, with up to a minute's slack before
		// that mark.
		Assert.InRange(DateTime.Parse(reminder.Get("FireDate")), saved.AddDays(2).AddMinutes(-1), saved.AddDays(2));
	}

	[Fact]
	public void TheSteamBuildOffersNoAdToDoubleTheLevelUpReward()
	{
		int ads = HZIncentivizedAd.Requests.Count;
		StartOwned();
		Play();
		NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
		// The first talk with the guide runs with answer index 1; the interaction after it is
		// stepped through until the level-up popup opens.
		Talk(guide, 1);

		Manager<GameManager>.Instance.Player.InteractWithEntity(guide);
		RunUntil(() =>
		{
			// Lines are advanced only while the menu shows a dialog with a first line and the
			// camera has stopped moving.
			if (DialogMenu.Enabled && DialogMenu.Dialog.FirstLine != null && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
			{
				DialogMenu.NextDialog();
			}
			return Manager<MenuManager>.Instance.Popups.Current is LevelUpPopup;
		});

		RewardBadge badge = Manager<MenuManager>.Instance.Popups.Current.GetComponentInChildren<RewardBadge>();
		// The popup shows the plain currency reward and not the doubled one, no incentivized ad is
		// requested, and no ad request reaches the server.
		Assert.True(badge.transform.Find("Content/Currency").gameObject.activeSelf);
		Assert.False(badge.transform.Find("Content/DoubleCurrency").gameObject.activeSelf);
		Assert.Equal(ads, HZIncentivizedAd.Requests.Count);
		Assert.DoesNotContain("ads_prior_multiple_platform", this.server.Requests);
	}

	[Fact]
	public void TheNewPlayerIsReportedOnceWithTheGenderAnswered()
	{
		int start = GameAnalytics.Events.Count;
		StartOwned();
		Play();
		PlayIntro(1);
		int continued = GameAnalytics.Events.Count;

		SaveDataTests.Continue();

		// Events are counted from before the first start, so exactly one NewUser event, female, is
		// found across both runs, while the gender event is sent again after the continue.
		Assert.Equal("design:Player:NewUser:female", Assert.Single(GameAnalytics.Events.Skip(start), e => e.Contains("NewUser")));
		Assert.Contains("user:gender:female", GameAnalytics.Events.Skip(continued));
	}
}
