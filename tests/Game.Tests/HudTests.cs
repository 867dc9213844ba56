using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game HUD of the start scene: the inventory popup and its tabs (job 31) and XP with its
/// level-up popup (job 47).
/// </summary>
public class HudTests : GameTest
{
	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	[Fact]
	public void InventoryButton_OpensThePopupOnItsStartTabAndTabButtonsSwitchTabs()
	{
		HudScene.Build();
		InventoryPopup popup = HudScene.InventoryPopup;

		Menus.InGameMenu.InventoryButton.OpenInventory();

		Assert.Same(popup, Menus.Popups.Current);
		Assert.Equal(InventoryPopup.TabPaths.InventoryTab, popup.SelectedPath);
		Assert.True(popup.Tabs[InventoryPopup.TabPaths.InventoryTab].Enabled);
		Assert.False(Menus.InGameMenu.XPBar.gameObject.activeSelf);

		popup.TabButtons[InventoryPopup.TabPaths.VouchersTab].SelectTab();

		Assert.Equal(InventoryPopup.TabPaths.VouchersTab, popup.SelectedPath);
		Assert.True(popup.Tabs[InventoryPopup.TabPaths.VouchersTab].Enabled);
		Assert.False(popup.Tabs[InventoryPopup.TabPaths.InventoryTab].Enabled);
		Assert.True(popup.TabButtons[InventoryPopup.TabPaths.VouchersTab].CachedTransforms["Selected"].gameObject.activeSelf);
		Assert.False(popup.TabButtons[InventoryPopup.TabPaths.InventoryTab].CachedTransforms["Selected"].gameObject.activeSelf);
	}

	[Fact]
	public void InventoryPopup_StaysOpenInTheIntroAndReopensOnTheFirstTabAfterClosing()
	{
		HudScene.Build();
		InventoryPopup popup = HudScene.InventoryPopup;
		popup.StartTab = InventoryPopup.TabPaths.VouchersTab;
		Assert.Equal(InventoryPopup.TabPaths.VouchersTab, popup.SelectedPath);

		popup.CloseInventory();
		Assert.Same(popup, Menus.Popups.Current);

		Manager<TutorialManager>.Instance.IntroTutorial = false;
		popup.CloseInventory();
		Assert.Null(Menus.Popups.Current);
		Assert.False(popup.Tabs[InventoryPopup.TabPaths.VouchersTab].Enabled);
		Host.Run(12);
		Assert.True(Menus.InGameMenu.XPBar.gameObject.activeSelf);

		Menus.InGameMenu.InventoryButton.OpenInventory();
		Assert.Equal(InventoryPopup.TabPaths.InventoryTab, popup.SelectedPath);
	}

	/// <summary>
	/// Levels as the level list on LevelManager holds them: the first step needs no XP, each later
	/// step 100, and reaching level 2 rewards 5 gems.
	/// </summary>
	private static void Levels(GameObject managers, GameObject ui)
	{
		LevelManager levels = managers.GetComponentInChildren<LevelManager>();
		for (int i = 0; i < 4; i++)
		{
			levels.data.Add(new LevelData());
			StartScene.Set(levels.data[i], "requiredXP", i == 0 ? 0 : 100);
		}
		StartScene.Set(levels.data[1].Reward, "gemReward", 5);

		HudScene.RewardPopup<LevelUpPopup>(ui, "LevelUpPopup", popup =>
		{
			StartScene.Child(popup, "Anchor_Top/PopupPanel/Content/Preview");
			StartScene.Add<UILabel>(popup, "Anchor_Top/PopupPanel/Content/XPBar/FillBar/LevelText").gameObject.AddComponent<LocalizedObject>();
		});
	}

	[Fact]
	public void AddXP_PastTheStepLevelsUpShowsThePopupAndClosingItPaysTheReward()
	{
		HudScene.Build(Levels);
		LevelManager levels = Manager<LevelManager>.Instance;
		levels.SetLevel();
		Assert.Equal(1, levels.Level);

		levels.AddXP(150, false);
		Assert.Equal(0, levels.XP);

		levels.AddXP(150, false, true);

		Assert.Equal(2, levels.Level);
		Assert.Equal(50, levels.XPNeeded);
		LevelUpPopup popup = (LevelUpPopup)Menus.Popups.Current;
		Assert.Same(Menus.Get<Popup>("LevelUpPopup"), popup);
		Assert.Equal(0.5f, Menus.InGameMenu.XPBar.transform.Find("Bar/Fill/Forecast").GetComponent<UISlider>().value);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);

		popup.Close();

		Assert.Equal(5, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Hashtable save = new Hashtable();
		levels.GetData(save);
		Assert.Equal("150", save.GetHashtable("LevelManager").Get("XP"));
	}
}
