/*
 * Runs a tabbed inventory popup. Each entry of availableTabs gets a button, and each entry except
 * AchievementsTab also gets a Tab component. Setting StartTab while enabled switches tabs
 * directly. While disabled, it stores the path and opens the popup through MenuManager, and Enable
 * then selects that path. Disable deselects and resets the start path to the first list entry. The
 * Focus and GoTo methods set StartTab first and then drive the catalogue or outfit tab.
 */
using System;
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class InventoryPopup : Popup
{
	public enum TabPaths{ InventoryTab, OutfitTab, CatalogueTab, FriendsTab, SettingsTab, VouchersTab, SubscriptionTab, ChatTab, ProgressTab, AchievementsTab };

	[SerializeField] GameObject tabButtonPrefab;

	/// <summary>
	/// The list order sets each button's index and therefore its name. The first entry is the
	/// default start path after Disable. Only paths listed here have keys in tabButtons.
	/// </summary>
	List<TabPaths> availableTabs = new List<TabPaths>(){TabPaths.InventoryTab, TabPaths.OutfitTab, TabPaths.CatalogueTab, TabPaths.SubscriptionTab, TabPaths.SettingsTab, TabPaths.VouchersTab, TabPaths.AchievementsTab};
	
	Dictionary<TabPaths, Tab> tabs = new Dictionary<TabPaths, Tab>();
	Dictionary<TabPaths, TabButton> tabButtons = new Dictionary<TabPaths, TabButton>();

	UIGrid tabButtonGrid;

	LocalizedObject titleLocalizedObject;

	TabButton selectedButton;
	TabPaths startTab;

	public Dictionary<TabPaths, Tab> Tabs{get{return tabs;}}
	public Dictionary<TabPaths, TabButton> TabButtons{get{return tabButtons;}}

	/// <summary>
	/// This reads selectedButton without a check, so it is only usable while a tab is selected.
	/// </summary>
	public TabPaths SelectedPath{ get{ return selectedButton.ID; } }
	public Tab SelectedTab{ get{ return selectedButton != null? tabs[selectedButton.ID] : null; } }

	public TabPaths StartTab
	{
		set
		{
			startTab = value;
			
			if(Enabled == true)
			{
				// When the requested tab is already selected, it is cleared instead of reselected.
				if(selectedButton.ID != startTab)
					UpdateSelection(startTab);
				else
					SelectedTab.Clear();
			}
			else
			{
				CataloguePreviousButton.ResetPrevious();

				if(value == TabPaths.SubscriptionTab)
					Manager<AnalyticsManager>.Instance.VIPPopupSeen();

				// An assigned popup is hidden rather than left as is, so this popup opens over it.
				Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, Manager<MenuManager>.Instance.Popups.Assigned? MenuManager.DisableTypes.Hide : MenuManager.DisableTypes.None, MenuManager.EnableTypes.Enable);
			}
		}
	}

	public void FocusCurrency()
	{
		// A focused item with an outfit category leads to OutfitTab. Any other case, including no
		// focused item, leads to CatalogueTab.
		StartTab = CataloguePreviousButton.FocusedItem != null? CataloguePreviousButton.FocusedItem.LinkedOutfitCategory != null? TabPaths.OutfitTab : TabPaths.CatalogueTab : TabPaths.CatalogueTab;
		(SelectedTab as StoreTab<CatalogueBadge>).FocusCurrency();
	}

	public override void InitializeBase()
	{
		// PopupPanel and TitleBar are cached here only when this anchor layout exists, ahead of
		// base.InitializeBase. The lines after the base call read both keys.
		if(transform.FindChild("Anchor_TopLeft/PopupPanel") != null)
		{	
			cachedTransforms.Add("PopupPanel", transform.FindChild("Anchor_TopLeft/PopupPanel"));
			cachedTransforms.Add("TitleBar", transform.FindChild("Anchor_Top/TitleBar/Title/Title"));
		}

		base.InitializeBase();

		cachedTransforms.Add("TabPanel", cachedTransforms["PopupPanel"].FindChild("Content/TabPanel"));
		cachedTransforms.Add("TabButtonGrid", cachedTransforms["PopupPanel"].FindChild("Content/TabButtonGrid"));

		tabButtonGrid = cachedTransforms["TabButtonGrid"].GetComponent<UIGrid>();
		titleLocalizedObject = cachedTransforms["TitleBar"].GetComponent<LocalizedObject>();

		availableTabs.HandleAction(p=>InitTab(p, availableTabs.IndexOf(p), cachedTransforms["TabButtonGrid"]));

		tabButtonGrid.Reposition();
	}

	/// <summary>
	/// Because index comes from IndexOf, targetType equals type. A child of TabPanel named exactly
	/// like the path, such as "CatalogueTab", is expected.
	/// </summary>
	void InitTab(TabPaths type, int index, Transform parent)
	{
		string tabName = type.ToString();
		TabPaths targetType = availableTabs[index];

		cachedTransforms.Add(tabName, cachedTransforms["TabPanel"].FindChild(tabName));

		TabButton tabButton = InitializeObject(tabButtonPrefab, index.ToID() + "_" + tabName, parent) as TabButton;
		tabButton.Initialize(targetType);
		tabButtons.Add(targetType, tabButton);
		
		// AchievementsTab gets a button but no entry in tabs.
		if(type != TabPaths.AchievementsTab)
		{
			tabs.Add(targetType, cachedTransforms[tabName].GetComponent(typeof(Tab)) as Tab);
			tabs[targetType].InitializeBase();
		}
	}

	public override void Enable()
	{
		base.Enable();
		
		// Selects the path that StartTab stored before the popup was opened.
		UpdateSelection(startTab);

		tabButtonGrid.Reposition();
	}

	public override void Show()
	{
		base.Show();
		
		// Show, Unlock and Lock are forwarded only when a tab is selected.
		if(SelectedTab != null)
			SelectedTab.Show();
	}

	public override void Unlock()
	{
		base.Unlock();

		if(SelectedTab != null)
			SelectedTab.Unlock();
	}

	public override void Disable()
	{
		base.Disable();

		// Deselecting disables the current tab, and resetting startTab makes the next plain open
		// land on InventoryTab.
		UpdateSelection((TabButton)null);

		startTab = availableTabs[0];
	}

	public override void Lock()
	{
		base.Lock();

		if(SelectedTab != null)
			SelectedTab.Lock();
	}

	public override void Close()
	{
		// When a previous popup is recorded, it is reopened by its type name and this one is
		// disabled. Otherwise the popup closes normally.
		if(Manager<MenuManager>.Instance.Popups.Previous != null)
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
		else
			base.Close();
	}

	public void UpdateSelection(TabPaths type)
	{
		UpdateSelection(tabButtons[type]);
	}
	
	/// <summary>
	/// Selecting the same button again does nothing. Otherwise the old button and tab are turned
	/// off before the new one is set. Passing null only deselects. The title key is the upper-cased
	/// path, so CatalogueTab gives CATALOGUETAB.
	/// </summary>
	public void UpdateSelection(TabButton _selectedButton)
	{
		if(selectedButton != _selectedButton)
		{
			if(selectedButton != null)
			{
				selectedButton.UpdateSelected(false);
				tabs[selectedButton.ID].Disable();
			}
			
			selectedButton = _selectedButton;

			if(selectedButton != null)
			{
				if(selectedButton.ID == TabPaths.CatalogueTab)
					Manager<AnalyticsManager>.Instance.CatalogueOpened();
				
				titleLocalizedObject.UpdateLabel(selectedButton.ID.ToString().ToUpper());
				Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenTab, selectedButton.ID);
				selectedButton.UpdateSelected(true);
				tabs[selectedButton.ID].Enable();
			}
		}
	}

	public void BuyCredits()
	{
		if(Manager<TutorialManager>.Instance.IntroTutorial == true)
			return;

		// The or-test short-circuits, so the cast to CatalogueTab happens only while that tab is
		// selected. Focus moves only when the player is not already on the currency category.
		if(SelectedPath != TabPaths.CatalogueTab || (SelectedTab as CatalogueTab).SelectedCategory.Type != CatalogueContent.ContentTypes.Currency)
			FocusCurrency();
	}

	public void CloseInventory()
	{
		if(Manager<TutorialManager>.Instance.IntroTutorial == true)
			return;
		
		Close();
	}

	public void FocusInCatalogueTab(Item item)
	{
		// The tab is selected first. Then its category is updated and the button whose Category
		// matches is selected with the item focused.
		StartTab = TabPaths.CatalogueTab;
		
		(tabs[TabPaths.CatalogueTab] as CatalogueTab).UpdateCategory(item.LinkedCatalogueCategory, null, false, true);
		(tabs[TabPaths.CatalogueTab] as CatalogueTab).UpdateSelectionWithFocus((tabs[TabPaths.CatalogueTab] as CatalogueTab).CatalogueTabButtons.Find(b=>b.Category == item.LinkedCatalogueCategory), item);
	}
	
	public void FocusInOutfitTab(Item item)
	{
		StartTab = TabPaths.OutfitTab;
		
		(tabs[TabPaths.OutfitTab] as OutfitTab).UpdateCategory(item.LinkedOutfitCategory, null, false, true);
		(tabs[TabPaths.OutfitTab] as OutfitTab).UpdateSelectionWithFocus((tabs[TabPaths.OutfitTab] as OutfitTab).CatalogueTabButtons.Find(b=>b.Category == item.LinkedOutfitCategory), item);
	}

	public CatalogueCategory GetCatalogueCategory(ItemCategoryData itemCategoryData)
	{
		return (tabs[TabPaths.CatalogueTab] as CatalogueTab).GetCategory(itemCategoryData);
	}

	public CatalogueCategory GetOutfitCategory(ItemCategoryData itemCategoryData)
	{
		return (tabs[TabPaths.OutfitTab] as OutfitTab).GetCategory(itemCategoryData);
	}

	public void GoToCatalogueCategory(CatalogueCategory category)
	{
		StartTab = TabPaths.CatalogueTab;
		(tabs[TabPaths.CatalogueTab] as CatalogueTab).UpdateSelection((tabs[TabPaths.CatalogueTab] as CatalogueTab).CatalogueTabButtons.Find(b=>b.Category == category));
	}

	public void GoToOutfitCategory(CatalogueCategory category)
	{
		StartTab = TabPaths.OutfitTab;
		(tabs[TabPaths.OutfitTab] as OutfitTab).UpdateSelection((tabs[TabPaths.OutfitTab] as OutfitTab).CatalogueTabButtons.Find(b=>b.Category == category));
	}

	public void GoToCatalogueCategory(ItemCategoryData itemCategoryData)
	{
		// The UpdateCategory overload turns the category data into a CatalogueCategory, and the
		// method then delegates.
		GoToCatalogueCategory((tabs[TabPaths.CatalogueTab] as CatalogueTab).UpdateCategory(itemCategoryData));
	}

	public void GoToOutfitCategory(ItemCategoryData itemCategoryData)
	{
		GoToOutfitCategory((tabs[TabPaths.OutfitTab] as OutfitTab).UpdateCategory(itemCategoryData));
	}

	public void QuitGame()
	{
		// The coroutine runs on GameManager, so it is tied to that object and not to this popup
		// being active.
		Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.QuitGame());
	}
}
