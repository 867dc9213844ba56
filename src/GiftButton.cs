/*
 * Shows a gift action for an item along with its gem or pearl price, and sends the gift through
 * the Facebook manager. InitializeBase(Sources) runs the shared setup first and then stores the
 * gift source. One of the two update methods then stores the item and sets the active state and
 * price display. HandleRequest acts on that stored item and source.
 */
using UnityEngine;

/// <summary>
/// Gift Button.
/// </summary>
public class GiftButton : Button {
	/// <summary>
	/// Enum defining from where the gift is sent.
	/// </summary>
	public enum Sources { Store, Inventory }
	
	/// <summary>
	/// The source.
	/// </summary>
	private Sources source;
	
	/// <summary>
	/// The item.
	/// </summary>
	private Item item;
	
	/// <summary>
	/// The gems label.
	/// </summary>
	private UILabel gemsLabel;

	/// <summary>
	/// The pearls label.
	/// </summary>
	private UILabel pearlsLabel;

	#region Main Methods
	/// <summary>
    /// Initializes the base.
    /// </summary>
    public void InitializeBase(Sources source) {
		// The base setup has to run before the source is stored, because the source decides which
		// branch HandleRequest takes.
		this.InitializeBase();
		this.source = source;
    }

    /// <summary>
    /// Initializes the properties of the button.
    /// </summary>
    public override void InitializeBase() {	
        // Call Base
        base.InitializeBase();
		// Both keys are added even if a child is missing, so the update methods can always index
		// them.
		cachedTransforms.Add("GemPrice", CachedTransform.FindChild("GemPrice"));
		cachedTransforms.Add("PearlPrice", CachedTransform.FindChild("PearlPrice"));

		if(cachedTransforms["GemPrice"] != null) {
			gemsLabel = cachedTransforms["GemPrice"].FindChild("GemsLabel").GetComponent<UILabel>();
		}

		if(cachedTransforms["PearlPrice"] != null) {
			pearlsLabel = cachedTransforms["PearlPrice"].FindChild("PearlsLabel").GetComponent<UILabel>();
		}

		// The whole button is hidden when the build profile has Facebook turned off.
		SetActive(gameObject, BuildProfile.Instance.FacebookActive);
    }
	
	/// <summary>
	/// Updates the button with badge.
	/// </summary>
	/// <param name="badge">Badge.</param>
	public void UpdateButtonWithBadge(CatalogueBadge badge) {
		item = badge != null ? badge.ItemBadge.Item : null;
		// Active only for a non-equipment item that passes the purchasable check. A null badge
		// gives a null item, so the button is inactive.
		bool active = item != null && item.CurrentStage.InformationData.Category != ItemInformationData.Categories.Equipment && item.Data.IsPurchasable(false, !item.CurrentStage.IsOwned, false, false);

		UpdateState(active ? Button.States.Active : Button.States.Inactive);

		// At most one price object is shown, chosen by the badge currency. The && means the badge
		// is never read when the button is inactive.
		cachedTransforms["GemPrice"].gameObject.SetActive(active && badge.ItemBadge.CurrencyType == Currency.Types.Gems);
		cachedTransforms["PearlPrice"].gameObject.SetActive(active && badge.ItemBadge.CurrencyType == Currency.Types.Pearls);

		if(active) {
			gemsLabel.text = badge.ItemBadge.Amount.ToString();
			pearlsLabel.text = badge.ItemBadge.Amount.ToString();
		}
	}
	
	/// <summary>
	/// Updates the button with item.
	/// </summary>
	/// <param name="item">Item.</param>
	public void UpdateButtonWithItem(Item item, bool updateCurrency = false, bool handlePurchasable = false) {
		// When handlePurchasable is false, the purchasable check is skipped, so any non-equipment
		// item makes the button active.
		bool active = item != null && item.CurrentStage.InformationData.Category != ItemInformationData.Categories.Equipment && (!handlePurchasable || item.Data.IsPurchasable(false, !item.CurrentStage.IsOwned, false, false));
		this.item = item;
		
		UpdateState(active ? Button.States.Active : Button.States.Inactive);
		
		// When updateCurrency is false, the price objects and labels keep whatever the last update
		// left.
		if(updateCurrency) {
			cachedTransforms["GemPrice"].gameObject.SetActive(active && item.SelectedCurrency == Currency.Types.Gems);
			cachedTransforms["PearlPrice"].gameObject.SetActive(active && item.SelectedCurrency == Currency.Types.Pearls);

			if(active) {
				gemsLabel.text = item.SelectedAmount.ToString();
				pearlsLabel.text = item.SelectedAmount.ToString();
			}
		}
	}

	/// <summary>
	/// Handles the gift request.
	/// </summary>
	public void HandleRequest() {
		if(IsActive && item != null) {
			switch(source) {
				case Sources.Store:
					// For a VIP item and a player without a subscription, no gift is sent. The
					// code only sets the inventory popup's start tab to the subscription tab.
					if(item.CurrentStage.InformationData.VIPRequired && !Manager<SubscriptionManager>.Instance.IsSubscribed) {
						(Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup).StartTab = InventoryPopup.TabPaths.SubscriptionTab;
						break;
					}
					
					// Gems use the catalogue gem price, and any other currency uses the store
					// pearl price.
					int price = item.SelectedCurrency == Currency.Types.Gems ? item.CurrentStage.StoreData.ProcessedCatalogueGemPrice : item.CurrentStage.StoreData.ProcessedStorePearlPrice;

					// The gift is sent only if the player's currency can cover that price.
					if(Manager<DataManager>.Instance.PlayerData.Currency.CanHandleTransaction(item.SelectedCurrency, price)) {
						Manager<FacebookManager>.Instance.SendGift(item, source);
					}

					break;
				case Sources.Inventory:
					// Inventory gifts skip the VIP and price checks.
					Manager<FacebookManager>.Instance.SendGift(item, source);
					break;
			}
		}
	}
	#endregion
}
