/*
 * Decides whether a museum-donation objective can be offered, then builds, describes and saves
 * one. The match predicate picks donatable items that have not yet been donated.
 * FilterTypeHandled, IsSpecificAvailable and IsCategoryAvailable refresh the cached availableItems
 * or availableCategories lists. CreateObjective with no data draws its random target from those
 * caches, so one of the checks must run first. With data, CreateObjective rebuilds the same
 * objective from the keys GetData wrote: "Amount", "FilterType", and "ItemID" or "Type".
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DynamicObjectiveDonate : DynamicObjective
{
//	=================================================
//	Private
//	=================================================

    [SerializeField]
	private List<ItemCategoryData> categories = new List<ItemCategoryData>();	
	/// <summary>
	/// A two-element [min, max) range for Specific amounts. Random.Range with ints excludes max, so
	/// {1, 2} always gives 1.
	/// </summary>
	[SerializeField]
	private int[] specificAmountRange = new int[] { 1, 2 };
	/// <summary>
	/// The range for Category amounts: {1, 5} gives 1 to 4.
	/// </summary>
	[SerializeField]
	private int[] categoryAmountRange = new int[] { 1, 5 };

    /// <summary>
    /// Filled by the availability checks and read by CreateObjective when no data is given. It
    /// stays null until one of those checks runs.
    /// </summary>
    private List<Item> availableItems;
    private List<DynamicQuestCategory> availableCategories;

    /// <summary>
    /// An item qualifies when its current stage is donatable and the museum's record for its
    /// collectable type and ID is not yet marked donated.
    /// </summary>
    private Predicate<Item> match = delegate(Item i)	
    { return i.CurrentStage.IsDonatable && !Manager<GameManager>.Instance.MuseumSystem.Collectables[i.CurrentStage.CollectableData.CollectableType].Collectables[i.ID].Donated; };

    //	=================================================
    //	Public
    //	=================================================

    public List<ItemCategoryData> Categories { get { return this.categories; } }
    public int CategoryCount { get { return this.categories.Count; } set { this.categories.Update(value); } }
    public int[] SpecificAmountRange { get { return this.specificAmountRange; } set { this.specificAmountRange = value; } }
    public int[] CategoryAmountRange { get { return this.categoryAmountRange; } set { this.categoryAmountRange = value; }}

    /// <summary>
    /// Rolls a new random value on every read, choosing the range by the configured filterType. For
    /// example, Category with {1, 5} returns 1, 2, 3 or 4.
    /// </summary>
    public int Amount
    {
        get { return (this.filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(this.categoryAmountRange[0], this.categoryAmountRange[1]) : UnityEngine.Random.Range(this.specificAmountRange[0], this.specificAmountRange[1])); }
    }

    public override bool IsAvailable(NPC.NPCType npcType)
    {
        // Check museum is built
        Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(delegate(Structure s){ return s.ID == "MUSEUM"; });
        // The offer is blocked until the museum structure reports its last stage.
        if(!structure.LastStage) return false;

        return base.IsAvailable(npcType);
    }

    protected override bool IsSpecificAvailable(Hashtable data)
    {
        // Rebuilt on each call, so items donated since the last check drop out.
        this.availableItems = this.GetAvailableItemIDs(this.match, this.categories);

		// True only when some item qualifies and the "ItemID" in data is one of them.
		return availableItems.IsFilled() && this.availableItems.Find(delegate(Item i) { return i.ID == data.Get("ItemID"); }) != null;
    }

    protected override bool IsCategoryAvailable(Hashtable data)
    {
        // "Type" holds the collectable type's integer value, as written by GetData.
        ItemCollectableData.CollectableTypes type = (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, data.Get("Type"));

        this.availableCategories = this.GetAvailableCategories(this.match, this.categories);

        // A category matches when the ItemCategoryData built from its path has the requested
        // collectable type.
        return this.availableCategories.IsFilled() && this.availableCategories.Find(delegate(DynamicQuestCategory c) { return new ItemCategoryData(c.Path).CollectableType == type; }) != null;
    }

    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // Switches on the configured filterType rather than the argument. It fills the cache
        // CreateObjective will draw from and returns false when nothing qualifies.
        switch(this.filterType)
        {
            case Objective.FilterTypes.Category:
			    return (this.availableCategories = this.GetAvailableCategories(this.match, this.categories)).IsFilled();

            case Objective.FilterTypes.Specific:
                return (this.availableItems = this.GetAvailableItemIDs(this.match, this.categories)).IsFilled();

            default:
                return false;
        }
    }

    #region Create

    public override Objective CreateObjective(Hashtable data = null)
    {
        this.objective = base.CreateObjective(data);

        // Saved data takes precedence. With data null, the configured filter and a fresh random
        // Amount are used.
        this.objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)this.filterType);
		this.objective.Amount = (data != null ? HandleData.StringToInt(0, data.Get("Amount")) : this.Amount);

		switch (this.objective.FilterType)
		{
            case Objective.FilterTypes.Specific: 
                // GetRandomItemID draws from availableItems, which an earlier availability check
                // must have filled.
                this.objective.ID = data != null ? data.Get("ItemID") : this.GetRandomItemID(this.availableItems); 
                break;
			case Objective.FilterTypes.Category: 
			    ((ObjectiveDonate)this.objective).CollectableType = (ItemCollectableData.CollectableTypes)(data != null ? HandleData.StringToInt(0, data.Get("Type")) : (int)this.GetRandomCategory(this.availableCategories, this.categories).CollectableType); 
				break;
        }

		return this.objective;
	}

    #endregion
        
    #region Data

    public override string TargetID()
	{
		switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                // Indexes the item resources directly by ID. TargetPlural first checks that the
                // key exists and returns an empty string otherwise.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayName;
            case Objective.FilterTypes.Category:
                // A Category target is shown as the lowercased enum name.
                return ((ObjectiveDonate)this.objective).CollectableType.ToString().ToLower();
			default:
                return string.Empty;
        }
	}

    public override string TargetPlural()
    {
        switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.objective.ID) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayNamePlural : string.Empty;
            case Objective.FilterTypes.Category:
                return ((ObjectiveDonate)this.objective).CollectableType.ToString().ToLower().Pluralize();
			default:
                return string.Empty;
        }
	}

    public override Hashtable GetData()
    {
        this.saveData.Set("Amount", this.objective.Amount);
        this.saveData.Set("FilterType", (int)this.objective.FilterType);
		// Only the key for the current filter is saved, so loaded data carries "ItemID" for
		// Specific and "Type" for Category, as CreateObjective reads back.
		this.saveData.SetIf("ItemID", this.objective.ID, this.objective.FilterType == Objective.FilterTypes.Specific);
        this.saveData.SetIf("Type", (int)((ObjectiveDonate)this.objective).CollectableType, this.objective.FilterType == Objective.FilterTypes.Category);

        // The keys set above are placed in saveData before the base GetData runs.
        return base.GetData();
    }

    #endregion
}
