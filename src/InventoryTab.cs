/*
 * Shows the player's inventory as a fixed grid of fifteen item badges plus an information panel
 * for the selected item. InitializeBase looks up the panel parts and builds the badges once; Show
 * refills the badges from the inventory collection and refreshes the panel. Selection is held in
 * selectedBadge, mirrored in a separate panel badge, and drives the catalogue, drop and gift
 * buttons. Drop starts a dropping action and then keeps or restores the selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryTab : Tab
{
    [SerializeField]
    private GameObject itemBadgePrefab = null;

    private Dictionary<string, UILabel> itemInformation = new Dictionary<string, UILabel>();
    private List<ItemBadge> itemBadges = new List<ItemBadge>();

    /// <summary>
    /// Copy of the selected item shown in the information panel; it is not part of the grid.
    /// </summary>
    private ItemBadge selectionBadge = null;

    private UIGrid itemGrid = null;

    private ItemBadge selectedBadge = null;

    private LocalizedObject themeLocalizedObject = null;

    private Button catalogueButton = null;
    private Button dropButton = null;
    private GiftButton giftButton = null;

    public ItemBadge SelectedBadge { get { return selectedBadge; } }

    private ItemCollection collection { get { return Manager<GameManager>.Instance.ItemSystem.Inventory; } }

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("InformationPanel", CachedTransform.FindChild("Content/InformationPanel"));
        cachedTransforms.Add("InformationPanelBadge", cachedTransforms["InformationPanel"].FindChild("Badge"));
        cachedTransforms.Add("ItemGrid", CachedTransform.FindChild("Content/Anchor_Center/Grid"));

        cachedTransforms.Add("CatalogueButton", cachedTransforms["InformationPanel"].FindChild("Anchor_TopRight/CatalogueButton/Background/BackgroundInactive"));
        cachedTransforms.Add("DropButton", cachedTransforms["InformationPanel"].FindChild("Anchor_TopRight/DropButton/Background/BackgroundInactive"));

        itemInformation.Add("Title", cachedTransforms["InformationPanel"].FindChild("Title").GetComponent<UILabel>());
        itemInformation.Add("Category", cachedTransforms["InformationPanel"].FindChild("Category").GetComponent<UILabel>());
        itemInformation.Add("Theme", cachedTransforms["InformationPanel"].FindChild("Theme").GetComponent<UILabel>());
        itemInformation.Add("Description", cachedTransforms["InformationPanel"].FindChild("Description").GetComponent<UILabel>());

        themeLocalizedObject = cachedTransforms["InformationPanel"].FindChild("Theme").GetComponent<LocalizedObject>();

        catalogueButton = cachedTransforms["InformationPanel"].FindChild("Anchor_TopRight/CatalogueButton").GetComponent<Button>();

        catalogueButton.InitializeBase();

        dropButton = cachedTransforms["InformationPanel"].FindChild("Anchor_TopRight/DropButton").GetComponent<Button>();

        dropButton.InitializeBase();

        giftButton = cachedTransforms["InformationPanel"].FindChild("Anchor_TopRight/GiftButton").GetComponent<GiftButton>();

        giftButton.InitializeBase(GiftButton.Sources.Inventory);

        selectionBadge = InitializeObject(itemBadgePrefab, "SelectionBadge", cachedTransforms["InformationPanelBadge"]) as ItemBadge;

        // Index -1 keeps it apart from the grid badges, which take indices 0 to 14.
        selectionBadge.Initialize(-1, this);

        selectionBadge.UpdateSelected(true);

        itemGrid = cachedTransforms["ItemGrid"].GetComponent<UIGrid>();

        this.InitializeObjects(itemBadges, 15, itemBadgePrefab, cachedTransforms["ItemGrid"]);
        
        // Each badge gets its position in the list as its index; for example, the sixth badge gets
        // 5.
        itemBadges.ForEach(i => i.Initialize(itemBadges.IndexOf(i), this));

        itemGrid.Reposition();
    }

    public override void Enable()
    {
        base.Enable();

        cachedTransforms["InformationPanel"].gameObject.SetActive(collection.Objects.IsFilled());
    }

    public override void Show()
    {
        base.Show();

        UpdateInventory();

        // UpdateInventory leaves the panel untouched when the first occupied badge is already
        // selected, so the information is refreshed here.
        if(selectedBadge != null && selectedBadge.Item != null)
            UpdateInformation();
    }

    public override void Disable()
    {
        base.Disable();

        // Clearing the selection unmarks the badge, so the next Show picks the first occupied
        // badge afresh.
        UpdateSelection(null);
    }

    public void UpdateInventory()
    {
        if(collection != null)
        {
            // Badges are rebuilt only when the collection changed or another UI drew it last;
            // LastUI records this tab so a repeat Show skips the rebuild.
            if(collection.Changed || collection.LastUI != this)
            {
                // Each badge is reset with the parameterless UpdateBadge, then the first fifteen
                // objects are placed into free badges in order; objects past fifteen are not
                // placed.
                itemBadges.ForEach(b => b.UpdateBadge());

                for(int i = 0; i < 15; i++)
                {
                    if(collection.Objects.Count > i)
                        itemBadges.Find(b => b.Free).UpdateBadge(collection.Objects[i]);
                }

                collection.Changed = false;
                collection.LastUI = this;
            }
        }

        // Selects the first occupied badge, or null when none is occupied; this runs even when the
        // collection is null.
        UpdateSelection(itemBadges.Find(b => b.Occupied));
    }

    private void UpdateInformation()
    {
        // Catalogue is active only for purchasable items linked to a catalogue category; drop
        // needs a droppable stage and the tutorial not hiding it; gift receives null for locked
        // stages.
        catalogueButton.UpdateState(selectedBadge.Item.LinkedCatalogueCategory != null && selectedBadge.Item.Data.IsPurchasable() ? Button.States.Active : Button.States.Inactive);

        dropButton.UpdateState(selectedBadge.Item.CurrentStage.IsDroppable && !Manager<TutorialManager>.Instance.HideDropButton ? Button.States.Active : Button.States.Inactive);

        giftButton.UpdateButtonWithItem(!selectedBadge.Item.CurrentStage.IsLocked() ? selectedBadge.Item : null, false, false);

        itemInformation["Title"].text = selectedBadge.Item.LocalizedDisplayName;
        itemInformation["Category"].text = selectedBadge.Item.CurrentStage.InformationData.Category.ToString();

        themeLocalizedObject.UpdateLabel(selectedBadge.Item.CurrentStage.InformationData.Theme.ToString().ToUpper());

        itemInformation["Theme"].color = Manager<ThemeEventManager>.Instance.Events.Find(t => t.Theme == selectedBadge.Item.CurrentStage.InformationData.Theme).ThemeColor;
        itemInformation["Description"].text = selectedBadge.Item.LocalizedDescription;
    }

    public void FindSelection(System.Predicate<ItemBadge> match)
    {
        ItemBadge searchSelection = itemBadges.Find(match);

        if(searchSelection != null)
            UpdateSelection(searchSelection);
    }

    public void UpdateSelection(ItemBadge _selectedBadge)
    {
        // Reselecting the current badge does nothing, so callers that need fresh details call
        // UpdateInformation themselves.
        if(selectedBadge != _selectedBadge)
        {
            if(selectedBadge != null)
                selectedBadge.UpdateSelected(false);

            selectedBadge = _selectedBadge;

            if(selectedBadge != null)
            {
                selectedBadge.UpdateSelected(true);

                selectionBadge.UpdateBadge(selectedBadge.Item);

                UpdateInformation();
            }

            else
                cachedTransforms["InformationPanel"].gameObject.SetActive(false);
        }
    }

    public void Catalogue()
    {
        if(selectedBadge != null && selectedBadge.Item != null)
            selectedBadge.Item.FocusInCatalogue();
    }

    public void Drop()
    {
        if(selectedBadge != null && selectedBadge.Item.CurrentStage.IsDroppable)
        {
            // Captured before StartAction so the failure branch can tell a non-deployable item
            // apart.
            bool deployable = selectedBadge.Item.CurrentStage.InformationData.Deployable;

            if(Manager<GameManager>.Instance.ItemSystem.StartAction(selectedBadge.Item, Character.Actions.Dropping))
            {
                // Remembered because UpdateInventory reselects the first occupied badge, which may
                // differ from this one.
                ItemBadge newSelectedBadge = selectedBadge;

                UpdateInventory();

                // UpdateInventory kept the same badge selected, so only its details and the
                // panel badge need refreshing.
                if(newSelectedBadge == selectedBadge)
                {
                    selectionBadge.UpdateBadge(selectedBadge.Item);

                    UpdateInformation();
                }

                else
                {
                    // If the dropped badge still holds an item after the refresh, selection moves
                    // back to it; otherwise the badge UpdateInventory chose stays selected.
                    if(newSelectedBadge.Occupied)
                        UpdateSelection(newSelectedBadge);
                }
            }

            else if(!deployable)
            {
                (Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.NoDropLocation);

                // Reached only when a drop of a non-deployable item fails; the message text was
                // set just above before it is shown.
                Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
            }
        }
    }
}
