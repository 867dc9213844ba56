/*
 * Displays one currency offer, filled either from a CurrencyConverter or from an InAppPurchase.
 * InitializeBase caches the child objects once. Each UpdateBadge overload stores its source, sets
 * the inherited currencyType and amount, points both currency icons at a mesh and refreshes the
 * currency objects. For purchases, UpdateTimer then keeps the buy button and its label in step
 * with IsPurchasable. HandleInAppPurchase acts on the stored source and checks inAppPurchase
 * before currencyConverter; neither overload clears the other's field.
 */
using System.Collections;
using UnityEngine;

public class CatalogueCurrencyBadge : CatalogueObjectBadge {
    private InAppPurchase inAppPurchase;
    private CurrencyConverter currencyConverter;
    private bool subscriptionPurchase;

    private MeshFilter cachedGemsMeshFilter;
    private LocalizedObject buyLocalizedObject;
    private MeshFilter cachedPearlsMeshFilter;

    private UILabel buyLabel;

    private Button buyButton;

    public override void InitializeBase() {
        base.InitializeBase();

        contentType = CatalogueBadge.ContentTypes.Currency;

        cachedTransforms.Add("VIP", CachedTransform.FindChild("VIP"));
        cachedTransforms.Add("Ad", CachedTransform.FindChild("Ad"));

        cachedLabels.Add("Price", CachedTransform.FindChild("Price").GetComponent<UILabel>());

        currencyObjects.Add("Gems", CachedTransform.FindChild("Gems").GetComponent<CurrencyCatalogueObject>());
        currencyObjects.Add("Pearls", CachedTransform.FindChild("Pearls").GetComponent<CurrencyCatalogueObject>());

        cachedGemsMeshFilter = CachedTransform.FindChild("Gems/Icon").GetComponent<MeshFilter>();
        cachedPearlsMeshFilter = CachedTransform.FindChild("Pearls/Icon").GetComponent<MeshFilter>();

        buyLocalizedObject = CachedTransform.FindChild("BuyButton/Title").GetComponent<LocalizedObject>();
        // Title holds both a LocalizedObject and a UILabel: the first receives localized keys, the
        // second the raw countdown text.
        buyLabel = CachedTransform.FindChild("BuyButton/Title").GetComponent<UILabel>();

        buyButton = CachedTransform.FindChild("BuyButton").GetComponent<Button>();
    }

	public void UpdateBadge(CurrencyConverter currencyConverter) {
		this.currencyConverter = currencyConverter;
        currencyType = currencyConverter.ToType;
        amount = currencyConverter.ToAmount;
		cachedPearlsMeshFilter.sharedMesh = currencyConverter.CatalogueMesh;
		cachedGemsMeshFilter.sharedMesh = currencyConverter.CatalogueMesh;

        SetActive(cachedTransforms["VIP"].gameObject, false);

		cachedLabels["Price"].text = string.Empty;

        // Passes the converter's FromAmount, where the purchase overload passes 0.
        UpdateCurrencyObjects(currencyConverter.FromAmount);
	}

    public void UpdateBadge(InAppPurchase inAppPurchase, bool subscriptionPurchase = false) {
		this.inAppPurchase = inAppPurchase;
        this.subscriptionPurchase = subscriptionPurchase;
        // The product type's name is read as a Currency.Types name, with Gems given as the first
        // argument.
        currencyType = HandleData.StringToEnum<Currency.Types>(Currency.Types.Gems, inAppPurchase.ProductType.ToString());
        // VIP purchases grant SubscribedRewardAmount instead of RewardedAmount; the VIP marker
        // below follows the same flag.
        amount = subscriptionPurchase ? inAppPurchase.SubscribedRewardAmount : inAppPurchase.RewardedAmount;

		// Only a purchasable offer gets its label key here; otherwise UpdateTimer fills the label
		// with the remaining time.
		if (inAppPurchase.IsPurchasable) {
			buyLocalizedObject.UpdateLabel(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Currency ? "BUY_BUTTON": "WATCH_BUTTON");
		}

		StartCoroutine("UpdateTimer");

        buyButton.UpdateState(inAppPurchase.IsPurchasable ? Button.States.Active : Button.States.Inactive);
        SetActive(cachedTransforms["VIP"].gameObject, subscriptionPurchase);
        // The icon mesh comes from the manager's CurrencyPurchases entry for this ProductId, not
        // from the InAppPurchase passed in.
        cachedPearlsMeshFilter.sharedMesh = Manager<InAppPurchaseManager>.Instance.CurrencyPurchases[inAppPurchase.ProductId].CatalogueMesh;
        cachedGemsMeshFilter.sharedMesh = Manager<InAppPurchaseManager>.Instance.CurrencyPurchases[inAppPurchase.ProductId].CatalogueMesh;
        // Ad offers show no price and turn on the Ad marker instead.
        cachedLabels["Price"].text = inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Currency ? inAppPurchase.Price : string.Empty;
        cachedTransforms["Ad"].gameObject.SetActive(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Ad);

        UpdateCurrencyObjects(0);
    }

	private IEnumerator UpdateTimer() {
		// Polls every half second while the component is enabled, so the button turns active
		// within half a second of IsPurchasable becoming true.
		while (enabled) {
			if (!inAppPurchase.IsPurchasable) {
				buyLabel.text = inAppPurchase.TimeLeftFormatted;
				buyButton.UpdateState(Button.States.Inactive);
			} else {
				buyLocalizedObject.UpdateLabel(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Currency ? "BUY_BUTTON": "WATCH_BUTTON");
				buyButton.UpdateState(Button.States.Active);
			}
			
			yield return new WaitForSeconds(0.5f);
		}

		yield break;
	}

	public void HandleInAppPurchase() {
		if (inAppPurchase != null) {			
			if (!inAppPurchase.IsPurchasable) {
				return;
			}

            // A VIP offer without an active subscription does not buy; it only sets the inventory
            // popup to open on its subscription tab.
            if (subscriptionPurchase && !Manager<SubscriptionManager>.Instance.IsSubscribed) {
                ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).StartTab = InventoryPopup.TabPaths.SubscriptionTab;
            } else {
                Manager<InAppPurchaseManager>.Instance.HandlePurchase(inAppPurchase.ProductId);
            }
        } else if (currencyConverter != null) {
            currencyConverter.Convert();
        }
	}
}
