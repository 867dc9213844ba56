/*
 * Describes one start-of-game message set up in the inspector: its texts and button, the items,
 * starter pack or prefab it shows, and when, on which devices and for which stores it may appear.
 * IsAvailable combines the device and store filter with the read flag and IsActive, which picks a
 * date source from availabilityType; GetStartDate, GetEndDate and BadgeCount read the same
 * sources. Prefab instances, elapsed seconds and theme event items are fetched lazily and cached
 * on first use. Saving keeps only the ID and the date read, and loading any saved entry marks the
 * message as read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StartOfGameMessage : SavableHashtable
{
	public enum MessageTypes
	{
		Message   = 0, // default
		Objects    = 1,
        Prefab      = 2
	}

	public enum ButtonTypes
	{
		Continue     = 0, // default
        SubscriptionTab = 1,
        CatalogueTab = 2,
        OutfitTab = 3
	}

    public enum ItemFocusTypes
    {
        ItemCategory = 0, // default
        ThemePack = 1
    }

    public enum ObjectTypes
	{
		Items       = 0, // default
        StarterPack = 1,
        ThemePackItems = 2
	}

	public enum FilterTypes
	{
		None        = 0, // default
		Purchasable = 1,
	}

	public enum AvailabilityTypes
	{
		Always        = 0, // default
        SpecificDates = 1,
        ThemeEventDates = 2,
        AlwaysLimited = 3,
        SeasonDates = 4
	}

	[SerializeField] private string id = string.Empty;
    [SerializeField] private string title = string.Empty;
    [SerializeField] private string description = string.Empty;

    [SerializeField] private MessageTypes messageType;
    [SerializeField] private ButtonTypes buttonType;
    [SerializeField] private string buttonText = "CONTINUE";

    [SerializeField] private ItemFocusTypes itemFocusType;
    [SerializeField] private ItemCategoryData itemCategory = new ItemCategoryData();

    [SerializeField] private ObjectTypes objectType;
    [SerializeField] private FilterTypes filterType;
    [SerializeField] private List<string> items = new List<string>();

    [SerializeField] private string starterPackID = string.Empty;

    [SerializeField] private GameObject prefab;
    [SerializeField] private TransformData prefabSettings = new TransformData();

    [SerializeField] private GameObject backgroundPrefab;
    [SerializeField] private TransformData backgroundPrefabSettings = new TransformData();

	[SerializeField] private ItemInformationData.Themes theme;
	[SerializeField] private SeasonEvent.Seasons season;

	[SerializeField] private AvailabilityTypes availabilityType;
	[SerializeField] private Date startDate = new Date();
    [SerializeField] private Date endDate = new Date();

    [SerializeField] private bool specificDevices;
    [SerializeField] private DeviceData.Devices devices;

    /// <summary>
    /// IsAvailable treats int.MaxValue, like -1, as matching every store version.
    /// </summary>
    [SerializeField] private BuildProfile.StoreType storeTarget = (BuildProfile.StoreType)int.MaxValue;

    /// <summary>
    /// Runtime state created or set while playing, not part of the inspector data.
    /// </summary>
    private Transform prefabInstance;
    private Transform backgroundPrefabInstance;

    private bool messageRead;
    private string dateRead = string.Empty;

    private int secondsElapsed;

    private List<string> themeEventItems = new List<string>();

	public string ID
	{
		get{ return id; }
		set{ id = value;}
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

	public MessageTypes MessageType
	{
		get{ return messageType; }
		set{ messageType = value; }
	}

	public ButtonTypes ButtonType
	{
		get{ return buttonType; }
		set{ buttonType = value; }
	}

	public string ButtonText
	{
		get{ return buttonText; }
		set{ buttonText = value; }
	}

    public ItemFocusTypes ItemFocusType
    {
        get{ return itemFocusType; }
        set{ itemFocusType = value; }
    }

    public ItemCategoryData ItemCategory
    {
        get{ return itemCategory; }
    }

	public ObjectTypes ObjectType
	{
		get{ return objectType; }
		set{ objectType = value; }
	}

	public FilterTypes FilterType
	{
		get{ return filterType; }
		set{ filterType = value; }
	}

	public List<string> Items
	{
		get{ return items; }
	}

	public int ItemCount
	{
		get{ return items.Count; }
		// Hands the requested count and an empty string to the list's Update extension instead of
		// assigning a count.
		set{ items.Update(string.Empty, value); }
	}

	public string StarterPackID
	{
		get{return starterPackID;}
		set{starterPackID = value;}
	}

	public GameObject Prefab
	{
		get{return prefab;}
		set{prefab = value;}
	}

    public TransformData PrefabSettings
    {
        get{ return prefabSettings; }
    }
    
    public GameObject BackgroundPrefab
    {
        get{return backgroundPrefab;}
        set{backgroundPrefab = value;}
    }
    
    public TransformData BackgroundPrefabSettings
    {
        get{ return backgroundPrefabSettings; }
    }

	public ItemInformationData.Themes Theme
	{
		get{return theme;}
		set{theme = value;}
	}

	public SeasonEvent.Seasons Season
	{
		get{return season;}
		set{season = value;}
	}

	public AvailabilityTypes AvailabilityType
	{
		get{return availabilityType;}
		set{availabilityType = value;}
	}

	public Date StartDate
	{
		get{ return startDate;  }
	}

	public Date EndDate
	{
		get{ return endDate;  }
	}

    public bool SpecificDevices
    {
        get{return specificDevices;}
        set{specificDevices = value;}
    }

    public DeviceData.Devices Devices
    {
        get{return devices;}
        set{devices = value;}
    }

    public BuildProfile.StoreType StoreTarget
    {
        get{return storeTarget;}
        set{storeTarget = value;}
    }

	public Transform PrefabInstance
	{
		get
		{
			// The prefab is instantiated on the first read and that same instance is returned
			// afterwards; with no prefab the result is null.
			if (prefab != null && prefabInstance == null)
			{
				prefabInstance = UnityEngine.Object.Instantiate(prefab).transform;
			}

			return prefabInstance;
		}
	}

    public Transform BackgroundPrefabInstance
    {
        get
        {
            // Same lazy creation as PrefabInstance, for the background prefab.
            if (backgroundPrefab != null && backgroundPrefabInstance == null)
            {
                backgroundPrefabInstance = UnityEngine.Object.Instantiate(backgroundPrefab).transform;
            }

            return backgroundPrefabInstance;
        }
    }

    public bool MessageRead
    {
        get{ return messageRead; }
		set
		{
			messageRead = value;

			// Only marking as read stamps the current date; setting false keeps the earlier
			// dateRead.
			if (messageRead)
			{
				dateRead = TimeData.DateAndTime;
			}
		}
    }

    public string DateRead
    {
        get{ return dateRead; }
    }

    public int SecondsElapsed
    {
        get
        {
            // Zero doubles as not yet computed, so the value is worked out once from dateRead and
            // then kept; before any read date it stays 0.
            if (secondsElapsed == 0 && !string.IsNullOrEmpty(dateRead))
            {
                secondsElapsed = TimeData.GetSecondsElapsedEpoch(dateRead);
            }

            return secondsElapsed;
        }
    }

	public List<string> ThemeEventItems
	{
		get
		{
			// An empty list triggers a fetch, so a theme with no items is fetched again on every
			// read; the flag passed is whether FilterType is Purchasable.
			if (themeEventItems.IsEmpty())
			{
				themeEventItems = Manager<GameManager>.Instance.ItemSystem.Resources.GetThemeEventItems(theme, (filterType == FilterTypes.Purchasable));
			}
			
			return themeEventItems;
		}
	}

    public string LocalizedTitle
    {
        // Looks up text under this message's id and the TITLE key, passing the serialized title
        // along, then runs ProcessNPCs and upper-cases it; the description is not upper-cased.
        get{ return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StartOfGameMessageManager", id, "TITLE", title).ProcessNPCs().ToUpper(); }
    }

    public string LocalizedDescription
    {
        get{ return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StartOfGameMessageManager", id, "DESCRIPTION", description).ProcessNPCs(); }
    }

    public string LocalizedButtonText
    {
        get{ return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StartOfGameMessageManager", id, "BUTTON", buttonText).ProcessNPCs().ToUpper(); }
    }

    public bool IsAvailable
    {
        get
        {
        	// Because && binds tighter than ||, a false specificDevices skips both the device and
        	// store checks; otherwise the device flag must match and the store target must be -1,
        	// int.MaxValue or include this build's StoreVersion. In every case the message must
        	// also be unread and active.
        	return (!specificDevices || DeviceData.HasFlag(devices) && (storeTarget == (BuildProfile.StoreType)(-1) || storeTarget == (BuildProfile.StoreType)int.MaxValue || EnumExtension.HasFlag(storeTarget, BuildProfile.Instance.StoreVersion))) && !messageRead && IsActive;
        }
    }

	public bool IsActive
	{
		get
		{
			// Always and AlwaysLimited are not listed, so they fall through to true.
			switch (availabilityType)
			{
				case AvailabilityTypes.SpecificDates:
					return TimeData.IsWithinDates(startDate, endDate);
				case AvailabilityTypes.ThemeEventDates:
					return Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive;
				case AvailabilityTypes.SeasonDates:
                    return Manager<ThemeEventManager>.Instance.GetSeason(season).IsActive;
			}

		return true;
		}
	}

	public DateTime GetStartDate
	{
		get
		{
			// For Always and AlwaysLimited both GetStartDate and GetEndDate return the current
			// local time, so the range collapses to now.
			switch (availabilityType)
			{
				case AvailabilityTypes.SpecificDates:
					return startDate.ToDateTime();
				case AvailabilityTypes.ThemeEventDates:
					return Manager<ThemeEventManager>.Instance.GetEvent(theme).StartDate.ToDateTime();
				case AvailabilityTypes.SeasonDates:
					return Manager<ThemeEventManager>.Instance.GetSeason(season).StartDate.ToDateTime();
			}

			return TimeData.LocalTime;
		}
	}

	public DateTime GetEndDate
	{
		get
		{
			switch (availabilityType)
			{
				case AvailabilityTypes.SpecificDates:
					return endDate.ToDateTime();
				case AvailabilityTypes.ThemeEventDates:
					return Manager<ThemeEventManager>.Instance.GetEvent(theme).EndDate.ToDateTime();
				case AvailabilityTypes.SeasonDates:
					return Manager<ThemeEventManager>.Instance.GetSeason(season).EndDate.ToDateTime();
			}

			return TimeData.LocalTime;
		}
	}

    public int BadgeCount
    {
        get
        {
            // Only active Objects messages carry a badge; an Items message with three entries
            // gives 3, while any Message or Prefab type gives 0.
            if (IsActive && messageType == MessageTypes.Objects)
            {
                switch (objectType)
                {
                    case ObjectTypes.Items:
                        return ItemCount;
                    case ObjectTypes.StarterPack:
                        // Finds the starter pack whose ID equals starterPackID and uses that
                        // pack's reward badge count.
                        return Manager<StarterPackManager>.Instance.StarterPacks.Find(p => p.ID == starterPackID).BadgeCount;
                    case ObjectTypes.ThemePackItems:
                        return ThemeEventItems.Count;
                }
            }

            return 0;
        }
    }

    protected override void SetData()
    {
        // Any loaded entry means the message was read; the saved date is restored without taking a
        // new one.
        messageRead = true;
        dateRead = saveData.Get("Date");
    }

    public override Hashtable GetData()
    {
        // Returning null keeps unread messages, and read ones without a date, out of the save.
        if (messageRead && !string.IsNullOrEmpty(dateRead))
        {
            saveData.Set("ID", id); 
            saveData.Set("Date", dateRead);
            return base.GetData();
        }

        return null;
    }

    /// <summary>
    /// itemCategory and both TransformData objects are set to null, so their getters return null
    /// afterwards; id and the enum settings are kept.
    /// </summary>
    public void Clear()
    {
        title = string.Empty;
        description = string.Empty;
        buttonText = string.Empty;
        starterPackID = string.Empty;
        itemCategory = null;
        prefab = null;
        prefabInstance = null;
        prefabSettings = null;
        backgroundPrefab = null;
        backgroundPrefabInstance = null;
        backgroundPrefabSettings = null;
        items.Clear();
        themeEventItems.Clear();
    }
}
