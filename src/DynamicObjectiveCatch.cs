using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The dynamic version of the 'Objective Catch'.
/// </summary>
[System.Serializable]
public class DynamicObjectiveCatch : DynamicObjective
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
    private int[] specificAmountRange = new int[] { 1, 2 };

    /// <summary>
    /// The category amount range.
    /// </summary>
    [SerializeField]
    private int[] categoryAmountRange = new int[] { 1, 5 };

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
    private System.Predicate<Item> match = i => i.CurrentStage.IsCatchable;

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
    /// Gets the amount.
    /// </summary>
    public int Amount
    {
        get { return filterType == Objective.FilterTypes.Category ? Random.Range(categoryAmountRange[0], categoryAmountRange[1]) : Random.Range(specificAmountRange[0], specificAmountRange[1]); }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="DynamicObjectiveCatch"/> is available.
    /// </summary>
    /// <param name="npcType">Npc type.</param>
    public override bool IsAvailable(NPC.NPCType npcType)
    {
        // Without catching equipment, owned or purchasable, the objective is never offered.
        if (!IsEquipmentUsable(ItemEquipmentData.Actions.Catching))
        {
            return false;
        }
        return base.IsAvailable(npcType);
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
        var collectableType = (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, data.Get("Type"));
        availableCategories = GetAvailableCategories(match, categories);
        // The category is compared by collectable type rather than by path, since only the type is
        // saved for catch objectives.
        return availableCategories.IsFilled() && availableCategories.Find(c => new ItemCategoryData(c.Path).CollectableType == collectableType) != null;
    }

    /// <summary>
    /// Gets a value indicating if the filter type is handled or not.
    /// </summary>
    /// <returns><c>true</c>, if type handled was filtered, <c>false</c> otherwise.</returns>
    /// <param name="_filterType">Filter type.</param>
    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // This reads the filterType field that the base IsAvailable loop set, not the parameter.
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

        // Setup the objective amount.
        objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : Amount;

        // When the quest is new, the lists cached during the availability check supply the random
        // pick.
        switch (objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                objective.ID = data != null ? data.Get("ItemID") : GetRandomItemID(availableItems);
                break;
            case Objective.FilterTypes.Category:
                ((ObjectiveCatch)objective).CollectableType = (ItemCollectableData.CollectableTypes)(data != null ? HandleData.StringToInt(0, data.Get("Type")) : (int)GetRandomCategory(availableCategories, categories).CollectableType);
                break;
        }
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
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
            case Objective.FilterTypes.Category:
                // The enum name is lowercased to form the display text, so renaming an enum value
                // changes what players see.
                return ((ObjectiveCatch)objective).CollectableType.ToString().ToLower();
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
                return ((ObjectiveCatch)objective).CollectableType.ToString().ToLower().Pluralize();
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
        // The type is stored as an int, so reordering CollectableTypes remaps saved quests.
        saveData.SetIf("Type", (int)((ObjectiveCatch)objective).CollectableType, objective.FilterType == Objective.FilterTypes.Category);
        return base.GetData();
    }

}
