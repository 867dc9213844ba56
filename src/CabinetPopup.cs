/*
 * Moves items between the inventory and the cabinet, called storage in the labels. A mode flag
 * picks which collection is shown and which is the destination; Switch flips it, and UpdateMode
 * rebuilds the titles, the page count and the badges. The cabinet is shown 15 badges per page,
 * while the inventory has no paging. Stacks picked into the selection are hidden from the shown
 * badges, and badges the destination cannot take are marked inactive. Transfer fills existing
 * destination stacks before moving the rest, then saves.
 */
using System.Collections.Generic;
using UnityEngine;

public class CabinetPopup : CollectionPopup
{
	private LocalizedObject titleLocalizedObject;
	private LocalizedObject switchLocalizedObject;
	private LocalizedObject transferLocalizedObject;
	private LocalizedObject descriptionLocalizedObject;

	/// <summary>
	/// True shows the inventory and sends items to the cabinet. Disable resets it to true and the
	/// cabinet to its first page.
	/// </summary>
	private bool inventoryMode = true;
	private int cabinetPage = 0;
	private int cabinetPageCount = 1;

	private ItemCollection OriginCollection
	{
		get
		{
			return inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Inventory : Manager<GameManager>.Instance.ItemSystem.Cabinet;
		}
	}
	
	private ItemCollection TargetCollection
	{
		get
		{
			return inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Cabinet : Manager<GameManager>.Instance.ItemSystem.Inventory;
		}
	}
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Inventory", cachedTransforms["PopupPanel"].FindChild("Content/Inventory"));
		cachedTransforms.Add("Cabinet", cachedTransforms["PopupPanel"].FindChild("Content/Cabinet"));
		
		cachedTransforms.Add("NextDisabled", cachedTransforms["PopupPanel"].FindChild("Content/NextButton/BackgroundDisabled"));
		cachedTransforms.Add("PreviousDisabled", cachedTransforms["PopupPanel"].FindChild("Content/PreviousButton/BackgroundDisabled"));
		
		titleLocalizedObject = cachedTransforms["TitleBar"].GetComponent<LocalizedObject>();
		switchLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/SwitchButton/Title").GetComponent<LocalizedObject>();
		
		transferLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/TransferButton/Title").GetComponent<LocalizedObject>();
		descriptionLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/Title").GetComponent<LocalizedObject>();
	}
	
	protected override void Initialize ()
	{
		// Matches the 15 items per cabinet page used for paging.
		badgeCount = 15;
		
		base.Initialize ();
	}
	
	public override void Enable()
	{
		base.Enable();
		UpdateMode();
	}
	
	public override void Disable()
	{
		base.Disable ();
		
		inventoryMode = true;
		cabinetPageCount = 1;
		cabinetPage = 0;
	}
	
	public void UpdateCollection(ItemCollection collection, bool clearSelection = true)
	{
		if(this.collection != null)
		{
			collection.Changed = true;
		}
		
		this.collection = collection;
		
		// The inventory always starts at index 0; the cabinet starts at its page times 15, so page
		// 2 starts at item 30.
		int startIndex = inventoryMode ? 0 : cabinetPage * 15;
		
		// Items whose current stage is locked are passed as the inactive condition.
		UpdateCollection(i => i.CurrentStage.IsLocked(), startIndex, clearSelection);

		// The paging buttons show as disabled in inventory mode and at either end of the cabinet
		// pages.
		cachedTransforms["NextDisabled"].gameObject.SetActive(inventoryMode || !HasNextPage);
		cachedTransforms["PreviousDisabled"].gameObject.SetActive(inventoryMode || !HasPreviousPage);
	}
	
	protected override ItemBadge UpdateCollectionBadge (Item collectionObject, System.Predicate<Item> inactiveCondition)
	{
		ItemBadge freeBadge = base.UpdateCollectionBadge(collectionObject, inactiveCondition);
		
		if(freeBadge != null)
		{
			ItemBadge currentSelected = itemSelectionBadges.Find(b => b.Item == freeBadge.Item);
		
			if(currentSelected != null)
			{
				// Hides the stacks already picked into the selection: a badge with 5 stacks, of
				// which 2 are selected, is counted down to 3. Reaching 0 clears its information
				// instead of updating the stack count.
				int stacksLeftToShow = freeBadge.Stacks - currentSelected.Stacks;
				
				while(freeBadge.Stacks > stacksLeftToShow)
				{
					freeBadge.Stacks--;
					
					if(freeBadge.Stacks == 0)
					{
						freeBadge.UpdateInformation(false);
					}
					else
					{
						freeBadge.UpdateStacks();
					}
				}
			}
		}
		
		return freeBadge;
	}
	
	protected override void UpdateInactive ()
	{
		// Totals the selected stacks per item ID, so the destination limit is checked against
		// everything picked and not one badge at a time.
		Dictionary<string, int> items = new Dictionary<string, int>();
		
		foreach(ItemBadge itemBadge in itemSelectionBadges.FindAll(b => b.Occupied))
		{
			if(items.ContainsKey(itemBadge.Item.ID))
			{
				items[itemBadge.Item.ID] += itemBadge.Stacks;
			}
			else
			{
				items.Add(itemBadge.Item.ID, itemBadge.Stacks);
			}
		}
		
		// A badge is inactive when it is free, when its effective stacks are neutral, or when the
		// destination would reach its maximum for that item with the selected counts.
		itemBadges.HandleAction(b => b.UpdateInactive(b.Free || b.EffectiveStacks.IsNeutral() || TargetCollection.ReachedMax(items, b.Item.ID)));
	}
	
	public void Switch()
	{
		inventoryMode = !inventoryMode;
		
		UpdateMode();
	}

	public void UpdateMode()
	{
		cachedTransforms["Inventory"].gameObject.SetActive(inventoryMode);
		cachedTransforms["Cabinet"].gameObject.SetActive(!inventoryMode);
		
		string title = inventoryMode ? "INVENTORY" : "STORAGE";
		string switchTitle = inventoryMode ? "STORAGE" : "INVENTORY";
		
		titleLocalizedObject.UpdateLabel(string.Empty, titleLocalizedObject.GetString(title).ToUpper());
		switchLocalizedObject.UpdateLabel(string.Empty, titleLocalizedObject.GetString(switchTitle).ToUpper());
		transferLocalizedObject.UpdateLabel(string.Empty, titleLocalizedObject.GetString(switchTitle).ToUpper());
		descriptionLocalizedObject.UpdateLabel(string.Empty, titleLocalizedObject.GetString(title).ToLower(), titleLocalizedObject.GetString(switchTitle).ToLower());
		
		if(!inventoryMode)
		{
			// For example, 31 cabinet items give ceil(31 / 15) = 3 pages.
			cabinetPageCount = Mathf.CeilToInt(Manager<GameManager>.Instance.ItemSystem.Cabinet.Objects.Count / 15f);
			// Pulls an out-of-range page back to the last page; with zero pages Min keeps it at 0.
			cabinetPage = cabinetPage >= cabinetPageCount ? IntExtensions.Min(cabinetPageCount - 1, 0) : cabinetPage;
		}
		
		UpdateCollection(inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Inventory : Manager<GameManager>.Instance.ItemSystem.Cabinet);
	}
	
	public void Transfer() 
	{
		if(itemSelectionBadges.Find(b => b.Occupied) == null)
		{
			return;
		}

		OriginCollection.Changed = true;
		TargetCollection.Changed = true;
		
		foreach(ItemBadge itemBadge in itemSelectionBadges.FindAll(b => b.Occupied))
		{
			// When ReachedMax reports no room for this item and count, the badge is only cleared.
			if(!TargetCollection.ReachedMax(itemBadge.Item.ID, itemBadge.Stacks))
			{
				List<Item> items = TargetCollection.StackObjects(itemBadge.Item.ID);
				
				foreach(Item item in items)
				{
					// Fills existing stacks of the same item first, each up to its free room. With
					// 7 selected and 3 left on the first stack, 3 move and 4 remain for the next
					// stack.
					int addStacks = itemBadge.Stacks <= TargetCollection.StacksLeft(item) ? itemBadge.Stacks : TargetCollection.StacksLeft(item);
					
					bool isReadOnly = Manager<GameManager>.Instance.ItemSystem.TransferObject(OriginCollection, TargetCollection, itemBadge.Item, addStacks, inventoryMode);

					itemBadge.Stacks -= addStacks;
					
					if(itemBadge.Stacks == 0)
					{
						if(isReadOnly)
						{
							itemBadge.Item.RemoveObject();
						}
						
						break;
					}
				}
				
				if(itemBadge != null && itemBadge.Stacks > 0)
				{
					// Whatever the existing stacks could not hold is transferred with the extra
					// true flag.
					Manager<GameManager>.Instance.ItemSystem.TransferObject(OriginCollection, TargetCollection, itemBadge.Item, itemBadge.Stacks, inventoryMode, true);
				}
			}
			
			itemBadge.Clear();
		}
		
		HandleData.SaveGame();
	}
	
	/// <summary>
	/// Never true in inventory mode. It is true while another page follows, as on page 1 of 3.
	/// </summary>
	private bool HasNextPage { get {return !inventoryMode && cabinetPageCount > 1 && cabinetPage + 1 < cabinetPageCount; }}
	
	public void Next()
	{
		if(HasNextPage)
		{
			cabinetPage++;
			// Keeps the current selection while paging.
			UpdateCollection(collection, false);		
		}
	}

	private bool HasPreviousPage { get {return !inventoryMode && cabinetPageCount > 1 && cabinetPage - 1 >= 0; }}
	
	public void Previous()
	{
		if(HasPreviousPage)
		{
			cabinetPage--;
			UpdateCollection(collection, false);
		}
	}
}
