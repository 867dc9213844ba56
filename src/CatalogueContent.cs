/*
 * Serializes one node of the store catalogue tree: its id, display colours, content type, item
 * category filters, child nodes and store front sets. Changing the content type reshapes the child
 * list, and the add and remove helpers also move the selected child index. The localization id and
 * the store front instance are built on first read and kept in fields that are not serialized.
 * Once the localization id has a value, it is not recomputed when the type, id or categories
 * change later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CatalogueContent : BaseClass
{
    public enum ContentTypes
    {
        Collection,
        Category,
        Currency,
        StoreFront
    }
    
    // Private Variables
    [SerializeField]
    private string id = string.Empty;

    [SerializeField]
    private bool isEnabled = true;

    [SerializeField]
    private GameObject storeFrontObject;

    [SerializeField]
    private Color titleColor = Color.black;

    [SerializeField]
    private Color badgeColor = Color.white;

    [SerializeField]
    private ContentTypes contentType;
    
    [SerializeField]
    private List<ItemCategoryData> categories = new List<ItemCategoryData>();

    [SerializeField]
    private List<CatalogueContent> content = new List<CatalogueContent>();
    
    [SerializeField]
    private int selectedContent;
    
    [SerializeField]
    private CatalogueStoreFront storeFront = new CatalogueStoreFront();

    private string[] contentNames;
    
    private CatalogueCategory linkedCategory;

    private string localizationId = string.Empty;

    private Transform storeFrontChild;

    // Public Properties
    public string Id { get { return this.id; } set { this.id = value; } }
    public bool IsEnabled { get { return this.isEnabled; } set { this.isEnabled = value; } }
    public GameObject StoreFrontObject { get { return this.storeFrontObject; } set { this.storeFrontObject = value; } }
    public Color TitleColor { get { return this.titleColor; } set { this.titleColor = value; } }
    public Color BadgeColor { get { return this.badgeColor; } set { this.badgeColor = value; } }

    public ContentTypes ContentType
    { 
        get 
        { 
            return this.contentType; 
        } 
        set 
        { 
            // The reshaping runs only on a real change, so assigning the current type again leaves
            // the children as they are.
            if (this.contentType != value)
            {
                // Update our content type value
                this.contentType = value;

                // Then handle it specifically
                switch (this.contentType)
                {
                    case ContentTypes.Collection:
                    {
                        // Update our content
                        this.content.Update(1);
                        break;
                    }

                    // Any type other than Collection drops its child nodes through Clear, which
                    // also clears each child's own subtree.
                    default:
                    {
                        // Just clear our list every other time
                        this.Clear();
                        break;
                    }
                }        
            }
        } 
    }    
    
    public List<ItemCategoryData> Categories { get { return this.categories; } }
    public int CategoryCount { get { return this.categories.Count; } set { this.categories.Update(value); } }

    public List<CatalogueContent> Content { get { return this.content; } }
    public int SelectedContent { get { return this.selectedContent; } set { this.selectedContent = value; } }
    
    public string[] ContentNames
    {
        get 
        {
            // Check to see if we should update our placeholder list
            if (this.contentNames == null || this.contentNames.Length != this.content.Count)
            {
                this.contentNames = new string[this.content.Count];
            }

            // Iterate through each piece of content
            for (int i = 0; i < this.content.Count; i++)
            {
                // Then update our content names
                this.contentNames[i] = (i + 1) + ") " + this.content[i].Id;
            }

            // Return our names
            return this.contentNames;
        }
    }

    public CatalogueStoreFront StoreFront { get { return this.storeFront; } }
    public bool IsStoreFront { get { return this.storeFront != null && this.storeFront.Sets.List.IsFilled(); } }

    public CatalogueCategory LinkedCategory { get { return this.linkedCategory; } set { this.linkedCategory = value; } }
    public string LocalizationId
    {
        get
        {
            // Check for our localization id
            if (string.IsNullOrEmpty(this.localizationId))
            {
                // We need to determine our localized name
                switch (this.contentType)
                {
                    // Category nodes take the last entry of the first filter's GetCategories(),
                    // upper-cased. Collection nodes upper-case their own id, so an id of seeds
                    // becomes SEEDS_PLURAL.
                    case ContentTypes.Category:    { this.localizationId = string.Format("{0}_PLURAL", this.categories.First().GetCategories().Last().ToUpper()); break; }
                    case ContentTypes.Collection:  { this.localizationId = string.Format("{0}_PLURAL", this.id.ToUpper()); break; }
                    case ContentTypes.Currency:    { this.localizationId = "IN_APP_PURCHASES"; break; }
                }
            }

            // Return our id
            return this.localizationId;
        }
    }

    public string Title
    {
        get
        {
            // An empty localization id returns an empty title without asking the localization
            // manager.
            return string.IsNullOrEmpty(this.LocalizationId) ? string.Empty : Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "CategoryElements", this.LocalizationId);
        }
    }

    public Transform StoreFrontChild
    {
        get
        {
            // Make sure we have a store front object stored
            if (this.storeFrontObject != null && this.storeFrontChild == null)
            {
                // Instantiate our store front object
                this.storeFrontChild = UnityEngine.Object.Instantiate(GameResources.GetGameObject(this.storeFrontObject)).transform;
            }

            // Return the transform
            return this.storeFrontChild;
        }
    }

    // Public Methods
    public void AddContent(int index)
    {
        // Add new content
        this.content.Insert(index, new CatalogueContent());

        // Update our selected content to the newly inserted piece of content
        this.selectedContent = index;
    }

    /// <summary>
    /// The selection changes only when the removed entry was the last one. For example, with three
    /// children, removing index 2 leaves a count of 2 and resets selectedContent from index 1, but
    /// removing index 0 leaves it unchanged.
    /// </summary>
    public void RemoveContent(int index)
    {
        // Remove Content
        this.content.RemoveAt(index);
        
        // Update our selected content if needed
        if (index >=  this.content.Count)
        {
            this.selectedContent = (index - 1).Min(0);
        }
    }

    /// <summary>
    /// Each child clears its own children before this list is emptied, so the whole subtree is
    /// discarded.
    /// </summary>
    public void Clear()
    {
        // Clear all categories recursively
        this.content.Clear(c => c.Clear());
    }
}
