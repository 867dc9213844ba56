using UnityEngine;
using Xunit;

/// <summary>
/// A girl, dressed in her starter clothes and hair at the intro, tries a hat of the outfit
/// tab on the preview, buys, wears and takes it off; the tab opened again lists the clothing, and
/// her clothes taken off leave her base clothing.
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
		Assert.Equal(PlayerData.Genders.Female, player.Gender);
		Assert.Equal("HAT_PONYTAIL", player.Outfit.OutfitData[0].ID);
		Assert.Equal("CLOTHING_F_CRUSOE", player.Outfit.OutfitData[3].ID);
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		inventory.TabButtons[InventoryPopup.TabPaths.OutfitTab].SelectTab();
		OutfitTab tab = (OutfitTab)inventory.SelectedTab;
		RunUntil(() => tab.GetBadge("HAT_STRAW") != null);
		CatalogueItemBadge hat = tab.GetBadge("HAT_STRAW").ItemBadge;

		hat.TogglePreview();
		Assert.Same(hat.Item, player.PlayerPreview.PreviewOutfitData[0]);
		Assert.Equal("HAT_PONYTAIL", player.Outfit.OutfitData[0].ID);

		hat.HandleItemPurchase();
		Item owned = Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find(o => o.ID == "HAT_STRAW");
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
		tab.GetBadge("CLOTHING_F_CRUSOE").ItemBadge.Use();
		Assert.Equal("CLOTHING_F_UNDERWEARHEARTS", player.Outfit.OutfitData[3].ID);
	}
}
