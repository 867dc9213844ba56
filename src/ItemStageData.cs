/*
 * Holds the data for one stage of an item: two availability flags, four serialized sub-data
 * objects (information, store, inventory and world), and a runtime purchased flag. Many read-only
 * properties combine these sub-objects with live state from the GameManager and
 * SubscriptionManager singletons, so most of them need a running game. Initialize initializes each
 * sub-object and then calls Optimize. Optimize drops the store data of items that cannot be
 * purchased. CopyData follows the same rule and copies store data only for purchasable items.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[System.Serializable]
public class ItemStageData : ItemBaseData
{
	// Availability
	
	[SerializeField] private bool purchasable;
	
	[SerializeField] private bool salable;
	
	// Data object
	
	[SerializeField] private ItemInformationData informationData = new ItemInformationData();
	
	[SerializeField] private ItemStoreData storeData = new ItemStoreData();
	
	[SerializeField] private ItemInventoryData inventoryData = new ItemInventoryData();
	
	[SerializeField] private ItemWorldData worldData = new ItemWorldData();
	
	
	
	/// <summary>
	/// Not serialized and not copied by CopyData, so it lives only at runtime.
	/// </summary>
	private bool purchased;
	
	public bool Purchasable { get { return purchasable; } set { purchasable = value; } }
	
	public bool Salable { get { return salable; } set { salable = value; } }
	
	public ItemInformationData InformationData { get { return informationData; } }
	
	public ItemStoreData StoreData { get { return storeData; } set { storeData = value; } }
	
	public ItemInventoryData InventoryData { get { return inventoryData; } }
	
	public ItemWorldData WorldData { get { return worldData; } }
	
	public bool Purchased { get { return purchased; } set { purchased = value; } }
	
	/// <summary>
	/// These pass straight through to informationData; the chained getters below null-check
	/// EquipmentData and StaminaData and return null instead of throwing.
	/// </summary>
	public ItemEquipmentData EquipmentData { get { return informationData.EquipmentData; } }

	public ItemConsumptionData ConsumptionData { get { return informationData.ConsumptionData; } }

	public ItemDecorationData DecorationData { get { return informationData.DecorationData; } }

	public ItemOutfitData OutfitData { get { return informationData.OutfitData; } }

	public ItemCollectableData CollectableData { get { return informationData.CollectableData; } }

	public ItemFloraData FloraData { get { return informationData.FloraData; } }

	public ItemEquipmentAnimationData EquipmentAnimationData { get { return EquipmentData != null ? EquipmentData.AnimationData : null; } }

	public ItemStaminaData StaminaData { get { return EquipmentData != null ? EquipmentData.StaminaData : null; } }

	public ItemStaminaRegenerationData RegenerationData { get { return StaminaData != null ? StaminaData.RegenerationData : null; } }

	/// <summary>
	/// Short-circuits on category, so OutfitData is only read for outfits.
	/// </summary>
	public bool IsOwned { get { return InformationData.Category == ItemInformationData.Categories.Outfit && OutfitData.Owned; } }
	
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so an owned outfit is selectable whatever its level or
	/// unlock state, and any other item needs both the required level and the unlock.
	/// </summary>
	public bool IsSelectable { get { return IsOwned || InformationData.IsRequiredLevel && InformationData.IsUnlocked; } }

	public bool IsFishingFood { get { return InformationData.Consumable && ConsumptionData.ConsumptionType == ItemConsumptionData.ConsumptionTypes.FishFood && !IsLockedAction(Character.Actions.Dropping); } }

	public bool IsFarmable { get { return InformationData.Plantable && FloraData.FloraType == ItemFloraData.FloraTypes.Seedbox && !IsLockedAction(Character.Actions.Farming); } }

	public bool IsBuriable { get { return WorldData.Buriable && !IsLockedAction(Character.Actions.Burying); } }

	public bool IsSpawnedShell { get { return InformationData.Category == ItemInformationData.Categories.Collectable && CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell && CollectableData.IsSpawned; } }

	/// <summary>
	/// Equipable items qualify outside, or inside the player house only when the equipment is
	/// marked usable indoors.
	/// </summary>
	public bool IsEquipable { get { return InformationData.Equipable && (Manager<GameManager>.Instance.Player.Outside || Manager<GameManager>.Instance.Player.World3D.World == World3D.Worlds.Playerhouse && EquipmentData.UsableIndoors); } }
	
	/// <summary>
	/// Only collectables qualify, and fossils and shells are excluded.
	/// </summary>
	public bool IsCatchable { get { return InformationData.Category == ItemInformationData.Categories.Collectable && CollectableData.CollectableType != ItemCollectableData.CollectableTypes.Fossil && !(CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell); } }

	public bool IsDecoratable { get { return IsDecoration; } }

	public bool IsDeployable { get { return Manager<GameManager>.Instance.Player.WorldLayer == 1 && InformationData.Deployable; } }

	public bool IsDecoration { get { return InformationData.Category == ItemInformationData.Categories.Decoration; } }

	public bool IsFurniture { get { return IsDecoration && InformationData.DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture; } }

	/// <summary>
	/// Same test as IsFurniture plus the furniture's own storage flag.
	/// </summary>
	public bool IsStorage { get { return InformationData.Category == ItemInformationData.Categories.Decoration && DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture && DecorationData.FurnitureData.IsStorage; } }

	public bool OwnsRequiredEquipment
	{
		get 
		{ 
			// True for anything that is not an equipment upgrade; for an upgrade, the item
			// returned by Find is used as a boolean, so the result is true only when an owned
			// equipment item has the RequiredEquipmentID.
			return InformationData.Category != ItemInformationData.Categories.Equipment || !EquipmentData.IsUpgrade || Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find((Item o) => { return o.ID == EquipmentData.RequiredEquipmentID; }); 
		}
	}
	
	public bool DoesNotOwnRequiredEquipment
	{
		get 
		{ 
			return !OwnsRequiredEquipment;
		}
	}
	
	public bool IsMaleHeadgear { get { return InformationData.Category == ItemInformationData.Categories.Outfit && OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && OutfitData.Gender != PlayerData.Genders.Female; } }
	
	public bool IsFemaleHeadgear { get { return InformationData.Category == ItemInformationData.Categories.Outfit && OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && OutfitData.Gender == PlayerData.Genders.Female; } }

	public bool OwnsUpgrade
	{
		get 
		{			
			// Parsed as non-equipment || (!Upgradable && !IsUpgrade), so equipment that is either
			// upgradable or an upgrade goes on to the search.
			if (InformationData.Category != ItemInformationData.Categories.Equipment || !EquipmentData.Upgradable && !EquipmentData.IsUpgrade) return false;

			// For each owned equipment item, the loop walks the upgrade chain from this stage's
			// UpgradeID through Resources. Each step follows the found item's current stage
			// UpgradeID until a lookup returns null. Example: chain A→B→C, viewing A while owning
			// C, checks B and then C and returns true.
			foreach (Item item in Manager<GameManager>.Instance.ItemSystem.Equipment.Objects)
			{
				for (Item checkUpgrade = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(EquipmentData.UpgradeID, null) != null ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(EquipmentData.UpgradeID, null).Component : null; checkUpgrade != null; checkUpgrade = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(checkUpgrade.CurrentStage.EquipmentData.UpgradeID, null) != null ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(checkUpgrade.CurrentStage.EquipmentData.UpgradeID, null).Component : null)
				{
					if (checkUpgrade.ID == item.ID) return true;
				}
			}
			
			return false;
		}
	}

	public bool CanUpgrade
	{
		get
		{
			// False only when the item is equipable, the player's equipped item has the same
			// action, and the player is inactive.
			return !IsEquipable || Manager<GameManager>.Instance.Player.EquipedItem == null || EquipmentData.Action != Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.Action || !Manager<GameManager>.Instance.Player.IsInactive;
		}
	}

	/// <summary>
	/// Requires an unlocked item at the required level, and rejects an outfit whose id is already
	/// owned. It also needs a positive processed pearl or gem price. A cap for which IsNeutral
	/// holds puts no limit on that price.
	/// </summary>
	public bool IsValidDynamicReward(string id, int maxPearlPrice = 0, int maxGemPrice = 0) { return InformationData.IsUnlocked && InformationData.IsRequiredLevel && (InformationData.Category != ItemInformationData.Categories.Outfit || !Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find((Item o) => { return o.ID == id; })) && (StoreData.ProcessedCataloguePearlPrice.IsPositive() && (maxPearlPrice.IsNeutral() || StoreData.ProcessedCataloguePearlPrice <= maxPearlPrice) || StoreData.ProcessedCatalogueGemPrice.IsPositive() && (maxGemPrice.IsNeutral() || !(StoreData.ProcessedStoreGemPrice > maxGemPrice))); }
	
	/// <summary>
	/// The optional flags add checks: upgrade ownership, the VIP subscription (on by default) and
	/// the required level; ignoreUnlocked skips the unlock test.
	/// </summary>
	public bool IsPurchasable(string id, bool handleUpgrades = false, bool handleLevelRequired = false, bool handleSubscription = true, bool ignoreUnlocked = false) { return purchasable && (StoreData.ProcessedCatalogueGemPrice > 0 || StoreData.ProcessedCataloguePearlPrice > 0) && (ignoreUnlocked || InformationData.IsUnlocked) && StoreData.IsAvailable && !Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects(id) && (!handleUpgrades || !OwnsUpgrade && OwnsRequiredEquipment) && (!handleSubscription || !InformationData.VIPRequired || Manager<SubscriptionManager>.Instance.IsSubscribed) && (!handleLevelRequired || InformationData.IsRequiredLevel); }
	
	/// <summary>
	/// None checks the total effective stacks; any other action checks the stacks usable for that
	/// action, and the item counts as locked when that count is not positive.
	/// </summary>
	public bool IsLockedAction(Character.Actions action) { return action == Character.Actions.None ? !InventoryData.EffectiveStacks().IsPositive() : !InventoryData.EffectiveStacks(action).IsPositive(); }

	/// <summary>
	/// An item with positive total stacks is never locked. Otherwise it is locked only when none of
	/// the given actions is free. With no actions, as in IsSalable, the loop never runs and the
	/// item is locked.
	/// </summary>
	public bool IsLocked(params Character.Actions[] actions)
	{
		if (InventoryData.EffectiveStacks().IsPositive()) return false;
		
		int locks = 0;
		
		foreach (Character.Actions action in actions) if (!IsLockedAction(action)) locks ++;
		
		return !locks.IsPositive();
	}
	
	/// <summary>
	/// The equipped-equipment and lock checks bracket a world test that allows World3D.Worlds
	/// values whose integer is at most 1, plus the tent.
	/// </summary>
	public bool IsDroppable { get { return (InformationData.Category != ItemInformationData.Categories.Equipment || !EquipmentData.Equiped) && ((int)Manager<GameManager>.Instance.Player.World3D.World <= 1 || Manager<GameManager>.Instance.Player.World3D.World == World3D.Worlds.Tent) && !IsLocked(Character.Actions.Dropping); } }

	public bool IsSalable { get { return !IsLocked() && Salable; } }

	public bool IsDonatable { get { return !IsLocked() && InformationData.Category == ItemInformationData.Categories.Collectable && !(CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Fossil); } }

	// Activate

	public override void Initialize()
	{
		// Each sub-object is initialized before Optimize runs over all of them.
		informationData.Initialize();
		inventoryData.Initialize();
		worldData.Initialize();
		storeData.Initialize();
		
		Optimize();
	}
	
	/// <summary>
	/// Example: categories ["Decoration","Furniture"] give "Decoration/Furniture".
	/// </summary>
	public string GetPath { get { return string.Join("/", GetCategories().ToArray()); } }
	
	public List<string> GetCategories()
	{
		List<string> categories = new List<string>();
		
		informationData.AddCategory(categories);

		return categories;
	}

	public List<string> GetLabels
	{ 
		get
		{
			List<string> labels = new List<string>();
			
			labels.AddRange(GetCategories());
			
			// Adds one label made from the theme followed by "Pack".
			labels.Add(string.Format("{0}Pack", informationData.Theme));
			
			if (informationData.VIPRequired) labels.Add("VIP");
			
			return labels;
		}
	}

	public override void Optimize()
	{
		informationData.Optimize();
		
		// Store data is only stripped for items that cannot be bought.
		if (!purchasable) storeData.Optimize();
		
		inventoryData.Optimize();
		worldData.Optimize();

		base.Optimize();
	}
	
	// Copy data
	
	public void CopyData(ItemStageData originalData)
	{
		purchasable = originalData.Purchasable;
		
		salable = originalData.Salable;
		
		// purchasable was just taken from the source, so store data is copied only from a
		// purchasable source; otherwise the existing store data stays.
		if (purchasable) storeData.CopyData(originalData.StoreData);
		
		informationData.CopyData(originalData.InformationData);
		inventoryData.CopyData(originalData.InventoryData);
		worldData.CopyData(originalData.WorldData);
	}
}
