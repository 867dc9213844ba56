using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Subscriptions and their weekly rewards (job 59).
/// </summary>
public class SubscriptionTests : GameTest
{
	private static SubscriptionManager Subscriptions
	{
		get { return Manager<SubscriptionManager>.Instance; }
	}

	[Fact]
	public void SubscribingStaysUnpaid()
	{
		EconomyScene.Build();
		Subscription subscription = new Subscription();
		subscription.ID = "VIP_MONTH";
		subscription.PearlReward = 50;
		Subscriptions.Subscriptions.Add(subscription);
		// The store product InAppPurchaseManager.Initialize registers for the subscription.
		string productId = "vip_month";
		InAppPurchase product = new InAppPurchase(InAppPurchase.ProductTypes.Subscription, InAppPurchase.PurchaseTypes.Store, productId, subscription.CurrentTierPrice);
		Manager<InAppPurchaseManager>.Instance.InAppPurchases.Add(productId, product);
		StartScene.Set(subscription, "currentPurchase", product);
		typeof(InAppPurchaseManager).GetField("isReadyForPurchase", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Manager<InAppPurchaseManager>.Instance, true);
		GameObject optionObject = new GameObject("SubscriptionOption");
		SubscriptionOption option = optionObject.AddComponent<SubscriptionOption>();
		StartScene.Set(option, "subscription", subscription);

		option.Subscribe();
		Host.Run(10);

		Assert.Same(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage"), Manager<MenuManager>.Instance.Messages.Current);
		Assert.Equal("VIP_MONTH", Manager<InAppPurchaseManager>.Instance.InAppPurchases[productId].RewardId);
		Assert.False(Subscriptions.IsSubscribed);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
		Assert.Equal(0, Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount);
	}

	[Fact]
	public void WeeklyRewardIsOfferedOncePerWeek()
	{
		EconomyScene.Build(root =>
		{
			SubscriptionWeeklyRewards weekly = root.transform.Find("SubscriptionManager").GetComponent<SubscriptionManager>().WeeklyRewards;
			weekly.InitialDate.SetDate(TimeData.Month(), TimeData.Day(), TimeData.LocalTime.Year);
			weekly.AddWeeklyReward(0);
			StartScene.Set(weekly.WeeklyRewards[0].Reward, "gemReward", 9);
		});
		GameObject popup = StartScene.Child(GameObject.Find("UI/Popups"), "SubscriptionWeeklyRewardPopup");
		StartScene.Child(popup, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		StartScene.Child(popup, "Anchor_Top/PopupPanel/Content/InformationPanel/RewardPanel").AddComponent<UIPanel>();
		StartScene.Child(popup, "Anchor_Top/PopupPanel/Content/InformationPanel/RewardPanel/RewardGrid").AddComponent<UIGrid>();
		popup.AddComponent<SubscriptionWeeklyRewardPopup>();
		Manager<MenuManager>.Instance.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		Hashtable save = new Hashtable();
		save["LifeTimeSubscription"] = true;
		save["WeeklyRewards"] = new Hashtable();

		Subscriptions.SetData(save);

		Assert.True(Subscriptions.IsSubscribed);
		Assert.True(Subscriptions.WeeklyRewards.HasRewards);
		Subscriptions.WeeklyRewards.HandleWeeklyReward();
		Assert.Equal(9, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Hashtable saved = new Hashtable();
		Subscriptions.GetData(saved);

		SubscriptionWeeklyRewards reloaded = new SubscriptionWeeklyRewards();
		reloaded.InitialDate.SetDate(TimeData.Month(), TimeData.Day(), TimeData.LocalTime.Year);
		reloaded.AddWeeklyReward(0);
		reloaded.SetData(saved.GetHashtable("SubscriptionManager").GetHashtable("WeeklyRewards"));
		Assert.False(reloaded.HasRewards);
		Assert.True(reloaded.IsRewarded);
	}
}
