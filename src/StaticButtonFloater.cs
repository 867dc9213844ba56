/*
 * Button floater that shows either an owned item or a quick-purchase offer with its price.
 * UpdateItem switches between the Owned and Purchase child groups. Each group has its own bounds
 * and side offsets, built in InitializeBounds and InitializeSides, and GetBounds and GetPosition
 * use the set that matches the current item. Interact charges the shown price through the player's
 * currency first and passes the tap to the base class only when that succeeds. Disable clears the
 * item, which empties the preview mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticButtonFloater : ButtonFloater
{
    private Vector3 baseObjectPosition = Vector3.zero;
    private Vector3 offsetObjectPosition = new Vector3(0f, 25f, 0f);

    private UILabel gemPriceLabel;
    private UILabel pearlPriceLabel;

    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    private Item item;

    private Currency.Types currencyType;
    private int amount;

    public Item Item
    {
        get { return item; }
    }

    private Bounds purchaseBounds;
    private Vector3 purchaseBoundsScale;

    private Dictionary<TargetDirections, FloaterSide> purchaseFloaterSides;

    public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        base.Initialize(_id, _type, _entity, _worldPosition);

        // Later lookups index cachedTransforms by these keys, so these entries must be added
        // before the label and component lookups below, and the names must match the prefab's
        // child hierarchy.
        cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("Owned", CachedTransform.FindChild("Owned"));
        cachedTransforms.Add("Purchase", CachedTransform.FindChild("Purchase"));
        cachedTransforms.Add("GemPrice", cachedTransforms["Purchase"].FindChild("GemPrice"));
        cachedTransforms.Add("PearlPrice", cachedTransforms["Purchase"].FindChild("PearlPrice"));

        gemPriceLabel = cachedTransforms["GemPrice"].FindChild("Price").GetComponent<UILabel>();
        pearlPriceLabel = cachedTransforms["PearlPrice"].FindChild("Price").GetComponent<UILabel>();
        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

        // Captured once so UpdateItem can add or remove the purchase lift from a fixed base
        // without it accumulating.
        baseObjectPosition = cachedTransforms["ObjectHolder"].localPosition;
    }

    public override void InitializeBounds()
    {
        bounds = CreateBounds(ref originalBoundsScale, new string[] { "Owned" });
        purchaseBounds = CreateBounds(ref purchaseBoundsScale, new string[] { "Purchase" });
    }

    public override void InitializeSides()
    {
        floaterSides = CreateSides(new string[] { "Owned" });
        purchaseFloaterSides = CreateSides(new string[] { "Purchase" });
    }

    public override void Disable()
    {
        base.Disable();

        UpdateItem(null);
    }

    public void UpdateItem(Item _item)
    {
        // An unchanged item returns early, so mesh and materials are not reloaded on each call,
        // and passing null when already null does nothing.
        if (item != _item)
        {
            item = _item;

            bool hasItem = item != null && item.IsQuickPurchasable;
            cachedTransforms["Owned"].gameObject.SetActive(!hasItem);
            cachedTransforms["Purchase"].gameObject.SetActive(hasItem);
            cachedTransforms["ObjectHolder"].localPosition = baseObjectPosition + (hasItem ? offsetObjectPosition : Vector3.zero);

            if (item != null)
            {
                cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
                item.UpdateMesh(cachedMeshFilter);

                item.UpdateMaterials(cachedRenderer);

                // Prices are refreshed only for purchasable items, so for others currencyType and
                // amount keep their last values.
                if (item.IsQuickPurchasable)
                {
                    UpdateCurrency();
                }
            }
            else
            {
                cachedTransforms["Object"].ResetLocal();
                cachedMeshFilter.sharedMesh = null;
            }
        }
    }

    private void UpdateCurrency()
    {
        // Gems win whenever the gem price is positive; for example, a gem price of 0 and a pearl
        // price of 50 give Pearls with amount 50.
        currencyType = item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0 ? Currency.Types.Gems : Currency.Types.Pearls;
        amount = currencyType == Currency.Types.Gems ? item.CurrentStage.StoreData.ProcessedCatalogueGemPrice : item.CurrentStage.StoreData.ProcessedCataloguePearlPrice;

        cachedTransforms["GemPrice"].gameObject.SetActive(currencyType == Currency.Types.Gems);
        cachedTransforms["PearlPrice"].gameObject.SetActive(currencyType == Currency.Types.Pearls);

        // Setting a purchasable item therefore also shows the floater if it was disabled.
        if (!Enabled)
        {
            Enable();
        }

        switch (currencyType)
        {
            case Currency.Types.Gems:
                gemPriceLabel.text = amount.ToString();
                cachedTransforms["GemPrice"].GetComponent<CenterContent>().Center();
                break;
            case Currency.Types.Pearls:
                pearlPriceLabel.text = amount.ToString();
                cachedTransforms["PearlPrice"].GetComponent<CenterContent>().Center();
                break;
        }
    }

    public override Bounds GetBounds(Vector3 position = default (Vector3))
    {
        UpdateScale(position);

        // Vector3.zero counts as no position given, so an explicit request for the origin also
        // falls back to the current local position.
        bounds.center = position != Vector3.zero ? position : CachedTransform.localPosition;
        bounds.size = originalBoundsScale * CachedTransform.localScale.x;

        purchaseBounds.center = position != Vector3.zero ? position : CachedTransform.localPosition;
        purchaseBounds.size = purchaseBoundsScale * CachedTransform.localScale.x;

        // Both bounds are resized on each call, but only the one for the visible layout is
        // returned.
        return item != null && item.IsQuickPurchasable ? purchaseBounds : bounds;
    }

    public override Vector3 GetPosition()
    {
        // Uses the offset of the side facing targetDirection in the active layout. Only the Down
        // side is multiplied by the entity's FloaterOffset, and every side is scaled by the
        // floater's x scale.
        return (item != null && item.IsQuickPurchasable ? purchaseFloaterSides[targetDirection].PositionOffset : floaterSides[targetDirection].PositionOffset) * (targetDirection == TargetDirections.Down ? entity.FloaterOffset : 1f) * CachedTransform.localScale.x;
    }

    public override Vector3 GetPosition(TargetDirections direction)
    {
        return (item != null && item.IsQuickPurchasable ? purchaseFloaterSides[direction].PositionOffset : floaterSides[direction].PositionOffset) * (direction == TargetDirections.Down ? entity.FloaterOffset : 1f) * CachedTransform.localScale.x;
    }

    public override void UpdateDirection()
    {
        if (targetDirection != currentDirection)
        {
            // Both side sets are switched together, so the hidden layout already faces the right
            // way when UpdateItem swaps layouts.
            floaterSides[currentDirection].Disable();
            purchaseFloaterSides[currentDirection].Disable();
            currentDirection = targetDirection;
            floaterSides[currentDirection].Enable();
            purchaseFloaterSides[currentDirection].Enable();
        }
    }

    public override void Interact()
    {
        // Charges the currency and amount that UpdateCurrency last set. When HandleTransaction
        // returns false, the base interaction is skipped. Items that are not quick purchasable
        // skip the charge altogether.
        if (item.IsQuickPurchasable && !Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount))
        {
            return;
        }

        base.Interact();
    }
}
