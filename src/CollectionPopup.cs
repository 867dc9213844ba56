/*
 * Drives a two-grid item picker: the item grid shows a page of an ItemCollection, and the
 * selection grid holds stacks the player has moved out of it. Initialize creates two badge pools
 * of badgeCount badges each and gives every badge its index and this popup. UpdateCollection
 * redraws the item grid only when the collection changed or another UI drew it last.
 * UpdateSelection moves a badge's stacks between the grids, one or all of them depending on
 * moveMode, then re-lays out the selection grid and refreshes the inactive state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionPopup : Popup
{
    public enum MoveModes
    {
        Single,

        All
    }

    /// <summary>
    /// Single moves one stack per click; All moves every stack on the clicked badge.
    /// </summary>
    protected CollectionPopup.MoveModes moveMode;

    /// <summary>
    /// Amount moved by the latest MoveToInventory or MoveToSelection call.
    /// </summary>
    protected int stacksMoved = 1;

    [SerializeField]
    protected GameObject itemBadgePrefab;

    [SerializeField]
    protected GameObject itemSelectionBadgePrefab;

    protected UIGrid itemGrid;

    protected UIGrid itemSelectionGrid;

    protected ItemCollection collection;

    protected List<ItemBadge> itemBadges = new List<ItemBadge>();

    protected List<ItemBadge> itemSelectionBadges = new List<ItemBadge>();

    /// <summary>
    /// Sizes both badge pools and the page window in UpdateCollection, so it must be set before
    /// Initialize runs.
    /// </summary>
    protected int badgeCount;

    public override void InitializeBase()
    {
        base.InitializeBase();
        this.cachedTransforms.Add("InformationPanel", this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel"));
        this.cachedTransforms.Add("InformationPanelBadge", this.cachedTransforms["InformationPanel"].FindChild("Badge"));
        this.cachedTransforms.Add("ItemGrid", this.cachedTransforms["PopupPanel"].FindChild("Content/ItemGrid"));
        this.cachedTransforms.Add("ItemSelectionGrid", this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid"));
        this.itemGrid = this.cachedTransforms["ItemGrid"].GetComponent<UIGrid>();
        this.itemSelectionGrid = this.cachedTransforms["ItemSelectionGrid"].GetComponent<UIGrid>();
        this.UpdateDragCamera();
    }

    protected override void Initialize()
    {
        base.Initialize();
        this.InitializeObjects<ItemBadge>(this.itemBadges, this.badgeCount, this.itemBadgePrefab, this.cachedTransforms["ItemGrid"], default(Vector3));
        this.InitializeObjects<ItemBadge>(this.itemSelectionBadges, this.badgeCount, this.itemSelectionBadgePrefab, this.cachedTransforms["ItemSelectionGrid"], default(Vector3));
        // Both pools have badgeCount entries, so index i is valid in each.
        for (int i = 0; i < this.badgeCount; i++)
        {
            this.itemBadges[i].Initialize(i, this);
            this.itemSelectionBadges[i].Initialize(i, this);
        }
        this.itemGrid.Reposition();
    }

    public override void Disable()
    {
        base.Disable();
        // Only occupied badges are cleared, leaving free ones alone.
        this.itemBadges.HandleAction((ItemBadge i) => i.Occupied, delegate(ItemBadge i)
        {
            i.Clear();
        });
        this.itemSelectionBadges.HandleAction((ItemBadge i) => i.Occupied, delegate(ItemBadge i)
        {
            i.Clear();
        });
    }

    protected void UpdateCollection(Predicate<Item> inactiveCondition, int startIndex = 0, bool clearSelection = false)
    {
        // Skips the rebuild when nothing changed and this popup was the last UI to draw the
        // collection.
        if (this.collection.Changed || this.collection.LastUI != this)
        {
            // Empties every item badge first, so the loop below can claim free badges in order.
            this.itemBadges.ForEach(delegate(ItemBadge b)
            {
                b.UpdateBadge(null, true, true, 1);
            });
            if (clearSelection)
            {
                this.itemSelectionBadges.HandleAction((ItemBadge i) => i.Occupied, delegate(ItemBadge i)
                {
                    i.Clear();
                });
            }
            // Shows the window from startIndex to startIndex + badgeCount - 1 and skips indices
            // past the end. For example, badgeCount 20, startIndex 20 and 25 objects fill five
            // badges with objects 20 to 24.
            for (int i = startIndex; i < this.badgeCount + startIndex; i++)
            {
                if (this.collection.Objects.Count > i)
                {
                    this.UpdateCollectionBadge(this.collection.Objects[i], inactiveCondition);
                }
            }
            this.collection.Changed = false;
            this.collection.LastUI = this;
        }
        // Runs even when the rebuild was skipped, because selection moves change stack counts.
        this.UpdateInactive();
    }

    protected virtual ItemBadge UpdateCollectionBadge(Item collectionObject, Predicate<Item> inactiveCondition)
    {
        // Takes the first free badge; when none is left it returns null and the object is not
        // shown.
        ItemBadge itemBadge = this.itemBadges.Find((ItemBadge b) => b.Free);
        if (itemBadge != null)
        {
            itemBadge.UpdateBadge(collectionObject, inactiveCondition(collectionObject), true, 1);
        }
        return itemBadge;
    }

    protected virtual void UpdateInactive()
    {
        this.itemBadges.HandleAction(delegate(ItemBadge b)
        {
            // A badge is dimmed when it is empty or its stacks pass the IsNeutral check.
            b.UpdateInactive(b.Free || b.Stacks.IsNeutral());
        });
    }

    public virtual void UpdateSelection(ItemBadge selectedBadge)
    {
        // A badge flagged as selected is returned to the item grid; any other badge moves into the
        // selection.
        if (selectedBadge.Selected)
        {
            this.MoveToInventory(selectedBadge);
        }
        else
        {
            this.MoveToSelection(selectedBadge);
        }
        this.itemSelectionGrid.Reposition();
        this.UpdateInactive();
    }

    protected virtual ItemBadge MoveToInventory(ItemBadge selectedBadge)
    {
        ItemBadge itemBadge = this.itemBadges.Find((ItemBadge b) => b.Item == selectedBadge.Item);
        // In All mode the whole stack moves. For example, a selection badge holding 3 sends 3,
        // empties itself and is cleared.
        this.stacksMoved = ((this.moveMode != CollectionPopup.MoveModes.All) ? 1 : selectedBadge.Stacks);
        if (itemBadge != null)
        {
            // A badge coming back from zero needs a full information refresh; otherwise only its
            // stack count changes.
            bool wasEmpty = itemBadge.Stacks == 0;
            itemBadge.Stacks += this.stacksMoved;
            if (wasEmpty)
            {
                itemBadge.UpdateInformation(true);
            }
            else
            {
                itemBadge.UpdateStacks();
            }
        }
        // Stacks leave the selection even when no item-grid badge holds the same item.
        selectedBadge.Stacks -= this.stacksMoved;
        if (selectedBadge.Stacks == 0)
        {
            selectedBadge.UpdateBadge(null, false, true, 1);
            // An emptied selection badge is cleared and moved to the last slot, so occupied badges
            // stay packed at the front.
            this.itemSelectionBadges.Reposition(selectedBadge, this.itemSelectionBadges.Count - 1);
            this.UpdateObjectNames(this.itemSelectionBadges);
        }
        else
        {
            selectedBadge.UpdateStacks();
        }
        return itemBadge;
    }

    protected virtual ItemBadge MoveToSelection(ItemBadge selectedBadge)
    {
        ItemBadge itemBadge = this.itemSelectionBadges.Find((ItemBadge b) => b.Item == selectedBadge.Item);
        // An existing selection badge for the same item is reused only when the item is stackable;
        // otherwise the item takes the first free badge, and with none free nothing moves and null
        // is returned.
        if (itemBadge == null || !itemBadge.Item.CurrentStage.InventoryData.IsStackable)
        {
            itemBadge = this.itemSelectionBadges.Find((ItemBadge b) => b.Free);
            if (itemBadge == null)
            {
                return null;
            }
        }
        this.stacksMoved = ((this.moveMode != CollectionPopup.MoveModes.All) ? 1 : selectedBadge.Stacks);
        bool wasEmpty = itemBadge.Stacks == 0;
        itemBadge.Stacks += this.stacksMoved;
        if (wasEmpty)
        {
            // A newly filled selection badge receives the item and the moved count and is then
            // enabled.
            itemBadge.UpdateBadge(selectedBadge.Item, false, false, this.stacksMoved);
            itemBadge.Enable();
        }
        else
        {
            itemBadge.UpdateStacks();
        }
        selectedBadge.Stacks -= this.stacksMoved;
        if (selectedBadge.Stacks == 0)
        {
            // The emptied item-grid badge keeps its slot and only updates its information, unlike
            // the selection side, which is cleared and repositioned.
            selectedBadge.UpdateInformation(false);
        }
        else
        {
            selectedBadge.UpdateStacks();
        }
        return itemBadge;
    }

    public ItemBadge FindItemBadge(string id)
    {
        // Returns the first item-grid badge whose item has this ID, or null.
        return this.itemBadges.Find((ItemBadge b) => b.Item != null && b.Item.ID == id);
    }
}
