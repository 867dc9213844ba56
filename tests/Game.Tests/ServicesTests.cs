using System.Collections;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Notifications, advertisements and analytics (jobs 56, 62, 71).
/// </summary>
public class ServicesTests : GameTest
{
	[Fact]
	public void Notifications_ScheduledAreSavedAndLoaded()
	{
		ServiceScene.AddManager<DataManager>();
		NotificationManager notifications = ServiceScene.AddManager<NotificationManager>();
		notifications.Initialize();

		notifications.AddScheduleNotification(ScheduledNotification.NotificationType.BankingComplete, 3600, true);
		notifications.AddScheduleNotification(ScheduledNotification.NotificationType.BankingComplete, 7200, true);
		notifications.AddScheduleNotification(ScheduledNotification.NotificationType.Levelup, 172800);
		notifications.AddScheduleNotification(ScheduledNotification.NotificationType.Levelup, 172800);
		Hashtable save = new Hashtable();
		notifications.GetData(save);

		Host.Reset();
		ServiceScene.AddManager<DataManager>();
		NotificationManager loaded = ServiceScene.AddManager<NotificationManager>();
		loaded.Initialize();
		loaded.SetData(ServiceScene.Reload(save).GetHashtable("NotificationManager"));
		Hashtable saveAgain = new Hashtable();
		loaded.GetData(saveAgain);

		ArrayList scheduled = saveAgain.GetHashtable("NotificationManager").GetArrayList("Scheduled");
		Assert.Equal(new[] { "3", "3", "8" }, scheduled.Cast<object>().Select(n => n.ToHashtable().Get("Type")).OrderBy(t => t).ToArray());
	}

	[Fact]
	public void Notifications_NothingScheduledWhenSwitchedOff()
	{
		ServiceScene.AddManager<DataManager>().Options.NotifyEvents = false;
		NotificationManager notifications = ServiceScene.AddManager<NotificationManager>();
		notifications.Initialize();

		notifications.AddScheduleNotification(ScheduledNotification.NotificationType.UpgradeComplete, 600, true);
		Hashtable save = new Hashtable();
		notifications.GetData(save);

		Assert.False(save.ContainsKey("NotificationManager") && save.GetHashtable("NotificationManager").ContainsKey("Scheduled"));
	}

	/// <summary>
	/// The ad manager with a Heyzap provider on a child, as in the scene.
	/// </summary>
	private static AdvertisementManager Advertisements(params string[] providers)
	{
		AdvertisementManager advertisements = ServiceScene.AddManager<AdvertisementManager>();
		foreach (string name in providers)
		{
			HeyzapProvider provider = StartScene.Child(advertisements.gameObject, name).AddComponent<HeyzapProvider>();
			StartScene.Set(provider, "providerName", name);
		}
		advertisements.Initialize();
		Host.Step();
		return advertisements;
	}

	[Fact]
	public void Ads_RewardedVideoNeverAvailableSoNoReward()
	{
		AdvertisementManager advertisements = Advertisements("Heyzap");
		advertisements.SetupAdvertisementPriority(null);
		bool rewarded = false;

		advertisements.ShowAd(AdvertisementType.RewardedVideo, true, () => rewarded = true);
		advertisements.TryGiveRewardedVideoReward();
		Host.Run(10);

		Assert.Same(advertisements.Providers[0], advertisements.CurrentRotation[AdvertisementType.RewardedVideo]);
		Assert.Equal(100, advertisements.Providers[0].PriorityPercentage);
		Assert.False(advertisements.IsShowingAdvertisement);
		Assert.False(rewarded);
		Assert.DoesNotContain("show default", HZIncentivizedAd.Requests);
	}

	[Fact]
	public void Ads_ServerPrioritiesPickProviderAndAreKept()
	{
		AdvertisementManager advertisements = Advertisements("Heyzap", "Backup");
		advertisements.SetupAdvertisementPriority(null);
		Assert.Equal(new[] { 50, 50 }, advertisements.Providers.Select(p => p.PriorityPercentage).ToArray());

		string json = "[{\"type\":\"Heyzap\",\"priority\":\"0\"},{\"type\":\"Backup\",\"priority\":\"100\"}]";
		advertisements.SetupAdvertisementPriority(json);

		Assert.False(advertisements.Providers[0].Active);
		Assert.All(advertisements.AdvertisementTypes, t => Assert.Same(advertisements.Providers[1], advertisements.CurrentRotation[t]));
		Assert.Equal(json, PlayerPrefs.GetString("AdsPrior"));
	}

	[Fact]
	public void Analytics_NewUserReportedOnceAcrossSaves()
	{
		AnalyticsManager analytics = ServiceScene.AddManager<AnalyticsManager>();
		analytics.Initialize();
		int start = GameAnalytics.Events.Count;

		analytics.SubmitNewUser(GA_Setup.GAGender.female);
		Hashtable save = new Hashtable();
		analytics.GetData(save);
		Host.Reset();
		AnalyticsManager loaded = ServiceScene.AddManager<AnalyticsManager>();
		loaded.Initialize();
		loaded.SetData(ServiceScene.Reload(save).GetHashtable("AnalyticsManager"));
		loaded.SubmitNewUser(GA_Setup.GAGender.female);

		Assert.Equal(new[] { "user:gender:female", "design:Player:NewUser:female", "user:gender:female", "user:gender:female" }, GameAnalytics.Events.Skip(start).ToArray());
	}
}
