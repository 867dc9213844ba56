using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runtime tree mirroring CatalogueContent; the constructor recurses and only enabled content
/// becomes subcategories.
/// </summary>
public class CatalogueCategory 
{
    // Private Variables
    private List<InAppPurchase> inAppPurchases = new List<InAppPurchase>();
    private List<CurrencyConverter> converters = new List<CurrencyConverter>();

    private List<Item> items = new List<Item>();
    private List<CatalogueCategory> subcategories = new List<CatalogueCategory>();
    private CatalogueContent content;

    private Dictionary<string, CatalogueCategory> subCategoryDictionary = new Dictionary<string, CatalogueCategory>();

    private CatalogueCategory parentCategory;

    // Public Properties
    public CatalogueContent Content { get { return this.content; } }
    public CatalogueContent.ContentTypes Type { get { return content.ContentType; } }
    public string ID { get { return content.Id; } }
    
    private List<ItemCategoryData> categories { get { return this.content.Categories; } }
    
    public List<InAppPurchase> InAppPurchases { get { return this.inAppPurchases; } }
    public List<CurrencyConverter> Converters { get { return this.converters; } }
    
    public List<Item> Items { get { return this.items; } set { this.items = value; } }
    /// <summary>
    /// Counts each purchasable item once per currency with a positive price, so one item priced in
    /// gems and pearls counts twice; non-Category types always give 0.
    /// </summary>
    public int PurchasableObjects 
    { 
        get 
        { 
            // Establish our counter
            int counter = 0;

            // Leave if we're not a type 'Category'
            if (this.content.ContentType != CatalogueContent.ContentTypes.Category) { return counter; }

            // Iterate through all items
            for (int i = 0; i < this.items.Count; i++)
            {
                Item item = this.items[i];

                // Check to see if it's purchaseable
                if (item.Data.IsPurchasable(true, true, false, true))
                {
                    if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice.IsPositive()) { counter++; }
                    if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive()) { counter++; }                    
                }
            }

            // Return our counter
            return counter;
        } 
    }

    public List<Item> PurchasableItems { get { return this.items.FindAll(i => i.Data.IsPurchasable(true, true, false, false)); } }
    public bool IsActive 
    { 
        get 
        {
            // First check against pearls
            if (!BuildProfile.Instance.PearlsActive && this.content.ContentType == CatalogueContent.ContentTypes.Currency) { return false; }
            // Category nodes are active only with at least one purchasable price; currency nodes
            // are hidden when pearls are off; other types are always active.
            return this.content.ContentType != CatalogueContent.ContentTypes.Category || this.PurchasableObjects.IsPositive();
        } 
    }

    public CatalogueCategory ParentCategory 
    { 
        get 
        { 
            // A store front with a selected set reports itself as parent, so navigation stays on
            // the store front.
            return this.Type == CatalogueContent.ContentTypes.StoreFront && this.content.StoreFront.SelectedSet != null ? this : this.parentCategory; 
        } 
        set 
        { 
            this.parentCategory = value; 
        } 
    }

    public List<CatalogueCategory> Subcategories { get { return this.subcategories; } }
    public Dictionary<string, CatalogueCategory> SubCategoryDictionary { get { return this.subCategoryDictionary; } }

    // Constructor
    public CatalogueCategory(CatalogueContent content)
    {
        // Set Values
        this.content        = content;
        // Content keeps a back-reference to the category that wraps it.
        this.content.LinkedCategory = this;

        List<CatalogueContent> usableContent = content.Content.FindAll(c => c.IsEnabled);
        foreach (CatalogueContent contentData in usableContent)
        {
            // Establish our category
            CatalogueCategory category  = new CatalogueCategory(contentData);

            // Update our reference lists
            this.subcategories.Add(category);
            // Dictionary.Add throws on a duplicate ID, so sibling content IDs must be unique.
            this.subCategoryDictionary.Add(category.ID, category);

            category.ParentCategory = this;
        }
    }

    // Public Methods
    public CatalogueCategory GetCategory(Item item)
    {
        // Check to see if we have a match with our categories
        if (this.categories.IsFilled() && this.categories.Find(c => c.IsMatch(item)) != null) { return this; }

        // Otherwise check our subcateogies
        foreach (CatalogueCategory subCategory in this.subcategories)
        {
            // Check to see if we have a match
            CatalogueCategory category = subCategory.GetCategory(item);

            // Return category if we have it
            if (category != null) { return category; }
        }

        // Return null
        return null;
    }

    public CatalogueCategory GetCategory(ItemCategoryData itemCategoryData)
    {
        // Check to see if we have a match with our categories
        if (this.categories.IsFilled() && this.categories.Find(c => c.IsMatch(itemCategoryData)) != null) { return this; }

        // Otherwise check our subcateogies
        foreach (CatalogueCategory subCategory in this.subcategories)
        {
            // Check to see if we have a match
            CatalogueCategory category = subCategory.GetCategory(itemCategoryData);

            // Return category if we have it
            if (category != null) { return category; }
        }

        // Return null
        return null;
    }

    public CatalogueCategory GetCategory(string id)
    {
        // Check our id
        if (this.content.Id == id) { return this; }

        // Otherwise check our subcateogies
        foreach (CatalogueCategory subCategory in this.subcategories)
        {
            // Check to see if we have a match
            CatalogueCategory category = subCategory.GetCategory(id);

            // Return category if we have it
            if (category != null) { return category; }
        }

        // Return null
        return null;
    }

    /// <summary>
    /// Sorting subcategories always recurses fully, because the nested calls use the default
    /// argument.
    /// </summary>
    public void SortList(bool sortSubLists = true)
    {
        // Make sure our list is filled
        if (this.items.IsFilled())
        {
            // Sort our items
            this.items.Sort(SortItems);
        }

        // Check to see if we're sorting our sublists as well
        if (sortSubLists) { this.subcategories.ForEach(c => c.SortList()); }
    }

    // Private Methods
    private int SortItems(Item a, Item b)
    {
        // Establish our method of sorting
        int value = a.CurrentStage.DoesNotOwnRequiredEquipment.CompareTo(b.CurrentStage.DoesNotOwnRequiredEquipment);
        value     = value != 0 ? value : b.CurrentStage.InformationData.IsUnlocked.CompareTo(a.CurrentStage.InformationData.IsUnlocked);
        value     = value != 0 ? value : a.CurrentStage.InformationData.LevelRequiredFormatted.CompareTo(b.CurrentStage.InformationData.LevelRequiredFormatted);
        
        // Return Value
        return  value != 0 ? value : a.LocalizedDisplayName.CompareTo(b.LocalizedDisplayName);
    }
}
