/*
 * Checks the subscription flow in a game played through its intro. Reaching the level in the first
 * test pays an instant pearl gift and a weekly gem reward and opens the subscription tab. A month
 * option sent to the test server fails without paying anything. The start-of-game message leads to
 * the same tab and is shown once.
 */
using Xunit;

/// <summary>
/// Subscriptions and their weekly rewards, and the start-of-game message that leads to them.
/// </summary>
public class SubscriptionTests : EconomyTest
{
	private static SubscriptionManager Subscriptions
	{
		get { return Manager<SubscriptionManager>.Instance; }
	}

	[Fact]
	public void SteamPremium_AtLevel15TheVipGiftAndThisWeeksRewardArePaidAndItsTabOpens()
	{
		StartOwned();
		Play();
		PlayIntro();
		// Pearls are read before the XP is added, so the instant reward can be checked as exactly
		// twenty-five more.
		int pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount;
		Manager<LevelManager>.Instance.AddXP(1300, false);
		Continue();
		Until<SubscriptionInstantRewardPopup>();
		Assert.Equal(pearls + 25, Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
		// The gem total is checked only after the weekly reward's popup has been closed.
		Until<SubscriptionWeeklyRewardPopup>().Close();
		Assert.Equal(15, Gems.Amount);
		InventoryPopup inventory = Until<InventoryPopup>();
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		Assert.True(inventory.SelectedTab.transform.Find("SubscriptionPanel/Subscribed").gameObject.activeSelf);
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		Continue();

		Assert.True(Subscriptions.IsPremiumLifeTimeSubscription);
		Assert.True(Subscriptions.IsSubscribed);
		Assert.False(Subscriptions.WeeklyRewards.HasRewards);
	}

	[Fact]
	public void Subscribe_TheMonthsOptionAsksSteamAndStaysUnpaid()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		int pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount;
		OpenTab(InventoryPopup.TabPaths.SubscriptionTab).GetComponentInChildren<SubscriptionOption>().Subscribe();
		// Subscribing first shows the handling message. The test then runs until a feedback
		// message replaces it, and that message reports the failure.
		Assert.Equal("HandlingPurchase", ShownMessage);
		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is FeedbackMessage);

		Assert.Equal("PurchaseFailed", ShownMessage);
		// The server received a steam_purchase request, yet the player is not subscribed and has
		// no extra pearls.
		Assert.Contains("steam_purchase", server.Requests);
		Assert.False(Subscriptions.IsSubscribed);
		Assert.Equal(pearls, Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
	}

	[Fact]
	public void StartOfGameMessage_ShowsOnceAndItsButtonOpensTheSubscriptionTab()
	{
		StartOwned();
		Play();
		PlayIntro();
		Continue();
		StartOfGameMessagePopup popup = Until<StartOfGameMessagePopup>();
		Assert.Equal("BECOME A VIP", popup.transform.Find("Anchor_Top/PopupPanel/Content/Message/Title").GetComponent<UILabel>().text);
		popup.Continue();
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, Until<InventoryPopup>().SelectedPath);
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		Continue();

		// No active start-of-game messages remain once the popup is continued, so it does not come
		// up again.
		Assert.Empty(Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages);
	}
}
