using UnityEngine;

/// <summary>
/// Store subscription: shows the current tier price against an older tier price for comparison, and
/// starts the purchase.
/// </summary>
[System.Serializable]
public class Subscription {
    [SerializeField]
    private int pearlReward = 0;
    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private int length = 1;
    [SerializeField]
    private string currentTierPrice = "0.99";
    [SerializeField]
    private int previousTierIndex = 2;
    [SerializeField]
    private string title = string.Empty;
    [SerializeField]
    private SubscriptionTypes subscriptionType = SubscriptionTypes.PerMonth;
    public enum SubscriptionTypes {
        PerMonth,
        LifeTime
    };
    private InAppPurchase currentPurchase = null;
    private InAppPurchase previousPurchase = null;
    /// <summary>
    /// Gets or sets the I.
    /// </summary>
    /// <value>The I.</value>
    public string ID {
        get {
            return id;
        }
        set {
            id = value;
        }
    }
    /// <summary>
    /// Gets or sets the length in months.
    /// </summary>
    /// <value>The length.</value>
    public int Length {
        get {
            return length;
        }
        set {
            length = value;
        }
    }
    /// <summary>
    /// Gets or sets the pearl reward.
    /// </summary>
    /// <value>The pearl reward.</value>
    public int PearlReward {
        get {
            return pearlReward;
        }
        set {
            pearlReward = value;
        }
    }
    /// <summary>
    /// Gets or sets the current tier price.
    /// </summary>
    /// <value>The current tier price.</value>
    public string CurrentTierPrice {
        get {
            return currentTierPrice;
        }
        set {
            currentTierPrice = value;
        }
    }
    /// <summary>
    /// Gets or sets the index of the previous tier.
    /// </summary>
    /// <value>The index of the previous tier.</value>
    public int PreviousTierIndex {
        get {
            return previousTierIndex;
        }
        set {
            previousTierIndex = value;
        }
    }
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title {
        get {
            return title;
        }
        set {
            title = value;
        }
    }
    /// <summary>
    /// Gets or sets the type of the subscription.
    /// </summary>
    /// <value>The type of the subscription.</value>
    public SubscriptionTypes SubscriptionType {
        get {
            return subscriptionType;
        }
        set {
            subscriptionType = value;
        }
    }
    /// <summary>
    /// Gets the current purchase.
    /// </summary>
    /// <value>The current purchase.</value>
    public InAppPurchase CurrentPurchase {
        get {
            if (currentPurchase == null) {
                // The product id is built from the prefix plus the lower-cased id and cached on
                // first use. If the key is missing, the dictionary indexer throws.
                currentPurchase = Manager<InAppPurchaseManager>.Instance.InAppPurchases["com.gartevia.castawayparadise." + id.ToLower()];
            }
            return currentPurchase;
        }
    }
    /// <summary>
    /// Gets the previous purchase.
    /// </summary>
    /// <value>The previous purchase.</value>
    public InAppPurchase PreviousPurchase {
        get {
            if (previousPurchase == null) {
                // The comparison price comes from a tier product chosen by index. Changing the
                // index after the first read has no effect, because the product is cached.
                previousPurchase = Manager<InAppPurchaseManager>.Instance.InAppPurchases["com.gartevia.castawayparadise.starter_pack_tier" + previousTierIndex];
            }
            return previousPurchase;
        }
    }
    /// <summary>
    /// Gets the previous price formatted.
    /// </summary>
    /// <value>The previous price formatted.</value>
    public string PreviousPriceFormatted {
        get {
            return string.Format("{0} {1}", PreviousPurchase.CurrencySymbol, PreviousPurchase.ParsedPrice);
        }
    }
    /// <summary>
    /// Gets the current price formatted.
    /// </summary>
    /// <value>The current price formatted.</value>
    public string CurrentPriceFormatted {
        get {
            return string.Format("{0} {1}", CurrentPurchase.CurrencySymbol, CurrentPurchase.ParsedPrice);
        }
    }
    /// <summary>
    /// Gets the current price per month.
    /// </summary>
    /// <value>The current price per month.</value>
    public decimal CurrentPricePerMonth {
        get {
            // Length is in months, e.g. 11.99 over 12 gives about 0.999. A length of 0 throws a
            // decimal divide-by-zero.
            return CurrentPurchase.ParsedPrice / length;
        }
    }
    /// <summary>
    /// Gets the current price per month formatted.
    /// </summary>
    /// <value>The current price per month formatted.</value>
    public string CurrentPricePerMonthFormatted {
        get {
            // Rounds down to cents before formatting, so 0.999 shows as 0.99 and the per-month
            // price is never overstated.
            return string.Format("{0} {1}", CurrentPurchase.CurrencySymbol, (decimal.Floor(CurrentPricePerMonth * 100) / 100).ToString("F"));
        }
    }
    /// <summary>
    /// Gets the previous price per month.
    /// </summary>
    /// <value>The previous price per month.</value>
    public decimal PreviousPricePerMonth {
        get {
            return PreviousPurchase.ParsedPrice / length;
        }
    }
    /// <summary>
    /// Gets the previous price per month formatted.
    /// </summary>
    /// <value>The previous price per month formatted.</value>
    public string PreviousPricePerMonthFormatted {
        get {
            return string.Format("{0} {1}", PreviousPurchase.CurrencySymbol, (decimal.Floor(PreviousPricePerMonth * 100) / 100).ToString("F"));
        }
    }
    /// <summary>
    /// Gets the discount percentage.
    /// </summary>
    /// <value>The discount percentage.</value>
    public int DiscountPercentage {
        get {
            // Discount relative to the tier price, e.g. 4.99 against 9.99 gives 1 - 0.4995 = 50%.
            // A tier price of 0 throws.
            return Mathf.RoundToInt((float)((1 - (CurrentPurchase.ParsedPrice / PreviousPurchase.ParsedPrice)) * 100m));
        }
    }
    /// <summary>
    /// Gets the discount percentage formatted.
    /// </summary>
    /// <value>The discount percentage formatted.</value>
    public string DiscountPercentageFormatted {
        get {
            return DiscountPercentage + "%";
        }
    }
    /// <summary>
    /// Purchases the item with the specified isVoucher.
    /// </summary>
    /// <param name="isVoucher">If set to <c>true</c> is voucher.</param>
    public void Purchase(bool isVoucher = false) {
        //Save a reference to this subscription in the reward id
        CurrentPurchase.RewardId = id;
        //Check if voucher
        if (isVoucher == false)
            Manager<InAppPurchaseManager>.Instance.HandlePurchase(CurrentPurchase.ProductId);   //Normal purchase
        else
            CurrentPurchase.HandlePurchase(true);   //Voucher claim
    }
}
