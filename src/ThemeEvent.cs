/*
 * Serialized configuration of an item theme, either a Set or a Holiday. A Set is active when it is
 * flagged unlocked in data or has been unlocked at runtime. A Holiday is active between its dates,
 * except for Halloween during the first session. Unlock runs once, telling the item system and the
 * store. Saving records only runtime-unlocked themes, and applying saved data unlocks the theme
 * again. Holiday content and the theme pack instance are created lazily on first access and then
 * cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ThemeEvent : SavableHashtable
{
	public enum Types
	{
		Set,
		Holiday
	}

	[SerializeField]
    private ItemInformationData.Themes theme;
    [SerializeField]
    private string description = string.Empty;
    [SerializeField]
    private Types type;
	[SerializeField]
	private GameObject themePackPrefab;
    [SerializeField]
    private Color themeColor = Color.red;
    [SerializeField]
    private Color themeBadgeColor = Color.red;
	[SerializeField]
	private Date startDate = new Date();
	[SerializeField]
	private Date endDate = new Date();
    /// <summary>
    /// Serialized unlock state from the asset; unlocked below is the separate runtime state that is
    /// saved with the game.
    /// </summary>
    [SerializeField]
    private bool isUnlocked = true;
    [SerializeField]
   	private bool isUnlockable;
   	[SerializeField]
   	private bool overrideSeason;
	private string localizationId = string.Empty;
	private ThemeEventContent themeEventContent;
	private bool unlocked;
	private Transform themePackChild;

    public ThemeEvent()
    {
        
    }
    
    public ThemeEvent(ItemInformationData.Themes _theme)
    {
        theme = _theme;
    }

    public ItemInformationData.Themes Theme { get { return theme; } }
    public string Description { get { return description; } set { description = value; } }
    public Color ThemeColor { get { return themeColor; } set { themeColor = value; } }
	public Types Type { get { return type; } set { type = value; } }
	public GameObject ThemePackPrefab { get { return themePackPrefab; } set { themePackPrefab = value; } }
    public Color ThemeBadgeColor { get { return themeBadgeColor; } set { themeBadgeColor = value; } }
	public Date StartDate { get { return startDate; } }
	public Date EndDate { get { return endDate; } }
	public bool IsUnlocked { get { return isUnlocked; } set { isUnlocked = value; } }
	/// <summary>
	/// True only when the theme is locked both in data and at runtime and is also flagged as
	/// unlockable.
	/// </summary>
	public bool IsUnlockable { get { return !isUnlocked && !unlocked && isUnlockable; } set { isUnlockable = value; } }
	public bool OverrideSeason { get { return overrideSeason; } set { overrideSeason = value; } }
    public List<ThemeEventData> ThemeEventData { get { return this.ThemeEventContent != null ? this.ThemeEventContent.ThemeEventData : null; } }

	public ThemeEventContent ThemeEventContent
	{
		get
		{
			// Only Holiday themes load content, from "Data/ThemeEvents/<theme>". For Set themes
			// the field is not serialized and stays null, so ThemeEventData and GetObject return
			// null.
			if (type == Types.Holiday && themeEventContent.IsNullOrEmpty() && themeEventContent.IsNullOrEmpty() && Application.isPlaying)
			{
				themeEventContent = Resources.Load<ThemeEventContent>(string.Format("Data/ThemeEvents/{0}", theme));
			}

			return themeEventContent;
		}
	}

	public bool Unlocked { get { return unlocked; } set { unlocked = value; } }
	public Transform ThemePackChild
	{
		get
		{
			// Instantiated once from the prefab and cached; after that it is returned as is.
			if (themePackPrefab != null && themePackChild == null)
			{
				themePackChild = GameObject.Instantiate(GameResources.GetGameObject(themePackPrefab)).transform;
			}

			return themePackChild;
		}
	}

	public string LocalizationId
    {
        get
        {
			// Cached upper-case theme name, for example Halloween gives "HALLOWEEN", used as the
			// localization key.
			if (string.IsNullOrEmpty(localizationId))
			{
				localizationId = theme.ToString().ToUpper();
			}

			return localizationId;
        }
    }
	public string LocalizedDisplayName { get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "ThemeElements", LocalizationId); } }
	public bool IsActive { get { return IsActiveSet || IsActiveHoliday; } }
	public bool IsActiveSet { get { return type == Types.Set && (isUnlocked || unlocked); } }
	public bool IsActiveHoliday { get { return type == Types.Holiday && (!HandleData.FirstSession || theme != ItemInformationData.Themes.Halloween) && TimeData.IsWithinDates(startDate, endDate); } }

	public void Unlock()
	{
		// Returns early on repeated calls, so the item system and the store are notified only
		// once.
		if (unlocked == true)
		{
			return;
		}

		unlocked = true;
		Manager<GameManager>.Instance.ItemSystem.Resources.UnlockTheme(theme);
		Manager<StoreManager>.Instance.UnlockTheme(theme);
	}

	public T GetObject<T>(ThemeEventData.Types type, string id) where T : Object
	{
        ThemeEventData themeEventData = ThemeEventData != null ? ThemeEventData.Find(t => t.Type == type) : null;

	    // Returns null when there is no content, no entry of that type, or no object with the id.
	    return themeEventData != null ? (T) (object) themeEventData.GetObject<T>(id) : (T) (object) null;
	}

	/// <summary>
	/// A saved record exists only for unlocked themes, so applying it just unlocks the theme.
	/// </summary>
	protected override void SetData()
	{
		Unlock();
	}

	public override Hashtable GetData()
	{
		if (unlocked == true)
		{
			saveData.Set("Theme", (int)theme);

			return base.GetData();
		}
		else
		{
			// Locked themes produce no save data.
			return null;
		}
	}

	public void Clear()
	{
		// Drops only the prefab reference; an already instantiated ThemePackChild is kept.
		themePackPrefab = null;
	}
}
