using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 33: the cabinet popup stores inventory items in the cabinet and takes them back, showing
/// the cabinet 15 items a page.
/// </summary>
public class CabinetTests : GameTest
{
	public override void Dispose()
	{
		TestWorld.Clear();
		base.Dispose();
	}

	/// <summary>
	/// The cabinet popup (not in the start scene): the inventory and selection grids, the mode
	/// labels, the switch and transfer buttons and the page buttons.
	/// </summary>
	private static CabinetPopup CabinetPopup()
	{
		GameObject popup = StartScene.Child(GameObject.Find("UI"), "Popups/CabinetPopup");
		GameObject panel = StartScene.Child(popup, "Anchor_Top/PopupPanel");
		foreach (string label in new[] { "TitleBar/Title/Title", "Content/SwitchButton/Title", "Content/InformationPanel/TransferButton/Title", "Content/Title" })
		{
			StartScene.Add<UILabel>(panel, label).gameObject.AddComponent<LocalizedObject>();
		}
		foreach (string part in new[] { "Content/Inventory", "Content/Cabinet", "Content/NextButton/BackgroundDisabled", "Content/PreviousButton/BackgroundDisabled", "Content/InformationPanel/Badge" })
		{
			StartScene.Child(panel, part);
		}
		StartScene.Add<UIGrid>(panel, "Content/ItemGrid");
		StartScene.Add<UIGrid>(panel, "Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		CabinetPopup cabinet = popup.AddComponent<CabinetPopup>();
		TestWorld.Set(cabinet, "itemBadgePrefab", HudScene.ItemBadge("ItemBadge"));
		TestWorld.Set(cabinet, "itemSelectionBadgePrefab", HudScene.ItemBadge("ItemSelectionBadge"));
		Manager<MenuManager>.Instance.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		return cabinet;
	}

	private static ItemBadge Badge(CabinetPopup popup, string id)
	{
		return TestWorld.Get<List<ItemBadge>>(popup, "itemBadges").Find(b => b.Item != null && b.Item.ID == id && b.Stacks > 0);
	}

	[Fact]
	public void Cabinet_StoresSelectedItemsPagesByFifteenAndGivesThemBack()
	{
		TestWorld world = TestWorld.Build();
		CabinetPopup popup = CabinetPopup();
		ItemSystem items = world.Game.ItemSystem;
		world.AddItem("SHELL", ItemData.Types.Inventory, ItemInformationData.Categories.Collectable);
		items.CreateStoredItem("SHELL", 3, false, false);
		world.AddItem("CHAIR", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration, false, 1);
		for (int i = 0; i < 16; i++)
		{
			items.TransferObject(items.Inventory, items.Cabinet, items.CreateStoredItem("CHAIR", 1, false, false), 1);
		}
		Assert.Equal(16, items.Cabinet.Objects.Count);
		Manager<MenuManager>.Instance.Set<Popup>("CabinetPopup");

		Badge(popup, "SHELL").Select();
		Badge(popup, "SHELL").Select();
		popup.Transfer();
		Assert.Equal(1, items.Inventory.TotalStacks());
		Assert.Equal(2, items.Cabinet.Objects.Find(i => i.ID == "SHELL").CurrentStage.InventoryData.Stacks);

		popup.Switch();
		List<ItemBadge> badges = TestWorld.Get<List<ItemBadge>>(popup, "itemBadges");
		Assert.Equal(15, badges.FindAll(b => b.Item != null).Count);
		Assert.Null(Badge(popup, "SHELL"));
		popup.Next();
		Assert.Equal(2, badges.FindAll(b => b.Item != null).Count);
		ItemBadge shells = Badge(popup, "SHELL");
		Assert.NotNull(shells);

		shells.Select();
		popup.Transfer();
		Assert.Equal(2, items.Inventory.TotalStacks());
		Assert.Equal(1, items.Cabinet.Objects.Find(i => i.ID == "SHELL").CurrentStage.InventoryData.Stacks);
		popup.Previous();
		Assert.Equal(15, badges.FindAll(b => b.Item != null).Count);
	}
}
