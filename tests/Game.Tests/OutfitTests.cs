using UnityEngine;
using Xunit;

/// <summary>
/// Job 34: a hat of the outfit tab tried on in the preview, bought, worn and taken off; the tab
/// opened again lists the clothing.
/// </summary>
public class OutfitTests : GameTest
{
	[Fact]
	public void OutfitTabTriesTheHatOnThePreviewAndBuyingItDressesThePlayerUntilTakenOffAndOpenedAgainListsClothing()
	{
		StartOwned();
		Play();
		PlayIntro();
		InventoryPopup inventory = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup");
		PlayerData player = Manager<DataManager>.Instance.PlayerData;
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		inventory.TabButtons[InventoryPopup.TabPaths.OutfitTab].SelectTab();
		OutfitTab tab = (OutfitTab)inventory.SelectedTab;
		RunUntil(() => tab.GetBadge("HAT_STRAW") != null);
		CatalogueItemBadge hat = tab.GetBadge("HAT_STRAW").ItemBadge;

		hat.TogglePreview();
		Assert.Same(hat.Item, player.PlayerPreview.PreviewOutfitData[0]);
		Assert.Null(player.Outfit.OutfitData[0]);

		hat.HandleItemPurchase();
		Item owned = Assert.Single(Manager<GameManager>.Instance.ItemSystem.Outfits.Objects);
		Assert.Equal(2, player.Currency.Gems.Amount);
		Assert.Same(owned, player.Outfit.OutfitData[0]);
		Assert.Same(owned, player.GetEquipedOutfitByType(ItemOutfitData.OutfitTypes.Headgear));
		Assert.True(owned.CurrentStage.OutfitData.Equiped);

		hat.Use();
		Assert.Null(player.Outfit.OutfitData[0]);
		Assert.False(owned.CurrentStage.OutfitData.Equiped);

		inventory.TabButtons[InventoryPopup.TabPaths.CatalogueTab].SelectTab();
		inventory.TabButtons[InventoryPopup.TabPaths.OutfitTab].SelectTab();
		tab.CatalogueTabButtons.Find(b => b.Category != null && b.Category.ID == "Clothing").SelectTab();
		Host.Run(3);
		Assert.NotNull(tab.GetBadge(player.Gender == PlayerData.Genders.Male ? "CLOTHING_M_CRUSOE" : "CLOTHING_F_CRUSOE"));
	}
}
