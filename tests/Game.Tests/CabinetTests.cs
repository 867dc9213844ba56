using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cabinet popup stores inventory items in the cabinet and takes them back, showing
/// the cabinet 15 items a page.
/// </summary>
public class CabinetTests : GameTest
{
	[Fact]
	public void CabinetStoresSelectedItemsPagesByFifteenAndGivesThemBack()
	{
		StartOwned();
		Play();
		PlayIntro();
		// Shells collected over a long time: the inventory holds 15, the rest went to the cabinet.
		for (int i = 0; i < 31; i++)
		{
			Manager<GameManager>.Instance.ItemSystem.CreateStoredItem("SHELL");
		}
		HandleData.SaveGame();
		Host.Reset();
		BuildScene();
		RunUntil(() => Manager<MenuManager>.Instance.Initialized && Manager<MenuManager>.Instance.Popups.Current is SaveGamePopup, 3000);
		Manager<MenuManager>.Instance.Popups.Current.GetComponentInChildren<SaveFileField>().Select();
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
		// The full inventory is reported as the cabinet's shells are loaded.
		Manager<MenuManager>.Instance.Messages.Current.Close();
		Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		ItemSystem items = Manager<GameManager>.Instance.ItemSystem;
		Assert.Equal(15, items.Inventory.Objects.Count);
		Assert.Equal(16, items.Cabinet.Objects.Count);

		// Nothing in the game opens the cabinet popup; the furniture that would is not in the source.
		Manager<MenuManager>.Instance.Set<Popup>("CabinetPopup");
		CabinetPopup popup = (CabinetPopup)Manager<MenuManager>.Instance.Popups.Current;
		List<ItemBadge> badges = popup.transform.Find("Anchor_Top/PopupPanel/Content/ItemGrid").GetComponentsInChildren<ItemBadge>().ToList();
		badges[0].Select();
		badges[1].Select();
		popup.Transfer();
		Assert.Equal(13, items.Inventory.Objects.Count);
		Assert.Equal(18, items.Cabinet.Objects.Count);

		popup.Switch();
		Assert.Equal(15, badges.Count(b => b.Stacks > 0));
		popup.Next();
		Assert.Equal(3, badges.Count(b => b.Stacks > 0));
		badges.First(b => b.Stacks > 0).Select();
		popup.Transfer();
		Assert.Equal(14, items.Inventory.Objects.Count);
		Assert.Equal(17, items.Cabinet.Objects.Count);
		Assert.Equal(2, badges.Count(b => b.Stacks > 0));
		popup.Previous();
		Assert.Equal(15, badges.Count(b => b.Stacks > 0));
	}
}
