using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One product of the store: a gem or pearl pack, a starter pack tier or a subscription, bought
/// with money or earned by watching an ad. InAppPurchaseManager only calls HandlePurchase once the
/// store has confirmed the payment (or the ad was watched, or a voucher was redeemed); this class
/// then hands out what the product gives. A product with a duration can't be bought again until
/// that many seconds have passed; that timer is saved.
/// </summary>
public class InAppPurchase : SavableHashtable
{
	/// <summary>
	/// The stores a product is sold in.
	/// </summary>
	public enum Platform
	{
		AppStore,
		Amazon,
		GooglePlay,
		FacebookCanvas,
		Steam
	}

	public enum ProductTypes
	{
		Gems,
		Pearls,
		Pack,
		Subscription
	}

	/// <summary>
	/// Store products (packs, subscriptions) and currency packs are paid with money; Ad products
	/// are earned with a rewarded video.
	/// </summary>
	public enum PurchaseTypes
	{
		Store,
		Currency,
		Ad
	}

	private ProductTypes productType;
	private PurchaseTypes purchaseType;
	private string productId;
	private string price;
	private string currencyCode = "USD";
	private int rewardedAmount;
	private string rewardId;
	private bool consumable;
	private bool requiresSubscription;
	private int subscribedRewardAmount;
	private int duration;
	private List<Platform> platforms;
	private string purchaseDate = string.Empty;
	private bool purchased;

	/// <summary>
	/// Initializes a new instance of the <see cref="InAppPurchase"/> class.
	/// </summary>
	/// <param name="debugPrice">
	///		The price shown until the store sends the real one, e.g. "4.99".
	/// </param>
	/// <param name="duration">
	///		Seconds before the product can be bought again; 0 for no wait.
	/// </param>
	/// <param name="platforms">
	///		The stores that sell the product; none for every store.
	/// </param>
	public InAppPurchase(ProductTypes productType, PurchaseTypes purchaseType, string productId, string debugPrice, int rewardedAmount = 0, string rewardId = null, bool consumable = true, bool requiresSubscription = false, int subscribedRewardAmount = 0, int duration = 0, params Platform[] platforms)
	{
		this.productType = productType;
		this.purchaseType = purchaseType;
		this.productId = productId;
		this.price = debugPrice ?? string.Empty;
		this.rewardedAmount = rewardedAmount;
		this.rewardId = rewardId;
		this.consumable = consumable;
		this.requiresSubscription = requiresSubscription;
		this.subscribedRewardAmount = subscribedRewardAmount;
		this.duration = duration;
		this.platforms = (platforms != null && platforms.Length > 0) ? new List<Platform>(platforms) : new List<Platform>((Platform[])Enum.GetValues(typeof(Platform)));
	}

	public ProductTypes ProductType { get { return productType; } }
	public PurchaseTypes PurchaseType { get { return purchaseType; } }
	public string ProductId { get { return productId; } }
	public List<Platform> Platforms { get { return platforms; } }

	/// <summary>
	/// The id of what the purchase hands out: the starter pack or subscription that started it.
	/// </summary>
	public string RewardId
	{
		get { return rewardId; }
		set { rewardId = value; }
	}

	/// <summary>
	/// Gems or pearls the product gives.
	/// </summary>
	public int RewardedAmount { get { return rewardedAmount; } }

	/// <summary>
	/// Gems or pearls the product gives a subscriber; 0 when subscribers get RewardedAmount.
	/// </summary>
	public int SubscribedRewardAmount { get { return subscribedRewardAmount; } }

	/// <summary>
	/// The ISO code of the price's currency, e.g. "USD".
	/// </summary>
	public string CurrencyCode { get { return currencyCode; } }

	public string CurrencySymbol
	{
		get
		{
			switch (currencyCode)
			{
				case "USD": return "$";
				case "EUR": return "€";
				case "GBP": return "£";
				case "JPY": return "¥";
				default: return currencyCode;
			}
		}
	}

	/// <summary>
	/// The price as a number; 0 when the store sent none that parses.
	/// </summary>
	public decimal ParsedPrice
	{
		get
		{
			decimal parsedPrice;
			return decimal.TryParse(price, NumberStyles.Number, CultureInfo.InvariantCulture, out parsedPrice) ? parsedPrice : 0m;
		}
	}

	/// <summary>
	/// The price with its currency symbol, e.g. "$ 4.99".
	/// </summary>
	public string Price
	{
		get { return string.Format("{0} {1}", CurrencySymbol, price); }
	}

	/// <summary>
	/// Seconds before the product can be bought again.
	/// </summary>
	public int TimeLeft
	{
		get
		{
			if (duration <= 0 || string.IsNullOrEmpty(purchaseDate))
				return 0;

			return Mathf.Max(0, duration - TimeData.GetSecondsElapsed(purchaseDate, TimeData.DateAndTime));
		}
	}

	public string TimeLeftFormatted
	{
		get { return TimeLeft.ToTime(true); }
	}

	/// <summary>
	/// False while the product's wait runs, for a one-time product already bought, and for a
	/// subscribers-only product while the player is not subscribed.
	/// </summary>
	public bool IsPurchasable
	{
		get { return (consumable || !purchased) && TimeLeft <= 0 && (!requiresSubscription || Manager<SubscriptionManager>.Instance.IsSubscribed); }
	}

	/// <summary>
	/// Takes the price the store sends, e.g. "EUR" and "4.99".
	/// </summary>
	public void UpdatePrice(string currency, string price)
	{
		if (!string.IsNullOrEmpty(currency))
			currencyCode = currency.ToUpper();

		this.price = price;
	}

	/// <summary>
	/// Starts the wait of an Ad product once its video was watched.
	/// </summary>
	public void HandleAdWatched()
	{
		if (duration > 0)
			purchaseDate = TimeData.DateAndTime;

		Manager<AnalyticsManager>.Instance.SubmitDesignEvent("Store:AdWatched:" + productId);
	}

	/// <summary>
	/// Hands out what the product gives: gems or pearls (the subscriber amount for subscribers),
	/// the starter pack or the subscription named by the reward id. Only a paid purchase counts
	/// for the manager's purchase count and the analytics.
	/// </summary>
	/// <param name="isVoucher">
	///		True when a voucher gives the product.
	/// </param>
	/// <param name="rewardId">
	///		The starter pack or subscription to hand out; null for RewardId.
	/// </param>
	/// <param name="onHandled">
	///		Called once everything is handed out.
	/// </param>
	public void HandlePurchase(bool isVoucher = false, string rewardId = null, Action onHandled = null)
	{
		string reward = string.IsNullOrEmpty(rewardId) ? this.rewardId : rewardId;

		if (!consumable)
			purchased = true;

		if (Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled)
			Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		switch (productType)
		{
			case ProductTypes.Gems:
			case ProductTypes.Pearls:
				Currency.Types currencyType = productType == ProductTypes.Gems ? Currency.Types.Gems : Currency.Types.Pearls;
				int amount = (subscribedRewardAmount > 0 && Manager<SubscriptionManager>.Instance.IsSubscribed) ? subscribedRewardAmount : rewardedAmount;

				Manager<DataManager>.Instance.PlayerData.Currency.Add(currencyType, amount);

				((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(currencyType == Currency.Types.Gems ? FeedbackMessage.MessageTypes.PurchaseSuccessfulGems : FeedbackMessage.MessageTypes.PurchaseSuccessfulPearls, amount);
				Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				break;

			case ProductTypes.Pack:
				StarterPack starterPack = Manager<StarterPackManager>.Instance.StarterPacks.Find(p => p.ID == reward);
				if (starterPack != null)
				{
					starterPack.HandlePurchase();

					((StarterPackReceivedPopup)Manager<MenuManager>.Instance.Get<Popup>("StarterPackReceivedPopup")).StarterPack = starterPack;
					Manager<MenuManager>.Instance.Set<Popup>("StarterPackReceivedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				}
				else
				{
					Debug.LogError(string.Format("[InAppPurchase] StarterPack with id={0} not found for {1}.", reward, productId));
				}
				break;

			case ProductTypes.Subscription:
				Subscription subscription = Manager<SubscriptionManager>.Instance.Subscriptions.Find(s => s.ID == reward);
				if (subscription != null)
					Manager<SubscriptionManager>.Instance.HandleSubscribed(subscription);
				else
					Debug.LogError(string.Format("[InAppPurchase] Subscription with id={0} not found for {1}.", reward, productId));
				break;
		}

		if (!isVoucher && purchaseType != PurchaseTypes.Ad)
		{
			Manager<InAppPurchaseManager>.Instance.OnPurchaseHandled(productType, reward);
			Manager<AnalyticsManager>.Instance.Purchase(this);
		}

		HandleData.SaveGame();

		if (onHandled != null)
			onHandled();
	}

	/// <summary>
	/// Tells the player the store did not complete the purchase; nothing is handed out.
	/// </summary>
	public void HandleFailed()
	{
		if (Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled)
			Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	protected override void SetData()
	{
		purchaseDate = saveData.Get("PurchaseDate") ?? string.Empty;
		purchased = HandleData.StringToBool(false, saveData.Get("Purchased"));
	}

	public override Hashtable GetData()
	{
		saveData.Set("ID", productId);
		saveData.SetIf("PurchaseDate", purchaseDate, !string.IsNullOrEmpty(purchaseDate));
		saveData.SetIf("Purchased", purchased, purchased);

		return base.GetData();
	}
}
