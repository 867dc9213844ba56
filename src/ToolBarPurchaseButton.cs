/*
 * Toolbar button that drops another copy of the selected item next to the player, either from
 * stacks already in the inventory or through a quick purchase paid in gems or pearls. UpdateItem
 * draws the item's mesh and calls UpdateInformation, which gathers matching inventory items, sets
 * hasStacks and isPurchasable, and lays out the stack count or price. CheckForFreeSpace combines
 * those flags with a grid search into isPlacable and the inactive look. PurchaseObject relies on
 * those flags, pays when needed, drops the item and then refreshes the toolbar and this button.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Description:
/// Handles the events of a purchase button in the Toolbar.
/// </summary>
public class ToolBarPurchaseButton : UIObject
{
    #region Variables Declaration

    Item item;
    List<Item> inventoryItems;

    [SerializeField]
    Vector3 notPurchasableScale = new Vector3(90, 90, 90);

    /// <summary>
    /// Captured from the holder in InitializeBase and restored whenever the item is purchasable.
    /// </summary>
    Vector3 baseItemPosition = Vector3.zero;
    Vector3 baseItemScale = Vector3.zero;

    Dictionary<string, CurrencyObject> currencyObjects = new Dictionary<string, CurrencyObject>();
    UILabel stacksLabel;

    bool hasStacks;
    bool isPurchasable;
    bool isPlacable;

    Currency.Types currencyType;
    int amount;

    Renderer cachedRenderer;
    MeshFilter cachedMeshFilter;

    /// <summary>
    /// Written as a side effect of every read of HasFreeSpace.
    /// </summary>
    Vector2 targetPosition;

    bool isInactive;

    #endregion

    #region Properties

    bool HasFreeSpace
    {
        get
        {
            // Recomputed on each read. A result whose x and z are both zero counts as no free
            // space.
            Vector3 target = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "ToolBarPurchase", false, false);

            targetPosition = new Vector2(target.x, target.z);

            return (targetPosition != Vector2.zero);
        }
    }

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();
        
        cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("PurchasePrice", CachedTransform.FindChild("PurchasePrice"));
        cachedTransforms.Add("Stacks", CachedTransform.FindChild("Stacks"));
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));
        
        currencyObjects.Add("Gems", cachedTransforms["PurchasePrice"].FindChild("GemPrice").GetComponent<CurrencyObject>());
        currencyObjects.Add("Pearls", cachedTransforms["PurchasePrice"].FindChild("PearlPrice").GetComponent<CurrencyObject>());

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
        stacksLabel = cachedTransforms["Stacks"].GetComponent<UILabel>();

        baseItemPosition = cachedTransforms["ObjectHolder"].localPosition;
        baseItemScale = cachedTransforms["ObjectHolder"].localScale;
    }

    public void UpdateItem(Item item)
    {
        // Passing the same item again redraws and recomputes nothing, so UpdateInformation must be
        // called directly to refresh. A null item is stored but leaves the display as it was.
        if (this.item != item)
        {
            this.item = item;

            if (item != null)
            {
                cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
                item.UpdateMesh(cachedMeshFilter);
                item.UpdateMaterials(cachedRenderer, false);
                UpdateInformation();
            }
        }
    }

    public void CheckForFreeSpace()
    {
        // Needs hasStacks and isPurchasable already set. Example: with free space, no stacks and
        // purchasable, isPlacable is true and the button is not inactive; with no free space it is
        // always inactive.
        isPlacable = (HasFreeSpace && (hasStacks || isPurchasable));
        UpdateInactive(!isPlacable || (!hasStacks && !isPurchasable));
    }

    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;

        CachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
    }

    public void UpdateInformation()
    {
        inventoryItems = Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.FindAll(i => i.ID == item.ID);

        // Taken before the resource component may be added below, so an item that isn't owned
        // keeps hasStacks false.
        hasStacks = inventoryItems.IsFilled();

        if (inventoryItems.IsEmpty())
        {
            // With nothing owned, the item's resource component is added so the First() calls
            // below have an element to read purchasability and prices from.
            inventoryItems.Add(item.Resource.Component);
        }
        
        isPurchasable = inventoryItems.First().IsQuickPurchasable;

        // Runs after both flags are set, because it combines them.
        CheckForFreeSpace();

        cachedTransforms["Stacks"].gameObject.SetActive(hasStacks);
        cachedTransforms["PurchasePrice"].gameObject.SetActive(isPurchasable);
        
        // A non-purchasable item moves the holder to y 0 and uses notPurchasableScale, since no
        // price is shown beneath it.
        cachedTransforms["ObjectHolder"].localPosition = new Vector3(baseItemPosition.x, (isPurchasable) ? baseItemPosition.y : 0f, baseItemPosition.z);
        cachedTransforms["ObjectHolder"].localScale = (isPurchasable) ? baseItemScale : notPurchasableScale;

        if (hasStacks)
        {
            int numberOfStacks = 0;

            // Sums the stacks of every owned copy, so items with 3 and 2 stacks show "5".
            inventoryItems.HandleAction(i => numberOfStacks += i.CurrentStage.InventoryData.Stacks);
            stacksLabel.text = numberOfStacks.ToString();
        }
        else
        {
            if (isPurchasable)
            {
                // Gems are used whenever the gem price is above zero, otherwise pearls. A gem
                // price of 0 and a pearl price of 250 give Pearls, 250.
                currencyType = (inventoryItems.First().CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0) ? Currency.Types.Gems : Currency.Types.Pearls;
                amount = (currencyType == Currency.Types.Gems) ? inventoryItems.First().CurrentStage.StoreData.ProcessedCatalogueGemPrice : inventoryItems.First().CurrentStage.StoreData.ProcessedCataloguePearlPrice;
                // Both currency objects receive the same type and amount.
                UpdateCurrencyObjects();
            }
        }
    }

    private void UpdateCurrencyObjects()
    {
        foreach (KeyValuePair<string, CurrencyObject> currency in currencyObjects)
        {
            currency.Value.UpdateObject(currencyType, amount);
        }
    }

    public void PurchaseObject()
    {
        // Uses isPlacable from the last CheckForFreeSpace; it is not recomputed here.
        if (isPlacable)
        {
            bool canPurchase = false;

            // Owned stacks are dropped without any payment.
            if (hasStacks)
            {
                canPurchase = true;
            }
            else if (isPurchasable)
            {
                // Payment is attempted before the drop; only a true result allows the drop to go
                // ahead.
                if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount, false))
                {
                    canPurchase = true;
                }
            }

            if (canPurchase)
            {
                // The grid location is searched again here instead of reusing targetPosition.
                Vector3 target = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "ToolBarPurchase", false, false);

                if (Manager<GameManager>.Instance.ItemSystem.StartAction(inventoryItems.First(), Character.Actions.Dropping, target, true, false))
                {
                    // The last object in the item system is taken as the newly dropped item and
                    // handed to the toolbar.
                    Item lastItem = Manager<GameManager>.Instance.ItemSystem.Objects.Last();

                    if (lastItem != null)
                    {
                        Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(lastItem);
                    }

                    // Refreshes the stack count or price after the drop changed the inventory.
                    UpdateInformation();
                }
            }
        }
    }

    #endregion
}
