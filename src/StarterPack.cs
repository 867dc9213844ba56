/*
 * Models a starter pack offer: its inspector settings (tier indices, texts, subscription and theme
 * rules, level gate, store or ad type, reward) plus runtime state for whether it has been shown or
 * bought and which timed event it is running. IsAvailable decides if the pack may be offered for a
 * given pack type, while Activate and Deactivate attach and drop the TimeEvent that IsActive
 * reports. Purchase routes to an ad, the subscription tab or an in-app purchase; HandlePurchase
 * grants the reward, and the ad path calls it directly. Only the purchased and shown flags are
 * saved.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StarterPack : SavableHashtable
{
    public enum PackTypes
    {
        Store = 0, // default
        Ad = 1
    }

    [SerializeField] private string id = string.Empty;

    [SerializeField] private int currentTierIndex = 2;
    [SerializeField] private int previousTierIndex = 3;

    [SerializeField] private string title = string.Empty;
    [SerializeField] private string description = string.Empty;
    [SerializeField] private bool singlePurchase = true;

    [SerializeField] private bool requiresSubscription = false;
    // Set to true to exclude purchases if already subscribed 
    [SerializeField] private bool excludeForSubscribers = false;

    // Theme Requirement
    [SerializeField] private bool themeRequired;
    [SerializeField] private ItemInformationData.Themes theme;

    [SerializeField] private int duration = 60;

    [SerializeField] private int levelRequired = 1;

    [SerializeField] private PackTypes packType = PackTypes.Store;
    [SerializeField] private Reward reward = new Reward();

    /// <summary>
    /// Runtime flags restored from the save by SetData rather than from the inspector.
    /// </summary>
    private bool hasBeenActive;
    private bool purchased;

    private TimeEvent timeEvent;
    private InAppPurchase currentPurchase;
    private InAppPurchase previousPurchase;

	public string ID
	{
		get{ return id; }
        set{ id = value;}
	}
    
    public int CurrentTierIndex
    {
        get{ return currentTierIndex; }
        set{ currentTierIndex = value; }
    }

    public int PreviousTierIndex
    {
        get{ return previousTierIndex; }
        set{ previousTierIndex = value; }
    }

    public string Title
    {
        get{ return title; }
        set{ title = value; }
    }

    public string Description
    {
        get{ return description; }
        set{ description = value; }
    }

    public bool SinglePurchase
    {
        get{ return singlePurchase; }
        set{ singlePurchase = value; }
    }

    public bool RequiresSubscription
    {
        get{ return requiresSubscription; }
        set{ requiresSubscription = value; }
    }

    public bool ExcludeForSubscribers
    {
        get{ return excludeForSubscribers; }
        set{ excludeForSubscribers = value; }
    }

    public bool ThemeRequired
    {
        get{ return themeRequired; }
        set{ themeRequired = value; }
    }

    public ItemInformationData.Themes Theme
    {
        get{ return theme; }
        set{ theme = value; }
    }

    public int Duration
    {
        get{ return duration; }
        set{ duration = value; }
    }

    public int LevelRequired
    {
        get{ return levelRequired; }
        set{ levelRequired = value; }
    }

    public Reward Reward
    {
        get{ return reward; }
    }

    public PackTypes PackType
    {
        get{ return packType; }
        set{ packType = value;  }
    }

    public bool HasBeenActive
    {
        get{ return hasBeenActive; }
        set{ hasBeenActive = false; }
    }

    public bool Purchased
    {
        get{ return purchased; }
    }

    public TimeEvent TimeEvent
    {
        get{ return timeEvent; }
    }

    public bool IsNewStarterPack
    {
        // True when an event is attached but not yet running, whereas IsActive only checks that an
        // event is attached.
        get{ return timeEvent != null && !timeEvent.IsActive; }
    }

    public bool IsActive
    {
        get{ return timeEvent != null; }
    }

    public InAppPurchase CurrentPurchase
    {
        get{ return currentPurchase; }
        set{ currentPurchase = value; }
    }
    
    public InAppPurchase PreviousPurchase
    {
        get{ return previousPurchase; }
        set{  previousPurchase = value; }
    }

    public string LocalizedTitle
    {
        get{ return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StarterPackManager", id, "TITLE", title).ProcessStarterPack(this).ToUpper(); }
    }

    public string LocalizedDescription
    {
        get{ return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StarterPackManager", id, "DESCRIPTION", description).ProcessStarterPack(this); }
    }

    public int BadgeCount
    {
        get{ return reward.BadgeCount; }
    }

	public bool IsAvailable(PackTypes packType)
	{
	    // Single-purchase packs are offered only if never shown and never bought; repeatable ones
	    // skip both checks. Theme-bound packs need their theme event active, the player level must
	    // reach levelRequired, and store packs with excludeForSubscribers are hidden from
	    // subscribers while ad packs ignore that rule. The parameter shadows the field; the last
	    // clause reads the parameter, which the first clause has already made equal to the field.
	    return this.packType == packType && 
	        (!hasBeenActive || !singlePurchase) && 
	        (!purchased || !singlePurchase) && 
            (!themeRequired || Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive) && 
            Manager<LevelManager>.Instance.Level >= levelRequired && 
            (packType == PackTypes.Ad || !excludeForSubscribers || !Manager<SubscriptionManager>.Instance.IsSubscribed);
	}
	
    /// <summary>
    /// Attaching an event also marks the pack as shown, which from then on blocks a single-purchase
    /// pack in IsAvailable; Deactivate only drops the event.
    /// </summary>
    public void Activate(TimeEvent timeEvent)
    {
        this.timeEvent = timeEvent;
        hasBeenActive = true;
    }

    public void Deactivate()
    {
        timeEvent = null;
    }

    public void Purchase()
    {
        if (packType == PackTypes.Ad)
        {
            // Assume ad is watched in Editor so that we can test rewards
            if (Application.isEditor)
            {
                HandleAdPurchase();
            } 
            else
            {
                // Outside the Editor the reward arrives only through the ad manager's callback.
                Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, HandleAdPurchase);
            }
        }
        else if(requiresSubscription && !Manager<SubscriptionManager>.Instance.IsSubscribed)
        {
            // Make sure the player is first subscribed before purchasing the starter pack
            InventoryPopup _popup = Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup;
            // Sets the inventory popup to start on its subscription tab.
            _popup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
        }
        else
        {
            // currentPurchase must already be assigned; this pack's id is stamped on it as
            // RewardId before its product is handed to the purchase manager.
            currentPurchase.RewardId = id;
            
            Manager<InAppPurchaseManager>.Instance.HandlePurchase(currentPurchase.ProductId);
        }
    }

    private void HandleAdPurchase()
    {       
        HandlePurchase();

        // The reward is granted first, then the received popup is given this pack and shown.
        StarterPackReceivedPopup popup = Manager<MenuManager>.Instance.Get<Popup>("StarterPackReceivedPopup") as StarterPackReceivedPopup;
        popup.StarterPack = this;
        
        Manager<MenuManager>.Instance.Set<Popup>("StarterPackReceivedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }

    public void HandlePurchase()
    {
        // Both flags are set before the reward, so a pack with a null reward still counts as
        // bought and shown.
        purchased = true;
        hasBeenActive = true;
        if (reward == null)
        {
            Debug.LogError(string.Format("[StarterPack] Reward from StarterPack with id={0} is null", id));
        }
        if (reward != null)
        {
            reward.HandleReward();
        }

        if (timeEvent != null)
        {
            // A running event is given its own duration through Enhance.
            timeEvent.Enhance(timeEvent.Duration, false);
        }

        // If the starter pack popup is enabled, whichever popup is current gets closed.
        if (Manager<MenuManager>.Instance.Get<Popup>("StarterPackPopup").Enabled)
        {
            Manager<MenuManager>.Instance.Popups.Current.Close();
        }
    }

    public void HandleAdPackIgnored()
    {
        // Only repeatable packs are marked and saved when an ad offer is ignored; single-purchase
        // packs are left as they are.
        if (!singlePurchase)
        {
            purchased = true;
            hasBeenActive = true;
            HandleData.SaveGame();
        }
    }

    protected override void SetData()
    {
        // Missing keys fall back to false.
        purchased = HandleData.StringToBool(false, saveData.Get("Purchased"));
        hasBeenActive = HandleData.StringToBool(false, saveData.Get("HasBeenActive"));
    }

    public override Hashtable GetData()
    {
        // Packs never shown or bought return null and are not saved; SetIf writes each flag only
        // when it is true.
        if (purchased || hasBeenActive)
        {
            saveData.Set("ID", id);
            saveData.SetIf("Purchased", purchased, purchased);
            saveData.SetIf("HasBeenActive", hasBeenActive, hasBeenActive);
            return base.GetData();
        }

        return null;
    }
}
