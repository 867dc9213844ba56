/// <summary>
/// Subscription option.
/// </summary>
public class SubscriptionOption : UIObject {
	#region Main Attributes
	/// <summary>
	/// The player subscription.
	/// </summary>
	private Subscription subscription;
	#endregion

	#region Properties
	/// <summary>
	/// Sets the player subscription.
	/// </summary>
	/// <value>The player subscription.</value>
	public Subscription Subscription {
		set {
			// Assigning the same subscription again does not rebuild the labels.
			if(subscription != value) {
				subscription = value;
				InitializeBase();
			}
		}
	}
	#endregion

	#region Main Methods
	/// <summary>
	/// Initializes the base.
	/// </summary>
	public override void InitializeBase() { 
		base.InitializeBase();
		// UpdateInformation reads subscription without a null check, so a subscription has to be
		// set before InitializeBase runs.
		UpdateInformation();
	}

	/// <summary>
	/// Updates the information.
	/// </summary>
	private void UpdateInformation() {
		// A monthly plan fills the duration, the previous per-month price, the current price and
		// the saved percentage. A lifetime plan fills only the current price and a fixed 50%
		// label. Any other type skips straight to the shared rows.
		if(subscription.SubscriptionType == Subscription.SubscriptionTypes.PerMonth) {
			// The localization ID is built from the base key and the singular and plural variants
			// according to the subscription length.
			CachedTransform.FindChild("Duration").GetComponent<LocalizedObject>().UpdateLabel(subscription.Length.LocalizationObjectID("SUBSCRIPTION_DURATION", "SINGULAR", "PLURAL"), subscription.Length);
			CachedTransform.FindChild("Price/PreviousPrice/Price").GetComponent<UILabel>().text = subscription.PreviousPricePerMonthFormatted;
			CachedTransform.FindChild("Price/CurrentPrice/Price").GetComponent<UILabel>().text = subscription.CurrentPriceFormatted;
			CachedTransform.FindChild("Information/07_PercentageSaved/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, subscription.DiscountPercentageFormatted);
		}
		else if(subscription.SubscriptionType == Subscription.SubscriptionTypes.LifeTime) {
			CachedTransform.FindChild("Price/CurrentPrice/Price").GetComponent<UILabel>().text = subscription.CurrentPriceFormatted;
			CachedTransform.FindChild("Information/07_PercentageSaved/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, 50 + "%");
		}

		// These rows are filled for every subscription type. The store discount comes from the
		// subscription manager's instant reward, not from this subscription.
		CachedTransform.FindChild("Information/02_PearlReward/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, subscription.PearlReward);
		CachedTransform.FindChild("Information/03_StoreDiscount/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentageFormatted);
	}

	/// <summary>
	/// Purchases the subscription.
	/// </summary>
	public void Subscribe() {
		// Starts the purchase, passing false.
		subscription.Purchase(false);
	}
	#endregion
}
