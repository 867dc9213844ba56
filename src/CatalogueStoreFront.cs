using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store front badge sets: Initialize expands dynamic theme sets, filters and initializes sets,
/// then fills remaining badge slots with random collections. This order matters because themes must
/// be expanded before availability filtering.
/// </summary>
[System.Serializable]
public class CatalogueStoreFront : BaseClass
{
    // Private Variables
    [SerializeField]
    private int maxStoreFrontBadges = 15;

    [SerializeField]
    private CatalogueStoreFrontSetList sets = new CatalogueStoreFrontSetList();
    private CatalogueStoreFrontSet selectedSet;

    // Public Properties
    public int MaxStoreFrontBadges { get { return this.maxStoreFrontBadges; } set { this.maxStoreFrontBadges = value; } }
    public CatalogueStoreFrontSetList Sets { get { return this.sets; } }
    public CatalogueStoreFrontSet SelectedSet { get { return this.selectedSet; } set { this.selectedSet = value; } }

	// Public Methods
	public void Initialize<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
	{
        this.ReplaceDynamicSets();
        this.InitializeSets(store, parentCategory);
        this.RandomizeCollections();
	}

    private void InitializeSets<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        // First see which sets are available
        this.sets.List = this.sets.List.FindAll(s => s.IsAvailable);

        // Determine dictionary
        Dictionary<string, CatalogueCategory> categories = parentCategory == null ? store.CategoryDictionary : parentCategory.SubCategoryDictionary;

        // Find remaining content
        List<CatalogueContent> allowedContent = this.GetAllowedContent(categories, c => c.Items.IsFilled() || c.Type == CatalogueContent.ContentTypes.Collection);         

        // Iterate through each piece of set content
        this.sets.List.HandleAction(s => s.Initialize(store, categories, allowedContent, parentCategory));

        // Then update the sets available for the current moment
        this.sets.List = this.sets.List.FindAll(s => s.IsActive); 
    }

    // Private Methods
    private void ReplaceDynamicSets()
    {
        // Create a list of sets that need to replaced
        List<CatalogueStoreFrontSet> setsToRemove = new List<CatalogueStoreFrontSet>(this.sets.List);

        // Iterate through each set
        for (int i = 0; i < setsToRemove.Count; i++)
        {
            switch (setsToRemove[i].Type)
            {
                case CatalogueStoreFrontSet.Types.Theme:
                {
                    // Handle our dyanmic themes
                    this.ReplaceDynamicThemes(this.sets.List.IndexOf(setsToRemove[i]));
                    continue;
                }
            }
        }
    }

    private void ReplaceDynamicThemes(int index)
    {
        switch (this.sets.List[index].ThemeState)
        {
            case CatalogueStoreFrontSet.ThemeStates.ActiveHolidays:
            {
                this.ReplaceDynamicThemes(index, t => t.IsActiveHoliday);
                break;
            }

            case CatalogueStoreFrontSet.ThemeStates.ActivePacks:
            {
                this.ReplaceDynamicThemes(index, t => t.Theme != ItemInformationData.Themes.Default && t.IsActiveSet);
                break;
            }

            case CatalogueStoreFrontSet.ThemeStates.ActiveThemes:
            {
                this.ReplaceDynamicThemes(index, t => t.Theme != ItemInformationData.Themes.Default && t.IsActive);
                break;
            }
        }
    }
    
    private void ReplaceDynamicThemes(int index, System.Predicate<ThemeEvent> predicate)
    {
        // Copy our index
        int i = index;

        // Find Filtered Themes
        List<ThemeEvent> themes = BuildProfile.Instance.AllPacksUnlocked ? Manager<ThemeEventManager>.Instance.Events.FindAll(t => t.Theme != ItemInformationData.Themes.Default) : Manager<ThemeEventManager>.Instance.Events.FindAll(predicate);
        if (themes.IsFilled()) { themes.Sort(SortThemeEvents); }

        // Iterate through all filtered themes
        foreach (ThemeEvent themeEvent in themes)
        {
            // First check to see if the set content exists
            if (this.sets.List.Find(s => s.Theme == themeEvent.Theme) != null) { continue; }

            // Add new set content
            i++;
            // New theme sets are inserted right after the placeholder, in name order, inheriting
            // its filter; the placeholder itself is removed afterwards.
            this.sets.List.Insert(i, new CatalogueStoreFrontSet(themeEvent.Theme, this.sets.List[index].ThemeFilter));
        }

        // Remove Theme Set
        this.sets.List.RemoveAt(index);
    }

    private int SortThemeEvents(ThemeEvent a, ThemeEvent b)
    {
        return a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
    }

    private void RandomizeCollections()
    {
        // Create a list of sets that can be randomized
        List<CatalogueStoreFrontSet> setsToShuffle = this.sets.List.FindAll(s => s.Type == CatalogueStoreFrontSet.Types.Collection && s.AvailabilityType != CatalogueStoreFrontSet.AvailabilityTypes.Always);
        this.sets.List = this.sets.List.FindAll(s =>     s.Type != CatalogueStoreFrontSet.Types.Collection || s.AvailabilityType == CatalogueStoreFrontSet.AvailabilityTypes.Always);

        // Iterate for each collection
        for (int i = this.maxStoreFrontBadges - this.sets.List.Count; setsToShuffle.IsFilled() && i.IsPositive(); i--)
        {
            // Find a random set
            CatalogueStoreFrontSet set = setsToShuffle.RandomEntry();

            // Add it to our sets
            this.sets.List.Insert(UnityEngine.Random.Range(0, this.sets.List.Count), set);

            // Remove that set from our shuffleable list
            setsToShuffle.Remove(set);
        }
    }

    // Public Methods
    public void Update<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        // Iterate through each piece of set content & update accordingly
        this.sets.List.HandleAction(s => s.Update(store, parentCategory));
    }

    public List<CatalogueContent> GetAllowedContent(Dictionary<string, CatalogueCategory> categories, System.Predicate<CatalogueCategory> isMatch)
    {
        // Establish a list of content
        List<CatalogueContent> content = this.GetAllContent(new List<CatalogueContent>(), categories, isMatch);

        // Iterate through all sets
        foreach (CatalogueStoreFrontSet set in this.sets.List)
        {
            // See if we have a match
            CatalogueContent catalogueContent = set.FindCatalogueContent(categories, new List<string>(set.CategoryPath.Split('/')));

            // If we do, remove it
            if (catalogueContent != null) { content.SafelyRemove(catalogueContent); }
        }

        // Return found content
        return content;
    }
    
    /// <summary>
    /// Walks the whole subtree; a matching parent and its matching descendants are all added.
    /// </summary>
    public List<CatalogueContent> GetAllContent(List<CatalogueContent> content, Dictionary<string, CatalogueCategory> categories, System.Predicate<CatalogueCategory> isMatch)
    {
        // Iterate through each category
        foreach (CatalogueCategory catalogueCategory in categories.Values)
        {
            // Check to see if we should add it
            if (isMatch(catalogueCategory)) { content.Add(catalogueCategory.Content); }

            // Check for recursion
            this.GetAllContent(content, catalogueCategory.SubCategoryDictionary, isMatch);
        }

        // Return our content
        return content;
    }
}
