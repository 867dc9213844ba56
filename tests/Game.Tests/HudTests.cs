/*
 * Covers the HUD, starting each test from the program's start. One test opens the inventory popup
 * from its button, switches tabs and uses Escape to close the popup and reopen it on its default
 * tab. The other checks that the guide's quest reward raises the level to 2. It also checks that
 * the level-up popup's gems are paid only when that popup closes and that the XP is written to the
 * save data.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game HUD: the inventory popup and its tabs and XP with its level-up popup.
/// </summary>
public class HudTests : GameTest
{
	[Fact]
	public void InventoryButtonOpensThePopupTabButtonsSwitchTabsAndEscapeClosesAndReopensIt()
	{
		StartOwned();
		Play();
		PlayIntro();
		InventoryPopup popup = (InventoryPopup)Menus.Get<Popup>("InventoryPopup");

		Menus.InGameMenu.InventoryButton.OpenInventory();

		Assert.Same(popup, Menus.Popups.Current);
		Assert.Equal(InventoryPopup.TabPaths.InventoryTab, popup.SelectedPath);
		// The XP bar is hidden while the inventory is open.
		Assert.False(Menus.InGameMenu.XPBar.gameObject.activeSelf);
		popup.TabButtons[InventoryPopup.TabPaths.VouchersTab].SelectTab();
		Assert.True(popup.Tabs[InventoryPopup.TabPaths.VouchersTab].Enabled);
		Assert.False(popup.Tabs[InventoryPopup.TabPaths.InventoryTab].Enabled);
		Assert.True(popup.TabButtons[InventoryPopup.TabPaths.VouchersTab].CachedTransforms["Selected"].gameObject.activeSelf);

		// The first Escape closes the popup and disables the selected tab. The second reopens it
		// on the inventory tab rather than the vouchers tab last picked.
		ActionTests.Press(KeyCode.Escape, false);
		Assert.Null(Menus.Popups.Current);
		Assert.False(popup.Tabs[InventoryPopup.TabPaths.VouchersTab].Enabled);
		ActionTests.Press(KeyCode.Escape, false);
		Assert.Same(popup, Menus.Popups.Current);
		Assert.Equal(InventoryPopup.TabPaths.InventoryTab, popup.SelectedPath);
	}

	[Fact]
	public void TheGuidesQuestRewardLevelsUpAndClosingTheLevelUpPopupPaysItsGems()
	{
		StartOwned();
		Play();
		NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
		Talk(guide, 1);
		LevelManager levels = Manager<LevelManager>.Instance;
		Assert.Equal(1, levels.Level);

		Manager<GameManager>.Instance.Player.InteractWithEntity(guide);
		// This loop only reads on and closes no popups, unlike RunThrough, so the level-up popup
		// stays open to be checked.
		RunUntil(() =>
		{
			if (DialogMenu.Enabled && DialogMenu.Dialog.FirstLine != null && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
			{
				DialogMenu.NextDialog();
			}
			return Menus.Popups.Current is LevelUpPopup;
		});

		Assert.Equal(2, levels.Level);
		Assert.Equal(20, levels.XP);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Menus.Popups.Current.Close();
		// The gems go from 0 to 5 only when the level-up popup is closed.
		Assert.Equal(5, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Hashtable save = new Hashtable();
		levels.GetData(save);
		// The saved XP is a string under the LevelManager key.
		Assert.Equal("20", save.GetHashtable("LevelManager").Get("XP"));
	}
}
