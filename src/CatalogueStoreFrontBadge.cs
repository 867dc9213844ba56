/*
 * Draws a storefront tile for a set: a banner, category title or plain title, the VIP marker, a
 * tint, and a preview made of item models in up to three slots or a reparented child prefab.
 * InitializeBase builds the Center, Left and Right slots, each with male and female head
 * renderers, and saves the default text and badge colours. UpdateBadge always calls Reset first,
 * which empties the slots and detaches any previous child, then fills the preview according to the
 * set's type. View turns a tap into navigation in the selected store tab.
 */
using UnityEngine;

using System.Collections.Generic;

public class CatalogueStoreFrontBadge : CatalogueObjectBadge
{
    private CatalogueStoreFrontSet catalogueStoreFrontSet;

    /// <summary>
    /// Keyed by slot id (CenterObject, LeftObject, RightObject); the renderer map also holds the
    /// two head keys for each slot.
    /// </summary>
    private Dictionary<string, MeshFilter> cachedMeshFilters = new Dictionary<string, MeshFilter>();
    private Dictionary<string, Renderer> cachedRenderers = new Dictionary<string, Renderer>();

    private MeshFilter cachedCategoryMeshFilter;

    /// <summary>
    /// The prefab currently borrowed into PrefabHolder, if any; Reset gives it back.
    /// </summary>
    private Transform childObject;

    private Color defaultTextColor;

    private UISprite backgroundSprite;
    private Color defaultBadgeColor;

    #region Initialization
    public override void InitializeBase()
    {
        base.InitializeBase();

        contentType = CatalogueBadge.ContentTypes.StoreFront;

        // The slots are registered before the other lookups; each adds its object, mesh filter,
        // renderer and two heads.
        SetGraphics("CenterObject");
        SetGraphics("LeftObject");
        SetGraphics("RightObject");

        cachedTransforms.Add("Banner", CachedTransform.FindChild("TextBannerPanel"));
        cachedTransforms.Add("Title", CachedTransform.FindChild("Title"));
        cachedTransforms.Add("CategoryTitle", CachedTransform.FindChild("CategoryTitleBanner"));
        cachedTransforms.Add("PrefabHolder", CachedTransform.FindChild("PrefabHolder"));
        cachedTransforms.Add("VIP", CachedTransform.FindChild("VIP"));

        cachedLabels.Add("Title", cachedTransforms["Title"].GetComponent<UILabel>());
        cachedLabels.Add("BannerTitle", cachedTransforms["Banner"].FindChild("Title").GetComponent<UILabel>());
        cachedLabels.Add("CategoryTitle", cachedTransforms["CategoryTitle"].FindChild("Title").GetComponent<UILabel>());

        cachedCategoryMeshFilter = cachedTransforms["CategoryTitle"].FindChild("Object").GetComponent<MeshFilter>();

        backgroundSprite = CachedTransform.FindChild("InnerBackground/Background").GetComponent<UISprite>();

        // Captured once from the scene's initial colours and passed to the set's colour methods on
        // every update.
        defaultTextColor = cachedLabels["Title"].color;
        defaultBadgeColor = backgroundSprite.color;
    }
    #endregion

    #region UpdateBadge
    /// <summary>
    /// Exactly one heading shows: the banner when the set has one, otherwise the category title
    /// when it has catalogue content, otherwise the plain title. Example: no banner and null
    /// content shows Title.
    /// </summary>
    public void UpdateBadge(CatalogueStoreFrontSet catalogueStoreFrontSet)
    {
        // Clears every slot and any borrowed child so nothing from the previous set remains.
        Reset();

        this.catalogueStoreFrontSet = catalogueStoreFrontSet;

        cachedTransforms["Banner"].gameObject.SetActive(catalogueStoreFrontSet.HasTextBanner);
        cachedTransforms["CategoryTitle"].gameObject.SetActive(!catalogueStoreFrontSet.HasTextBanner && catalogueStoreFrontSet.CatalogueContent != null);
        cachedTransforms["Title"].gameObject.SetActive(!catalogueStoreFrontSet.HasTextBanner && catalogueStoreFrontSet.CatalogueContent == null);
        cachedTransforms["VIP"].gameObject.SetActive(catalogueStoreFrontSet.SubscriptionRequired);

        cachedLabels["Title"].text = catalogueStoreFrontSet.BadgeTitle;
        cachedLabels["CategoryTitle"].text = catalogueStoreFrontSet.BadgeTitle;
        cachedLabels["BannerTitle"].text = catalogueStoreFrontSet.Title;
        cachedLabels["Title"].color = catalogueStoreFrontSet.BadgeTitleColor(defaultTextColor);
        cachedLabels["CategoryTitle"].color = catalogueStoreFrontSet.BadgeTitleColor(defaultTextColor);

        backgroundSprite.color = catalogueStoreFrontSet.BadgeColor(defaultBadgeColor);

        switch (catalogueStoreFrontSet.Type)
        {
            case CatalogueStoreFrontSet.Types.Item:

                // A single-item set previews its first available item in the centre slot; Left and
                // Right stay hidden.
                if (catalogueStoreFrontSet.AvailableItems.First() != null)
                {
                    UpdateGraphics("CenterObject", catalogueStoreFrontSet.AvailableItems.First());
                }

                break;
            case CatalogueStoreFrontSet.Types.Collection:

                switch(catalogueStoreFrontSet.CollectionPreviewType)
                {
                    case CatalogueStoreFrontSet.CollectionPreviewTypes.OneRandomItem:
                    case CatalogueStoreFrontSet.CollectionPreviewTypes.OneSpecificItem:
                
                        // Preview items are looked up by ID in the item resources; one-item
                        // previews use the centre slot and two-item previews use the left and
                        // right slots.
                        UpdateGraphics("CenterObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.FirstPreview].Component);

                        break;

                    case CatalogueStoreFrontSet.CollectionPreviewTypes.TwoRandomItems:
                    case CatalogueStoreFrontSet.CollectionPreviewTypes.TwoSpecificItems:

                        UpdateGraphics("LeftObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.FirstPreview].Component);
                        UpdateGraphics("RightObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.SecondPreview].Component);

                        break;
                    case CatalogueStoreFrontSet.CollectionPreviewTypes.CustomPrefab:

                        if (catalogueStoreFrontSet.CustomCollectionObject != null)
                        {
                            SetChildObject(catalogueStoreFrontSet.CustomCollectionObject);
                        }

                        break;
                }

                break;
            case CatalogueStoreFrontSet.Types.Category:
            case CatalogueStoreFrontSet.Types.Currency:

                if (catalogueStoreFrontSet.CatalogueContent != null)
                {
                    if(catalogueStoreFrontSet.CatalogueContent.StoreFrontObject != null)
                    {
                        SetChildObject(catalogueStoreFrontSet.CatalogueContent.StoreFrontChild);
                    }

                    // The category mesh is taken from GameResources.Categories by the content's
                    // Id.
                    cachedCategoryMeshFilter.sharedMesh = GameResources.Categories[catalogueStoreFrontSet.CatalogueContent.Id];
                }

                break;
            case CatalogueStoreFrontSet.Types.Theme:

                // Theme sets borrow the theme event's pack prefab when one exists.
                if (Manager <ThemeEventManager>.Instance.GetEvent(catalogueStoreFrontSet.Theme).ThemePackChild != null)
                {
                    SetChildObject(Manager<ThemeEventManager>.Instance.GetEvent(catalogueStoreFrontSet.Theme).ThemePackChild);
                }

                break;
        }
    }

    /// <summary>
    /// Reparents the given transform under PrefabHolder, activates it, resets its local transform
    /// and sets its layer. Reset later deactivates and detaches it.
    /// </summary>
    private void SetChildObject(Transform child)
    {
        childObject = child;

        childObject.parent = cachedTransforms["PrefabHolder"];
        childObject.gameObject.SetActive(true);

        childObject.ResetLocal();

        SetLayer(childObject.gameObject);
    }

    private void SetGraphics(string id)
    {
        // Example: id LeftObject caches the child at LeftObject/Object under the key LeftObject.
        cachedTransforms.Add(id, CachedTransform.FindChild(string.Format("{0}/Object", id)));
        cachedMeshFilters.Add(id, cachedTransforms[id].GetComponent<MeshFilter>());
        cachedRenderers.Add(id, cachedTransforms[id].GetComponent<Renderer>());

        InitializeHeads(id);
    }

    /// <summary>
    /// Keys follow the pattern id plus HeadMale or HeadFemale, such as CenterObjectHeadMale;
    /// UpdateHeads rebuilds the same keys.
    /// </summary>
    protected void InitializeHeads(string id)
    {
        string male = string.Format("{0}HeadMale", id);
        string female = string.Format("{0}HeadFemale", id);

        cachedTransforms.Add(male, cachedTransforms[id].FindChild("HeadMale"));
        cachedTransforms.Add(female, cachedTransforms[id].FindChild("HeadFemale"));

        cachedRenderers.Add(male, cachedTransforms[male].GetComponent<Renderer>());
        cachedRenderers.Add(female, cachedTransforms[female].GetComponent<Renderer>());
    }

    /// <summary>
    /// Places and skins one slot from the item's inventory transform, mesh and materials, then
    /// shows the slot's parent, which ResetGraphics hides.
    /// </summary>
    private void UpdateGraphics(string id, Item item)
    {
        cachedTransforms[id].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);

        item.UpdateMesh(cachedMeshFilters[id]);
        item.UpdateMaterials(cachedRenderers[id]);

        UpdateHeads(id, item);

        cachedTransforms[id].parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// A null item hides both heads. Either way both head renderers get the DYNAMIC material.
    /// </summary>
    public void UpdateHeads(string id, Item item)
    {
        string male = string.Format("{0}HeadMale", id);
        string female = string.Format("{0}HeadFemale", id);

        SetActive(cachedTransforms[male].gameObject, (item != null && item.CurrentStage.IsMaleHeadgear));
        SetActive(cachedTransforms[female].gameObject, (item != null && item.CurrentStage.IsFemaleHeadgear));

        cachedRenderers[male].sharedMaterial = GameResources.Materials["DYNAMIC"];
        cachedRenderers[female].sharedMaterial = GameResources.Materials["DYNAMIC"];
    }

    /// <summary>
    /// Iterates the mesh-filter keys, which are only the three slot ids, so the head entries in the
    /// renderer map are reached through UpdateHeads.
    /// </summary>
    private void ResetGraphics()
    {
        foreach (KeyValuePair<string, MeshFilter> graphic in cachedMeshFilters)
        {
            cachedMeshFilters[graphic.Key].sharedMesh = null;
            // Leaves a one-element material array holding no material.
            cachedRenderers[graphic.Key].sharedMaterials = new Material[1];

            UpdateHeads(graphic.Key, null);

            cachedTransforms[graphic.Key].parent.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Navigation depends on the set type: currency focuses the currency view; a category opens its
    /// linked category, or that category's first subcategory when the content is not itself a
    /// category, and selects the matching tab button; an item set focuses its first item; theme and
    /// collection sets become the selected set, and their items fill the current category.
    /// </summary>
    public void View()
    {
        StoreTab<CatalogueBadge> storeTab = (StoreTab<CatalogueBadge>)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").SelectedTab;

        switch (catalogueStoreFrontSet.Type)
        {
            case CatalogueStoreFrontSet.Types.Currency:

                storeTab.FocusCurrency();

                break;
            case CatalogueStoreFrontSet.Types.Category:

                if (catalogueStoreFrontSet.CatalogueContent != null)
                {
                    CatalogueCategory category = catalogueStoreFrontSet.CatalogueContent.ContentType == CatalogueContent.ContentTypes.Category ? catalogueStoreFrontSet.CatalogueContent.LinkedCategory : catalogueStoreFrontSet.CatalogueContent.LinkedCategory.Subcategories.First();

                    storeTab.UpdateCategory(category, null, true, true);
                    storeTab.UpdateSelection(storeTab.CatalogueTabButtons.Find(b => b.Category == category));
                }

                break;
            case CatalogueStoreFrontSet.Types.Item:

                if (catalogueStoreFrontSet.AvailableItems.First() != null)
                {
                    catalogueStoreFrontSet.AvailableItems.First().FocusInCatalogue();
                }

                break;
            case CatalogueStoreFrontSet.Types.Theme:
            case CatalogueStoreFrontSet.Types.Collection:

                storeTab.SelectedCategory.Content.StoreFront.SelectedSet = catalogueStoreFrontSet;
                // The current category's item list is replaced before the refresh redraws it.
                storeTab.SelectedCategory.Items = catalogueStoreFrontSet.AvailableItems;

                storeTab.RefreshCurrentCategory();

                break;
        }
    }

    /// <summary>
    /// Runs the base reset, then empties the slots.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        ResetGraphics();

        if (childObject != null)
        {
            // The child is only detached if it is still under PrefabHolder; the reference is
            // dropped in either case.
            if (childObject.parent == cachedTransforms["PrefabHolder"])
            {
                childObject.gameObject.SetActive(false);
                childObject.parent = null;
            }

            childObject = null;
        }
    }
}
