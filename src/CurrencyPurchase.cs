using System;
using UnityEngine;

/// <summary>
/// A gem or pearl pack as set up on the InAppPurchaseManager; it becomes an InAppPurchase whose
/// product id is the store's prefix plus its lower-cased id.
/// </summary>
[Serializable]
public class CurrencyPurchase
{
	[SerializeField] private string id = string.Empty;
	[SerializeField] private bool enabled = true;
	[SerializeField] private string title = string.Empty;
	[SerializeField] private InAppPurchase.ProductTypes productType = InAppPurchase.ProductTypes.Gems;
	[SerializeField] private InAppPurchase.PurchaseTypes purchaseType = InAppPurchase.PurchaseTypes.Currency;
	[SerializeField] private string debugPrice = "0.99";
	[SerializeField] private int reward = 0;
	[SerializeField] private int subscriptionReward = 0;
	[SerializeField] private int duration = 0;
	[SerializeField] private Mesh catalogueMesh = null;

	/// <summary>
	/// The product's id without the store prefix, e.g. "GEMS_S".
	/// </summary>
	public string Id { get { return id; } }
	public bool Enabled { get { return enabled; } }
	public InAppPurchase.ProductTypes ProductType { get { return productType; } }
	public InAppPurchase.PurchaseTypes PurchaseType { get { return purchaseType; } }
	/// <summary>
	/// The price shown until the store sends the real one.
	/// </summary>
	public string DebugPrice { get { return debugPrice; } }
	/// <summary>
	/// Gems or pearls the pack gives.
	/// </summary>
	public int Reward { get { return reward; } }
	/// <summary>
	/// Gems or pearls the pack gives a subscriber; 0 for the normal reward.
	/// </summary>
	public int SubscriptionReward { get { return subscriptionReward; } }
	/// <summary>
	/// Seconds before the pack can be had again; 0 for no wait.
	/// </summary>
	public int Duration { get { return duration; } }
	public Mesh CatalogueMesh { get { return catalogueMesh; } }

	/// <summary>
	/// The title with the reward filled in, e.g. "{0} Gems" gives "500 Gems".
	/// </summary>
	public string ProcessedTitle
	{
		get { return string.Format(title, reward); }
	}
}
