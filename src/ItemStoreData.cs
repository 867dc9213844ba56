/*
 * Holds an item's store and catalogue settings: gem, pearl and sale prices, purchase limits, and
 * availability by month. It also holds runtime links to catalogue categories and the store, plus
 * counters saved through a hashtable. The processed price properties apply the subscriber
 * discount. When pearls are inactive, they convert a pearl-only price into gems. SetData loads the
 * counters from a saved hashtable that GetData later reuses and updates. Optimize drops the
 * runtime links and month entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ItemStoreData : ItemBaseData
{
	// References to Cataloque / Store
	
	private CatalogueCategory linkedCatalogueCategory;

	private CatalogueCategory linkedOutfitCategory;

	private Store linkedStore;





	/// <summary>
	/// Kept from SetData so GetData writes into the same table and keeps any other keys in it.
	/// </summary>
	private Hashtable saveData;

	[SerializeField] private int storeGemPrice = 5;

	[SerializeField] private int storePearlPrice;

	[SerializeField] private int storeSalePrice = 2;

	[SerializeField] private int catalogueGemPrice = 10;

	[SerializeField] private int cataloguePearlPrice;

	[SerializeField] private bool purchaseLimit;

	[SerializeField] private int numberOfPurchases = 1;

	[SerializeField] private bool alwaysAvailable = true;

	[SerializeField] private bool forcedAvailable;

	[SerializeField] private Date.Months month;

	[SerializeField] private List<StoreAvailability> monthsAvailable = new List<StoreAvailability>();
	
	[SerializeField] private GameObject alternateObject;




	private int counterIndex = 0;

	private int locationIndex = 0;

	private int timesBought = 0;

	public ItemStoreData() { }

	public int StoreGemPrice { get { return storeGemPrice; } set { storeGemPrice = value; } }
	
	/// <summary>
	/// Example: pearls inactive, gem price 0 and pearl price 4 give ProcessPrice(1000); any other
	/// case discounts the gem price itself.
	/// </summary>
	public int ProcessedStoreGemPrice { get { return (!BuildProfile.Instance.PearlsActive && storeGemPrice.IsNeutral() && storePearlPrice.IsPositive() ? ProcessPrice(storePearlPrice * 250) : ProcessPrice(storeGemPrice)); } }

	public int StorePearlPrice { get { return storePearlPrice; } set { storePearlPrice = value; } }
	
	/// <summary>
	/// Returns 0 whenever pearls are inactive.
	/// </summary>
	public int ProcessedStorePearlPrice { get { return BuildProfile.Instance.PearlsActive ? ProcessPrice(storePearlPrice) : 0; } }
	
	public int StoreSalePrice { get { return storeSalePrice; } set { storeSalePrice = value; } }

	public int CatalogueGemPrice { get { return catalogueGemPrice; } set { catalogueGemPrice = value; } }
	
	public int ProcessedCatalogueGemPrice { get { return (!BuildProfile.Instance.PearlsActive && catalogueGemPrice.IsNeutral() && cataloguePearlPrice.IsPositive() ? ProcessPrice(cataloguePearlPrice * 250) : ProcessPrice(catalogueGemPrice)); } }

	public int CataloguePearlPrice { get { return cataloguePearlPrice; } set { cataloguePearlPrice = value; } }
	
	public int ProcessedCataloguePearlPrice { get { return BuildProfile.Instance.PearlsActive ? ProcessPrice(cataloguePearlPrice) : 0; } }

	public bool PurchaseLimit { get { return purchaseLimit; } set { purchaseLimit = value; } }

	public int NumberOfPurchases { get { return numberOfPurchases; } set { numberOfPurchases = value; } }

	public bool AlwaysAvailable { get { return alwaysAvailable; } set { alwaysAvailable = value; } }
	
	public bool ForcedAvailable { get { return forcedAvailable; } set { forcedAvailable = value; } }

	public Date.Months Month { get { return month; } set { month = value; } }

	public List<StoreAvailability> MonthsAvailable { get { return monthsAvailable; } }
	
	public GameObject AlternateObject { get { return alternateObject; } set { alternateObject = value; } }
	
	public CatalogueCategory LinkedCatalogueCategory { get { return linkedCatalogueCategory; } set { linkedCatalogueCategory = value; } }

	public CatalogueCategory LinkedOutfitCategory { get { return linkedOutfitCategory; } set { linkedOutfitCategory = value; } }

	public Store LinkedStore { get { return linkedStore; } set { linkedStore = value; } }

	public int CounterIndex { get { return counterIndex; } set { counterIndex = value; } }

	public int LocationIndex { get { return locationIndex; } set { locationIndex = value; } }

	public int TimesBought { get { return timesBought; } set { timesBought = value; } }
	
	/// <summary>
	/// Searched again on every read; returns null when no entry matches the current month.
	/// </summary>
	public StoreAvailability AvailableThisMonth { get { return monthsAvailable.Find((StoreAvailability a) => { return a.Month == TimeData.Month(); }); } }

	/// <summary>
	/// Forced availability needs both alwaysAvailable and forcedAvailable, or a current-month entry
	/// that is forced.
	/// </summary>
	public bool IsForcedAvailable { get { return alwaysAvailable && forcedAvailable || AvailableThisMonth != null && AvailableThisMonth.ForcedAvailable; } }

	public bool IsAvailable { get { return alwaysAvailable || AvailableThisMonth != null && AvailableThisMonth.IsAvailable; } }

	public bool IsSubscribed { get { return UnityEngine.Application.isPlaying && Manager<SubscriptionManager>.Instance != null && Manager<SubscriptionManager>.Instance.IsSubscribed; } }

	/// <summary>
	/// Example: amount 10 with a 0.3 discount gives RoundToInt(7.0) = 7; without a subscription, or
	/// outside play, the amount is returned unchanged.
	/// </summary>
	public int ProcessPrice(int amount) { return IsSubscribed ? Mathf.RoundToInt(amount * (1f - Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentage)) : amount; }
	
	// Actions
	
	public void AddMonth(Date.Months _month)
	{
		// Keeps the list ordered by month without duplicates. An existing month returns early; a
		// new month goes before the first later month. Example: [Mar, Jun] plus Apr inserts at
		// index 1. If no later month exists, or the list has no entries, it is appended.
		if (monthsAvailable.IsFilled())
		{
			if (monthsAvailable.Find((StoreAvailability m) => { return m.Month == _month; }) != null) return;
			
			StoreAvailability month = monthsAvailable.Find((StoreAvailability m) => { return m.Month > _month; });
			
			if (month != null)
			{
				monthsAvailable.Insert(monthsAvailable.IndexOf(month), new StoreAvailability(_month));

				return;
			}
		}
		
		monthsAvailable.Add(new StoreAvailability(_month));
	}
	
	/// <summary>
	/// Each non-null entry is cleared before the list is emptied.
	/// </summary>
	public void ClearMonths() { monthsAvailable.FindAll((StoreAvailability m) => { return m != null; }).ForEach((StoreAvailability m) => { m.Clear(); }); monthsAvailable.Clear(); }
	
	// Set data needed to save profile
	
	public void SetData(Hashtable _saveData)
	{
		saveData = _saveData;

		// When the table has no entries, the counters keep their current values.
		if (saveData.IsFilled())
		{
			counterIndex = HandleData.StringToInt(0, saveData.Get("Counter"));
			locationIndex = HandleData.StringToInt(0, saveData.Get("Location"));
			timesBought = HandleData.StringToInt(0, saveData.Get("TimesBought"));
		}
	}
	
	// Get data needed to save profile
	
	public Hashtable GetData(string id)
	{
		// A new table is only created when a store is linked.
		if (linkedStore != null && saveData == null) saveData = new Hashtable();

		saveData.Set("ID", id);

		// Counters are written only when above zero.
		saveData.SetIf("Counter", counterIndex, counterIndex > 0);
		saveData.SetIf("Location", locationIndex, locationIndex > 0);
		saveData.SetIf("TimesBought", timesBought, timesBought > 0);

		return saveData;
	}
	
	public override void Clear()
	{
		ClearMonths();
		
		// After Clear the list is null.
		monthsAvailable = null;
	}
	
	public override void Optimize()
	{
		// Runtime links are dropped here; SetData and the setters are the only ways they get
		// values again.
		linkedCatalogueCategory = null;
		linkedOutfitCategory = null;
		linkedStore = null;

		monthsAvailable.Clear((StoreAvailability m) => { m.Clear(); });

		base.Optimize();
	}
	
	public void CopyData(ItemStoreData originalData)
	{
		storeGemPrice = originalData.StoreGemPrice;
		storePearlPrice = originalData.StorePearlPrice;
		storeSalePrice = originalData.StoreSalePrice;
		catalogueGemPrice = originalData.CatalogueGemPrice;
		cataloguePearlPrice = originalData.CataloguePearlPrice;

		purchaseLimit = originalData.PurchaseLimit;
		numberOfPurchases = originalData.NumberOfPurchases;

		alwaysAvailable = originalData.AlwaysAvailable;
		forcedAvailable = originalData.ForcedAvailable;

		// The list is resized to the source's count and entries are copied by index; month and
		// alternateObject are not copied.
		monthsAvailable.Update(originalData.MonthsAvailable.Count);
		
		for (int i = 0; i < monthsAvailable.Count; i ++) monthsAvailable[i].CopyData(originalData.MonthsAvailable[i]);
	}
}
