using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The basic dynamic objective class.
/// </summary>
[System.Serializable]
public class DynamicObjective : SavableScriptableObject
{
    /// <summary>
    /// The objective ID; hashed version of the goal name.
    /// </summary>
    [SerializeField]
    private string objectiveID = string.Empty;

    /// <summary>
    /// The type of the objective.
    /// </summary>
    [SerializeField]
    protected ObjectiveTypes objectiveType;
    
    /// <summary>
    /// The progress of the objective.
    /// </summary>
    [SerializeField]
    private int progress;

    /// <summary>
    /// Indicates, whether to override the description.
    /// </summary>
    [SerializeField]
    private bool overrideDescription;
    
    /// <summary>
    /// The description of the objective.
    /// </summary>
    [SerializeField]
    private string description = string.Empty;

    /// <summary>
    /// The objective attached.
    /// </summary>
    protected Objective objective;

    /// <summary>
    /// The filter type of the objective.
    /// </summary>
    protected Objective.FilterTypes filterType = Objective.FilterTypes.Category;

    /// <summary>
    /// The available types of the objectives.
    /// </summary>
    public enum ObjectiveTypes { Collect, Deliver, Destroy, Decorate, Evolve, Farm, Bury, Upgrade, Unlock, Plough, Harvest, Cut, Donate, Catch };

    /// <summary>
    /// Gets or sets the objective ID.
    /// </summary>
    public string ObjectiveID
    {
        get { return objectiveID; }
        set { objectiveID = value; }
    }

    /// <summary>
    /// Gets or sets the objective type.
    /// </summary>
    public ObjectiveTypes ObjectiveType
    {
        get { return objectiveType; }
        set { objectiveType = value; }
    }

    /// <summary>
    /// Gets or sets the progress.
    /// </summary>
    public int Progress
    {
        get { return progress; }
        set { progress = value; }
    }
    
    /// <summary>
    /// Gets or sets a value indicating if the descrption is overriden.
    /// </summary>
    /// <value><c>true</c> if description is overriden; otherwise, <c>false</c>.</value>
    public bool OverrideDescription
    {
        get { return overrideDescription; }
        set { overrideDescription = value; }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    /// <summary>
    /// Gets the display name.
    /// </summary>
    public string DisplayName
    {
        get { return "[" + objectiveType + "]" + " - " + "Progress " + progress
            ;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is available.
    /// </summary>
    /// <param name="npcType">Npc type.</param>
    public virtual bool IsAvailable(NPC.NPCType npcType)
    {
        // Both filter types are offered, and the order they are tried in is random.
        return IsAvailable(Objective.FilterTypes.Category, Objective.FilterTypes.Specific);
    }

    /// <summary>
    /// Gets a value indicating whether the objective is available or not.
    /// </summary>
    /// <returns><c>true</c>, if available was ised, <c>false</c> otherwise.</returns>
    /// <param name="_filterTypes">Filter Type.</param>
    protected bool IsAvailable(params Objective.FilterTypes[] _filterTypes)
    {
        // The copy lets entries be removed without touching the caller's array. The filterType
        // field keeps the last value tried, so it ends on the first type that succeeds.
        var list = new List<Objective.FilterTypes>(_filterTypes);

        while(list.IsFilled())
        {
            // Subclasses read the filterType field instead of the parameter, so the field must be
            // set before FilterTypeHandled is called.
            filterType = list.RandomEntry();

            if (FilterTypeHandled(filterType))
            {
                return true;
            }
            list.Remove(filterType);
        }
        return false;
    }

    /// <summary>
    /// Gets a value indicating if the objective data is available.
    /// </summary>
    /// <returns><c>true</c>, if available, <c>false</c> otherwise.</returns>
    /// <param name="data">The Hashtable from the Dialogue.</param>
    public virtual bool IsAvailable(Hashtable data)
    {
        // A completed objective always counts as available, so a finished step never invalidates a
        // saved quest.
        if (objective != null && objective.Complete)
        {
            return true;
        }

        // A missing or unparsable "FilterType" becomes 0 and follows the non-Specific branch.
        var filterType = (Objective.FilterTypes)HandleData.StringToInt(0, data.Get("FilterType"));
        return filterType == Objective.FilterTypes.Specific ? IsSpecificAvailable(data) : IsCategoryAvailable(data);
    }

    /// <summary>
    /// Gets a value indicating whether the specific data is available.
    /// </summary>
    /// <returns><c>true</c>, if available, <c>false</c> otherwise.</returns>
    /// <param name="data">The SpecificObjective data.</param>
    protected virtual bool IsSpecificAvailable(Hashtable data)
    {
        return true;
    }

    /// <summary>
    /// Gets a value indicating whether the category data is available.
    /// </summary>
    /// <returns><c>true</c>, if available, <c>false</c> otherwise.</returns>
    /// <param name="data">The CategoryObjective data.</param>
    protected virtual bool IsCategoryAvailable(Hashtable data)
    {
        return true;
    }

    /// <summary>
    /// Gets if the item equipment is usable or purchasable.
    /// </summary>
    /// <returns><c>true</c>, if equipment usable was ised, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    protected bool IsEquipmentUsable(ItemEquipmentData.Actions action)
    {
        // Returns true when an owned equipment stage matches the action or the catalogue tab can
        // sell it; the popup lookups assume the inventory popup and its tab are registered.
        return Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(i => i.CurrentStage.EquipmentData.Action == action) ||
        ((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).IsEquipmentPurchasable(action);
    }

    /// <summary>
    /// Gets a value indicating whether the filter type is handled or not.
    /// </summary>
    /// <returns><c>true</c>, if type handled was filtered, <c>false</c> otherwise.</returns>
    /// <param name="_filterType">Filter type.</param>
    protected virtual bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        return false;
    }

    /// <summary>
    /// Gets the available item ids.
    /// </summary>
    /// <returns>The available item ids.</returns>
    /// <param name="match">The matching predicate.</param>
    /// <param name="categories">Whether the item is in categories or not.</param>
    protected List<Item> GetAvailableItemIDs(System.Predicate<Item> match, List<ItemCategoryData> categories = null)
    {
        // With no categories configured, all matching items are queried instead of being limited
        // to those categories.
        return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificItems(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetItems(match);
    }

    /// <summary>
    /// Gets a random item ID.
    /// </summary>
    /// <returns>The random item ID.</returns>
    /// <param name="items">Items.</param>
    protected string GetRandomItemID(List<Item> items)
    {
        // The list must be filled by an earlier FilterTypeHandled call and must not be empty.
        return items.RandomEntry().ID;
    }

    /// <summary>
    /// Gets the available categories.
    /// </summary>
    /// <returns>The available categories.</returns>
    /// <param name="match">The matching predicate.</param>
    /// <param name="categories">Whether the item is in categories or not.</param>
    protected List<DynamicQuestCategory> GetAvailableCategories(System.Predicate<Item> match, List<ItemCategoryData> categories = null)
    {
        return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificCategories(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetCategories(match);
    }

    /// <summary>
    /// Gets the random category.
    /// </summary>
    /// <returns>The random category.</returns>
    /// <param name="dynamicQuestCategories">Dynamic quest category list.</param>
    /// <param name="categories">Whether the item is in categories or not.</param>
    protected ItemCategoryData GetRandomCategory(List<DynamicQuestCategory> dynamicQuestCategories, List<ItemCategoryData> categories = null)
    {
        // With categories configured, the random path is matched against them and may yield null;
        // without them a new category is built from the random path.
        var path = dynamicQuestCategories.RandomEntry().Path;
        return categories.IsFilled() ? categories.Find(c => c.Path == path) : new ItemCategoryData(path);
    }

    /// <summary>
    /// Creates the objective.
    /// </summary>
    /// <returns>The objective.</returns>
    /// <param name="data">Data.</param>
    public virtual Objective CreateObjective(Hashtable data = null)
    {
        // The runtime class is resolved by name, "Objective" + objectiveType, so each enum value
        // needs a matching Objective class.
        objective = ScriptableObject.CreateInstance(System.Type.GetType("Objective" + objectiveType)) as Objective;
        // A type name that does not parse falls back to Bury.
        objective.ObjectiveType = HandleData.StringToEnum(Objective.ObjectiveTypes.Bury, objectiveType.ToString());
        objective.ObjectiveID = objectiveID;
        objective.Progress = progress;
        objective.OverrideDescription = overrideDescription;
        objective.Description = description;
        return objective;
    }

    /// <summary>
    /// Gets the target identifier.
    /// </summary>
    /// <returns>The target identifier.</returns>
    public virtual string TargetID()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets the target plural.
    /// </summary>
    /// <returns>The target plural.</returns>
    public virtual string TargetPlural()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets the target npc.
    /// </summary>
    /// <returns>The target npc.</returns>
    public virtual string TargetNPC()
    {
        return string.Empty;
    }

    /// <summary>
    /// Sets the objective data.
    /// </summary>
    protected override void SetData()
    {
        CreateObjective(saveData);
    }

    /// <summary>
    /// Gets the objective data.
    /// </summary>
    public override Hashtable GetData()
    {
        // The ID is written last, after subclass keys, and is what DynamicQuest.SetObjective
        // matches saved entries by.
        saveData.Set("ID", objectiveID);
        return base.GetData();
    }

}
