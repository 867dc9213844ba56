/*
 * Builds the game's in-app purchase catalogue and runs its Steam purchase and DLC reward flows.
 * Initialize fills the catalogue from the serialized gem and pearl purchase lists, starter-pack
 * tiers and subscriptions. Each InAppPurchase is keyed by a fixed product-id prefix plus its
 * lower-cased id and is handed to both inventory tabs. HandlePurchase sets currentPurchase,
 * InitializePurchase sends it to the Steam purchase endpoint, and the returned order and
 * transaction ids wait in fields until Steam's authorization callback starts a polling coroutine
 * that completes or fails currentPurchase. GetSteamDLC matches DLC against server data and
 * ownership, and HandleDLC grants unclaimed rewards and records them in a comma-separated string
 * that is saved with the rest of the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class InAppPurchaseManager : Manager<InAppPurchaseManager>
{
	/// <summary>
	/// Collection of StoreIDs and their respective DLCAppIDs
	/// </summary>
	public enum SteamDLCID
	{
		Platypus		= 388780,
	}

	//Needed to persist through logging in to Steam
	private class DlcInfo
	{
		/// <summary>
		/// Set from the ownership reply in GetSteamDLC. It starts false for every new entry, and
		/// HandleDLC skips any entry where it stays false.
		/// </summary>
		public bool HasApp;
		public string ThemeUnlock;
		public string VoucherReward;
		public string Custom;

		/// <summary>
		/// Each string comes straight from one server entry. The theme value may hold a
		/// comma-separated list, the voucher value is matched against voucher IDs, and the custom
		/// value only marks the DLC as claimed. An empty or null value makes HandleDLC skip that
		/// kind of reward.
		/// </summary>
		public DlcInfo(string themeUnlock, string voucherReward, string custom)
		{
			ThemeUnlock		= themeUnlock;
			VoucherReward	= voucherReward;
			Custom			= custom;
		}
	}

	#region Serialized Variables

	[SerializeField]
	private CurrencyPurchases		gemPurchases		= new CurrencyPurchases();

	[SerializeField]
	private CurrencyPurchases		pearlPurchases		= new CurrencyPurchases();

	[SerializeField]
	private CurrencyConverters		gemConverters		= new CurrencyConverters();

	[SerializeField]
	private CurrencyConverters		pearlConverters		= new CurrencyConverters();

	#endregion

	#region Instance Variables

	/// <summary>
	/// The purchase in progress. HandlePurchase sets it, and it is set back to null once the
	/// purchase completes, fails or is rewarded. PurchaseHandled treats a null value as a purchase
	/// that was not started in this session.
	/// </summary>
	private InAppPurchase currentPurchase;

	/// <summary>
	/// Keyed by the full prefixed product id, unlike currencyConverters, which uses the converter's
	/// raw Id.
	/// </summary>
	private Dictionary<string, CurrencyPurchase> currencyPurchases = new Dictionary<string, CurrencyPurchase>();

	private Dictionary<string, CurrencyConverter> currencyConverters = new Dictionary<string, CurrencyConverter>();

	/// <summary>
	/// Holds the same InAppPurchase objects as inAppPurchases, but in insertion order. IdString and
	/// GetList index into it, so they rely on it holding exactly one entry per dictionary key,
	/// which AddPurchase keeps by adding to both.
	/// </summary>
	private List<InAppPurchase> purchases = new List<InAppPurchase>();

	private Dictionary<string, InAppPurchase> inAppPurchases = new Dictionary<string, InAppPurchase>();

	private int inAppPurchaseCount;

	/// <summary>
	/// Holds the saved timer rows between load and save. GetList clears and refills this same
	/// instance rather than creating a new one.
	/// </summary>
	private ArrayList iapList = new ArrayList();

	private bool isReadyForPurchase, debugMode;

	private bool requestedProducts;

	/// <summary>
	/// Set only when the Steam purchase endpoint answers OK, and read when Steam authorizes the
	/// transaction. A second purchase started before authorization replaces the ids that the poll
	/// will query.
	/// </summary>
	private long _lastTransId = 0;
	private int _lastOrderId = 0;

	/// <summary>
	/// Comma-separated app ids of DLC whose rewards were already granted, for example "100,200". It
	/// stays null until it is loaded or the first grant happens.
	/// </summary>
	private string claimedDlcs;

	private string lastPurchasedRewardID;
	private string lastPurchasedSKU;

	/// <summary>
	/// Filled by GetSteamDLC with DLC that the Steam client lists for the app and that also matches
	/// a server entry. Entries persist across calls, and an app id that is already mapped keeps its
	/// first DlcInfo.
	/// </summary>
	private Dictionary<Steamworks.AppId_t, DlcInfo> dlc_mapping = new Dictionary<Steamworks.AppId_t, DlcInfo>();

	/// <summary>
	/// Non-null while a transaction poll may be running. OnMicroTxnAuthorization checks it before
	/// stopping a poll.
	/// </summary>
	private Coroutine steamTransactionQueryCoroutine;

	#endregion

	#region Accessors

	public CurrencyPurchases GemPurchases
	{
		get { return gemPurchases; }
	}

	public CurrencyPurchases PearlPurchases
	{
		get { return pearlPurchases; }
	}

	public CurrencyConverters GemConverters
	{
		get { return gemConverters; }
	}

	public CurrencyConverters PearlConverters
	{
		get { return pearlConverters; }
	}

	/// <summary>
	/// The getter reads only the pearl list's count. The setter passes the same value to Update on
	/// both the gem and pearl lists.
	/// </summary>
	public int CurrencyPurchaseCount
	{
		get { return pearlPurchases.Purchases.Count; }
		set
		{
			gemPurchases.Purchases.Update(value);
			pearlPurchases.Purchases.Update(value);
		}
	}
	/// <summary>
	/// The getter reads only the pearl converter count. The setter passes the value to both
	/// converter lists.
	/// </summary>
	public int CurrencyConverterCount
	{
		get { return pearlConverters.Converters.Count; }
		set
		{
			gemConverters.Converters.Update(value);
			pearlConverters.Converters.Update(value);
		}
	}
	public Dictionary<string, CurrencyPurchase> CurrencyPurchases
	{
		get { return currencyPurchases; }
	}
	public Dictionary<string, CurrencyConverter> CurrencyConverters
	{
		get { return currencyConverters; }
	}
	public InAppPurchase CurrentPurchase
	{
		get { return currentPurchase; }
	}
	public Dictionary<string, InAppPurchase> InAppPurchases
	{
		get { return inAppPurchases; }
	}
	public int InAppPurchaseCount { get { return inAppPurchaseCount; } }
	/// <summary>
	/// Builds a new dictionary on every read, mapping each subscription's lower-cased ID to its
	/// title. Dictionary.Add throws if two IDs differ only in case.
	/// </summary>
	public Dictionary<string, string> SubscriptionData
	{
		get
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			Manager<SubscriptionManager>.Instance.Subscriptions.HandleAction(s => data.Add(s.ID.ToLower(), s.Title));
			return data;
		}
	}

	public Dictionary<string, string> PearlsData
	{
		get
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Uses p.Enabled as the first argument, then maps each lower-cased Id to its
			// ProcessedTitle in a new dictionary built on every read.
			pearlPurchases.Purchases.HandleAction(p => p.Enabled,
				p => data.Add(p.Id.ToLower(), p.ProcessedTitle));
			return data;
		}
	}

	public Dictionary<string, string> GemsData
	{
		get
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Works like PearlsData, but over the gem purchase list.
			gemPurchases.Purchases.HandleAction(g => g.Enabled,
				g => data.Add(g.Id.ToLower(), g.ProcessedTitle));
			return data;
		}
	}

	public string IdString
	{
		get
		{
			// Joins every product id with the prefix cut off, in insertion order. For example, ids
			// ending in "gems_1" and "starter_pack_tier2" give "gems_1,starter_pack_tier2".
			// Substring works here because AddPurchase puts the prefix on every id.
			string[] ids = new string[inAppPurchases.Count];
			for(int i = 0; i < ids.Length; i++)
				ids[i] = purchases[i].ProductId.Substring("com.gartevia.castawayparadise.".Length);
			return string.Join(",", ids);
		}
	}

	#endregion

	#region Initialization

	public override void Initialize()
	{
		base.Initialize();

		// Gives only a starting value. SetData reads the saved count and falls back to this same
		// PlayerPrefs key when the saved value is zero.
		inAppPurchaseCount = PlayerPrefs.GetInt("InAppPurchase_Count", 0);

		// In development builds, HandlePurchase completes Store purchases at once without
		// contacting Steam.
		if(BuildProfile.Instance.BuildVersion == BuildProfile.BuildType.Development)
			debugMode = true;

		AddPurchases();
		// Converters are registered only when pearls are active, which matches the pearl check
		// inside AddPurchases.
		if(BuildProfile.Instance.PearlsActive)
			AddConverters();

		// The first argument is the name that GetSteamDLC, SteamPurchase and SteamTransactionQuery
		// later pass to CreateConnection.
		AddURL("SteamDLC", "steam_dlc", ".php");
		AddURL("SteamOwnership", "steam_ownership", ".php");
		AddURL("SteamPurchase", "steam_purchase", ".php");
		AddURL("SteamTxnQuery", "steam_query", ".php");

		//REGISTER CALLBACKS
		SA_Singleton<SteamCallbackManager>.instance.OnMicroTxnAuthorization += OnMicroTxnAuthorization;
		SA_Singleton<SteamCallbackManager>.instance.OnDLCInstalled += OnDlcInstalled;
		SA_Singleton<SteamCallbackManager>.instance.OnRegisterActivationCodeResponse += OnRegisterActivationCodeResponse;
		SA_Singleton<SteamCallbackManager>.instance.OnAppProofOfPurchaseKeyResponse += OnAppProofOfPurchaseKeyResponse;

		// Both flags are set before GetProductData, whose body is empty. As a result,
		// InitializePurchase always takes its purchase branch once Initialize has run.
		isReadyForPurchase = true;
		requestedProducts = true;
		GetProductData();
	}


	/// <summary>
	/// First registers the catalogue and outfit categories so that the tabs can accept purchases.
	/// It then interleaves pearl and gem purchases by index: with 3 pearls and 2 gems, the order is
	/// pearl0, gem0, pearl1, gem1, pearl2. Pearls are added only when they are active. Starter-pack
	/// tiers come next, with duplicates skipped. Finally, each subscription is added under its
	/// lower-cased ID, using its current tier price as the debug price.
	/// </summary>
	private void AddPurchases()
	{
		((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).InitializeCategories(Manager<StoreManager>.Instance.Catalogue);
		((OutfitTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.OutfitTab]).InitializeCategories(Manager<StoreManager>.Instance.Outfits);

		int count = gemPurchases.Purchases.Count > pearlPurchases.Purchases.Count ? gemPurchases.Purchases.Count : pearlPurchases.Purchases.Count;
		for(int i = 0; i < count; i++)
		{
			if(BuildProfile.Instance.PearlsActive && i < pearlPurchases.Purchases.Count)
				AddCurrencyPurchase(pearlPurchases.Purchases[i]);
			if(i < gemPurchases.Purchases.Count)
				AddCurrencyPurchase(gemPurchases.Purchases[i]);
		}

		// The format pattern that AddTier fills with a tier index. Index 2 gives
		// "starter_pack_tier2".
		string tierId = "starter_pack_tier{0}";

		foreach(StarterPack sp in Manager<StarterPackManager>.Instance.StarterPacks)
		{
			AddTier(tierId, sp.CurrentTierIndex);
			AddTier(tierId, sp.PreviousTierIndex);
		}

		foreach(Subscription sub in Manager<SubscriptionManager>.Instance.Subscriptions)
			AddTier(tierId, sub.PreviousTierIndex);

		Manager<SubscriptionManager>.Instance.Subscriptions.ForEach(s => AddPurchase(s.ID.ToLower(), InAppPurchase.ProductTypes.Subscription,
			InAppPurchase.PurchaseTypes.Store, s.CurrentTierPrice, 0, null, true, false, 0, 0));
	}

	private void AddConverters()
	{
		int count = gemConverters.Converters.Count > pearlConverters.Converters.Count ? gemConverters.Converters.Count : pearlConverters.Converters.Count;
		for(int i = 0; i < count; i++)
		{
			if(i < pearlConverters.Converters.Count)
				AddCurrencyConverter(pearlConverters.Converters[i]);
			if(i < gemConverters.Converters.Count)
				AddCurrencyConverter(gemConverters.Converters[i]);
		}
	}

	/// <summary>
	/// Null or disabled entries are skipped entirely, so they get neither an InAppPurchase nor a
	/// currencyPurchases entry. The key stored here uses the same prefix that AddPurchase adds, so
	/// lookups by full product id match.
	/// </summary>
	private void AddCurrencyPurchase(CurrencyPurchase currencyPurchase)
	{
		if(currencyPurchase != null && currencyPurchase.Enabled)
		{
			string productId = currencyPurchase.Id.ToLower();
			int subscriptionReward = currencyPurchase.SubscriptionReward;
			int duration = currencyPurchase.Duration;
			AddPurchase(productId, currencyPurchase.ProductType, currencyPurchase.PurchaseType,
				currencyPurchase.DebugPrice, currencyPurchase.Reward, null, true, false,
				subscriptionReward, duration);
			currencyPurchases.Add("com.gartevia.castawayparadise." + productId, currencyPurchase);
		}
	}

	/// <summary>
	/// Registered by its raw Id and pushed to both inventory tabs. A repeated Id makes
	/// Dictionary.Add throw before the tabs are updated.
	/// </summary>
	private void AddCurrencyConverter(CurrencyConverter currencyConverter)
	{
		if(currencyConverter != null && currencyConverter.Enabled)
		{
			currencyConverters.Add(currencyConverter.Id, currencyConverter);
			((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).AddCurrencyConverter(currencyConverter);
			((OutfitTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.OutfitTab]).AddCurrencyConverter(currencyConverter);
		}
	}

	/// <summary>
	/// Tier index 3 gives the prefixed id ending in "starter_pack_tier3", with debug price "2.99".
	/// The ContainsKey check lets several starter packs and subscriptions share one tier without a
	/// duplicate-key exception.
	/// </summary>
	private void AddTier(string tierId, int tierIndex)
	{
		tierId = string.Format(tierId, tierIndex);
		if(!inAppPurchases.ContainsKey(string.Format("{0}{1}", "com.gartevia.castawayparadise.", tierId)))
		{
			AddPurchase(tierId, InAppPurchase.ProductTypes.Pack, InAppPurchase.PurchaseTypes.Store, string.Format("{0}.99", tierIndex - 1));
		}
	}

	/// <summary>
	/// Callers pass bare ids, and the prefix is added here. The purchase is stored in both
	/// inAppPurchases and purchases and then handed to both inventory tabs. A repeated id makes
	/// Dictionary.Add throw before the list or the tabs are touched.
	/// </summary>
	private void AddPurchase(string productId, InAppPurchase.ProductTypes productType, InAppPurchase.PurchaseTypes purchaseType,
		string debugPrice, int rewardAmount = 0, string rewardId = null, bool consumable = true, bool requiresSubscription = false,
		int subscribedRewardAmount = 0, int duration = 0, params InAppPurchase.Platform[] platforms)
	{
		productId = "com.gartevia.castawayparadise." + productId;
		inAppPurchases.Add(productId, new InAppPurchase(productType, purchaseType, productId,
			debugPrice, rewardAmount, rewardId, consumable, requiresSubscription, subscribedRewardAmount,
			duration, platforms));
		purchases.Add(inAppPurchases[productId]);
		((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).AddInAppPurchases(inAppPurchases[productId]);
		((OutfitTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.OutfitTab]).AddInAppPurchases(inAppPurchases[productId]);
	}

	#endregion

	public void GetProductData()
	{

	}

	/// <summary>
	/// Retrieves steamid, appids and claimdlc from url.php
	/// </summary>
	/// <returns>IEnumerator</returns>
	public IEnumerator GetSteamDLC()
	{
		// The first reply is expected to be a JSON array of entries, each holding dlc_appid,
		// dlc_theme_unlock, dlc_voucher_reward and dlc_custom. Anything other than an array skips
		// straight to HandleDLC.
		WWW www = CreateConnection("SteamDLC");

		yield return www;

		if(!HasError(www, "[SteamDLC]", true) && !string.IsNullOrEmpty(www.text))
		{
			System.Object json = Json.Deserialize(www.text);
			var dict = json as List<object>; //Note: the casting on object should be checked before iterating through

			if(dict != null)
			{
				List<Steamworks.AppId_t> dlc_appids = new List<Steamworks.AppId_t>();
				// Each DLC that the Steam client lists for the app is queued for the ownership
				// query, whether or not the server knows it. It is also compared against every
				// server entry, and only matching ids enter dlc_mapping.
				for(int i = 0; i < Steamworks.SteamApps.GetDLCCount(); i++)
				{
					Steamworks.AppId_t appId;
					bool isAvailable;
					string name; //Name can never be longer than 100 characters.

					if(Steamworks.SteamApps.BGetDLCDataByIndex(i, out appId, out isAvailable, out name, 100))
					{
						dlc_appids.Add(appId);

						foreach(var obj in dict)
						{
							var dlcDict = obj as Dictionary<string, object>; //From steam_dlc.php
							if(dlcDict == null)
								continue;

							string theme = dlcDict["dlc_theme_unlock"].ToString();
							string voucher = dlcDict["dlc_voucher_reward"].ToString();
							string custom = dlcDict["dlc_custom"].ToString();

							int dlc_appId;
							if(int.TryParse(dlcDict["dlc_appid"].ToString(), out dlc_appId))
							{
								// An id that was mapped by an earlier call keeps its existing
								// DlcInfo, including the HasApp value set previously.
								if((uint)appId.m_AppId == dlc_appId && !dlc_mapping.ContainsKey(appId))
								{
									dlc_mapping.Add(appId, new DlcInfo(theme, voucher, custom));
									Debug.Log(string.Format("Added to DLC map for appid {0}", appId.m_AppId));
								}
							}
							else
							{
								Debug.Log("Unable to parse '" + dlcDict["dlc_appid"] + "' to an integer!");
							}
						}
					}
					else
						Debug.Log("Error getting DLCDataByIndex: " + i);
				}

				// Builds a comma-separated list, so ids 100 and 200 give "100,200". With no DLC,
				// the list stays empty and the ownership request is still sent.
				string appIds = "";

				for(int i = 0; i < dlc_appids.Count; i++)
				{
					Steamworks.AppId_t appId = dlc_appids[i];
					appIds += appId.m_AppId;
					if(i != dlc_appids.Count - 1)
						appIds += ",";
				}

				www = CreateConnection("SteamOwnership", new Dictionary<string, object>() { { "steamid", Steamworks.SteamUser.GetSteamID() }, { "appids", appIds } });

				yield return www;

				if(!HasError(www, "[SteamOwnership]", true) && !string.IsNullOrEmpty(www.text))
				{
					System.Object ownership_json = Json.Deserialize(www.text);

					// The ownership reply is expected to be a JSON object keyed by app id string
					// with boolean values. Each key is compared against every mapped id, so the
					// pairs are matched in a nested loop.
					var ownership_dict = ownership_json as Dictionary<string, object>;
					if(ownership_dict != null)
					{
						foreach(KeyValuePair<string, object> pair in ownership_dict)
							foreach(KeyValuePair<Steamworks.AppId_t, DlcInfo> dlcPair in dlc_mapping)
								if(dlcPair.Key.m_AppId.ToString() == pair.Key)
									dlcPair.Value.HasApp = (bool)pair.Value;
					}
					else
						Debug.Log("[SteamOwnership] No json dictionary received...");
				}
			}
		}

		// Runs even when either request fails or is unparsable, so DLC mapped in earlier calls is
		// still processed and the game is saved.
		HandleDLC();

		HandleData.SaveGame();
	}

	/// <summary>
	/// Walks the owned DLC and installs any that is not yet installed. For each app id missing from
	/// claimedDlcs, it unlocks the listed themes and queues reward popups. An app id is added to
	/// the claimed list only when a theme name matches a Themes value, a voucher ID is found, or
	/// the custom value is non-empty. An unmatched reward therefore leaves the DLC unclaimed, and
	/// it is retried on the next call.
	/// </summary>
	private void HandleDLC()
	{
		List<object> queue = new List<object>();

		foreach(KeyValuePair<Steamworks.AppId_t, DlcInfo> pair in dlc_mapping)
		{
			//We do not have the app, skip ahead...
			if(!pair.Value.HasApp)
				continue;

			if(!Steamworks.SteamApps.BIsDlcInstalled(pair.Key))
				Steamworks.SteamApps.InstallDLC(pair.Key);

			// Re-parsed for each DLC because claimedDlcs is rewritten at the end of every
			// iteration. An empty or null string yields an empty list rather than one empty entry.
			string[] dlcsClaimed = (!string.IsNullOrEmpty(claimedDlcs) ? claimedDlcs.Split(',') : new string[0]);
			List<string> dlcList = new List<string>(dlcsClaimed);

			string foundDlc = dlcList.Find(s => s == pair.Key.m_AppId.ToString());

			if(string.IsNullOrEmpty(foundDlc))
			{
				//Unlock...
				if(!string.IsNullOrEmpty(pair.Value.ThemeUnlock))
				{
					string[] themes = pair.Value.ThemeUnlock.Split(',');
					string[] names = Enum.GetNames(typeof(ItemInformationData.Themes));

					foreach(var theme in themes)
					{
						foreach(var name in names)
						{
							if(string.Equals(name, theme, StringComparison.CurrentCultureIgnoreCase))
							{
								ItemInformationData.Themes unlockedTheme = (ItemInformationData.Themes)Enum.Parse(typeof(ItemInformationData.Themes), theme);

								Manager<ThemeEventManager>.Instance.UnlockTheme(unlockedTheme);

								// The queue holds boxed Themes values and Voucher objects. The
								// Contains check stops the same popup from showing twice when two
								// DLC grant the same reward.
								if(!queue.Contains(unlockedTheme))
									queue.Add(unlockedTheme);

								if(!dlcList.Contains(pair.Key.m_AppId.ToString()))
									dlcList.Add(pair.Key.m_AppId.ToString());
							}
						}
					}
				}

				//Reward...
				if(!string.IsNullOrEmpty(pair.Value.VoucherReward))
				{
					// The voucher is only queued here. Its HandleReward runs later in
					// ShowDlcClaimedPopup, and an unknown voucher ID neither queues a popup nor
					// marks the DLC as claimed.
					Voucher voucher = Manager<VoucherManager>.Instance.Vouchers.Find(v => v.ID == pair.Value.VoucherReward);
					if(voucher != null)
					{
						if(!queue.Contains(voucher))
							queue.Add(voucher);

						if(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled)
							Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

						if(!dlcList.Contains(pair.Key.m_AppId.ToString()))
							dlcList.Add(pair.Key.m_AppId.ToString());
					}
				}

				//Custom...
				if(!string.IsNullOrEmpty(pair.Value.Custom))
				{
					// A custom value only marks the DLC as claimed; no reward is granted for it
					// here.
					if(!dlcList.Contains(pair.Key.m_AppId.ToString()))
						dlcList.Add(pair.Key.m_AppId.ToString());
				}
			}

			// Write claimed dlcs
			claimedDlcs = string.Join(",", dlcList.ToArray());
		}

		//UPDATE NPCS ON DOCK
		Manager<GameManager>.Instance.UpdateNPCs();

		// The popups start after the NPC update, and one coroutine shows them all in order.
		StartCoroutine(ShowDlcClaimedPopup(queue));
	}


	/// <summary>
	/// Shows each queued reward in order and waits for each popup's coroutine before moving on. A
	/// voucher grants its reward first, and a subscription voucher shows no popup. Any object that
	/// is not a Voucher is unboxed as a Themes value.
	/// </summary>
	private IEnumerator ShowDlcClaimedPopup(List<object> queue)
	{
		foreach(object obj in queue)
		{
			Voucher voucher = obj as Voucher;
			if(voucher != null)
			{
				voucher.HandleReward();
				if(voucher.VoucherType != Voucher.VoucherTypes.Subscription)
				{
					((VoucherRedeemedPopup)Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup")).Voucher = voucher;
					yield return StartCoroutine(HandlePopup("VoucherRedeemedPopup"));
				}
			}
			else
			{
				ItemInformationData.Themes theme = (ItemInformationData.Themes)obj;
				((ThemeUnlockedPopup)Manager<MenuManager>.Instance.Get<Popup>("ThemeUnlockedPopup")).Theme = theme;
				yield return StartCoroutine(HandlePopup("ThemeUnlockedPopup"));
			}

			yield return null;
		}
	}

	#region Callbacks

	private void OnDlcInstalled(Steamworks.DlcInstalled_t pCallback)
	{
		Debug.Log("[" + Steamworks.DlcInstalled_t.k_iCallback + " - DlcInstalled] - " + pCallback.m_nAppID);
		// Each of the three Steam callbacks reruns the full DLC check, so DLC that is newly
		// installed or registered gets mapped and granted.
		StopCoroutine("GetSteamDLC");
		StartCoroutine(GetSteamDLC());
	}

	private void OnRegisterActivationCodeResponse(Steamworks.RegisterActivationCodeResponse_t pCallback)
	{
		Debug.Log("[" + Steamworks.RegisterActivationCodeResponse_t.k_iCallback + " - RegisterActivationCodeResponse] - " + pCallback.m_eResult + " -- " + pCallback.m_unPackageRegistered);
		StopCoroutine("GetSteamDLC");
		StartCoroutine(GetSteamDLC());
	}

	private void OnAppProofOfPurchaseKeyResponse(Steamworks.AppProofOfPurchaseKeyResponse_t pCallback)
	{
		Debug.Log("[" + Steamworks.AppProofOfPurchaseKeyResponse_t.k_iCallback + " - AppProofOfPurchaseKeyResponse] - " + pCallback.m_eResult + " -- " + pCallback.m_nAppID + " -- " + pCallback.m_rgchKey);
		StopCoroutine("GetSteamDLC");
		StartCoroutine(GetSteamDLC());
	}

	#endregion

	/// <summary>
	/// This generates an orderid and a url which the game can use to open the microtxn overlay
	/// </summary>
	/// <param name="purchase">The identifiable item to purchase on PhP end</param>
	/// <returns>IEnumerator</returns>
	private IEnumerator SteamPurchase(InAppPurchase purchase)
	{
		Debug.Log("SteamPurchase");
		string url = "SteamPurchase";

		// Sends the bare product id and the user's Steam id. The reply is read as response.result
		// plus response.params holding orderid and, on OK, transid.
		Dictionary<string, object> parameters = new Dictionary<string, object>() {
			{ "product", purchase.ProductId.Replace("com.gartevia.castawayparadise.", "") },
			{ "steamid", Steamworks.SteamUser.GetSteamID() }
		};

		WWW www = CreateConnection(url, parameters);

		yield return www;

		if(!HasError(www, "[SteamPurchase]", true))
		{
			System.Object json = Json.Deserialize(www.text);

			var dict = json as Dictionary<string, object>; //Note: the casting on object should be checked before iterating through

			if(dict != null)
			{
				var responseDict = dict["response"] as Dictionary<string, object>; //Note: the casting on object should be checked before iterating through
				if(responseDict != null)
				{
					var result = responseDict["result"];
					var param = responseDict["params"] as Dictionary<string, object>; //Note: the casting on object should be checked before iterating through

					if(param != null)
					{
						// Read before the result check, so orderid has to be present even in a
						// failure reply for the failure popup to show.
						int orderid = Convert.ToInt32(param["orderid"]);

						if(result.ToString() == "OK")
						{
							long transid = Convert.ToInt64(param["transid"]);
	
							// Stored for OnMicroTxnAuthorization, which uses them to start the
							// transaction poll once Steam reports the user's answer.
							_lastTransId = transid;
							_lastOrderId = orderid;
						}
						else
						{
							//orderid = -1, something went wrong, spawn a popup...
							Debug.Log("Failed to request steam purchase!");
							((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
							Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
						}
					}
				}
			}
		}

		yield return null;
	}

	private void OnMicroTxnAuthorization(Steamworks.MicroTxnAuthorizationResponse_t microTxnAuthorizationResponse)
	{
		// Zero means the user declined. The failure message is shown and any running poll is
		// stopped. Otherwise, polling starts with the ids stored by the latest successful
		// SteamPurchase.
		if(microTxnAuthorizationResponse.m_bAuthorized == 0)
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

			if(steamTransactionQueryCoroutine != null)
				StopCoroutine("SteamTransactionQuery");
			steamTransactionQueryCoroutine = null;
		}
		else
			steamTransactionQueryCoroutine = StartCoroutine(SteamTransactionQuery(_lastOrderId, _lastTransId));
	}

	/// <summary>
	/// This function queries trans_id which was generated by the SteamPurchase coroutine
	/// </summary>
	/// <param name="in_orderid">orderid generated in SteamPurchase coroutine</param>
	/// <param name="in_transid">transid generated in SteamPurchase coroutine</param>
	/// <returns></returns>
	private IEnumerator SteamTransactionQuery(int in_orderid, long in_transid)
	{
		// Waits one second, then polls only while the Steam overlay is closed. If the overlay is
		// open when the loop condition is checked, the coroutine ends without resolving the
		// purchase.
		yield return new WaitForSeconds(1.0f);
		while(!SA_Singleton<SteamCallbackManager>.instance.OverlayEnabled)
		{
			string url = "SteamTxnQuery";

			Dictionary<string, object> parameters = new Dictionary<string, object>() {
				{ "transid", in_transid },
				{ "orderid", in_orderid }
			};

			WWW www = CreateConnection(url, parameters);

			yield return www;

			if(String.IsNullOrEmpty(www.error))
			{
				System.Object json = Json.Deserialize(www.text);

				var dict = json as Dictionary<string, object>;

                if(dict != null)
                {
					var responseDict = dict["response"] as Dictionary<string, object>;
					if(responseDict != null)
					{
						var result = responseDict["result"];
						var param = responseDict["params"] as Dictionary<string, object>;

						if(param != null)
						{
							if(result.ToString() == "OK")
							{
								string status = param["status"].ToString();

								// Init and Approved keep the loop polling. Succeeded and Failed
								// resolve currentPurchase and end the coroutine. Any other status
								// ends polling without touching currentPurchase.
								switch(status)
								{
									case "Init":
									case "Approved":
										break;
									case "Succeeded":
										if(currentPurchase != null)
											currentPurchase.HandlePurchase();
										currentPurchase = null;
										yield break;
									case "Failed":
										if(currentPurchase != null)
											currentPurchase.HandleFailed();
										currentPurchase = null;
										steamTransactionQueryCoroutine = null;
										yield break;
									default:
										steamTransactionQueryCoroutine = null;
										yield break;
								}
							}
							else
							{
								Debug.LogError("[SteamTransactionQuery] Failed with json response: " + www.text);
							}
						}
					}
					else
                    {
						Debug.LogError("[SteamTransactionQuery] Unparsable json response #2.");
					}
                }
				else
                {
					Debug.LogError("[SteamTransactionQuery] Unparsable json response #1.");
				}
			}
			else
            {
					Debug.LogError("[SteamTransactionQuery] " + www.error);
            }

			// The wait between queries. HTTP errors, unparsable replies and non-OK results also
			// reach this wait and then retry.
			yield return new WaitForSeconds(Constants.STEAM_TRANSACTION_QUERY_TIME);
		}
	}

	/// <summary>
	/// The id must be the full prefixed product id. In debug builds, Store purchases complete at
	/// once. Ad purchases grant their reward after a rewarded video, or immediately in the editor.
	/// Every other purchase shows a progress message and starts the ConnectionManager's
	/// CanMakePurchase coroutine, and isReadyForPurchase gates that last path.
	/// </summary>
	public void HandlePurchase(string id)
	{
		if(!inAppPurchases.ContainsKey(id))
			Debug.LogError("InAppPurchase with id '" + id + "' not found.");

		currentPurchase = inAppPurchases[id];
		Manager<AnalyticsManager>.Instance.IapPurchaseType(Enum.GetName(typeof(InAppPurchase.ProductTypes), currentPurchase.ProductType));

		// Debug Purchase
		if(debugMode && currentPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Store)
		{
			currentPurchase.HandlePurchase();
			currentPurchase = null;
		}
		else if(currentPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Ad)
		{
			if(Application.isEditor)
				ProcessWatchReward();
			else
				Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, ProcessWatchReward);
		}
		// Real Purchase
		else if(isReadyForPurchase)
		{
			((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.HandlingPurchase);
			Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			StartCoroutine(Manager<ConnectionManager>.Instance.CanMakePurchase());
		}
		else
            Debug.LogError("Billing not supported!");
	}

	private void ProcessWatchReward()
	{
		// Marks the ad as watched before granting the purchase. currentPurchase is cleared only
		// after both calls, because this method is also the ad completion callback.
		currentPurchase.HandleAdWatched();
		currentPurchase.HandlePurchase();
		currentPurchase = null;
	}

	public void PurchaseHandled(FBResult result)
	{
		// An error string, or an error_code key in the decoded JSON text, fails any pending
		// purchase and stops here.
		if(!String.IsNullOrEmpty(result.Error) || Prime31.Json.decode(result.Text).ToHashtable().ContainsKey("error_code"))
		{
			if(currentPurchase != null)
			{
				currentPurchase.HandleFailed();
				currentPurchase = null;
			}
			return;
		}

		// Crashed purchase
		if(currentPurchase == null)
		{
			string purchaseId = result.GetPurchaseId();
			// Rebuilds the dictionary key by adding the prefix to the id from the result. The
			// upper-cased id becomes the RewardId, so a purchase that was not started in this
			// session is still granted.
			currentPurchase = !String.IsNullOrEmpty(purchaseId) ? inAppPurchases["com.gartevia.castawayparadise." + purchaseId] : null;
			if(currentPurchase != null)
				currentPurchase.RewardId = purchaseId.ToUpper(); // Handle reward id
		}

		// Purchase actual
		if(currentPurchase != null)
		{
			currentPurchase.HandlePurchase();
			currentPurchase = null;
		}
	}

	public void UpdatePrice(FBResult result)
	{
		// Reads id, currency and price from the JSON text. The local currentPurchase hides the
		// field of the same name, so the purchase in progress is not changed.
		Dictionary<string, object> data = Prime31.Json.decode(result.Text) as Dictionary<string, object>;

		if(!String.IsNullOrEmpty(result.Error) || data.ContainsKey("error_code"))
			return;

		InAppPurchase currentPurchase = inAppPurchases["com.gartevia.castawayparadise." + data["id"]];

		if(currentPurchase != null)
			currentPurchase.UpdatePrice(data["currency"].ToString(), data["price"].ToString());
	}

	public void InitializePurchase()
	{
		if(requestedProducts)
		{
			if(currentPurchase != null)
			{
				// Pack and subscription purchases record their reward id and SKU and save the game
				// before the Steam request, so both are stored while the transaction is still
				// open.
				if(currentPurchase.ProductType == InAppPurchase.ProductTypes.Pack || currentPurchase.ProductType == InAppPurchase.ProductTypes.Subscription)
				{
					lastPurchasedRewardID = currentPurchase.RewardId;
					lastPurchasedSKU = currentPurchase.ProductId;
					HandleData.SaveGame();
				}

				// Only starts the server request. Completion comes later through
				// OnMicroTxnAuthorization and SteamTransactionQuery.
				StartCoroutine(SteamPurchase(currentPurchase));
			}
			else
			{
				((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
				Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			}
		}
		else
			GetProductData();
	}

	public void HandleCrashedPurchase()
	{
	}


	public string[] GetProductIdsByPlatform(InAppPurchase.Platform platform)
	{
		// Returns the prefixed ids of Store purchases whose Platforms include the given platform,
		// in insertion order.
		List<string> productIds = new List<string>();
		purchases.FindAll(p => p.PurchaseType == InAppPurchase.PurchaseTypes.Store && p.Platforms.Contains(platform))
				 .ForEach(p => productIds.Add(p.ProductId));
		return productIds.ToArray();
	}

	#region Save/Load

	protected override void SetData()
	{
		// Loads the saved fields. HandleData.StringToInt receives the current count as its first
		// argument, and a result of zero falls back to the PlayerPrefs key.
		lastPurchasedRewardID	= Manager<InAppPurchaseManager>.saveData.Get("lastPurchasedRewardID");
		lastPurchasedSKU		= Manager<InAppPurchaseManager>.saveData.Get("lastPurchasedSKU");
		inAppPurchaseCount		= HandleData.StringToInt(inAppPurchaseCount, Manager<InAppPurchaseManager>.saveData.Get("inAppPurchaseCount"));
		claimedDlcs				= Manager<InAppPurchaseManager>.saveData.Get("claimedDlcList");

		if(inAppPurchaseCount == 0 && PlayerPrefs.HasKey("InAppPurchase_Count"))
		{
			inAppPurchaseCount = PlayerPrefs.GetInt("InAppPurchase_Count");
		}

		// Timer rows are applied only to purchases already in inAppPurchases, so the catalogue has
		// to be built before this runs.
		SetList(Manager<InAppPurchaseManager>.saveData.GetArrayList("iapTimers"));
	}

	public override void GetData(Hashtable data)
	{
		// Null strings are written as empty strings, and claimedDlcList is written only when it is
		// non-empty.
		Manager<InAppPurchaseManager>.saveData.Set("lastPurchasedRewardID", lastPurchasedRewardID ?? string.Empty);
		Manager<InAppPurchaseManager>.saveData.Set("lastPurchasedSKU", lastPurchasedSKU ?? string.Empty);

		Manager<InAppPurchaseManager>.saveData.Set("inAppPurchaseCount", inAppPurchaseCount);
		Manager<InAppPurchaseManager>.saveData.SetIf("claimedDlcList", claimedDlcs, !string.IsNullOrEmpty(claimedDlcs));
		Manager<InAppPurchaseManager>.saveData.Set("iapTimers", GetList());

		base.GetData(data);
	}

	/// <summary>
	/// Keeps the loaded list as iapList. Saved rows whose ID matches no catalogue entry are
	/// ignored.
	/// </summary>
	private void SetList(ArrayList iapList)
	{
		this.iapList = iapList;

		foreach(var iap in iapList)
		{
			Hashtable iapTable = iap.ToHashtable();
			InAppPurchase purchase = inAppPurchases.Get(iapTable.Get("ID"));
			if(purchase != null)
				purchase.SetData(iapTable);
		}
	}

	private ArrayList GetList()
	{
		// Reuses the cached list and saves only the purchases whose IsPurchasable is false, in
		// catalogue order.
		iapList.Clear();

		for(int i = 0; i < purchases.Count; i++)
		{
			if(!purchases[i].IsPurchasable)
				iapList.Add(purchases[i].GetData());
		}

		return iapList;
	}

	#endregion

	public void OnPurchaseHandled(InAppPurchase.ProductTypes productType, string rewardId)
	{
		// Counts every handled purchase. For a subscription, rewardId is matched exactly against
		// subscription IDs, and a lifetime subscription sets IsPremiumLifeTimeSubscription to
		// false.
		inAppPurchaseCount++;

		if(productType == InAppPurchase.ProductTypes.Subscription)
		{
			Subscription sub = Manager<SubscriptionManager>.Instance.Subscriptions.Find(s => s.ID == rewardId);

			if(sub.SubscriptionType == Subscription.SubscriptionTypes.LifeTime)
				Manager<SubscriptionManager>.Instance.IsPremiumLifeTimeSubscription = false;
		}
	}

	/// <summary>
	/// Uses an exact string match against the claimed list. With claimedDlcs set to "100,200", it
	/// returns true for 200 and false for 20. A null list returns false.
	/// </summary>
	public bool ContainsDLC(int dlcId)
	{
		if(claimedDlcs == null)
			return false;

		List<string> list = new List<string>(claimedDlcs.Split(','));

		return list.Contains(dlcId.ToString());
	}
}
