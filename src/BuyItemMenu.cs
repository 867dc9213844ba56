/*
 * Shows one store item for purchase. InitializeBase caches the preview object, the labels and both
 * price buttons once. UpdateItem then fills them from the item's current stage: transform, mesh,
 * materials, texts and gem and pearl prices. PurchaseWithGems and PurchaseWithPearls pass that
 * stage's processed price to Purchase, which asks the item system to buy the item and, if it
 * succeeds, plays a sound and starts the store animation. Disable calls UpdateItem with null, so
 * InitializeBase must run before any of these.
 */
using UnityEngine;

public class BuyItemMenu : Menu
{
    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    private UILabel titleLabel;
    private UILabel descriptionLabel;
    private UILabel pearlsLabel;
    private UILabel gemsLabel;
    private InventoryButton inventoryButton;

    /// <summary>
    /// The item currently on display. The purchase methods read its current stage, so they depend
    /// on UpdateItem having set it.
    /// </summary>
    private Item item = null;

    /// <summary>
    /// The gems button's position as laid out in the scene, captured once so it can be restored
    /// after UpdateItem moves the button onto the pearls slot.
    /// </summary>
    private Vector3 gemsPosition = Vector3.zero;

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("AnchorBottom", CachedTransform.FindChild("Anchor_Bottom"));
        cachedTransforms.Add("SubscriptionItem", CachedTransform.FindChild("Anchor_Bottom/VIP"));
        cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Anchor_Bottom/ObjectHolder"));
        // Looked up under the object holder, so "ObjectHolder" must already be in the dictionary.
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("GemsButton", CachedTransform.FindChild("Anchor_Bottom/GemsButton"));
        cachedTransforms.Add("PearlsButton", CachedTransform.FindChild("Anchor_Bottom/PearlsButton"));

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

        titleLabel = CachedTransform.FindChild("Anchor_Bottom/DialogPanel/TitleBar/Title/Title").GetComponent<UILabel>();
        descriptionLabel = CachedTransform.FindChild("Anchor_Bottom/DialogPanel/Dialog").GetComponent<UILabel>();

        pearlsLabel = cachedTransforms["PearlsButton"].FindChild("PriceTag/Price").GetComponent<UILabel>();
        gemsLabel = cachedTransforms["GemsButton"].FindChild("PriceTag/Price").GetComponent<UILabel>();

        gemsPosition = cachedTransforms["GemsButton"].localPosition;

        inventoryButton = CachedTransform.FindChild("Anchor_TopLeft/InventoryButton").GetComponent<InventoryButton>();
        // Initialized here because UpdateItem calls UpdateIcon on it for every item, including
        // null.
        inventoryButton.InitializeBase();

        InitializeHeads(false);
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    public override void Disable()
    {
        base.Disable();
        // Passing null resets the preview transform, both labels and the mesh once the menu is
        // disabled.
        UpdateItem(null);
    }

    public void UpdateItem(Item _item)
    {
        item = _item;

        inventoryButton.UpdateIcon(item);

        if (item != null)
        {
            cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);

            // The VIP badge is visible only when the current stage requires VIP.
            cachedTransforms["SubscriptionItem"].gameObject.SetActive(item.CurrentStage.InformationData.VIPRequired);

            titleLabel.text = item.LocalizedDisplayName;
            descriptionLabel.text = item.LocalizedDescription;

            gemsLabel.text = item.CurrentStage.StoreData.ProcessedStoreGemPrice.ToString();
            pearlsLabel.text = item.CurrentStage.StoreData.ProcessedStorePearlPrice.ToString();

            // A price of zero or less hides that currency's button, so an item priced only in gems
            // shows a single button.
            cachedTransforms["GemsButton"].gameObject.SetActive(item.CurrentStage.StoreData.ProcessedStoreGemPrice > 0);
            cachedTransforms["PearlsButton"].gameObject.SetActive(item.CurrentStage.StoreData.ProcessedStorePearlPrice > 0);

            // When the pearl price is exactly 0, the gems button takes the pearls button's
            // position. For example, gems 50 and pearls 0 moves it into the pearls slot, while
            // pearls 20 puts it back at gemsPosition.
            cachedTransforms["GemsButton"].localPosition = item.CurrentStage.StoreData.ProcessedStorePearlPrice == 0 ? cachedTransforms["PearlsButton"].localPosition : gemsPosition;

            item.UpdateMesh(cachedMeshFilter);
            item.UpdateMaterials(cachedRenderer, false);

            UpdateHeads(item);
        }
        else
        {
            // The null branch clears only the transform, the labels and the mesh. The VIP badge,
            // price labels and button states keep their last values.
            cachedTransforms["Object"].ResetLocal();
            titleLabel.text = string.Empty;
            descriptionLabel.text = string.Empty;
            cachedMeshFilter.sharedMesh = null;
        }
    }

    public void PurchaseWithGems()
    {
        Purchase(Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedStoreGemPrice);
    }

    public void PurchaseWithPearls()
    {
        Purchase(Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedStorePearlPrice);
    }

    public void Purchase(Currency.Types currencyType, int amount)
    {
        // The two named clips go to an AudioIgnore that is disposed when this block ends, so it
        // covers exactly the purchase call.
        using (new AudioIgnore(new string[] {"aftrekken-gems", "aftrekken-pearls"}))
        {
            // Only a successful PurchaseItem plays the "purchase" queue and starts the store
            // animation, which receives the item and the object holder as its start point.
            if (Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, currencyType, amount))
            {
                Manager<AudioManager>.Instance.PlayQueue("purchase", false, false);
                ((PurchaseAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.StoreAnimation)).StartAnimation(item, cachedTransforms["ObjectHolder"]);
            }
        }
    }

    public void CancelPurchase()
    {
        Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }

    public override void UpdateVisibility(bool isHidden)
    {
        // Only the bottom anchor is toggled, so the top-left inventory button stays visible while
        // hidden.
        cachedTransforms["AnchorBottom"].gameObject.SetActive(!isHidden);
    }
}
