/*
 * Drives one catalogue tile for a single item, in two modes: an owned-item mode, where the tile
 * shows a Use button, and a store mode, where it shows either a Buy button with prices or a locked
 * layout giving the unmet requirement. InitializeBase must run first; it caches every child
 * transform, label, renderer and currency widget by name, and both UpdateBadge overloads and the
 * click handlers read those caches. The bound item, currency and amount are kept on the instance,
 * so TogglePreview, HandleItemPurchase and Use act on whatever the last UpdateBadge call stored.
 * Outfit purchases end by rebinding the tile and equipping the new outfit.
 */
using UnityEngine;


public class CatalogueItemBadge : CatalogueObjectBadge
{
    private Item item;
    /// <summary>
    /// When set through IgnorePreview, TogglePreview does not forward a selection and only hides
    /// the Selected highlight.
    /// </summary>
    private bool ignorePreview = false;

    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;

    private LocalizedObject requiredLevelLocalizedObject;

    private LocalizedObject useLocalizedObject;

    /// <summary>
    /// Snapshots of the Title and ObjectHolder transforms taken during initialization; the
    /// purchasable layout restores them after the locked layout has moved both.
    /// </summary>
    private OriginalTransform titleTransform;
    private OriginalTransform objectTransform;

    /// <summary>
    /// Offsets from ObjectHolder's starting position: objectPosition is used by the owned-item
    /// layout and blackPosition by the locked layout.
    /// </summary>
    private Vector3 objectPosition = Vector3.zero;
    private Vector3 blackPosition = Vector3.zero;
    private Vector3 titlePosition = Vector3.zero;

    #region Properties
    public Item Item
    {
        get { return item; }
    }

    public bool IgnorePreview
    {
        set { ignorePreview = value; }
    }
    #endregion

    #region Initialiation
    /// <summary>
    /// Every lookup is by child path under this tile, and later steps index earlier entries, so
    /// Front must be cached before Active, and Active before BuyButton, VIP and the currency
    /// widgets.
    /// </summary>
    public override void InitializeBase()
    {
        base.InitializeBase();

        contentType = CatalogueBadge.ContentTypes.Item;

        cachedTransforms.Add("Title", CachedTransform.FindChild("Title"));
        cachedTransforms.Add("Front", CachedTransform.FindChild("Front"));
        cachedTransforms.Add("Back", CachedTransform.FindChild("Back"));
        // The selection highlight sits under Preview/Background, not under Front, so it stays
        // visible whichever side is showing.
        cachedTransforms.Add("Selected", CachedTransform.FindChild("Preview/Background"));

        cachedTransforms.Add("Active", cachedTransforms["Front"].FindChild("Active"));
        cachedTransforms.Add("Inactive", cachedTransforms["Front"].FindChild("Inactive"));

        cachedTransforms.Add("ObjectHolder", cachedTransforms["Front"].FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));

        cachedTransforms.Add("BuyButton", cachedTransforms["Active"].FindChild("BuyButton"));
        cachedTransforms.Add("UseButton", cachedTransforms["Active"].FindChild("UseButton"));

        cachedTransforms.Add("VIP", cachedTransforms["Active"].FindChild("VIP"));
        cachedTransforms.Add("Upgrade", cachedTransforms["Active"].FindChild("Upgrade"));
        cachedTransforms.Add("Clock", cachedTransforms["Active"].FindChild("Clock"));

        cachedLabels.Add("Title", cachedTransforms["Title"].GetComponent<UILabel>());
        // The countdown label sits under Clock, so it is hidden along with Clock.
        cachedLabels.Add("Time", cachedTransforms["Clock"].FindChild("Time").GetComponent<UILabel>());

        currencyObjects.Add("Gems", cachedTransforms["Active"].FindChild("Gems").GetComponent<CurrencyCatalogueObject>());
        currencyObjects.Add("Pearls", cachedTransforms["Active"].FindChild("Pearls").GetComponent<CurrencyCatalogueObject>());

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

        // One label shared by all three locked reasons (theme, equipment, level); UpdateBadge
        // chooses which key it shows.
        requiredLevelLocalizedObject = cachedTransforms["Inactive"].FindChild("RequiredLevel").GetComponent<LocalizedObject>();

        useLocalizedObject = cachedTransforms["UseButton"].FindChild("Title").GetComponent<LocalizedObject>();

        titleTransform = new OriginalTransform(cachedTransforms["Title"], true);
        // Both snapshots are taken before anything below moves these transforms.
        objectTransform = new OriginalTransform(cachedTransforms["ObjectHolder"], true);

        // Example: if ObjectHolder starts at (0, 100, 0), objectPosition becomes (0, 80, 0) and
        // blackPosition (0, 70, 0).
        objectPosition = cachedTransforms["ObjectHolder"].localPosition - new Vector3(0.0f, 20.0f, 0.0f);
        blackPosition = cachedTransforms["ObjectHolder"].localPosition - new Vector3(0.0f, 30.0f, 0.0f);
        titlePosition = cachedLabels["Title"].cachedTransform.localPosition;
        // Only x is zeroed, so a title starting at (35, -60, 0) is centred at (0, -60, 0) in the
        // locked layout while keeping its height.
        titlePosition.x = 0.0f;

        InitializeHeads(true);
    }
    #endregion

    #region Item Badge
    /// <summary>
    /// Owned-item mode: shows the item with a Use button, the VIP marker if its stage needs VIP,
    /// and no prices, upgrade marker or clock.
    /// </summary>
    public void UpdateBadge(Item item)
    {
        this.item = item;

        // Fills currencyType and amount from the item's catalogue prices even though the currency
        // widgets are cleared below; TogglePreview later compares the item's selected currency
        // with this value.
        UpdateCurrency();
        UpdateInformation(item.InformationToggled);

        // The owned layout always uses the lowered objectPosition and does not restore the
        // original ObjectHolder position.
        cachedTransforms["ObjectHolder"].localPosition = objectPosition;

        cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
        cachedLabels["Title"].text = item.LocalizedDisplayName;

        item.UpdateMesh(cachedMeshFilter);
        item.UpdateMaterials(cachedRenderer);

        SetActive(cachedTransforms["Active"].gameObject, true);
        SetActive(cachedTransforms["Inactive"].gameObject, false);
        SetActive(cachedTransforms["UseButton"].gameObject, true);
        SetActive(cachedTransforms["BuyButton"].gameObject, false);
        SetActive(cachedTransforms["VIP"].gameObject, item.CurrentStage.InformationData.VIPRequired);
        SetActive(cachedTransforms["Upgrade"].gameObject, false);
        SetActive(cachedTransforms["Clock"].gameObject, false);

        // Sets the Use button caption, which only outfit items change (EQUIP or UNEQUIP).
        UpdateLabels();
        UpdateHeads(item);
        ClearCurrencyObjects();
        // Unlike the store overload, the highlight depends only on whether the item is selected,
        // not on which currency it was selected with.
        UpdateSelected(item.IsSelected);
    }

    /// <summary>
    /// Store mode: the caller fixes the currency and price to show. The tile is purchasable only if
    /// the stage's level requirement, required equipment and unlock condition are all met;
    /// otherwise a locked layout is drawn.
    /// </summary>
    public void UpdateBadge(Item item, Currency.Types currencyType, int amount)
    {
        this.item = item;
        this.currencyType = currencyType;
        this.amount = amount;

        UpdateInformation(item.InformationToggled);

        bool isPurchaseable = item.CurrentStage.InformationData.IsRequiredLevel && item.CurrentStage.OwnsRequiredEquipment && item.CurrentStage.InformationData.IsUnlocked;

        // tempItem is the item whose model is drawn; it stays the real item unless the tile is
        // locked.
        Item tempItem = item;

        if (!isPurchaseable)
        {
            // A locked item may show a substitute model from GetInactiveItem; with none, the item
            // itself is drawn.
            tempItem = item.CurrentStage.InformationData.GetInactiveItem ?? item;

            tempItem.UpdateMesh(cachedMeshFilter);
            // In this branch the second argument is always true, because it is only reached when
            // isPurchaseable is false.
            tempItem.UpdateMaterials(cachedRenderer, !isPurchaseable);
        }
        else
        {
            item.UpdateMesh(cachedMeshFilter);
            item.UpdateMaterials(cachedRenderer);
        }

        // The model placement follows the drawn item (possibly the substitute), while the title
        // below always names the real item.
        cachedTransforms["Object"].SetLocal(tempItem.CurrentStage.InventoryData.TransformData.TransformData);
        cachedLabels["Title"].text = item.LocalizedDisplayName;

        SetActive(cachedTransforms["Active"].gameObject, isPurchaseable);
        SetActive(cachedTransforms["Inactive"].gameObject, !isPurchaseable);

        if (isPurchaseable)
        {
            SetActive(cachedTransforms["VIP"].gameObject, item.CurrentStage.InformationData.VIPRequired);
            SetActive(cachedTransforms["Upgrade"].gameObject, (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment && item.CurrentStage.EquipmentData.IsUpgrade));
            // The clock shows only when the item creates a plant whose first stage has a positive
            // SecondsToEvolve; the plant is looked up by PlantCreatedID in the plant resources.
            SetActive(cachedTransforms["Clock"].gameObject, (item.CurrentStage.WorldData.CreatesPlant && (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[item.CurrentStage.WorldData.PlantCreatedID].Component.Data.Stages[0].SecondsToEvolve).IsPositive()));

            if (item.CurrentStage.WorldData.CreatesPlant)
            {
                // The time text is written for every plant-creating item, even when the clock
                // stays hidden because the time is not positive.
                cachedLabels["Time"].text = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[item.CurrentStage.WorldData.PlantCreatedID].Component.Data.Stages[0].SecondsToEvolve.ToSingleTime();
            }

            // Undoes the locked layout's moves, which a previous locked bind of this tile may have
            // applied.
            objectTransform.RestoreLocal(cachedTransforms["ObjectHolder"]);
            titleTransform.RestoreLocal(cachedTransforms["Title"]);

            SetActive(cachedTransforms["UseButton"].gameObject, false);
            SetActive(cachedTransforms["BuyButton"].gameObject, true);

            // Pushes the caller's currencyType and amount to every currency widget with a
            // sub-amount of 0.
            UpdateCurrencyObjects();
        }
        else
        {
            // Locked layout: the model drops to blackPosition (30 below the start) and the title
            // is centred horizontally.
            cachedTransforms["ObjectHolder"].localPosition = blackPosition;
            cachedTransforms["Title"].localPosition = titlePosition;

            bool notUnlocked = !item.CurrentStage.InformationData.IsUnlocked;
            bool requiresEquipment = !item.CurrentStage.OwnsRequiredEquipment;

            // Only one reason is shown, checked in this order: theme unlock, then required
            // equipment, then level. An item that is both locked and under-levelled shows the
            // theme message.
            if (notUnlocked)
            {
                requiredLevelLocalizedObject.UpdateLabel("REQUIRED_THEME", Manager<ThemeEventManager>.Instance.GetEvent(item.CurrentStage.InformationData.Theme).LocalizedDisplayName);
            }
            else if(requiresEquipment)
            {
                // The required item's name is looked up by RequiredEquipmentID in the item
                // resources.
                requiredLevelLocalizedObject.UpdateLabel("REQUIRED_EQUIPMENT", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[item.CurrentStage.EquipmentData.RequiredEquipmentID].Component.LocalizedDisplayName);
            }
            else
            {
                requiredLevelLocalizedObject.UpdateLabel("REQUIRED_LEVEL", item.CurrentStage.InformationData.LevelRequired);
            }

            ClearCurrencyObjects();
        }

        // Headgear heads follow the drawn item, so a substitute model gets its own heads.
        UpdateHeads(tempItem);
        // Highlighted only when the item is selected and its selected currency matches the one
        // this tile was bound with.
        UpdateSelected(item.IsSelected && item.SelectedCurrency == currencyType);
    }

    /// <summary>
    /// Prefers pearls: a pearl price of 50 with a gem price of 20 gives Pearls and 50. If neither
    /// price is positive, currencyType and amount keep their previous values.
    /// </summary>
    private void UpdateCurrency()
    {
        if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive())
        {
            currencyType = Currency.Types.Pearls;
            amount = item.CurrentStage.StoreData.ProcessedCataloguePearlPrice;
        }
        else if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice.IsPositive())
        {
            currencyType = Currency.Types.Gems;
            amount = item.CurrentStage.StoreData.ProcessedCatalogueGemPrice;
        }
    }

    /// <summary>
    /// Only outfits change the Use caption: UNEQUIP when the stage's outfit is equipped, otherwise
    /// EQUIP. Other types leave the label as it is.
    /// </summary>
    private void UpdateLabels()
    {
        switch (item.Data.Type)
        {
            case ItemData.Types.Outfit:

                useLocalizedObject.UpdateLabel(item.CurrentStage.OutfitData.Equiped ? "UNEQUIP" : "EQUIP");

                break;
        }
    }

    public void UpdateSelected(bool isSelected)
    {
        // Unlike the other toggles, this calls GameObject.SetActive directly.
        cachedTransforms["Selected"].gameObject.SetActive(isSelected);
    }

    /// <summary>
    /// Forwards a tap to the inventory popup. Outfits go to the outfit tab, every other category
    /// goes to the catalogue tab, and with no item or with ignorePreview set the highlight is
    /// hidden instead.
    /// </summary>
    public void TogglePreview()
    {
        if (item != null && !ignorePreview)
        {
            if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit)
            {
                // Counts as equipped only if the item is selected with this tile's currency.
                bool isEquiped = item.IsSelected && item.SelectedCurrency == currencyType;

                if (item.CurrentStage.IsSelectable)
                {
                    // Nothing happens when the outfit is equipped and already selected through
                    // this tile's currency.
                    if (!(item.CurrentStage.OutfitData.Equiped && isEquiped))
                    {
                        OutfitTab outfitTab = (OutfitTab)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").Tabs[InventoryPopup.TabPaths.OutfitTab];

                        ItemOutfitData.OutfitTypes type = item.CurrentStage.OutfitData.OutfitType;
                        // When isEquiped is true but the outfit is not equipped, the tab gets the
                        // player's currently equipped outfit of this type and no badge; otherwise
                        // it gets this item and this tile's badge.
                        outfitTab.UpdateSelectedItem(isEquiped ? Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(item.CurrentStage.OutfitData.OutfitType, false) : item, isEquiped ? null : badge, true, false, type);
                    }
                }
            }
            else
            {
                ((CatalogueTab)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").Tabs[InventoryPopup.TabPaths.CatalogueTab]).UpdateSelectedItem(item, badge);
            }
        }
        else
        {
            // Also clears a highlight left from an earlier binding.
            cachedTransforms["Selected"].gameObject.SetActive(false);
        }
    }

    public void ToggleInformation()
    {
        // The flag lives on the item rather than on the tile, so it survives rebinding and each
        // UpdateBadge redraws the same side.
        item.InformationToggled = !item.InformationToggled;

        UpdateInformation(item.InformationToggled);
    }

    /// <summary>
    /// Shows either the back (information) or the front, never both.
    /// </summary>
    private void UpdateInformation(bool informationToggled)
    {
        SetActive(cachedTransforms["Back"].gameObject, informationToggled);
        SetActive(cachedTransforms["Front"].gameObject, !informationToggled);

        if (informationToggled)
        {
            // Colours the subtitle with the ThemeColor of the first theme event whose Theme
            // matches the item's theme.
            cachedTransforms["Back"].FindChild("Subtitle").GetComponent<UILabel>().color = Manager<ThemeEventManager>.Instance.Events.Find(t => t.Theme == item.CurrentStage.InformationData.Theme).ThemeColor;
            // The localization key is the theme enum's name in upper case.
            cachedTransforms["Back"].FindChild("Subtitle").GetComponent<LocalizedObject>().UpdateLabel(item.CurrentStage.InformationData.Theme.ToString().ToUpper());
            cachedTransforms["Back"].FindChild("Description").GetComponent<UILabel>().text = item.LocalizedDescription;
        }
    }

    /// <summary>
    /// Buys the bound item with the stored currencyType and amount. On success it plays the
    /// purchase animation (except for equipment), focuses equipment in the catalogue, and rebinds
    /// and equips new outfits; on failure it may record where to return to.
    /// </summary>
    public void HandleItemPurchase()
    {
        if (Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, currencyType, amount))
        {
            // The animation starts from ObjectHolder and uses the camera on the selected tab's
            // DragCamera.
            if (item.Data.Type != ItemData.Types.Equipment)
            {
                ((PurchaseAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.CatalogueAnimation)).StartAnimation(item, cachedTransforms["ObjectHolder"], Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").SelectedTab.DragCamera.GetComponent<Camera>());
            }

            switch (item.Data.Type)
            {
                case ItemData.Types.Equipment:

                    item.FocusInCatalogue();

                    break;
                case ItemData.Types.Outfit:

                    // Takes the last entry of the outfit collection as the newly bought outfit;
                    // the tile is then rebound to it and Use equips it.
                    Item outfit = Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Last();

                    if (outfit != null)
                    {
                        outfit.CreateItemAppearence();
                    }

                    UpdateBadge(outfit);
                    Use();

                    break;
            }

            // Reports the purchase to the tutorial using the ID of the item field, which by now
            // may refer to the outfit the tile was rebound to.
            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.PurchasedItem, item.ID);
        }
        else
        {
            // When Messages.Assigned is true, the current item, category and storefront set are
            // stored on CataloguePreviousButton.
            if(Manager<MenuManager>.Instance.Messages.Assigned)
            {
                StoreTab<CatalogueBadge> storeTab = (StoreTab<CatalogueBadge>)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").SelectedTab;

                CataloguePreviousButton.FocusedItem = item;
                CataloguePreviousButton.FocusedCategory = storeTab.SelectedCategory;
                // FocusedSet is null unless the selected category's content is a store front.
                CataloguePreviousButton.FocusedSet = storeTab.SelectedCategory.Content.IsStoreFront ? storeTab.SelectedCategory.Content.StoreFront.SelectedSet : null;
            }
        }
    }

    /// <summary>
    /// Toggles an outfit on the player preview; other item types do nothing. Both paths then save
    /// the game and refresh the Use caption.
    /// </summary>
    public void Use()
    {
        if (item.Data.Type == ItemData.Types.Outfit)
        {
            if (item.CurrentStage.OutfitData.Equiped)
            {
                // Taking off clothing puts back the gender's base clothing instead of leaving the
                // slot empty; other outfit types just remove the part. The outfit tab is then
                // given the player's equipped outfit of that type with no badge.
                switch(item.CurrentStage.OutfitData.OutfitType)
                {
                    case ItemOutfitData.OutfitTypes.Clothing:

                        Manager<DataManager>.Instance.PlayerData.PlayerPreview.WearOutfitPart(Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing, true, true);

                        break;
                    default:

                        Manager<DataManager>.Instance.PlayerData.PlayerPreview.RemoveOutfitPart(item);

                        break;
                }

                ((OutfitTab)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").Tabs[InventoryPopup.TabPaths.OutfitTab]).UpdateSelectedItem(Manager<DataManager>.Instance.PlayerData.GetEquipedOutfitByType(item.CurrentStage.OutfitData.OutfitType, false), null, true, true, item.CurrentStage.OutfitData.OutfitType);
            }
            else
            {
                ((OutfitTab)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").Tabs[InventoryPopup.TabPaths.OutfitTab]).UpdateSelectedItem(item, badge, false, false, item.CurrentStage.OutfitData.OutfitType);

                // Captured before the new part is worn, so it refers to the outfit in this slot
                // (indexed by outfit type) ahead of the change.
                Item equipedItem = Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType];

                Manager<DataManager>.Instance.PlayerData.PlayerPreview.WearOutfitPart(item, true, true);
          
                Manager<AchievementsManager>.Instance.HandleOutfitPart(item.CurrentStage.OutfitData);

                if (equipedItem != null)
                {
                    // The old outfit's badge is looked up in the selected tab, so its caption can
                    // switch back to EQUIP.
                    CatalogueBadge outfitBadge = ((OutfitTab)Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").SelectedTab).GetBadge(equipedItem.ID);

                    if (outfitBadge != null)
                        outfitBadge.ItemBadge.UpdateLabels();
                }
            }

            // Saves after either path, then refreshes this tile's caption to match the new state.
            HandleData.SaveGame();

            UpdateLabels();
        }
    }
    #endregion
}
