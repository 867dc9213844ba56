/*
 * Describes an item's shared information (category, display text, level and VIP requirements,
 * theme) and holds one sub-data object per category. The category selects which sub-data is live.
 * Initialize, GetInactiveItem, AddCategory and CopyData act on the matching sub-data, while
 * Optimize clears the display text and hands every other sub-data to the inherited optimizer.
 * Availability combines the theme's event state with a build-wide unlock flag, and level checks
 * compare against the LevelManager's current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemInformationData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private Categories category;
	[SerializeField]
	private string displayName = string.Empty;
	[SerializeField]
	private string displayNamePlural = string.Empty;
	[SerializeField]
	private string description = string.Empty;
	[SerializeField]
	private int levelRequired = 1;
	[SerializeField]
	private bool vipRequired;
	[SerializeField]
	private bool canBeDynamicQuestItem;
	[SerializeField]
	private bool canBeDynamicReward;
	[SerializeField]
	private Themes theme;
	/// <summary>
	/// Only the sub-data matching category is used by this class's methods; the others may be left
	/// unset by CopyData or trimmed by Optimize.
	/// </summary>
	[SerializeField]
	private ItemEquipmentData equipmentData;
	[SerializeField]
	private ItemConsumptionData consumptionData;
	[SerializeField]
	private ItemDecorationData decorationData;
	[SerializeField]
	private ItemOutfitData outfitData;
	[SerializeField]
	private ItemCollectableData collectableData;
	[SerializeField]
	private ItemGarbageData garbageData;
	[SerializeField]
	private ItemFloraData floraData;

	#endregion

	#region Properties

	public Categories Category { get { return category; } set { category = value; } }
	public string DisplayName { get { return displayName; } set { displayName = value; } }
	public string DisplayNamePlural { get { return displayNamePlural; } set { displayNamePlural = value; } }
	public string Description { get { return description; } set { description = value; } }
	public int LevelRequired { get { return levelRequired; } set { levelRequired = value; } }
	/// <summary>
	/// Collapses to 1 once the player meets the requirement: at level 5, a requirement of 3 gives 1
	/// and a requirement of 8 gives 8.
	/// </summary>
	public int LevelRequiredFormatted { get { return Manager<LevelManager>.Instance.Level >= levelRequired ? 1 : levelRequired; } }
	public bool VIPRequired { get { return vipRequired; } set { vipRequired = value; } }
	public bool CanBeDynamicQuestItem { get { return canBeDynamicQuestItem; } set { canBeDynamicQuestItem = value; } }
	public bool CanBeDynamicReward { get { return canBeDynamicReward; } set { canBeDynamicReward = value; } }
	public Themes Theme { get { return theme; } set { theme = value; } }

	public ItemEquipmentData EquipmentData { get { return equipmentData; } }
	public ItemConsumptionData ConsumptionData { get { return consumptionData; } }
	public ItemDecorationData DecorationData { get { return decorationData; } }
	public ItemOutfitData OutfitData { get { return outfitData; } }
	public ItemCollectableData CollectableData { get { return collectableData; } }
	public ItemGarbageData GarbageData { get { return garbageData; } }
	public ItemFloraData FloraData { get { return floraData; } }

	/// <summary>
	/// An item is available if it is already unlocked or if its theme's event can still be
	/// unlocked; the || skips the second event lookup when it is unlocked.
	/// </summary>
	public bool IsAvailable { get { return this.IsUnlocked || Manager<ThemeEventManager>.Instance.GetEvent(theme).IsUnlockable; } }
	/// <summary>
	/// A build with all packs unlocked short-circuits the theme event query entirely.
	/// </summary>
	public bool IsUnlocked { get { return BuildProfile.Instance.AllPacksUnlocked || Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive; } }
	public Item GetInactiveItem
	{
		get
		{
			// Equipment, Collectable and Garbage have no inactive item here and fall through to
			// null; Miscellaneous uses one fixed item.
			switch(category)
			{
				case Categories.Consumption:
					return consumptionData.GetInactiveItem;
				case Categories.Decoration:
					return decorationData.GetInactiveItem;
				case Categories.Flora:
					return floraData.GetInactiveItem;
				case Categories.Miscellaneous:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("PILLOW_JAPANESE_RED");
				case Categories.Outfit:
					return outfitData.GetInactiveItem;
			}
			return null;
		}
	}

	public bool Equipable {	get { return category == Categories.Equipment; } }
	public bool Wearable {	get { return category == Categories.Outfit; }}
	public bool Collectable { get { return category == Categories.Collectable; }}
	public bool Consumable {	get { return category == Categories.Consumption; }}
	public bool Plantable {	get { return category == Categories.Flora; }}
	/// <summary>
	/// The &amp;&amp; means decorationData is read only for Decoration items.
	/// </summary>
	public bool Deployable { get { return category == Categories.Decoration && decorationData.Deployable; } }

	/// <summary>
	/// Same comparison as LevelRequiredFormatted, returned as a flag.
	/// </summary>
	public bool IsRequiredLevel { get { return Manager<LevelManager>.Instance.Level >= levelRequired; } }

	#endregion

	#region Constructor

	public ItemInformationData()
	{
	}
	#endregion

	#region Methods

	public void AddCategory(List<string> list)
	{
		// Appends the category name and then a subcategory, so a Flora item of type FlowerBulb
		// adds "Flora" and "FlowerBulb". Decoration and Outfit let their sub-data append, and
		// Equipment, Garbage and Miscellaneous add only the category.
		list.Add(category.ToString());

		switch(category)
		{
			case Categories.Decoration:
				decorationData.AddCategory(list);
				break;
			case Categories.Outfit:
				outfitData.AddCategory(list);
				break;
			case Categories.Consumption:
				list.Add(consumptionData.ConsumptionType.ToString());
				break;
			case Categories.Flora:
				list.Add(floraData.FloraType.ToString());
				break;
			case Categories.Collectable:
				list.Add(collectableData.CollectableType.ToString());
				break;
		}
	}

	public override void Initialize()
	{
		// Only the active category's sub-data is initialized; Miscellaneous initializes nothing.
		switch(category)
		{
			case Categories.Equipment:
				equipmentData.Initialize();
				break;
			case Categories.Consumption:
				consumptionData.Initialize();
				break;
			case Categories.Decoration:
				decorationData.Initialize();
				break;
			case Categories.Outfit:
				outfitData.Initialize();
				break;
			case Categories.Collectable:
				collectableData.Initialize();
				break;
			case Categories.Garbage:
				garbageData.Initialize();
				break;
			case Categories.Flora:
				floraData.Initialize();
				break;
		}
	}

	public override void Optimize()
	{
		// Display text is emptied, so DisplayName, DisplayNamePlural and Description read empty
		// afterwards.
		this.displayName = string.Empty;
		this.displayNamePlural = string.Empty;
		this.description = string.Empty;

		// Each sub-data except the one for the current category is handed to the inherited
		// optimizer; the active one is left untouched.
		if (category != Categories.Collectable)
		{
			this.Optimize<ItemCollectableData>(ref this.collectableData);
		}
		if (category != Categories.Consumption)
		{
			this.Optimize<ItemConsumptionData>(ref this.consumptionData);
		}
		if (category != Categories.Decoration)
		{
			this.Optimize<ItemDecorationData>(ref this.decorationData);
		}
		if (category != Categories.Equipment)
		{
			this.Optimize<ItemEquipmentData>(ref this.equipmentData);
		}
		if (category != Categories.Flora)
		{
			this.Optimize<ItemFloraData>(ref this.floraData);
		}
		if (category != Categories.Garbage)
		{
			this.Optimize<ItemGarbageData>(ref this.garbageData);
		}
		if (category != Categories.Outfit)
		{
			this.Optimize<ItemOutfitData>(ref this.outfitData);
		}

		base.Optimize();
	}

	/// <summary>
	/// Copies the scalar fields, then deep-copies only the copied category's sub-data through its
	/// copy constructor; sub-data for other categories keeps whatever this instance already held.
	/// </summary>
	public void CopyData(ItemInformationData originalData)
	{
		this.category = originalData.Category;
		this.displayName = originalData.DisplayName;
		this.displayNamePlural = originalData.DisplayNamePlural;
		this.description = originalData.Description;
		this.levelRequired = originalData.LevelRequired;
		this.vipRequired = originalData.VIPRequired;
		this.canBeDynamicQuestItem = originalData.CanBeDynamicQuestItem;
		this.canBeDynamicReward = originalData.CanBeDynamicReward;
		this.theme = originalData.Theme;

		// category already holds the copied value at this point, so these checks follow the
		// source's category.
		if (category == Categories.Collectable)
		{
			this.collectableData = new ItemCollectableData(originalData.CollectableData);
		}
		if (category == Categories.Consumption)
		{
			this.consumptionData = new ItemConsumptionData(originalData.ConsumptionData);
		}
		if (category == Categories.Decoration)
		{
			this.decorationData = new ItemDecorationData(originalData.DecorationData);
		}
		if (category == Categories.Equipment)
		{
			this.equipmentData = new ItemEquipmentData(originalData.EquipmentData);
		}
		if (category == Categories.Flora)
		{
			this.floraData = new ItemFloraData(originalData.FloraData);
		}
		if (category == Categories.Garbage)
		{
			this.garbageData = new ItemGarbageData(originalData.GarbageData);
		}
		if (category == Categories.Outfit)
		{
			this.outfitData = new ItemOutfitData(originalData.OutfitData);
		}
	}



	#endregion

	#region Enums

	[Serializable]
	public enum Categories
	{
		Miscellaneous,
		Equipment,
		Decoration,
		Outfit,
		Consumption,
		Collectable,
		Garbage,
		Flora
	}

	public enum Themes
	{
		Default,
		Eco,
		French,
		Japanese,
		Nautical,
		Pirate,
		Tropical,
		Victorian,
		Medieval,
		Halloween,
		Christmas,
		Thanksgiving,
		AnimalDay,
		Fairytale,
		Basic,
		NewYearsEve,
		ValentinesDay,
		StPatricksDay,
		Easter,
		GlamRock,
		Space,
		Carnaval,
		MothersDay,
		FathersDay,
		Gardening,
		MuseumDay,
		JazzDay,
		Work,
		Summer,
		Autumn,
		WorldCupBrazil,
		Kitchen,
		China,
		Winter,
		Soccer,
		Awesomenauts
	}
	#endregion
}
