using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's currencies: limits, and the checked spend every purchase goes through.
/// </summary>
public class CurrencyTests : GameTest
{
	private static PlayerCurrency Currency
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency; }
	}

	[Fact]
	public void OnlySpeedUpsAreCappedAtTheirLimit()
	{
		EconomyScene.Build();
		Currency speedUps = Currency.SpeedUps;

		speedUps.Set(speedUps.MaxAmount + 10);
		Assert.Equal(speedUps.MaxAmount, speedUps.Amount);
		speedUps.Set(3);
		speedUps.Add(speedUps.MaxAmount);
		Assert.Equal(speedUps.MaxAmount, speedUps.Amount);
		Assert.Equal(3, speedUps.PreviousAmount);

		Currency.Gems.Set(1000);
		Currency.Gems.Add(500);
		Assert.Equal(1500, Currency.Gems.Amount);
	}

	[Fact]
	public void TransactionSpendsOnlyWhatThePlayerHas()
	{
		EconomyScene.Build();
		Currency.Pearls.Set(5);

		Assert.False(Currency.HandleTransaction(global::Currency.Types.Pearls, 6));
		Assert.Equal(5, Currency.Pearls.Amount);
		Assert.Equal(0, Currency.Pearls.SpendAmount);
		Assert.Equal("NotEnoughPearls", EconomyScene.ShownMessage);

		Assert.True(Currency.HandleTransaction(global::Currency.Types.Pearls, 5));
		Assert.True(Currency.HandleTransaction(global::Currency.Types.Pearls, 0));
		Assert.Equal(0, Currency.Pearls.Amount);
		Assert.Equal(5, Currency.Pearls.SpendAmount);
		Hashtable saved = Currency.Pearls.GetData();
		Assert.Equal(5, HandleData.StringToInt(-1, saved.Get("Spend")));
	}
}

/// <summary>
/// The in-world shop counters (job 36).
/// </summary>
public class ShopCounterTests : GameTest
{
	private static Store AddStore(string id, NPC.NPCType npcType, World3D.Worlds world, DayOfWeek open)
	{
		Store store = new Store();
		store.ID = id;
		store.NPCType = npcType;
		store.World = world;
		store.StoreAvailable.Add(open);
		Manager<StoreManager>.Instance.Stores.Add(store);

		GameObject npcObject = new GameObject(npcType.ToString());
		npcObject.SetActive(false);
		NPC npc = npcObject.AddComponent<NPC>();
		npc.npcType = npcType;
		Manager<GameManager>.Instance.NPCs[npcType] = npc;
		return store;
	}

	[Fact]
	public void FillStoresOpensOnlyTodaysStoresOfThatWorld()
	{
		EconomyScene.Build();
		DayOfWeek today = TimeData.Today;
		Store shop = AddStore("Shop", NPC.NPCType.Moose, World3D.Worlds.Shop, today);
		Store outside = AddStore("Outside", NPC.NPCType.Goat, World3D.Worlds.World, today);
		Store closed = AddStore("Closed", NPC.NPCType.Duck, World3D.Worlds.Shop, (DayOfWeek)(((int)today + 1) % 7));
		Manager<StoreManager>.Instance.Initialize();

		Manager<StoreManager>.Instance.FillStores(World3D.Worlds.Shop);

		Assert.True(shop.StoreFilled);
		Assert.True(Manager<GameManager>.Instance.GetNPC(NPC.NPCType.Moose).CanSell);
		Assert.False(outside.StoreFilled);
		Assert.False(Manager<GameManager>.Instance.GetNPC(NPC.NPCType.Goat).CanSell);
		Assert.False(closed.StoreFilled);
		Assert.False(Manager<GameManager>.Instance.GetNPC(NPC.NPCType.Duck).CanSell);
	}
}

/// <summary>
/// The popups after loading (job 6).
/// </summary>
public class StartPopupTests : GameTest
{
	[Fact]
	public void IntroTutorialSkipsThePopupsAndIsReady()
	{
		EconomyScene.Build();
		int facebookRequests = FB.Requests.Count;
		Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.Add(new StartOfGameMessage());

		Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.HandlePopups());

		Assert.True(Manager<GameManager>.Instance.GameIsReady);
		Assert.False(Manager<MenuManager>.Instance.Popups.Assigned);
		Assert.NotEmpty(Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages);
		Assert.Equal(facebookRequests, FB.Requests.Count);
	}

	[Fact]
	public void PopupsShowOneAfterAnotherThenTheGameIsReady()
	{
		EconomyScene.Build(root =>
		{
			Reward gems = new Reward();
			StartScene.Set(gems, "gemReward", 7);
			DailyRewardData data = new DailyRewardData();
			StartScene.Set(data, "reward", gems);
			DailyReward day = new DailyReward();
			day.Rewards.Add(data);
			root.transform.Find("DailyRewardManager").GetComponent<DailyRewardManager>().DailyRewards.Add(day);
		});
		GameObject popups = GameObject.Find("UI/Popups");
		foreach (string name in new[] { "StartOfGameMessagePopup", "DailyRewardPopup" })
		{
			GameObject popup = StartScene.Child(popups, name);
			StartScene.Child(popup, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
			popup.AddComponent<ScenePopup>();
		}
		Manager<MenuManager>.Instance.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		Manager<DailyRewardManager>.Instance.NewGame();
		Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.Add(new StartOfGameMessage());
		// The start-of-game gift was sent earlier today.
		Manager<FacebookManager>.Instance.SendGifts.IsSent = true;
		Manager<TutorialManager>.Instance.IntroTutorial = false;

		Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.HandlePopups());

		RunUntil(() => Manager<MenuManager>.Instance.Popups.Assigned, 10);
		Assert.Equal("StartOfGameMessagePopup", Manager<MenuManager>.Instance.Popups.Current.name);
		Host.Run(3);
		Assert.Equal("StartOfGameMessagePopup", Manager<MenuManager>.Instance.Popups.Current.name);
		Manager<MenuManager>.Instance.Set<Popup>(string.Empty);
		RunUntil(() => Manager<MenuManager>.Instance.Popups.Assigned, 10);
		Assert.Equal("DailyRewardPopup", Manager<MenuManager>.Instance.Popups.Current.name);
		Assert.False(Manager<GameManager>.Instance.GameIsReady);
		Manager<MenuManager>.Instance.Set<Popup>(string.Empty);
		RunUntil(() => Manager<GameManager>.Instance.GameIsReady, 20);

		Assert.False(Manager<MenuManager>.Instance.Popups.Exists("DailyRewardPopup"));
		Assert.False(Manager<MenuManager>.Instance.Popups.Exists("StartOfGameMessagePopup"));
	}

	/// <summary>
	/// A popup of the scene without its art and in-game menu: opening only shows it.
	/// </summary>
	private class ScenePopup : Popup
	{
		public override void Enable()
		{
			this.gameObject.SetActive(true);
		}
	}
}

/// <summary>
/// Entering buildings (job 11).
/// </summary>
public class DoorTests : GameTest
{
	private static VipDoor NewVipDoor()
	{
		GameObject doorObject = new GameObject("VipDoor");
		doorObject.SetActive(false);
		return doorObject.AddComponent<VipDoor>();
	}

	[Fact]
	public void VipDoorWithoutPlatypusDlcAsksToDownloadIt()
	{
		EconomyScene.Build();

		NewVipDoor().Interact(null);

		Assert.Equal("DownloadPlatypusDLC", EconomyScene.ShownMessage);
	}

	[Fact]
	public void VipDoorWithClaimedPlatypusDlcShowsNoMessage()
	{
		EconomyScene.Build();
		Hashtable save = new Hashtable();
		save["claimedDlcList"] = "388780";
		Manager<InAppPurchaseManager>.Instance.SetData(save);

		NewVipDoor().Interact(null);

		Assert.Null(EconomyScene.ShownMessage);
	}
}
