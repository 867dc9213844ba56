/*
 * Tests the three ways a pillow changes hands: the catalogue tab's badge, the market stall's buy
 * menu once the intro ends, and the goat's sell popup. Each test starts an owned game and plays
 * through the intro. It then triggers the same UI calls a player would and checks gems, pearls and
 * the pillow count.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Buying from the catalogue, the market stall the intro's end stocks and its buy menu and
/// selling to the goat who keeps it.
/// </summary>
public class StoreTests : EconomyTest
{
	private const string Pillow = "PILLOW_JAPANESE_RED";

	/// <summary>
	/// Counts the inventory objects whose ID matches the pillow's. It is read afresh on each
	/// access, so it reflects every buy and sale.
	/// </summary>
	private static int Pillows
	{
		get { return Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.FindAll(i => i.ID == Pillow).Count; }
	}

	/// <summary>
	/// Plays the intro, opens the catalogue's tab and buys the pillow on its badge.
	/// </summary>
	private static CatalogueTab BuyPillow()
	{
		StartOwned();
		Play();
		PlayIntro();
		CatalogueTab tab = (CatalogueTab)OpenTab(InventoryPopup.TabPaths.CatalogueTab).SelectedTab;
		// Runs three frames before the badge is looked up and a hundred after the purchase, so the
		// asserts see the settled result. The tab is returned still open, which is why the selling
		// test closes the inventory first.
		Host.Run(3);
		tab.GetBadge(Pillow).ItemBadge.HandleItemPurchase();
		Host.Run(100);
		return tab;
	}

	[Fact]
	public void Catalogue_ItsBadgeBuysThePillowAndASecondWithoutTheGemsIsRefusedForTheGemPacks()
	{
		CatalogueTab tab = BuyPillow();
		Assert.Equal("Miscellaneous", tab.SelectedCategory.ID);
		Assert.Equal(2, Gems.Amount);
		Assert.Equal(1, Pillows);
		Assert.Equal("ItemBought", ShownMessage);
		// A second purchase with only two gems left changes neither the gems nor the pillows, and
		// it shows the not-enough-gems message instead.
		tab.GetBadge(Pillow).ItemBadge.HandleItemPurchase();

		Assert.Equal(2, Gems.Amount);
		Assert.Equal(1, Pillows);
		Assert.Equal("NotEnoughGems", ShownMessage);
		Assert.Equal(Pillow, CataloguePreviousButton.FocusedItem.ID);

		// Dismissing that message switches the tab to its currency category.
		Menus.Messages.Current.Continue();
		Assert.Same(tab.CurrencyCategory, tab.SelectedCategory);
	}

	[Fact]
	public void MarketStall_TheIntroEndStocksItItsBuyMenuSellsForGemsOrPearlsAndTheGoatSellsThere()
	{
		StartOwned();
		Play();
		// The stall is not yet stocked before the intro is played.
		Assert.False(Manager<StoreManager>.Instance.Stores[0].StoreFilled);
		PlayIntro();

		Item pillow = GameObject.Find("MARKETSTALL [58, 29]").transform.Find("objectholder1").GetComponentInChildren<Item>();
		Assert.Equal(Pillow, pillow.ID);
		Assert.Equal(Entity.Properties.Buy, pillow.Property);
		Assert.True(Manager<GameManager>.Instance.NPCs[NPC.NPCType.Goat].CanSell);

		Player.InteractWithEntity(pillow);
		BuyItemMenu menu = null;
		RunUntil(() => (menu = Menus.Menus.Current as BuyItemMenu) != null);
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		// Pearls are recorded before one is added. Ending back at this amount shows the pearl
		// purchase took exactly that one pearl.
		int earned = pearls.Amount;
		pearls.Add(1);
		menu.PurchaseWithGems();
		menu.PurchaseWithPearls();
		Assert.Equal(7, Gems.Amount);
		Assert.Equal(earned, pearls.Amount);
		Assert.Equal(2, Pillows);
	}

	[Fact]
	public void Selling_TheGoatBuysThePillowForItsSalePrice()
	{
		BuyPillow();
		Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").CloseInventory();
		NPC goat = Manager<GameManager>.Instance.NPCs[NPC.NPCType.Goat];
		Talk(goat);
		Manager<GameManager>.Instance.Player.InteractWithEntity(goat);
		SellItemPopup popup = Until<SellItemPopup>();
		ItemBadge badge = popup.transform.Find("Anchor_Top/PopupPanel/Content/ItemGrid").GetComponentInChildren<ItemBadge>();
		Assert.Equal(Pillow, badge.Item.ID);
		badge.Select();
		// The label shows a sale price of two. Selling then raises the gems from the two left
		// after the purchase to four, and the pillow count drops to zero.
		Assert.Equal("2", popup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/GemPrice/Price").GetComponent<UILabel>().text);
		popup.Sell();
		Assert.Equal(4, Gems.Amount);
		Assert.Equal(0, Pillows);
		popup.Close();

		Assert.Equal(Dialog.DialogTypes.Sell, DialogMenu.Dialog.DialogType);
		RunThrough(() => !DialogMenu.Enabled);
	}
}
