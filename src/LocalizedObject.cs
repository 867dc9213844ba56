/*
 * MonoBehaviour that fills the UILabel on its GameObject with text from a LocalizationFile found
 * through LocalizationManager by folderPath and fileName. While enabled it is registered in
 * ActiveLocalizedObjects. When the language differs from the one last loaded, or no id lookup
 * exists yet, it copies each LocalizedString's text from the file, rebuilds the id lookup and
 * redraws the label. GetString prefers the lookup, which applies each entry's own format, and
 * otherwise reads the file and applies localizedStringFormat. The last id and format arguments are
 * remembered so RefreshLabel can redraw after a language change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalizedObject : MonoBehaviour
{
	public enum LocalizationTypes
	{
		Single,
		Multiple,
		All
	}

	[SerializeField] private string folderPath = string.Empty;
	[SerializeField] private string fileName = string.Empty;
	[SerializeField] private LocalizationTypes localizationType = LocalizationTypes.Single;
	[SerializeField] private List<LocalizedString> localizedStrings = new List<LocalizedString>();
	[SerializeField] private LocalizedString.StringFormats localizedStringFormat = LocalizedString.StringFormats.Default;
	/// <summary>
	/// Index of the entry selected in the localizedStrings list; Add and Remove keep it updated.
	/// </summary>
	[SerializeField] private int selectedLocalizedString = 0;
	/// <summary>
	/// currentID and currentObjects hold the last id and arguments drawn, so the parameterless
	/// UpdateLabel and RefreshLabel can redraw the same text.
	/// </summary>
	private string currentID = string.Empty;
	private string[] localizedStringNames = null;
	private object[] currentObjects = null;
	/// <summary>
	/// Stays null until UpdateLocalizedIDs runs; while null, UpdateLocalization always reloads.
	/// </summary>
	private Dictionary<string, LocalizedString> localizedIDs = null;
	private LocalizationManager.Languages currentLocalization = LocalizationManager.Languages.English_US;
	private LocalizationFile localizationFile = null;

	public string FolderPath
	{
		get { return folderPath; }
		set { folderPath = value; }
	}
	public string FileName
	{
		get { return fileName; }
		set { fileName = value; }
	}

	public LocalizationTypes LocalizationType
	{
		get { return localizationType; }
		set { localizationType = value; }
	}
	public List<LocalizedString> LocalizedStrings
	{
		get { return localizedStrings; }
	}
	public LocalizedString.StringFormats LocalizedStringFormat
	{
		get { return localizedStringFormat; }
		set { localizedStringFormat = value; }
	}
	public int SelectedLocalizedString
	{
		get { return selectedLocalizedString; }
		set { selectedLocalizedString = value; }
	}
	public string[] LocalizedStringNames
	{
		get
		{
			// The array is reused while the counts match, but its names are rewritten on every
			// read; entry 0 with ID "TITLE" gives "1) TITLE".
			if (localizedStringNames == null || localizedStringNames.Length != localizedStrings.Count)
				localizedStringNames = new string[localizedStrings.Count];

			for (int i = 0; i < localizedStrings.Count; i++)
			{
				localizedStringNames[i] = string.Format("{0}) {1}", i + 1, localizedStrings[i].ID);
			}

			return localizedStringNames;
		}
	}
	public LocalizationFile LocalizationFile
	{
		get
		{
			// Loaded lazily; OnDisable clears it, so the next access after re-enabling looks the
			// file up again.
			if (localizationFile == null)
				UpdateLocalizationFile();

			return localizationFile;
		}
	}

	public void AddLocalizedString(int index)
	{
		localizedStrings.Insert(index, new LocalizedString());
		// The inserted entry becomes the selected one.
		selectedLocalizedString = index;
	}
	public void RemoveLocalizedString(int index)
	{
		localizedStrings.RemoveAt(index);

		// Selection is adjusted only when the removed index was the last position; otherwise it
		// keeps its number.
		if (index >= localizedStrings.Count)
			selectedLocalizedString = (index - 1).Min(0);
	}

	private void OnEnable()
	{
		// Only in play mode and when a LocalizationManager exists; otherwise nothing is registered
		// or loaded.
		if (Application.isPlaying && Manager<LocalizationManager>.Instance != null)
		{
			Manager<LocalizationManager>.Instance.ActiveLocalizedObjects.SafelyAdd(this);

			// UpdateLocalization returns true only when texts were actually reloaded, so the
			// lookup and label are rebuilt only then.
			if (UpdateLocalization())
			{
				UpdateLocalizedIDs();
				UpdateLabel();
			}
		}
	}

	private void OnDisable()
	{
		if (Application.isPlaying && Manager<LocalizationManager>.Instance != null)
		{
			// Dropped so that a later enable finds the file again.
			localizationFile = null;

			Manager<LocalizationManager>.Instance.ActiveLocalizedObjects.SafelyRemove(this);
		}
	}

	/// <summary>
	/// Updates the localization file based on the folderpath and filename
	/// </summary>
	public void UpdateLocalizationFile()
	{
		localizationFile = Manager<LocalizationManager>.Instance.FindLocalizationFile(folderPath, fileName);
	}
	public void UpdateLocalizationFile(string _fileName)
	{
		fileName = _fileName;

		UpdateLocalizationFile();
		// Only entry texts are reloaded here; the id lookup and label are left as they are.
		if (localizationFile != null)
			UpdateLocalizedStrings();
	}

	/// <summary>
	/// Updates the localization for all phrases
	/// </summary>
	public bool UpdateLocalization()
	{
		// Skips the reload when a lookup already exists and the language is unchanged.
		if (localizedIDs != null && currentLocalization == Manager<LocalizationManager>.Instance.Language)
			return false;

		// Recorded before the file check, so a missing file still marks this language as seen.
		currentLocalization = Manager<LocalizationManager>.Instance.Language;

		if (LocalizationFile == null)
			return false;

		UpdateLocalizedStrings();

		return true;
	}
	private void UpdateLocalizedStrings()
	{
		for (int i = 0; i < localizedStrings.Count; i++)
		{
			// Each entry's text is replaced by the file's entry for its ID.
			localizedStrings[i].LocalizedText = LocalizationFile.Objects.Get(localizedStrings[i].ID);
		}
	}

	public void RefreshLabel()
	{
		if (UpdateLocalization())
			UpdateLocalizedIDs();

		UpdateLabel(currentID, currentObjects);
	}

	public UILabel PluralizeLabel(string id, int amount)
	{
		// Id "COIN" with amount 1 asks for "COIN_SINGULAR"; 0 or 2 asks for "COIN_PLURAL". No
		// arguments are passed, so the remembered arguments become an empty array.
		return UpdateLabel(string.Format("{0}_{1}", id, amount == 1 ? "SINGULAR" : "PLURAL"));
	}

	/// <summary>
	/// Updates the label on this UILabel object
	/// </summary>
	public UILabel UpdateLabel()
	{
		return UpdateLabel(currentID, currentObjects);
	}
	public UILabel UpdateLabel(string id, params object[] objects)
	{
		UILabel label = GetComponent<UILabel>();

		if (label != null)
		{
			// An empty id falls back to the first entry's ID.
			if (string.IsNullOrEmpty(id) && localizedStrings.IsFilled())
				id = localizedStrings.First().ID;

			// With no id to show, the label keeps its text and the current id and arguments are
			// not replaced.
			if (string.IsNullOrEmpty(id))
				return label;

			currentID = id;
			currentObjects = objects;

			string returnString = GetString(id);
			// string.Format runs only when arguments were given; missing text clears the label.
			label.text = string.IsNullOrEmpty(returnString) ? string.Empty : (objects.IsFilled()) ? string.Format(returnString, objects) : returnString;
		}

		return label;
	}

	public void UpdateLocalizedIDs()
	{
		if (localizedStrings.IsEmpty())
			return;

		if (localizedIDs == null)
			localizedIDs = new Dictionary<string, LocalizedString>();

		foreach (LocalizedString localizedString in localizedStrings)
		{
			// The dictionary is never cleared, so entries for IDs no longer in the list stay in
			// it.
			localizedIDs.Set(localizedString.ID, localizedString);
		}
	}

	public string GetString(string id)
	{
		// Lookup entries win over the file and use their own StringFormat; other ids are read from
		// the file and formatted with localizedStringFormat.
		if (localizedIDs.IsFilled() && localizedIDs.ContainsKey(id))
			return localizedIDs[id].LocalizedTextFormatted;

		return LocalizationFile != null ? GetFormattedString(LocalizationFile.Objects.Get(id)) : string.Empty;
	}

	public string GetFormattedString(string localizedString)
	{
		if (string.IsNullOrEmpty(localizedString))
			return localizedString;

		switch (localizedStringFormat)
		{
			case LocalizedString.StringFormats.ToLower:
				return localizedString.ToLower();

			case LocalizedString.StringFormats.ToUpper:
				return localizedString.ToUpper();

			case LocalizedString.StringFormats.StartWithCapital:
				// "hELLO wORLD" becomes "Hello world".
				return localizedString[0].ToString().ToUpper() + localizedString.Substring(1).ToLower();

			default:
				return localizedString;
		}
	}
}
