/*
 * Builds the list of items shown in the in-game quick inventory bar, filtered by what the player
 * can do at the moment. GetItems picks a filter through GetFilterType, which checks fishing bait,
 * then burying, then farming, then dropping. It rebuilds the list through UpdateInventory and
 * AddFilteredItem only when the filter has changed, and the base QuickMenu then lays the list out
 * onto buttons. For fishing, farming and burying, the owned items are topped up with catalogue
 * items. AddItem, RemoveItem and SwitchItem patch single buttons after inventory changes, and
 * UseSelection starts the action for the selected button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuickInventory : QuickMenu<QuickInventoryButton>
{
	public enum FilterTypes
	{
		None,
		Dropping,
		Fishing,
		Farming,
		Burying
	}
	
	#region Private Variables
	
	/// <summary>
	/// Filter from the latest GetItems call; it decides which items AddFilteredItem accepts and
	/// which action UseSelection starts.
	/// </summary>
	private FilterTypes filterType;
	/// <summary>
	/// Filter in effect before the latest manual GetFilterType call; GetItems and
	/// UpdateQuickMenuButtons compare it with filterType to skip rebuilding when nothing changed.
	/// </summary>
	private FilterTypes lastFilterType;
	/// <summary>
	/// Set from outside. While it is not None, GetItems empties the bar when the filter falls back
	/// to Dropping, and an empty result does not cancel the player's action.
	/// </summary>
	private FilterTypes automaticFilterType;
	/// <summary>
	/// Catalogue category names per filter, used by UpdateInventory to top up the bar; None and
	/// Dropping have no entry, so they are never topped up.
	/// </summary>
	private Dictionary<FilterTypes, List<string>> autoFillCategories;
	private QuickInventoryButton selectedButton;
	
	#endregion
	
	#region Constructors
	
	public QuickInventory() : base()
	{
		// Keys hold enum value names turned into strings with ToString, which UpdateInventory
		// passes to the catalogue as category names.
		autoFillCategories = new Dictionary<FilterTypes, List<string>>
		{
			{ FilterTypes.Burying, new List<string> { ItemFloraData.FloraTypes.Seedbox.ToString() } },
			{ FilterTypes.Fishing, new List<string> { ItemConsumptionData.ConsumptionTypes.FishFood.ToString() } },
			{ FilterTypes.Farming, new List<string> { ItemConsumptionData.ConsumptionTypes.Fruit.ToString(), ItemFloraData.FloraTypes.FlowerBulb.ToString() } }
		};
	}
	
	#endregion
	
	#region Public Properties
	
	/// <summary>
	/// Gets the type of the inventory filter.
	/// </summary>
	/// <value>
	/// The type of the filter.
	/// </value>
	public FilterTypes FilterType
	{
		get
		{
			return filterType;
		}
	}

	/// <summary>
	/// Gets the action associated with the current filter type.
	/// </summary>
	/// <value>
	/// The action.
	/// </value>
	public Character.Actions Action
	{
		get
		{
			// Fishing shares the Dropping action; None and any other value give Actions.None.
			switch (filterType)
			{
				case FilterTypes.Dropping:
				case FilterTypes.Fishing:
					return Character.Actions.Dropping;
				case FilterTypes.Farming:
					return Character.Actions.Farming;
				case FilterTypes.Burying:
					return Character.Actions.Burying;
				default:
					return Character.Actions.None;
			}
		}
	}

	/// <summary>
	/// Gets or sets the type of the automatically selected filter.
	/// </summary>
	/// <value>
	/// The type of the automatic filter.
	/// </value>
	public FilterTypes AutomaticFilterType
	{
		get
		{
			return automaticFilterType;
		}
		set
		{
			automaticFilterType = value;
		}
	}

	/// <summary>
	/// Gets the selected button.
	/// </summary>
	/// <value>
	/// The selected button.
	/// </value>
	public QuickInventoryButton SelectedButton
	{
		get
		{
			return selectedButton;
		}
	}

	/// <summary>
	/// Gets the selected item.
	/// </summary>
	/// <value>
	/// The selected item.
	/// </value>
	public Item SelectedItem
	{
		get
		{
			return (selectedButton != null)? selectedButton.Item : null;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance can use bait.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if this instance can use bait; otherwise, <see langword="false"/>.
	/// </value>
	public bool CanUseBait
	{
		get
		{
			// Bait can be used only while fishing, with no bait already out and no fish biting.
			return Manager<GameManager>.Instance.Player.IsFishing && Manager<GameManager>.Instance.FishSystem.FishfoodUsed == null && Manager<GameManager>.Instance.FishSystem.FishBiting == null;
		}
	}

	public bool CanBury
	{
		get
		{
			// A grid location equal to Vector3.zero is treated as no valid burying spot near the
			// player.
			return GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "Burying", false, false) != Vector3.zero;
		}
	}
	
	public bool CanFarm
	{
		get
		{
			// Farming needs the player outdoors and either a valid farming grid location or farm
			// ground at the player's data position.
			return Manager<GameManager>.Instance.Player.Outside && (GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "Farming", false, false) != Vector3.zero || Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt(Manager<GameManager>.Instance.Player.DataPositionX, Manager<GameManager>.Instance.Player.DataPositionZ));
		}
	}

	public bool CanDrop
	{
		get
		{
			// Relies on enum order: every world at or before World allows dropping, plus the
			// Tent.
			return Manager<GameManager>.Instance.Player.World3D.World <= World3D.Worlds.World || Manager<GameManager>.Instance.Player.World3D.World == World3D.Worlds.Tent;
		}
	}
	
	#endregion
	
	#region Public Event Methods
	
	public override void InitializeBase()
	{
		// Both counts must be set before base.InitializeBase, which creates buttonCount buttons
		// and sizes the bar from buttonsVisible.
		buttonsVisible = Constants.QUICK_INVENTORY_ITEMS_VISIBLE;
		buttonCount = Constants.MAX_QUICK_ITEMS;
		
		// Bar must be cached here because the base method looks up Items beneath it.
		cachedTransforms.Add("Bar", transform.FindChild("QuickInventoryPanel/BarOffset/Bar"));
		cachedTransforms.Add("ExpandButton", cachedTransforms["Bar"].FindChild("ExpandButton"));
		cachedTransforms.Add("ExpandIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Expand"));
		cachedTransforms.Add("CloseIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Close"));
		
		base.InitializeBase();
	}
	
	public override void UpdateDragCamera()
	{
		// Only the x origin is divided by the resolution factor; the base call then recomputes the
		// camera size and refreshes the bar if it is open.
		itemCamera.rect = new Rect(cameraRect.x / Manager<MenuManager>.Instance.ResolutionFactor, cameraRect.y, cameraRect.width, cameraRect.height);

		base.UpdateDragCamera();
	}

	public override void ToggleQuickMenu()
	{
		base.ToggleQuickMenu();

		// Open is read after the base toggle, so the tutorial gets the new state.
		Manager<TutorialManager>.Instance.CheckConditions(Manager<MenuManager>.Instance.QuickInventory.Open ? TutorialStep.Condition.QuickInventoryOpened : TutorialStep.Condition.QuickInventoryClosed);

		UpdateKamcord();
		
		// On close both filters return to None, so the next open sees a filter that differs from
		// lastFilterType and rebuilds the list.
		if (!open)
		{
			filterType = FilterTypes.None;
			lastFilterType = FilterTypes.None;
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(null);
		}
	}
	
	/// <summary>
	/// Only ever closes the menu. resetAll clears the automatic filter only if the menu really
	/// ended up closed, because ignoreOpen can keep it open.
	/// </summary>
	public void ToggleQuickMenuWithReset(bool resetAll)
	{
		if (open)
		{
			ToggleQuickMenu();
		}
		
		if (!open && resetAll)
		{
			automaticFilterType = FilterTypes.None;
		}
	}
	
	protected override void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		// By this point GetItems has already moved the previous filter into lastFilterType, so a
		// difference means the filter changed during this pass.
		if (forceUpdate || lastFilterType != filterType)
		{
			UpdateQuickInventoryButtons(forceUpdate: forceUpdate);
		}
	}
	
	/// <summary>
	/// Relies on the clip width the base call has just set. Example: 3 visible items with
	/// objectPanelSize 135 give a width of 405, so Items moves to x = -202.5 and Grid to -202.5
	/// plus half a button collider.
	/// </summary>
	private void UpdateQuickInventoryButtons(bool updateSelection = true, bool forceUpdate = false)
	{
		base.UpdateQuickMenuButtons(forceUpdate);
		
		if (updateSelection)
		{
			UpdateSelection(buttons[0]);
		}
		
		cachedTransforms["Items"].localPosition = new Vector3(-itemPanel.baseClipRegion.z * 0.5f, cachedTransforms["Items"].localPosition.y, cachedTransforms["Items"].localPosition.z);
		cachedTransforms["Bar"].localPosition = new Vector3(barWidth, 0.0f, 0.0f);
		cachedTransforms["Grid"].localPosition = new Vector3(-itemPanel.baseClipRegion.z * 0.5f + buttonCollider * 0.5f, 0.0f, 0.0f);
	}
	
	protected override int GetItems(Item suggestedItem = null)
	{
		// GetFilterType also stores the previous filter in lastFilterType, which the branches
		// below compare against.
		filterType = GetFilterType();
		
		// None and Dropping are both at or below Dropping; with an empty inventory and an empty
		// bar, the player's action is cancelled and nothing is shown.
		if (filterType <= FilterTypes.Dropping && Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.IsEmpty() && items.IsEmpty())
		{
			Manager<GameManager>.Instance.Player.Cancel();
			return 0;
		}
		else if (filterType == FilterTypes.None || (automaticFilterType != FilterTypes.None && filterType == FilterTypes.Dropping))
		{
			// No filter, or an automatic filter that fell back to Dropping, empties the bar and
			// the button icon; returning 0 makes UpdateQuickMenu close the menu.
			items.Clear();
			automaticFilterType = FilterTypes.None;
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(null);
			return 0;
		}
		else if (filterType == lastFilterType)
		{
			// An unchanged filter keeps the current list and only refreshes the icon.
			Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(SelectedItem);
			return items.Count;
		}
		
		UpdateInventory();
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.UpdateIcon(SelectedItem);
		
		// An empty result outside the intro tutorial returns 0, which closes the menu; the player
		// is cancelled only without an automatic filter and when no tutorial is hiding quick
		// inventory objects.
		if (items.IsEmpty() && !Manager<TutorialManager>.Instance.IntroTutorial)
		{
			if (automaticFilterType == FilterTypes.None)
			{
				if (!Manager<TutorialManager>.Instance.IsTutorialActive || Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty())
				{
					Manager<GameManager>.Instance.Player.Cancel();
				}
			}
			
			return 0;
		}
		
		return items.Count;
	}

	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Gets the type of the filter.
	/// </summary>
	/// <returns>The filter type.</returns>
	/// <param name="automatic">If set to <see langword="true"/> the filter is gotten automatically.</param>
	public FilterTypes GetFilterType(bool automatic = false)
	{
		// With automatic set, neither lastFilterType nor the player's action is touched.
		if (!automatic)
		{
			lastFilterType = filterType;
		}
		
		// Checks run in priority order: an inactive player who can use bait gets Fishing even when
		// burying is also possible.
		if (Manager<GameManager>.Instance.Player.IsInactive && CanUseBait)
		{
			return FilterTypes.Fishing;
		}
		else if(CanBury)
		{
			return FilterTypes.Burying;
		}
		else if(CanFarm)
		{
			return FilterTypes.Farming;
		}
		else if (CanDrop)
		{
			return FilterTypes.Dropping;
		}
		
		if (!automatic)
		{
			Manager<GameManager>.Instance.Player.Cancel();
		}
		
		return FilterTypes.None;
	}

	/// <summary>
	/// Updates the inventory.
	/// </summary>
	public void UpdateInventory()
	{
		// Rebuilt from scratch: owned inventory objects that pass AddFilteredItem come first.
		items.Clear();
		Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.ForEach(i => AddFilteredItem(i));
		
		// Topping up happens only outside the intro tutorial, while buttons remain free, and for
		// filters that have catalogue categories.
		if (!Manager<TutorialManager>.Instance.IntroTutorial && items.Count < buttonCount && autoFillCategories.ContainsKey(filterType))
		{
			// Each category gets an equal, rounded-down share of the free buttons: 15 buttons, 4
			// owned items and the two Farming categories give floor(11 / 2) = 5 each.
			var ceil = Mathf.FloorToInt((float)(buttonCount - items.Count) / (float)autoFillCategories[filterType].Count);
			
			foreach (var category in autoFillCategories[filterType])
			{
				var info = ((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).GetCategory(category);
				// Candidates are allowed by the tutorial, not owned up to their maximum, not
				// already in the bar, and listed by the catalogue (purchasable) unless they are the
				// tutorial's highlighted item.
				var possibleItems = info.Items.FindAll(i => Manager<TutorialManager>.Instance.IsItemAllowed(i) && !Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects(i.Data.ID) && items.Find(i2 => i2.ID == i.ID) == null && (i.Data.IsPurchasable(false, false, false, false) || Manager<TutorialManager>.Instance.TutorialInfo.ShowItems && !Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty() && i.ID == Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs[0]));
				var index = 0;

				// Draws random candidates until the category's share is reached, and the last
				// category keeps drawing to fill every free button; in the example above Fruit
				// adds up to 5, then FlowerBulb up to 6. During a tutorial that shows items,
				// drawing also goes on while its first hidden item is still a candidate.
				while ((possibleItems.IsFilled() && (index < ceil || category == autoFillCategories[filterType].Last() && items.Count < buttonCount)) || Manager<TutorialManager>.Instance.IsTutorialActive && Manager<TutorialManager>.Instance.TutorialInfo.ShowItems && !Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty() && possibleItems.Contains(possibleItems.Find(i => i.ID == Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs[0])))
				{
					index ++;

					items.Add(possibleItems.RandomEntry());
					// Removing the drawn entry keeps it from being drawn twice.
					possibleItems.Remove(items.Last());
				}
			}
		}
		
		// Only the Dropping list is sorted, with the comparer chosen by whether the player is
		// inside.
		if (filterType == FilterTypes.Dropping)
		{
			if (Manager<GameManager>.Instance.Player.Inside)
			{
				items.Sort(SortInside);
			}
			else
			{
				items.Sort(SortOutside);
			}
		}
		
		// Screenshot button visibility depends on the new item count.
		UpdateKamcord();
	}
	
	/// <summary>
	/// Adds the filtered item.
	/// </summary>
	/// <param name="item">The item.</param>
	public bool AddFilteredItem(Item item)
	{
		// Each filter checks a different stage flag. Burying rejects items that are also farmable,
		// so those items appear only under Farming. An accepted item gets its appearance created
		// as it joins the list.
		if (((filterType == FilterTypes.Fishing && item.CurrentStage.IsFishingFood) || (filterType == FilterTypes.Farming && item.CurrentStage.IsFarmable) || (filterType == FilterTypes.Burying && item.CurrentStage.IsBuriable && !item.CurrentStage.IsFarmable) || (filterType == FilterTypes.Dropping && item.CurrentStage.IsDroppable)) && Manager<TutorialManager>.Instance.IsItemAllowed(item))
		{
			items.Add(item);
			item.CreateItemAppearence();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the selection.
	/// </summary>
	public void UseSelection()
	{
		if (SelectedItem == null)
		{
			return;
		}
		
		// Requires items and an active player, except that bait may be used while the player is
		// fishing.
		if (items.IsFilled() && (Manager<GameManager>.Instance.Player.IsInactive == false || (filterType == FilterTypes.Fishing && Manager<GameManager>.Instance.Player.IsFishing)))
		{
			switch (filterType)
			{
				case FilterTypes.Fishing:
					// Bait is used at once and closes the bar, and then the automatic filter is
					// cleared.
					Manager<GameManager>.Instance.ItemSystem.UseItem(SelectedItem);
					ToggleQuickMenu();
					automaticFilterType = FilterTypes.None;
					break;
				case FilterTypes.Dropping:
				case FilterTypes.Farming:
				case FilterTypes.Burying:
					var targetArea = Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea;
					// The squared distance to the drop indicator's target is compared with
					// DropAnimationDistance to decide whether to animate.
					var animate = (Manager<GameManager>.Instance.Player.CachedTransform.position - targetArea).sqrMagnitude > Manager<GameManager>.Instance.Player.DropAnimationDistance;

					// The action is found by the filter's name, with None as fallback, so
					// Dropping, Farming and Burying must match Character.Actions names.
					Manager<GameManager>.Instance.ItemSystem.StartAction(selectedButton.Item, HandleData.StringToEnum<Character.Actions>(Character.Actions.None, filterType.ToString()), Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea, animate, true);
					break;
			}
		}
	}

	/// <summary>
	/// Adds the item.
	/// </summary>
	/// <param name="item">The item.</param>
	public void AddItem(Item item)
	{
		// A non-null result from StackObject is only refreshed on its button; otherwise the new
		// item itself is placed.
		var other = item.Data.Collection.StackObject(item.Data.ID, true);

		if (other == null)
		{
			// A button showing the item's resource component gets the owned item in its place,
			// both in the list and on the button.
			var resource = item.Resource.Component;
			var button = buttons.Find(b => b.Item == resource);

			if (button != null)
			{
				items.Replace(resource, item);
				button.UpdateButton(item);
			}
			else if (AddFilteredItem(item))
			{
				// Otherwise a matching item takes the first free button, the grid is repositioned
				// and the selection returns to the first button.
				button = buttons.Find(q => q.Free);
				
				if (button != null)
				{
					button.UpdateButton(item);
					
					itemGrid.Reposition();
					UpdateQuickInventoryButtons(true, false);
				}
			}
		}
		else
		{
			UpdateButton(other);
		}
		
		UpdateKamcord();
	}

	/// <summary>
	/// Updates the Kamcord button
	/// </summary>
	private void UpdateKamcord()
	{
		var button = Manager<MenuManager>.Instance.BaseObjects.ScreenshotButton;
		// Visible when the bar is closed, or when the item count, passed through Max with the
		// rounded visible constant, is below that constant scaled by resolution factor over the
		// menu's x scale.
		var visible = !open || items.Count.Max(Mathf.RoundToInt(Constants.QUICK_INVENTORY_ITEMS_VISIBLE)) < Mathf.RoundToInt(Constants.QUICK_INVENTORY_ITEMS_VISIBLE * (Manager<MenuManager>.Instance.ResolutionFactor / Manager<MenuManager>.Instance.InGameMenu.CachedTransform.localScale.x));

		button.UpdateVisibility(visible);
	}
	
	/// <summary>
	/// Switches the item with another.
	/// </summary>
	/// <param name="storedItem">The stored item.</param>
	/// <param name="targetItem">The target item.</param>
	public void SwitchItem(Item storedItem, Item targetItem)
	{
		// Only a storedItem shown on a button is replaced, on that button and at the same list
		// index.
		var button = buttons.Find(b => b.Item == storedItem);
		
		if (button != null)
		{
			button.UpdateButton(targetItem);
			items[items.IndexOf(storedItem)] = targetItem;
		}
		
		UpdateKamcord();
	}
	
	/// <summary>
	/// Removes the item.
	/// </summary>
	/// <param name="item">The item.</param>
	public void RemoveItem(Item item)
	{
		// Ignored while closed, because opening rebuilds the list.
		if (!open)
		{
			return;
		}
		
		// A purchasable entry is resolved to the owned, non-purchasable item with the same ID; if
		// the list has none, nothing changes.
		if (item.IsQuickPurchasable)
		{
			var removedItem = items.Find(i => !i.IsQuickPurchasable && i.ID == item.ID);
			
			if (removedItem != null)
			{
				item = removedItem;
			}
			else
			{
				return;
			}
		}
		
		// Only an item without stacks, or with at most one effective stack, leaves its button;
		// larger stacks just refresh their button.
		if (!item.CurrentStage.InventoryData.HasStacks || item.CurrentStage.InventoryData.EffectiveStacks() <= 1)
		{
			var button = buttons.Find(q => q.Item == item);
			
			if (button != null)
			{
				var resource = item.Resource.Component;
				
				// A quick-purchasable resource takes the item's place outside the intro tutorial;
				// otherwise the button is emptied, or the bar closes if this was the last item.
				if (resource.IsQuickPurchasable && !Manager<TutorialManager>.Instance.IntroTutorial)
				{
					items.Replace(item, resource);
					button.UpdateButton(resource);
				}
				else if (items.Count > 1)
				{
					items.Remove(item);
					button.UpdateButton((Item)null);
					
					// Clearing the selection first lets UpdateQuickInventoryButtons select the
					// first button afresh.
					UpdateSelection(null);
					UpdateQuickInventoryButtons();
				}
				else
				{
					ToggleQuickMenu();
				}
			}
		}
		else
		{
			UpdateButton(item);
		}
		
		UpdateKamcord();
	}
	
	/// <summary>
	/// Refreshes only a button that already shows this item.
	/// </summary>
	private void UpdateButton(Item item)
	{
		var button = buttons.Find(q => q.Item == item);
		
		if (button != null)
		{
			button.UpdateButton(item);
		}
	}
	
	/// <summary>
	/// Deselects the old button before selecting the new one; null clears the selection, and
	/// passing the current button does nothing.
	/// </summary>
	public void UpdateSelection(QuickInventoryButton _selectedButton)
	{
		if (selectedButton != _selectedButton)
		{
			if (selectedButton != null)
			{
				selectedButton.UpdateSelected(false);
			}
			
			selectedButton = _selectedButton;
			
			if (selectedButton != null)
			{
				selectedButton.UpdateSelected(true);
			}
		}
	}
	
	public QuickInventoryButton FindButton(string itemID)
	{
		// Returns null when no occupied button holds the ID.
		return buttons.Find(q => q.Occupied && q.Item.ID == itemID);
	}
	
	/// <summary>
	/// Does nothing while closed; otherwise it rebuilds the list for the current filter without
	/// running GetFilterType, then lays it out again.
	/// </summary>
	public void UpdateItemButtons(bool updateSelection)
	{
		if (open)
		{
			UpdateInventory();
			UpdateQuickInventoryButtons(updateSelection);
		}
	}
	
	#endregion
	
	#region Private Methods

	/// <summary>
	/// Compares inventory items to be sorted when the player is outside.
	/// </summary>
	/// <returns>The comparison result.</returns>
	/// <param name="a">The first item.</param>
	/// <param name="b">The second item.</param>
	private int SortOutside(Item a, Item b)
	{
		// Decorations sort first; outside, non-furniture then comes before furniture, since false
		// compares lower than true.
		var decorationComparison = b.CurrentStage.IsDecoration.CompareTo(a.CurrentStage.IsDecoration);

		if (decorationComparison != 0)
		{
			return decorationComparison;
		}

		return a.CurrentStage.IsFurniture.CompareTo(b.CurrentStage.IsFurniture);
	}

	/// <summary>
	/// Compares inventory items to be sorted when the player is inside.
	/// </summary>
	/// <returns>The comparison result.</returns>
	/// <param name="a">The first item.</param>
	/// <param name="b">The second item.</param>
	private int SortInside(Item a, Item b)
	{
		var decorationComparison = b.CurrentStage.IsDecoration.CompareTo(a.CurrentStage.IsDecoration);

		if (decorationComparison != 0)
		{
			return decorationComparison;
		}

		// Inside, furniture comes before non-furniture once decorations are placed.
		return b.CurrentStage.IsFurniture.CompareTo(a.CurrentStage.IsFurniture);
	}
	
	#endregion
}
