using UnityEngine;
using Xunit;

/// <summary>
/// Buying from the catalogue (job 35).
/// </summary>
public class StoreTests : GameTest
{
	private static Currency Gems
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency.Gems; }
	}

	private static void BuyPillow()
	{
		StartOwned();
		Play();
		PlayIntro();
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		InventoryPopup popup = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup");
		popup.TabButtons[InventoryPopup.TabPaths.CatalogueTab].SelectTab();
		CatalogueTab tab = (CatalogueTab)popup.SelectedTab;
		Host.Run(3);
		tab.GetBadge("PILLOW_JAPANESE_RED").ItemBadge.HandleItemPurchase();
		Host.Run(200);
		popup.CloseInventory();
	}

	[Fact]
	public void Catalogue_BadgeBuysTheItemWithGems()
	{
		BuyPillow();
		Assert.Equal(2, Gems.Amount);
	}

	[Fact]
	public void Selling()
	{
		BuyPillow();
		NPC goat = Manager<GameManager>.Instance.NPCs[NPC.NPCType.Goat];
		Talk(goat);
		Manager<GameManager>.Instance.Player.InteractWithEntity(goat);
		RunUntil(() => Manager<MenuManager>.Instance.Popups.Current is SellItemPopup);
		SellItemPopup popup = (SellItemPopup)Manager<MenuManager>.Instance.Popups.Current;
		popup.transform.Find("Anchor_Top/PopupPanel/Content/ItemGrid").GetComponentInChildren<ItemBadge>().Select();
		popup.Sell();
		Assert.Equal(4, Gems.Amount);
		popup.Close();
		RunThrough(() => !DialogMenu.Enabled);
	}
}

public class ShopTests : GameTest
{
	[Fact]
	public void ShopCounter_TheIntroEndFillsTheMarketStall()
	{
		StartOwned();
		Play();
		PlayIntro();
		GameObject stall = GameObject.Find("MARKETSTALL [58, 29]");
		Item pillow = stall.transform.Find("objectholder1").GetComponentInChildren<Item>();
		Assert.Equal("PILLOW_JAPANESE_RED", pillow.ID);
		Assert.True(Manager<GameManager>.Instance.NPCs[NPC.NPCType.Goat].CanSell);
	}
}
