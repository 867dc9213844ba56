using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The dynamic version of the 'Objective Collect'.
/// </summary>
[System.Serializable]
public class DynamicObjectiveCollect : DynamicObjective
{
    /// <summary>
    /// The categories the item has to be in.
    /// </summary>
    [SerializeField]
    private List<ItemCategoryData> categories = new List<ItemCategoryData>();

    /// <summary>
    /// The specific amount range.
    /// </summary>
    [SerializeField]
    private int[] specificAmountRange = new int[] { 1, 3 };

    /// <summary>
    /// The category amount range.
    /// </summary>
    [SerializeField]
    private int[] categoryAmountRange = new int[] { 1, 5 };

    /// <summary>
    /// The resource factor; multiplies the price.
    /// </summary>
    [SerializeField]
    private int resourceFactor = 3;

    /// <summary>
    /// The available items; based on the categories.
    /// </summary>
    private List<Item> availableItems;

    /// <summary>
    /// The available categories; based on the categories.
    /// </summary>
    private List<DynamicQuestCategory> availableCategories;

    /// <summary>
    /// The predicate for comparing items.
    /// </summary>
    private System.Predicate<Item> match = i => i.Data.IsCollectable;

    /// <summary>
    /// Gets the categories.
    /// </summary>
    public List<ItemCategoryData> Categories
    {
        get { return categories; }
    }

    /// <summary>
    /// Gets or sets the category count.
    /// </summary>
    public int CategoryCount
    {
        get { return categories.Count; }
        set { categories.Update(value); }
    }

    /// <summary>
    /// Gets or sets the specific amount range.
    /// </summary>
    public int[] SpecificAmountRange
    {
        get { return specificAmountRange; }
        set { specificAmountRange = value; }
    }

    /// <summary>
    /// Gets or sets the category amount range.
    /// </summary>
    public int[] CategoryAmountRange
    {
        get { return categoryAmountRange; }
        set { categoryAmountRange = value; }
    }

    /// <summary>
    /// Gets or sets the resource factor.
    /// </summary>
    public int ResourceFactor
    {
        get { return resourceFactor; }
        set { resourceFactor = value; }
    }

    /// <summary>
    /// Gets the amount.
    /// </summary>
    public int Amount
    {
        // Random.Range excludes the upper bound, so the default specific range {1, 3} yields 1 or
        // 2.
        get { return filterType == Objective.FilterTypes.Category ? Random.Range(categoryAmountRange[0], categoryAmountRange[1]) : Random.Range(specificAmountRange[0], specificAmountRange[1]); }
    }

    /// <summary>
    /// Gets the available specific data.
    /// </summary>
    /// <returns><c>true</c>, if specific available was gotten, <c>false</c> otherwise.</returns>
    /// <param name="data">The data.</param>
    protected override bool IsSpecificAvailable(Hashtable data)
    {
        availableItems = GetAvailableItemIDs(match, categories);
        return availableItems.IsFilled() && availableItems.Find(i => i.ID == data.Get("ItemID")) != null;
    }

    /// <summary>
    /// Gets the available category data.
    /// </summary>
    /// <returns><c>true</c>, if category available was gotten, <c>false</c> otherwise.</returns>
    /// <param name="data">The data.</param>
    protected override bool IsCategoryAvailable(Hashtable data)
    {
        var category = new ItemCategoryData(data.Get("Category"));
        availableCategories = GetAvailableCategories(match, categories);
        // An empty category list short-circuits to false before the path match is tried.
        return availableCategories.IsFilled() && availableCategories.Find(c => c.Path == category.Path) != null;
    }

    /// <summary>
    /// Gets a value indicating if the filter type is handled or not.
    /// </summary>
    /// <returns><c>true</c>, if type handled was filtered, <c>false</c> otherwise.</returns>
    /// <param name="_filterType">Filter type.</param>
    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // The switch reads the filterType field that IsAvailable set; the parameter is not used.
        switch (filterType)
        {
            case Objective.FilterTypes.Category:
                return (availableCategories = GetAvailableCategories(match, categories)).IsFilled();
            case Objective.FilterTypes.Specific:
                return (availableItems = GetAvailableItemIDs(match, categories)).IsFilled();
            default:
                return false;
        }
    }

    /// <summary>
    /// Creates the objective.
    /// </summary>
    /// <returns>The objective.</returns>
    /// <param name="data">Data.</param>
    public override Objective CreateObjective(Hashtable data = null)
    {
        // Calls the base class; basic setup.
        objective = base.CreateObjective(data);

        // Setup the filter type.
        objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)filterType);

        // Here the target is set before the amount, unlike Bury and Catch; the amount roll uses
        // the filterType field, not objective.FilterType.
        switch (objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                objective.ID = data != null ? data.Get("ItemID") : GetRandomItemID(availableItems);
                break;
            case Objective.FilterTypes.Category:
                ((ObjectiveCollect)objective).Category = data != null ? new ItemCategoryData(data.Get("Category")) : GetRandomCategory(availableCategories, categories);
                break;
        }

        // Setup the objective amount.
        objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : Amount;

        return objective;
    }

    /// <summary>
    /// Gets the target ID.
    /// </summary>
    /// <returns>The target ID.</returns>
    public override string TargetID()
    {
        switch (objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                // This indexer throws for an unknown item ID, unlike the ContainsKey check in
                // TargetPlural.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
            case Objective.FilterTypes.Category:
                return ((ObjectiveCollect)objective).Category.GetCategories().Last().ToLower();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Gets the target plural.
    /// </summary>
    /// <returns>The target plural.</returns>
    public override string TargetPlural()
    {
        switch (objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(objective.ID) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayNamePlural : string.Empty;
            case Objective.FilterTypes.Category:
                return ((ObjectiveCollect)objective).Category.GetCategories().Last().ToLower().Pluralize();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Gets the data that has to be saved.
    /// </summary>
    /// <returns>The data.</returns>
    public override Hashtable GetData()
    {
        saveData.Set("Amount", objective.Amount);
        saveData.Set("FilterType", (int)objective.FilterType);
        saveData.SetIf("ItemID", objective.ID, objective.FilterType == Objective.FilterTypes.Specific);
        // The category path is read even for Specific objectives, so Category must not be null
        // whenever GetData runs.
        saveData.SetIf("Category", ((ObjectiveCollect)objective).Category.Path, objective.FilterType == Objective.FilterTypes.Category);
        return base.GetData();
    }

}
