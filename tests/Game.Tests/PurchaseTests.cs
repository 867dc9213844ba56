using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// In-app purchases (job 57) and starter packs (job 60) from the start scene's HUD: purchases stay
/// unpaid, also when the test makes Steam run and own the game, because the purchase server is not
/// reachable.
/// </summary>
public class PurchaseTests : GameTest
{
	/// <summary>
	/// The store product id the game registered for the purchase with this id.
	/// </summary>
	private static string Product(string id)
	{
		return System.Linq.Enumerable.Single(Manager<InAppPurchaseManager>.Instance.InAppPurchases.Keys, k => k.EndsWith("." + id));
	}

	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	private static PlayerCurrency Currency
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency; }
	}

	/// <summary>
	/// A gem pack as the gem purchases on InAppPurchaseManager list it, and the currency
	/// categories of the catalogue and the outfits that offer it.
	/// </summary>
	private static void GemPack(GameObject managers, GameObject ui)
	{
		StoreManager store = managers.GetComponentInChildren<StoreManager>();
		foreach (CatalogueContent content in new[] { store.Catalogue, store.Outfits })
		{
			CatalogueContent currencies = new CatalogueContent();
			currencies.Id = "Currency";
			StartScene.Set(currencies, "contentType", CatalogueContent.ContentTypes.Currency);
			content.Content.Add(currencies);
		}
		CurrencyPurchase gems = new CurrencyPurchase();
		StartScene.Set(gems, "id", "gems_small");
		StartScene.Set(gems, "reward", 100);
		managers.GetComponentInChildren<InAppPurchaseManager>().GemPurchases.Purchases.Add(gems);
	}

	[Fact]
	public void CurrencyPackWithSteamOwnedAsksTheServerAndStaysUnpaid()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetOwned(true);
		HudScene.Build(GemPack);
		InAppPurchaseManager purchases = Manager<InAppPurchaseManager>.Instance;
		Assert.NotEqual(ConnectionManager.ConnectionTypes.Error, Manager<ConnectionManager>.Instance.ConnectionType);

		purchases.HandlePurchase(Product("gems_small"));

		Assert.Same(Menus.Get<Message>("ProgressMessage"), Menus.Messages.Current);
		RunUntil(() => Manager<ConnectionManager>.Instance.ConnectionType == ConnectionManager.ConnectionTypes.Error);
		Host.Run(5);
		Assert.Equal(0, Currency.Gems.Amount);
		Assert.Equal(0, purchases.InAppPurchaseCount);
		Assert.Empty(SteamTestHooks.OverlayRequests);
	}

	/// <summary>
	/// One store starter pack (tiers 2 and 3, ten gems) and its offer popup.
	/// </summary>
	private static void StarterPack(GameObject managers, GameObject ui)
	{
		StarterPack pack = new StarterPack();
		StartScene.Set(pack, "id", "STARTER");
		StartScene.Set(pack.Reward, "gemReward", 10);
		managers.GetComponentInChildren<StarterPackManager>().StarterPacks.Add(pack);

		HudScene.RewardPopup<StarterPackPopup>(ui, "StarterPackPopup", popup =>
		{
			GameObject content = StartScene.Child(popup, "Anchor_Top/PopupPanel/Content");
			StartScene.Add<UILabel>(content, "Description");
			CenterContent time = StartScene.Add<CenterContent>(content, "TimeContent");
			StartScene.Set(time, "icon", StartScene.Child(content, "TimeContent/Icon").transform);
			StartScene.Set(time, "label", StartScene.Add<UILabel>(content, "TimeContent/TimeLabel"));
			StartScene.Child(content, "Ad");
			StartScene.Add<UILabel>(content, "InformationPanel/Title").gameObject.AddComponent<LocalizedObject>();
			UiTestScene.Button(content, "PurchaseButton");
		});
	}

	[Fact]
	public void StarterPackIsOfferedOnTheHudAndItsPurchaseStaysUnpaid()
	{
		HudScene.Build(StarterPack);
		StarterPackManager packs = Manager<StarterPackManager>.Instance;
		StarterPackButton button = Menus.InGameMenu.StarterPackButtons[0];

		packs.StartStarterPack("STARTER");

		StarterPack pack = Assert.Single(packs.ActiveStarterPacks);
		Assert.Same(Manager<InAppPurchaseManager>.Instance.InAppPurchases[Product("starter_pack_tier2")], pack.CurrentPurchase);
		Assert.True(pack.IsNewStarterPack);
		Assert.False(button.Enabled);

		// A level-up or a world change shows the new pack, which starts the offer's clock.
		StarterPackPopup popup = (StarterPackPopup)Menus.Get<Popup>("StarterPackPopup");
		packs.OpenNewStarterPack();
		Assert.Same(popup, Menus.Popups.Current);
		popup.Close();
		Menus.InGameMenu.UpdateStarterPacks();
		Assert.False(pack.IsNewStarterPack);
		Assert.True(button.Enabled);

		button.Open();
		Assert.Same(popup, Menus.Popups.Current);
		popup.Purchase();
		Host.Run(10);

		Assert.Equal("STARTER", pack.CurrentPurchase.RewardId);
		Assert.Same(Menus.Get<Message>("ProgressMessage"), Menus.Messages.Current);
		Assert.False(pack.Purchased);
		Assert.Equal(0, Currency.Gems.Amount);
		Assert.Same(pack, Assert.Single(packs.ActiveStarterPacks));
	}
}
