/*
 * Holds lists of theme (holiday) events and season events, and swaps Unity assets (materials, game
 * objects, meshes, textures) for event-specific variants. GetObject first lets SetEvents pick the
 * active event and season. It then asks the event, and after it the season, for a replacement
 * keyed by asset type and name, and falls back to the original asset. Save data passes through a
 * "ThemeEvents" array list: SetData applies each stored hashtable to the event with the same
 * theme, and GetData writes back each event's non-null data. The name arrays and the two
 * dictionaries are caches built from the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class ThemeEventManager : Manager<ThemeEventManager>
{
	[SerializeField] private ItemInformationData.Themes eventDropdown = ItemInformationData.Themes.Halloween;

	[SerializeField] private List<ThemeEvent> events = new List<ThemeEvent>();
	public List<ThemeEvent> Events { get { return events; } }

	[SerializeField] private int selectedEvent;
	public int SelectedEvent { get { return selectedEvent; } set { selectedEvent = value; } }

	private string[] eventNames;
	public string[] EventNames
	{
		get
		{
			// The array is rebuilt only when the event count changes, but every name is rewritten
			// on each read, so a reordered list still yields current names. Callers share one
			// array instance.
			if (eventNames == null || eventNames.Length != events.Count) eventNames = new string[events.Count];
			for (int i = 0; i < events.Count; i++) eventNames[i] = events[i].Theme.ToString();
			return eventNames;
		}
	}

	public ItemInformationData.Themes EventDropdown { get { return eventDropdown; } set { eventDropdown = value; } }

	[SerializeField] private List<SeasonEvent> seasons = new List<SeasonEvent>();
	public List<SeasonEvent> Seasons { get { return seasons; } }

	[SerializeField] private int selectedSeason;
	public int SelectedSeason { get { return selectedSeason; } set { selectedSeason = value; } }

	private string[] seasonNames;
	public string[] SeasonNames
	{
		get
		{
			if (seasonNames == null || seasonNames.Length != seasons.Count) seasonNames = new string[seasons.Count];
			for (int i = 0; i < seasons.Count; i++) seasonNames[i] = seasons[i].Season.ToString();
			return seasonNames;
		}
	}

	/// <summary>
	/// These are set by SetEvents and stay null until a match exists, so the search repeats on each
	/// GetObject call until something is found.
	/// </summary>
	private ThemeEvent activeEvent;
	private SeasonEvent activeSeason;

	/// <summary>
	/// Filled lazily by GetEvent; an entry stays cached after the events list changes, including a
	/// null entry for a theme that had no event.
	/// </summary>
	private Dictionary<ItemInformationData.Themes, ThemeEvent> eventDictionary = new Dictionary<ItemInformationData.Themes, ThemeEvent>();
	public Dictionary<ItemInformationData.Themes, ThemeEvent> EventDictionary { get { return eventDictionary; } }

	private Dictionary<SeasonEvent.Seasons, SeasonEvent> seasonDictionary = new Dictionary<SeasonEvent.Seasons, SeasonEvent>();
	public Dictionary<SeasonEvent.Seasons, SeasonEvent> SeasonDictionary { get { return seasonDictionary; } }

	#region Events
	public void AddThemeEvent(ItemInformationData.Themes theme, int index = -1)
	{
		// A theme that is already present is ignored. An index of -1 appends, and any other index
		// must be within 0..Count or Insert throws. The selected index moves to the new entry.
		if (events.Find(e => e.Theme == theme) == null)
		{
			if (index == -1) index = events.Count;
			events.Insert(index, new ThemeEvent(theme));
			selectedEvent = index;
		}
	}

	public void SetThemeEvent(Hashtable data)
	{
		// Compares each theme's integer value with the number read from the "Theme" entry; if no
		// event matches, the data is dropped.
		ThemeEvent themeEvent = events.Find(e => (int)e.Theme == HandleData.StringToInt(0, data.Get("Theme")));
		if (themeEvent != null) themeEvent.SetData(data);
	}

	public void RemoveThemeEvent(int index)
	{
		events.RemoveAt(index);
	}

	public void AddSeason(SeasonEvent.Seasons season, int index = -1)
	{
		if (seasons.Find(e => e.Season == season) == null)
		{
			if (index == -1) index = seasons.Count;
			seasons.Insert(index, new SeasonEvent(season));
			selectedSeason = index;
		}
	}

	public void RemoveSeason(int index)
	{
		seasons.RemoveAt(index);
	}

	public void UnlockTheme(ItemInformationData.Themes theme)
	{
		ThemeEvent themeEvent = events.Find(e => e.Theme == theme);
		if (themeEvent != null) themeEvent.Unlock();
	}

	#endregion

	#region Events

	public void SetEvents()
	{
		// Each search runs only while its field is null, so the first active holiday or season
		// found keeps being used by later calls.
		if (activeEvent == null) activeEvent = events.Find(t => t.IsActiveHoliday);
		if (activeSeason == null) activeSeason = seasons.Find(s => s.IsActive);
	}

	/// <summary>
	/// Assign materials
	/// </summary>
	public void SetMaterials(Transform transform)
	{
		List<Material> materials = new List<Material>();
		// The renderer's array is rebuilt and assigned back, because sharedMaterials returns a
		// copy. The slot order is kept, and each slot gets its themed material or the original
		// one.
		foreach (Material material in transform.GetComponent<Renderer>().sharedMaterials) materials.Add(GetMaterial(material));
		transform.GetComponent<Renderer>().sharedMaterials = materials.ToArray();
	}

	/// <summary>
	/// Gets seasonal/thematic material
	/// </summary>
	public Material GetMaterial(Material material) { return GetObject(material, ThemeEventData.Types.Material, material.name); }

	/// <summary>
	/// Get seasonal/thematic game object
	/// </summary>
	public GameObject GetGameObject(GameObject gameObject) { return GetObject(gameObject, ThemeEventData.Types.GameObject, gameObject.name); }

	/// <summary>
	/// Get seasonal/thematic mesh
	/// </summary>
	public Mesh GetMesh(Mesh mesh) { return GetObject(mesh, ThemeEventData.Types.Mesh, mesh.name); }

	/// <summary>
	/// Get seasonal/thematic texture
	/// </summary>
	public Texture GetTexture(Texture texture) { return GetObject(texture, ThemeEventData.Types.Texture, texture.name); }

	/// <summary>
	/// Get seasonal/thematic object
	/// </summary>
	public T GetObject<T>(T originalObject, ThemeEventData.Types type, string id) where T : UnityEngine.Object
	{
		SetEvents();

		T activeObject = null;
		if (activeEvent != null) activeObject = activeEvent.GetObject<T>(type, id);

		if (activeSeason != null)
		{
			// Priority example: if the event has an object and OverrideSeason is true, the event's
			// object is kept. If OverrideSeason is false and the season also has one, the season's
			// object replaces it. If the event has none, the season's object is used. If neither
			// has one, the original is returned.
			if (activeEvent == null || activeObject == null || !activeEvent.OverrideSeason)
			{
				T seasonObject = activeSeason.GetObject<T>(type, id);
				if (seasonObject != null) activeObject = seasonObject;
			}
		}
		return activeObject != null ? activeObject : originalObject;
	}

	/// <summary>
	/// Get event from dictionary cache
	/// </summary>
	public ThemeEvent GetEvent(ItemInformationData.Themes theme)
	{
		// Find returns null for a missing theme, and that null is cached as well.
		if (!eventDictionary.ContainsKey(theme)) eventDictionary.Add(theme, events.Find(t => t.Theme == theme));
		return eventDictionary[theme];
	}

	/// <summary>
	/// Get season from dictionary cache
	/// </summary>
	public SeasonEvent GetSeason(SeasonEvent.Seasons season)
	{
		if (!seasonDictionary.ContainsKey(season)) seasonDictionary.Add(season, seasons.Find(t => t.Season == season));
		return seasonDictionary[season];
	}
	#endregion

	#region Data
	protected override void SetData()
	{
		SetList(saveData.GetArrayList("ThemeEvents"));
	}

	private ArrayList themeEventList = new ArrayList();
	private void SetList(ArrayList _themeEventList)
	{
		// Keeps a reference to the loaded list; GetList later clears and refills this same
		// ArrayList before saving.
		themeEventList = _themeEventList;
		foreach (var info in themeEventList) SetThemeEvent(info.ToHashtable());
	}

	public override void GetData(Hashtable data)
	{
		saveData.Set("ThemeEvents", GetList());
		base.GetData(data);
	}

	private ArrayList GetList()
	{
		themeEventList.Clear();
		// Events whose GetData returns null are left out of the saved list.
		for (int i = 0; i < events.Count; i++)
		{
			Hashtable theme = events[i].GetData();
			if (theme != null) themeEventList.Add(theme);
		}
		return themeEventList;
	}
	#endregion

	public override void Clear()
	{
		// Clears only Holiday-type events that are not the current holiday, and every season
		// except the cached active one; if no active season was found, all seasons are cleared.
		events.HandleAction(e => e.Type == ThemeEvent.Types.Holiday && !e.IsActiveHoliday, e => e.Clear());
		seasons.HandleAction(s => s != activeSeason, s => s.Clear());
	}
}
