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

	public static MeshFilter Hat(GameObject character)
	{
		return character.transform.Find(Head + "HAT").GetComponent<MeshFilter>();
	}
}

/// <summary>
/// Job 34: outfits tried on in the outfit tab's preview and worn by the player.
/// </summary>
public class OutfitTests : GameTest
{
	public override void Dispose()
	{
		TestWorld.Clear();
		base.Dispose();
	}

	/// <summary>
	/// An owned hat with its own mesh, as the outfit item prefabs carry.
	/// </summary>
	private static Item Hat(TestWorld world, string id)
	{
		Item template = world.AddItem(id, ItemData.Types.Outfit, ItemInformationData.Categories.Outfit, false, 1);
		ItemOutfitData outfit = new ItemOutfitData();
		TestWorld.Set(outfit, "outfitType", ItemOutfitData.OutfitTypes.Headgear);
		TestWorld.Set(template.CurrentStage.InformationData, "outfitData", outfit);
		return world.Game.ItemSystem.CreateStoredItem(id, 1, false, false);
	}

	[Fact]
	public void OutfitTab_PreviewTriesTheHatOnAndWearingItDressesThePlayer()
	{
		TestWorld world = TestWorld.Build();
		PlayerOutfitPreview preview = OutfitRig.Dress(world.Player);
		PlayerOutfit worn = Manager<DataManager>.Instance.PlayerData.Outfit;
		Item hat = Hat(world, "HAT_STRAW");
		Assert.Contains(hat, world.Game.ItemSystem.Outfits.Objects);
		OutfitTab tab = (OutfitTab)HudScene.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab];
		// The start scene's gift button lacks its price tags.
		GiftButton gift = tab.transform.Find("Content/Anchor_TopRight/GiftButton").GetComponent<GiftButton>();
		System.Collections.Generic.Dictionary<string, Transform> parts = TestWorld.Get<System.Collections.Generic.Dictionary<string, Transform>>(gift, "cachedTransforms");
		parts["GemPrice"] = StartScene.Child(gift.gameObject, "GemPrice").transform;
		parts["PearlPrice"] = StartScene.Child(gift.gameObject, "PearlPrice").transform;

		// Selecting a hat in the tab (CatalogueItemBadge) tries it on the preview only.
		tab.UpdateSelectedItem(hat, null, true, false, ItemOutfitData.OutfitTypes.Headgear);
		Assert.Same(hat, preview.PreviewOutfitData[0]);
		Assert.NotNull(OutfitRig.Hat(preview.gameObject).sharedMesh);
		Assert.Null(worn.OutfitData[0]);
		Assert.Null(OutfitRig.Hat(world.Player.gameObject).sharedMesh);

		// Leaving the tab shows what the player wears again.
		tab.Disable();
		Assert.Null(preview.PreviewOutfitData[0]);
		Assert.Null(OutfitRig.Hat(preview.gameObject).sharedMesh);

		// Use on the owned hat's badge wears it on the player and the preview.
		preview.WearOutfitPart(hat, true, true);
		Assert.Same(hat, worn.OutfitData[0]);
		Assert.True(hat.CurrentStage.OutfitData.Equiped);
		Assert.Same(hat, Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(ItemOutfitData.OutfitTypes.Headgear));
		Assert.NotNull(OutfitRig.Hat(world.Player.gameObject).sharedMesh);

		preview.RemoveOutfitPart(hat);
		Assert.Null(worn.OutfitData[0]);
		Assert.False(hat.CurrentStage.OutfitData.Equiped);
		Assert.Null(OutfitRig.Hat(world.Player.gameObject).sharedMesh);
	}
}
