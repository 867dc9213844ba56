using UnityEngine;
using Xunit;

/// <summary>
/// Subscriptions and their weekly rewards (job 59).
/// </summary>
public class SubscriptionTests : EconomyTest
{
	[Fact]
	public void SteamPremium()
	{
		StartOwned();
		Play();
		PlayIntro();
		Manager<LevelManager>.Instance.AddXP(1300, false);
		Continue();
		Until<SubscriptionInstantRewardPopup>();
		Assert.Equal(25, Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
		Until<SubscriptionWeeklyRewardPopup>().Close();
		Assert.Equal(15, Gems.Amount);
		InventoryPopup inventory = Until<InventoryPopup>();
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		Assert.True(Manager<SubscriptionManager>.Instance.IsSubscribed);
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
	}

	[Fact]
	public void Subscribe()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		OpenTab(InventoryPopup.TabPaths.SubscriptionTab).GetComponentInChildren<SubscriptionOption>().Subscribe();
		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is FeedbackMessage);
		Assert.False(Manager<SubscriptionManager>.Instance.IsSubscribed);
		Assert.Equal(new string[0], server.Requests);
	}
}

/// <summary>
/// Start-of-game messages (job 64).
/// </summary>
public class StartMessageTests : EconomyTest
{
	[Fact]
	public void Message()
	{
		StartOwned();
		Play();
		PlayIntro();
		Continue();
		StartOfGameMessagePopup popup = Until<StartOfGameMessagePopup>();
		popup.Continue();
		InventoryPopup inventory = Until<InventoryPopup>();
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
	}
}
