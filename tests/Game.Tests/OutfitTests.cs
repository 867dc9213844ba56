using UnityEngine;
using Xunit;

/// <summary>
/// The character rig PlayerOutfit reads (the PlayerUnibody and PlayerPreview prefabs are not in the
/// source): the outfit slots and both genders' head and body, without meshes.
/// </summary>
internal static class OutfitRig
{
	private const string Head = "PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/";

	public static GameObject Build(GameObject character)
	{
		foreach (string slot in new[] { Head + "HAT", Head + "GLASSES", "PlayerRIGPelvis/PlayerRIGLLegUpper/PlayerRIGLLegLower/LEFT_FOOT", "PlayerRIGPelvis/PlayerRIGRLegUpper/PlayerRIGRLegLower/RIGHT_FOOT" })
		{
			StartScene.Add<MeshFilter>(character, slot);
		}
		StartScene.Child(character, Head + "_HEAD_M");
		StartScene.Child(character, Head + "_HEAD_F");
		foreach (string body in new[] { "_BODY_M", "_BODY_F", "_BODYSKIRT" })
		{
			StartScene.Add<SkinnedMeshRenderer>(character, body).sharedMaterial = Resources.Load("Materials/Characters/" + body) as Material;
		}
		return character;
	}

	/// <summary>
	/// Dresses the player as PlayerData.Initialize does: its outfit on the player's rig and the
	/// preview model.
	/// </summary>
	public static PlayerOutfitPreview Dress(Player player)
	{
		PlayerData data = Manager<DataManager>.Instance.PlayerData;
		StartScene.Set(data, "outfit", new PlayerOutfit(Build(player.gameObject).transform));
		PlayerOutfitPreview preview = Build(new GameObject("PlayerPreview")).AddComponent<PlayerOutfitPreview>();
		preview.InitializeBase();
		StartScene.Set(data, "playerPreview", preview);
		return preview;
	}
}

/// <summary>
/// Job 34: a hat of the outfit tab tried on in the preview, bought, worn and taken off.
/// </summary>
public class OutfitTests : GameTest
{
	[Fact]
	public void OutfitTabTriesTheHatOnThePreviewAndBuyingItDressesThePlayerUntilTakenOff()
	{
		StartOwned();
		Play();
		PlayIntro();
		InventoryPopup inventory = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup");
		PlayerData player = Manager<DataManager>.Instance.PlayerData;
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		inventory.TabButtons[InventoryPopup.TabPaths.OutfitTab].SelectTab();
		CatalogueItemBadge hat = null;
		RunUntil(() => (hat = inventory.GetComponentInChildren<CatalogueItemBadge>()) != null && hat.Item != null);
		Assert.Equal("HAT_STRAW", hat.Item.ID);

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
	}
}
