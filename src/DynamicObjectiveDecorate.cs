/*
 * Builds decorating objectives, passing the configured categories and a
 * purchasable-and-decoratable filter to the base lookups. FilterTypeHandled fills availableItems
 * or availableCategories for the current filterType. CreateObjective without data draws a random
 * item or category from that cache, so the check must run before a fresh objective is built. With
 * saved data, the target comes from the hashtable, and IsSpecificAvailable or IsCategoryAvailable
 * confirm it still matches a current item or category. GetData saves ItemID for Specific and the
 * decoration and furniture types for Category, which are the keys CreateObjective reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DynamicObjectiveDecorate : DynamicObjective
{
	#region Variables

	[SerializeField] private List<ItemCategoryData> categories = new List<ItemCategoryData>();
	[SerializeField] private int[] specificAmountRange = new int[]{1,2};
	[SerializeField] private int[] categoryAmountRange = new int[]{1,5};
	private List<Item> availableItems;
	private List<DynamicQuestCategory> availableCategories;
	/// <summary>
	/// One filter shared by every availability query here, so the Specific and Category checks work
	/// from the same item pool.
	/// </summary>
	private System.Predicate<Item> match = i => i.Data.IsPurchasable(false, true, true) && i.CurrentStage.IsDecoratable;


	#endregion

	#region Public Methods

	public List<ItemCategoryData> Categories { get { return categories; } }  
	public int CategoryCount { get { return categories.Count; } set { categories.Update(value); } }

	public int[] SpecificAmountRange { get { return specificAmountRange; } set { specificAmountRange = value; } }
	public int[] CategoryAmountRange { get { return categoryAmountRange; } set { categoryAmountRange = value; } }

	/// <summary>
	/// Re-rolled on each read; the integer Random.Range excludes max, so the default {1,5} gives 1
	/// to 4.
	/// </summary>
	public int Amount { get { return filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(categoryAmountRange[0],categoryAmountRange[1]) : UnityEngine.Random.Range(specificAmountRange[0],specificAmountRange[1]); } }

	protected override bool IsSpecificAvailable(Hashtable data) {
		// Refreshes the availableItems cache as a side effect before looking up the saved ItemID.
		return (availableItems = GetAvailableItemIDs(match,categories)).IsFilled() && availableItems.Find(i => i.ID == data.Get("ItemID")) != null;
	}

	protected override bool IsCategoryAvailable(Hashtable data) {
		ItemDecorationData.DecorationTypes decorationType = (ItemDecorationData.DecorationTypes)HandleData.StringToInt(0,data.Get("DecorationType"));
		ItemFurnitureData.FurnitureTypes furnitureType = (ItemFurnitureData.FurnitureTypes)HandleData.StringToInt(0,data.Get("FurnitureType"));
		// A category matches only when both its decoration type and furniture type, rebuilt from
		// its path, equal the saved values.
		return (availableCategories = GetAvailableCategories(match,categories)).IsFilled() && availableCategories.Find(c => new ItemCategoryData(c.Path).DecorationType == decorationType && new ItemCategoryData(c.Path).FurnitureType == furnitureType) != null;
	}

	protected override bool FilterTypeHandled(Objective.FilterTypes _filterType) {
		// The result depends on the configured filterType field, and filter types other than these
		// two are rejected.
		switch(filterType) {
		case Objective.FilterTypes.Category:
			return (availableCategories = GetAvailableCategories(match,categories)).IsFilled();
		case Objective.FilterTypes.Specific:
			return (availableItems = GetAvailableItemIDs(match,categories)).IsFilled();
		}

		return false;
	}

	#endregion

	#region Public Methods

	public override Objective CreateObjective(Hashtable data = null) {
		objective = base.CreateObjective(data);
		objective.FilterType = data != null ? (Objective.FilterTypes)HandleData.StringToInt(0,data.Get("FilterType")) : filterType;
		objective.Amount = data != null ? HandleData.StringToInt(0,data.Get("Amount")) : Amount;

		switch(objective.FilterType) {
			case Objective.FilterTypes.Specific:
				objective.ID = data != null ? data.Get("ItemID") : GetRandomItemID(availableItems);
				break;

			case Objective.FilterTypes.Category:
				// With saved data category stays null, so the two lines below read both types from
				// the hashtable; otherwise both come from the randomly drawn category.
				ItemCategoryData category = data != null ? null : GetRandomCategory(availableCategories,categories);
				((ObjectiveDecorate)objective).DecorationType = category != null ? category.DecorationType : (ItemDecorationData.DecorationTypes)HandleData.StringToInt(0,data.Get("DecorationType"));
				((ObjectiveDecorate)objective).FurnitureType = category != null ? category.FurnitureType : (ItemFurnitureData.FurnitureTypes)HandleData.StringToInt(0,data.Get("FurnitureType"));
				break;
		}

		return objective;
	}
	public override string TargetID() {
		switch(objective.FilterType) {
		case Objective.FilterTypes.Specific: 
			return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName; 
		case Objective.FilterTypes.Category: 
			// Furniture decorations are named by their furniture type and all others by their
			// decoration type, as a lowercase enum name.
			return ((ObjectiveDecorate)objective).DecorationType == ItemDecorationData.DecorationTypes.Furniture ? ((ObjectiveDecorate)objective).FurnitureType.ToString().ToLower() : ((ObjectiveDecorate)objective).DecorationType.ToString().ToLower();
		default: 
			return string.Empty;
		}
	}

	public override string TargetPlural() { 
		switch(objective.FilterType) {
		case Objective.FilterTypes.Specific: 
			// Returns an empty string when the ID is not among the loaded item resources.
			return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(objective.ID) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayNamePlural : string.Empty;
		case Objective.FilterTypes.Category: 
			return ((ObjectiveDecorate)objective).DecorationType == ItemDecorationData.DecorationTypes.Furniture ? ((ObjectiveDecorate)objective).FurnitureType.ToString().ToLower().Pluralize() : ((ObjectiveDecorate)objective).DecorationType.ToString().ToLower().Pluralize();
		default: 
			return string.Empty;
		}
	}

	public override Hashtable GetData() {
		saveData.Set("Amount", objective.Amount);
		saveData.Set("FilterType", (int)objective.FilterType);
		saveData.SetIf("ItemID",objective.ID,objective.FilterType == Objective.FilterTypes.Specific);
		// Both types are saved for Category even when the decoration is not furniture, which
		// matches the two keys IsCategoryAvailable compares.
		saveData.SetIf("DecorationType",(int)((ObjectiveDecorate)objective).DecorationType,objective.FilterType == Objective.FilterTypes.Category); 
		saveData.SetIf("FurnitureType",(int)((ObjectiveDecorate)objective).FurnitureType,objective.FilterType == Objective.FilterTypes.Category);
		return base.GetData();
	}

	#endregion
}
