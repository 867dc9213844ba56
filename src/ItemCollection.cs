/*
 * Holds one item collection on top of ObjectCollection<Item>. Each stack hook reads or writes the
 * item's current-stage InventoryData, and the mutators update it before calling base. Storing an
 * outfit marks it owned. Loading from a save Hashtable sends items to the collection their ID
 * belongs to, then restores quest stacks, stamina, outfit state and event links. AddListObject
 * writes those same keys back, and its conditions are the inverse of the load defaults. Creating
 * an equipment upgrade removes the items in its requirement chain and re-equips the new one if any
 * of them was equipped.
 */
using System.Collections;
using System.Collections.Generic;

public class ItemCollection : ObjectCollection<Item>
{
	public ItemCollection(string _id, ItemSystem _system, int _maxObjects = 0, int _maxStacks = 0, bool _isStorage = false)
		: base(_id, _system, _maxObjects, _maxStacks, _isStorage)
	{
	}

	public override bool IsStackable(Item component)
	{
		return component.CurrentStage.InventoryData.IsStackable;
	}

	public override bool HasStacks(Item component)
	{
		return component.CurrentStage.InventoryData.HasStacks;
	}

	/// <summary>
	/// Items that are not stackable always count as a single stack.
	/// </summary>
	public override int NumberOfStacks(Item component)
	{
		return component.CurrentStage.InventoryData.IsStackable ? component.CurrentStage.InventoryData.NumberOfStacks : 1;
	}

	public override int Stacks(Item component)
	{
		return component.CurrentStage.InventoryData.Stacks;
	}

	/// <summary>
	/// Example: NumberOfStacks 10 with Stacks 3 leaves 7.
	/// </summary>
	public override int StacksLeft(Item component)
	{
		return NumberOfStacks(component) - Stacks(component);
	}

	/// <summary>
	/// Adds up the current stack count of every object in the collection.
	/// </summary>
	public override int TotalStacks()
	{
		int stacks = 0;
		objects.ForEach(delegate(Item o)
		{
			stacks += o.CurrentStage.InventoryData.Stacks;
		});
		return stacks;
	}

	/// <summary>
	/// The item's own stack count is changed before base, so base sees the updated value.
	/// </summary>
	public override void AddStack(Item component)
	{
		component.CurrentStage.InventoryData.AddStack();
		base.AddStack(component);
	}

	public override void AddStacks(Item component, int amount)
	{
		component.CurrentStage.InventoryData.AddStacks(amount);
		base.AddStacks(component, amount);
	}

	public override void RemoveStack(Item component)
	{
		component.CurrentStage.InventoryData.RemoveStack();
		base.RemoveStack(component);
	}

	public override void RemoveStacks(Item component, int amount)
	{
		component.CurrentStage.InventoryData.RemoveStacks(amount);
		base.RemoveStacks(component, amount);
	}

	/// <summary>
	/// Outfits are marked owned both on the stored item and, when the item is not the resource
	/// component itself, on the resource template's component.
	/// </summary>
	public override Item StoreObject(string id, bool fromData = false, bool updateObjective = false)
	{
		Item item = base.StoreObject(id, fromData, updateObjective);
		if (item.Data.Type == ItemData.Types.Outfit)
		{
			item.CurrentStage.OutfitData.Owned = true;
			if (!item.IsResourceComponent)
			{
				item.Resource.Component.CurrentStage.OutfitData.Owned = true;
			}
		}
		return item;
	}

	public override Item StoreObject(Item component, bool updateObjective = false, bool removeObject = false)
	{
		Item item = base.StoreObject(component, updateObjective, removeObject);
		if (component.Data.Type == ItemData.Types.Outfit)
		{
			component.CurrentStage.OutfitData.Owned = true;
			if (!component.IsResourceComponent)
			{
				component.Resource.Component.CurrentStage.OutfitData.Owned = true;
			}
		}
		// Returns the passed component when base returns null.
		return (!(item != null)) ? component : item;
	}

	/// <summary>
	/// Rebuilds an item from saved data. It first resolves which collection the saved ID belongs
	/// to, then restores the extra fields that AddListObject writes.
	/// </summary>
	public override Item CreateObject(Hashtable data)
	{
		ItemCollection collection = Manager<GameManager>.Instance.ItemSystem.GetCollection(data.Get("ID"), 1);
		if (collection == null)
		{
			return null;
		}
		// The call is passed on unless the resolved collection is this one. A storage collection
		// also keeps items whose collection is the Inventory.
		if (collection != this && (!isStorage || collection != Manager<GameManager>.Instance.ItemSystem.Inventory))
		{
			return collection.CreateObject(data);
		}
		Item item = base.CreateObject(data);
		if (item == null)
		{
			return null;
		}
		item.CurrentStage.InventoryData.QuestStacks = HandleData.StringToInt(0, data.Get("QuestStacks"));
		switch (item.CurrentStage.InformationData.Category)
		{
		case ItemInformationData.Categories.Equipment:
			// A missing Stamina key falls back to the stage's stamina count, because the key is
			// only saved when stamina is below that count.
			item.CurrentStage.StaminaData.Stamina = HandleData.StringToInt(item.CurrentStage.StaminaData.Count, data.Get("Stamina"));
			item.CurrentStage.StaminaData.HasBeenEmpty = HandleData.StringToBool(false, data.Get("HasBeenEmpty"));
			break;
		case ItemInformationData.Categories.Outfit:
			item.CurrentStage.OutfitData.Owned = true;
			// Only the presence of the key is checked; its value is not read. This matches
			// AddListObject, which writes the key only when the outfit is equipped.
			if (data.ContainsKey("Equiped"))
			{
				item.CurrentStage.OutfitData.Equiped = true;
				Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(item, false);
			}
			break;
		}
		string eventID = data.Get("EventID");
		// A saved non-empty event ID replaces the item's current one; otherwise the existing ID is
		// kept.
		item.GameEventID = ((!string.IsNullOrEmpty(eventID)) ? eventID : item.GameEventID);
		item.EventCreator = HandleData.StringToBool(false, data.Get("EventCreator"));
		return item;
	}

	/// <summary>
	/// Returns null when the item limit for this ID is reached or its resource template owns the
	/// upgrade. For an equipment upgrade, it walks the RequiredEquipmentID chain and removes each
	/// predecessor found in this collection. Example: if C requires B and B requires A, creating C
	/// removes B and A. The loop ends at the first template in the chain that is not an upgrade.
	/// </summary>
	public override Item CreateObject(string objectID, int stacks, bool fromData, bool updateObjective)
	{
		bool removedEquipped = false;
		if (Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects(objectID) || Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component.CurrentStage.OwnsUpgrade)
		{
			return null;
		}
		if (Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment && Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component.CurrentStage.EquipmentData.IsUpgrade)
		{
			Item upgradeComponent = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component;
			while (upgradeComponent.CurrentStage.EquipmentData.IsUpgrade)
			{
				Item item = objects.Find((Item i) => i.ID == upgradeComponent.CurrentStage.EquipmentData.RequiredEquipmentID);
				if (item != null)
				{
					if (item.CurrentStage.EquipmentData.Equiped)
					{
						removedEquipped = true;
					}
					item.RemoveObject();
				}
				// The next link is read from the resource templates, so the walk goes on even when
				// a predecessor is not owned.
				upgradeComponent = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[upgradeComponent.CurrentStage.EquipmentData.RequiredEquipmentID].Component;
			}
		}
		Item createdItem = base.CreateObject(objectID, stacks, fromData, updateObjective);
		// If a removed predecessor was equipped, the area indicators are cleared, the new item is
		// equipped and the player animation is reset.
		if (removedEquipped)
		{
			Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
			createdItem.Equip(true);
			Manager<GameManager>.Instance.Player.ResetAnimation(true);
		}
		return createdItem;
	}

	/// <summary>
	/// Sets each item's QuestStacks from the map, or to 0 when its ID is absent. Items with a
	/// positive count have their QuestActions cleared and rebuilt through QuestManager.
	/// </summary>
	public void UpdateQuestStacks(Dictionary<string, int> activeQuestItems)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			objects[i].CurrentStage.InventoryData.QuestStacks = (activeQuestItems.ContainsKey(objects[i].ID) ? activeQuestItems[objects[i].ID] : 0);
			if (objects[i].CurrentStage.InventoryData.QuestStacks.IsPositive())
			{
				objects[i].CurrentStage.InventoryData.QuestActions.Clear();
				Manager<QuestManager>.Instance.SetQuestActions(objects[i]);
			}
		}
	}

	/// <summary>
	/// Base fills SaveData first; the optional keys are then added. Each SetIf writes only when its
	/// condition holds, so defaults stay out of the save and CreateObject(Hashtable) restores them.
	/// </summary>
	public override Hashtable AddListObject(Item component)
	{
		base.AddListObject(component);
		component.SaveData.SetIf("QuestStacks", component.CurrentStage.InventoryData.QuestStacks, component.CurrentStage.InventoryData.QuestStacks.IsPositive());
		switch (component.CurrentStage.InformationData.Category)
		{
		case ItemInformationData.Categories.Equipment:
			if (component.CurrentStage.EquipmentData.Stamina)
			{
				// Stamina is saved only when below the full count, because loading treats a
				// missing key as full.
				component.SaveData.SetIf("Stamina", component.CurrentStage.StaminaData.Stamina, component.CurrentStage.StaminaData.Stamina < component.CurrentStage.StaminaData.Count);
				component.SaveData.SetIf("HasBeenEmpty", component.CurrentStage.StaminaData.HasBeenEmpty, component.CurrentStage.StaminaData.HasBeenEmpty);
			}
			break;
		case ItemInformationData.Categories.Outfit:
			component.SaveData.SetIf("Equiped", component.CurrentStage.OutfitData.Equiped, component.CurrentStage.OutfitData.Equiped);
			break;
		}
		// Both event keys are written only while the item has a live GameEvent.
		component.SaveData.SetIf("EventCreator", component.EventCreator, component.GameEvent != null);
		component.SaveData.SetIf("EventID", component.GameEventID, component.GameEvent != null);
		return component.SaveData;
	}
}
