/*
 * Describes one storefront slot whose serialized settings are turned at runtime into either one
 * CatalogueContent (category and currency slots) or a list of available items (theme, collection
 * and item slots). Initialize, given a StoreTab, dispatches on the slot type once. Update later
 * rebuilds only latest-unlocked collections. Both write the shared catalogueContent field and
 * availableItems list, which IsActive, BadgeTitle and the colour methods then read, so those
 * results depend on Initialize having run. Collection previews are picked from availableItems
 * after it is built. CatalogueStoreFrontSetList adds pinned theme slots, skipping themes already
 * present or with nothing to show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CatalogueStoreFrontSet : BaseClass
{
    /// <summary>
    /// Chooses the Initialize branch and how activity, badge title and colours are resolved;
    /// assigning it through Type also resets the items list.
    /// </summary>
    public enum Types
    {
        Category,
        Theme,
        Collection,
        Item,
        Currency,
    }

    /// <summary>
    /// Only Specific and RandomPack have a branch in InitializeTheme; the other values add no items
    /// there.
    /// </summary>
    public enum ThemeStates
    {
        ActiveThemes,
        ActiveHolidays,
        ActivePacks,
        RandomPack,
        Specific,
    }

    /// <summary>
    /// Used by category and item slots: Specific resolves from categoryPath or the first items
    /// entry, Random picks from content or categories supplied at initialization.
    /// </summary>
    public enum ObjectStates
    {
        Specific,
        Random,
    }

    /// <summary>
    /// Specific and SubscriptionItems are filled in Initialize, while LatestUnlocked is only filled
    /// by Update.
    /// </summary>
    public enum CollectionStates
    {
        Specific,
        LatestUnlocked,
        SubscriptionItems,
    }

    /// <summary>
    /// Consulted by IsAvailable for Collection slots only; Always and Random both count as
    /// available.
    /// </summary>
    public enum AvailabilityTypes
    {
        Always,
        SpecificDates,
        ThemeEventDates,
        SeasonDates,
        Random,
    }

    /// <summary>
    /// InitializeCollectionPreview only picks IDs for the two random kinds; the specific kinds keep
    /// the serialized firstPreview and secondPreview.
    /// </summary>
    public enum CollectionPreviewTypes
    {
        OneRandomItem,
        TwoRandomItems,
        OneSpecificItem,
        TwoSpecificItems,
        CustomPrefab,
    }

    public enum ThemeFilters
    {
        All,
        Outfits,
        Items,
    }

    /// <summary>
    /// AllItems draws from any supplied content with purchasable items; Category restricts the draw
    /// to the category field.
    /// </summary>
    public enum RandomFilters
    {
        AllItems,
        Category,
    }

    [SerializeField] private bool hasTextBanner = false;
    [SerializeField] private bool hasCustomBadgeColor = false;
    [SerializeField] private string title;

    [SerializeField] private Types type = Types.Category;
    private bool selectContent = false;
    [SerializeField] private ThemeStates themeState = ThemeStates.ActiveThemes;
    [SerializeField] private SeasonEvent.Seasons season;
    [SerializeField] private ObjectStates objectState = ObjectStates.Specific;

    [SerializeField] private CollectionStates collectionState = CollectionStates.Specific;
    [SerializeField] private AvailabilityTypes availabilityType = AvailabilityTypes.Always;
    [SerializeField] private CollectionPreviewTypes collectionPreviewType = CollectionPreviewTypes.OneRandomItem;
    [SerializeField] private GameObject customCollectionPrefab;
    /// <summary>
    /// Created on first read of CustomCollectionObject and cached for later reads.
    /// </summary>
    private Transform customCollectionObject;

    [SerializeField] private bool isEnabled = true;
    [SerializeField] private string categoryPath = string.Empty;
    [SerializeField] private ItemInformationData.Themes theme = ItemInformationData.Themes.Basic;
    [SerializeField] private ThemeFilters themeFilter = ThemeFilters.All;
    [SerializeField] private string firstPreview = string.Empty;
    [SerializeField] private string secondPreview = string.Empty;
    [SerializeField] private Date startDate = new Date();
    [SerializeField] private Date endDate = new Date();
    /// <summary>
    /// Size handed to the items list helper; forced back to 1 whenever Type changes to anything
    /// other than Collection.
    /// </summary>
    [SerializeField] private int numberOfItems = 1;
    [SerializeField] private Color customBadgeColor = Color.white;
    [SerializeField] private RandomFilters randomFilter = RandomFilters.AllItems;
    [SerializeField] private ItemCategoryData category = new ItemCategoryData();

    /// <summary>
    /// Item IDs: Item slots read only the first entry, Specific collections keep every entry that
    /// passes the purchasability filter.
    /// </summary>
    [SerializeField] private List<string> items = new List<string>();
    /// <summary>
    /// Runtime-only result list filled by Initialize and Update; it decides IsActive for theme,
    /// collection and item slots and is sampled for previews.
    /// </summary>
    private List<Item> availableItems = new List<Item>();

    /// <summary>
    /// Resolved content for Category and Currency slots; while null, a category slot is not active
    /// and its badge falls back to defaults.
    /// </summary>
    private CatalogueContent catalogueContent;

    public CatalogueStoreFrontSet()
    {
    }

    /// <summary>
    /// Builds a theme slot pinned to one theme, so InitializeTheme takes the Specific branch;
    /// CatalogueStoreFrontSetList.AddTheme uses it.
    /// </summary>
    public CatalogueStoreFrontSet(ItemInformationData.Themes theme, CatalogueStoreFrontSet.ThemeFilters themeFilter)
    {
        this.type = CatalogueStoreFrontSet.Types.Theme;
        this.themeState = CatalogueStoreFrontSet.ThemeStates.Specific;
        this.theme = theme;
        this.themeFilter = themeFilter;
    }

    public bool HasTextBanner
    {
        get
        {
            return hasTextBanner;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public Types Type
    {
        get
        {
            return type;
        }
        set
        {
            // Only a real change touches the list, so reassigning the same type keeps the authored
            // IDs.
            if (type != value)
            {
                type = value;
                if (type != Types.Collection)
                {
                    numberOfItems = 1;
                }
                // Passes an empty-string filler and numberOfItems to the list's Update helper;
                // after switching to a non-Collection type the count is 1, matching the single ID
                // that Item slots read.
                items.Update<string>(string.Empty, numberOfItems);
            }
        }
    }

    public string CategoryPath
    {
        get
        {
            return categoryPath;
        }
        set
        {
            categoryPath = value;
        }
    }

    public ThemeStates ThemeState
    {
        get
        {
            return themeState;
        }
    }

    public ItemInformationData.Themes Theme
    {
        get
        {
            return theme;
        }
    }

    public SeasonEvent.Seasons Season
    {
        get
        {
            return season;
        }
    }

    public AvailabilityTypes AvailabilityType
    {
        get
        {
            return availabilityType;
        }
    }

    public CollectionPreviewTypes CollectionPreviewType
    {
        get
        {
            return collectionPreviewType;
        }
    }

    public string FirstPreview
    {
        get
        {
            return firstPreview;
        }
    }

    public string SecondPreview
    {
        get
        {
            return secondPreview;
        }
    }

    public GameObject CustomCollectionPrefab
    {
        get
        {
            return customCollectionPrefab;
        }
    }

    public Transform CustomCollectionObject
    {
        get
        {
            // Instantiates through GameResources once per set and reuses the instance afterwards;
            // with no prefab assigned it returns null.
            if (customCollectionPrefab != null && customCollectionObject == null)
            {
                customCollectionObject = GameObject.Instantiate<GameObject>(GameResources.GetGameObject(customCollectionPrefab)).transform;
            }
            return customCollectionObject;
        }
    }

    public ThemeFilters ThemeFilter
    {
        get
        {
            return themeFilter;
        }
    }

    public List<Item> AvailableItems
    {
        get
        {
            return availableItems;
        }
    }

    public CatalogueContent CatalogueContent
    {
        get
        {
            return catalogueContent;
        }
    }

    public bool SubscriptionRequired
    {
        get
        {
            // Only collections built from VIP-required items count as needing a subscription.
            return type == Types.Collection && collectionState == CollectionStates.SubscriptionItems;
        }
    }

    public bool IsAvailable
    {
        get
        {
            // A disabled slot fails both IsAvailable and IsActive whatever its type.
            if (!isEnabled)
            {
                return false;
            }
            switch (type)
            {
                case Types.Collection:
                    // Date windows apply to collections only: SpecificDates follows
                    // TimeData.IsWithinDates for startDate to endDate, ThemeEventDates follows the
                    // event of the theme field, SeasonDates follows the season field.
                    switch (availabilityType)
                    {
                        case AvailabilityTypes.SpecificDates:
                            return TimeData.IsWithinDates(startDate, endDate, false, 0);
                        case AvailabilityTypes.ThemeEventDates:
                            return Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive;
                        case AvailabilityTypes.SeasonDates:
                            return Manager<ThemeEventManager>.Instance.GetSeason(season).IsActive;
                        default:
                            return true;
                    }
                default:
                    return true;
            }
        }
    }

    public bool IsActive
    {
        get
        {
            // Active means available plus resolved content: catalogueContent for categories, the
            // build profile's pearls flag for currency, and a filled availableItems for the
            // item-based types.
            if (!IsAvailable)
            {
                return false;
            }
            switch (type)
            {
                case Types.Category:
                    return catalogueContent != null;
                case Types.Currency:
                    return BuildProfile.Instance.PearlsActive;
                case Types.Theme:
                case Types.Collection:
                case Types.Item:
                    return availableItems.IsFilled<Item>();
                default:
                    return false;
            }
        }
    }

    public string BadgeTitle
    {
        get
        {
            // A text banner suppresses the badge title entirely, even when a title is authored.
            if (hasTextBanner)
            {
                return string.Empty;
            }
            // A non-empty authored title overrides every type-based title.
            if (!string.IsNullOrEmpty(title))
            {
                return title;
            }
            switch (type)
            {
                case Types.Category:
                case Types.Currency:
                    return (catalogueContent != null ? catalogueContent.Title : string.Empty);
                case Types.Item:
                    // Looks up the first ID in items; an unknown ID gives an empty title instead
                    // of a name.
                    ObjectResourceData<Item> objectResourceData = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get<string, ObjectResourceData<Item>>(items.First<string>(), null);
                    return (objectResourceData != null ? objectResourceData.Component.LocalizedDisplayName : string.Empty);
                case Types.Theme:
                    return Manager<ThemeEventManager>.Instance.GetEvent(theme).LocalizedDisplayName;
                default:
                    return string.Empty;
            }
        }
    }

    public Color BadgeTitleColor(Color defaultColor)
    {
        // With a text banner the title colour falls back to defaultColor; item slots always use
        // the first MenuManager text colour.
        if (hasTextBanner)
        {
            return defaultColor;
        }
        switch (type)
        {
            case Types.Category:
            case Types.Currency:
                return (catalogueContent != null ? catalogueContent.TitleColor : defaultColor);
            case Types.Item:
                return Manager<MenuManager>.Instance.TextColors[0].Color;
            case Types.Theme:
                return Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemeColor;
            default:
                return defaultColor;
        }
    }

    public Color BadgeColor(Color defaultColor)
    {
        // Unlike BadgeTitleColor, hasTextBanner is not checked here, so a custom badge colour
        // applies even on banner slots.
        if (hasCustomBadgeColor)
        {
            return customBadgeColor;
        }
        switch (type)
        {
            case Types.Category:
            case Types.Currency:
                return (catalogueContent != null ? catalogueContent.BadgeColor : defaultColor);
            case Types.Item:
                return defaultColor;
            case Types.Theme:
                return Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemeBadgeColor;
            default:
                return defaultColor;
        }
    }

    /// <summary>
    /// The catalogueContent list may be shared between slots, because the Random category branch
    /// removes what it picks; theme slots pass null so InitializeTheme looks up the theme's objects
    /// itself.
    /// </summary>
    public void Initialize<T>(StoreTab<T> store, Dictionary<string, CatalogueCategory> categories, List<CatalogueContent> catalogueContent, CatalogueCategory parentCategory) where T : UIObject
    {
        switch (type)
        {
            case Types.Category:
                InitializeCategory(categories, catalogueContent);
                break;
            case Types.Collection:
                InitializeCollection<T>(store, parentCategory);
                break;
            case Types.Item:
                InitializeItem<T>(store, catalogueContent);
                break;
            case Types.Theme:
                InitializeTheme(null);
                break;
            case Types.Currency:
                // Currency slots take the store's currency category content, or null when the
                // store has none.
                this.catalogueContent = store.CurrencyCategory != null ? store.CurrencyCategory.Content : null;
                break;
            default:
                break;
        }
    }

    private void InitializeCategory(Dictionary<string, CatalogueCategory> categories, List<CatalogueContent> catalogueContent)
    {
        switch (objectState)
        {
            case ObjectStates.Specific:
                // An empty path leaves catalogueContent null, so the slot stays inactive.
                if (!string.IsNullOrEmpty(categoryPath))
                {
                    // A path such as "A/B" becomes ["A","B"], which FindCatalogueContent walks one
                    // category level at a time.
                    this.catalogueContent = FindCatalogueContent(categories, new List<string>(categoryPath.Split(new char[]
                    {
                        '/'
                    })));
                }
                break;
            case ObjectStates.Random:
                if (catalogueContent.IsFilled<CatalogueContent>())
                {
                    this.catalogueContent = catalogueContent.RandomEntry<CatalogueContent>();
                    // Removing the pick from the caller's list lets several Random category slots
                    // initialized with that list receive different contents.
                    catalogueContent.Remove(this.catalogueContent);
                }
                break;
            default:
                break;
        }
    }

    private void InitializeCollection<T>(StoreTab <T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        switch (collectionState)
        {
            case CollectionStates.Specific:
                // Keeps the authored order of IDs but adds only items passing IsPurchasable(true,
                // false, false, true).
                items.FindAll((string i) => Manager<GameManager>.Instance.ItemSystem.Resources.Objects[i].Component.Data.IsPurchasable(true, false, false, true)).HandleAction<string>(delegate(string i)
                {
                    availableItems.Add(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[i].Component);
                });
                // Runs after availableItems is filled because the preview picks sample that list.
                InitializeCollectionPreview();
                break;
            case CollectionStates.SubscriptionItems:
                // Gathers VIP-required purchasable items from the parent's subcategories, or from
                // all store categories when no parent is given, then orders them with SortItems.
                List<Item> list = store.GetAllItems(new List<Item>(), parentCategory == null ? store.Categories : parentCategory.Subcategories, delegate(Item i)
                {
                    return i.CurrentStage.InformationData.VIPRequired && i.Data.IsPurchasable(true, false, false, true);
                });
                list.Sort(new Comparison<Item>(SortItems));
                list.HandleAction<Item>(delegate(Item i)
                {
                    availableItems.Add(i);
                });
                InitializeCollectionPreview();
                break;
            default:
                break;
        }
    }

    private void InitializeCollectionPreview()
    {
        // An unavailable collection keeps its serialized preview IDs.
        if (IsAvailable)
        {
            switch (collectionPreviewType)
            {
                case CollectionPreviewTypes.OneRandomItem:
                    firstPreview = availableItems.RandomEntry<Item>().ID;
                    break;
                case CollectionPreviewTypes.TwoRandomItems:
                    firstPreview = availableItems.RandomEntry<Item>().ID;
                    // The second pick excludes the first ID; with a single item, secondPreview
                    // keeps whatever value it already had.
                    if (availableItems.Count > 1)
                    {
                        secondPreview = availableItems.FindAll((Item i) => i.ID != firstPreview).RandomEntry<Item>().ID;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Consumes the path list it is given. For ["A","B"]: A exists and two segments remain, so the
    /// walk descends into A's SubCategoryDictionary and drops A; B exists as the last segment, so
    /// B's Content is returned. A missing segment or an empty path gives null.
    /// </summary>
    public CatalogueContent FindCatalogueContent(Dictionary<string, CatalogueCategory> categories, List<string> path)
    {
        while (path.IsFilled<string>())
        {
            string key = path.First<string>();
            if (categories.ContainsKey(key))
            {
                if (path.Count == 1)
                {
                    return categories[key].Content;
                }
                categories = categories[key].SubCategoryDictionary;
                path.Remove(key);
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    private void InitializeItem<T>(StoreTab <T> store, List<CatalogueContent> catalogueContent) where T : UIObject
    {
        switch (objectState)
        {
            case ObjectStates.Specific:
                // Specific item slots use the first ID, and the purchasability check passes false
                // as its last flag, unlike the collection filters.
                ObjectResourceData<Item> objectResourceData = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get<string, ObjectResourceData<Item>>(items.First<string>(), null);
                if (objectResourceData != null && objectResourceData.Component.Data.IsPurchasable(true, false, false, false))
                {
                    availableItems.Add(objectResourceData.Component);
                }
                break;
            case ObjectStates.Random:
                switch (randomFilter)
                {
                    case RandomFilters.AllItems:
                    {
                        // Keeps only content whose linked category has purchasable items, then
                        // picks a random content and a random item inside it, so each content is
                        // equally likely regardless of how many items it holds.
                        List<CatalogueContent> list = catalogueContent.FindAll((CatalogueContent c) => c.LinkedCategory.PurchasableItems.IsFilled<Item>());
                        if (list.IsFilled<CatalogueContent>())
                        {
                            availableItems.Add(list.RandomEntry<CatalogueContent>().LinkedCategory.PurchasableItems.RandomEntry<Item>());
                        }
                        break;
                    }
                    case RandomFilters.Category:
                    {
                        // Resolves the category field through the store, then keeps that
                        // category's purchasable items that also match it.
                        CatalogueCategory category = store.GetCategory(this.category);
                        List <Item> list = category != null ? category.PurchasableItems.FindAll((Item i) => this.category.IsMatch(i)) : null;
                        if (category != null && list.IsFilled<Item>())
                        {
                            // After a successful pick the slot becomes Specific, which GetLabel
                            // then reports and which sends any later InitializeItem call to the
                            // Specific branch.
                            objectState = ObjectStates.Specific;
                            availableItems.Add(list.RandomEntry<Item>());
                        }
                        break;
                    }
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    public void InitializeTheme(List<ItemResourceData> themeObjects = null)
    {
        // Returns once items exist, so repeated calls never add duplicates.
        if (availableItems.IsFilled<Item>())
        {
            return;
        }
        switch (themeState)
        {
            case ThemeStates.Specific:
                // A list passed in (AddTheme passes one already filtered) is reused; otherwise the
                // theme's ThemeObjects are filtered by purchasability here.
                if (themeObjects.IsEmpty<ItemResourceData>())
                {
                    themeObjects = ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).ThemeObjects[theme].FindAll((ItemResourceData t) => t.Component.Data.IsPurchasable(true, false, false, false));
                }
                switch (themeFilter)
                {
                    case ThemeFilters.All:
                        themeObjects.HandleAction<ItemResourceData>(delegate(ItemResourceData t)
                        {
                            availableItems.Add(t.Component);
                        });
                        break;
                    // Items keeps every category except Outfit, while Outfits keeps only Outfit.
                    case ThemeFilters.Items:
                        themeObjects.FindAll((ItemResourceData t) => t.Component.CurrentStage.InformationData.Category != ItemInformationData.Categories.Outfit).HandleAction<ItemResourceData>(delegate(ItemResourceData t)
                        {
                            availableItems.Add(t.Component);
                        });
                        break;
                    case ThemeFilters.Outfits:
                        themeObjects.FindAll((ItemResourceData t) => t.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit).HandleAction<ItemResourceData>(delegate(ItemResourceData t)
                        {
                            availableItems.Add(t.Component);
                        });
                        break;
                    default:
                        break;
                }
                break;
            case ThemeStates.RandomPack:
            {
                // RandomPack turns into Specific and picks a random active-set theme other than
                // Default, but adds no items in this call; if no event qualifies, theme keeps its
                // authored value.
                themeState = ThemeStates.Specific;
                List<ThemeEvent> list = Manager<ThemeEventManager>.Instance.Events.FindAll((ThemeEvent t) => t.IsActiveSet && t.Theme != ItemInformationData.Themes.Default);
                if (list.IsFilled<ThemeEvent>())
                {
                    theme = list.RandomEntry<ThemeEvent>().Theme;
                }
                break;
            }
            default:
                break;
        }
    }

    public void Update<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        // Only collections are refreshed here; the Item case and every other type do nothing.
        switch (type)
        {
            case Types.Collection:
                UpdateCollection<T>(store, parentCategory);
                break;
            case Types.Item:
                break;
            default:
                break;
        }
    }

    private void UpdateCollection<T>(StoreTab<T> store, CatalogueCategory parentCategory) where T : UIObject
    {
        switch (collectionState)
        {
            case CollectionStates.LatestUnlocked:
            {
                // Cleared first so repeated Update calls rebuild the list instead of appending to
                // it.
                availableItems.Clear();
                // Takes the last level whose index is below the current Level and that has
                // unlocks; with Level 5 and unlocks at indices 1 and 3, index 3 is used.
                LevelData levelData = Manager<LevelManager>.Instance.data.FindLast((LevelData l) => Manager<LevelManager>.Instance.data.IndexOf(l) < Manager<LevelManager>.Instance.Level && l.Unlocks.IsFilled<Item>());
                List<Item> list = levelData.Unlocks.FindAll((Item u) => u.Data.IsPurchasable(true, false, false, true));
                list.Sort(new Comparison<Item>(SortItems));
                list.HandleAction<Item>(delegate(Item i)
                {
                    availableItems.Add(i);
                });
                InitializeCollectionPreview();
                break;
            }
            default:
                break;
        }
    }

    /// <summary>
    /// Editor label of the form "title [Type,state]"; theme slots add the filter, e.g. "Sale
    /// [Theme,Specific,Outfits]".
    /// </summary>
    protected override string GetLabel()
    {
        switch (type)
        {
            case Types.Category:
                return string.Format("{0} [{1},{2}]", title, Type, objectState);
            case Types.Collection:
                return string.Format("{0} [{1},{2}]", title, Type, collectionState);
            case Types.Item:
                return string.Format("{0} [{1},{2}]", title, Type, objectState);
            case Types.Theme:
                return string.Format("{0} [{1},{2},{3}]", new object[]
                {
                    title,
                    Type,
                    themeState,
                    themeFilter
                });
            case Types.Currency:
                return string.Format("{0} [{1}]", title, Type);
            default:
                return base.GetLabel();
        }
    }

    /// <summary>
    /// Orders items ascending on DoesNotOwnRequiredEquipment, descending on IsUnlocked (b is
    /// compared to a), ascending on LevelRequiredFormatted, and finally by localized display name.
    /// </summary>
    private int SortItems(Item a, Item b)
    {
        int num = a.CurrentStage.DoesNotOwnRequiredEquipment.CompareTo(b.CurrentStage.DoesNotOwnRequiredEquipment);
        num = ((num != 0) ? num : b.CurrentStage.InformationData.IsUnlocked.CompareTo(a.CurrentStage.InformationData.IsUnlocked));
        num = ((num != 0) ? num : a.CurrentStage.InformationData.LevelRequiredFormatted.CompareTo(b.CurrentStage.InformationData.LevelRequiredFormatted));
        return (num != 0) ? num : a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
    }
}

[System.Serializable]
public class CatalogueStoreFrontSetList : SelectionDropDownList<CatalogueStoreFrontSet>
{
    public CatalogueStoreFrontSetList()
    {
    }

    public void AddTheme(ItemInformationData.Themes theme, CatalogueStoreFrontSet.ThemeFilters filter)
    {
        // Any existing set with the same theme blocks the add, whatever its filter.
        if (List.Find((CatalogueStoreFrontSet s) => s.Theme == theme) != null)
        {
            return;
        }
        // Filtered once and later passed to InitializeTheme so the lookup is not repeated.
        List<ItemResourceData> list = ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).ThemeObjects[theme].FindAll((ItemResourceData t) => t.Component.Data.IsPurchasable(true, false, false, false));
        switch (filter)
        {
            case CatalogueStoreFrontSet.ThemeFilters.Items:
                // Items and Outfits refuse a theme with nothing in that subset; All has no such
                // check.
                if (list.FindAll((ItemResourceData t) => t.Component.CurrentStage.InformationData.Category != ItemInformationData.Categories.Outfit).IsEmpty<ItemResourceData>())
                {
                    return;
                }
                break;
            case CatalogueStoreFrontSet.ThemeFilters.Outfits:
                if (list.FindAll((ItemResourceData t) => t.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit).IsEmpty<ItemResourceData>())
                {
                    return;
                }
                break;
            default:
                break;
        }
        List.Add(new CatalogueStoreFrontSet(theme, filter));
        // The new set is the last entry, so its items are filled immediately from the filtered
        // list.
        List.Last<CatalogueStoreFrontSet>().InitializeTheme(list);
    }
}
