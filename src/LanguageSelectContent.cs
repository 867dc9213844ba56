using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings tab's language picker. Its rows are the children of "LanguagePanel/Table", each
/// named after a LocalizationManager.Languages value (optionally after an "NN_" order prefix),
/// with a "Selected" child that marks the active language. Only enabled languages are listed; a
/// row's button sends SelectLanguage with the row (NGUI UIButtonMessage).
/// </summary>
public class LanguageSelectContent : UIObject
{
	private Dictionary<LocalizationManager.Languages, Transform> rows = new Dictionary<LocalizationManager.Languages, Transform>();
	private UITable uiTable;

	public override void InitializeBase()
	{
		base.InitializeBase();

		if (cachedTransforms.ContainsKey("Table"))
		{
			return;
		}

		cachedTransforms.Add("Table", CachedTransform.FindChild("LanguagePanel/Table"));

		if (cachedTransforms["Table"] == null)
		{
			return;
		}

		uiTable = cachedTransforms["Table"].GetComponent<UITable>();

		foreach (Transform row in cachedTransforms["Table"])
		{
			string rowName = row.name.Substring(row.name.IndexOf('_') == 2 ? 3 : 0);

			if (System.Enum.IsDefined(typeof(LocalizationManager.Languages), rowName))
			{
				rows[(LocalizationManager.Languages)System.Enum.Parse(typeof(LocalizationManager.Languages), rowName)] = row;
			}
		}
	}

	public override void Enable()
	{
		base.Enable();
		UpdateLanguages();
	}

	/// <summary>
	/// Lists the enabled languages and marks the active one.
	/// </summary>
	public void UpdateLanguages()
	{
		List<LocalizationLanguage> languages = Manager<LocalizationManager>.Instance.LocalizationLanguages;

		foreach (KeyValuePair<LocalizationManager.Languages, Transform> row in rows)
		{
			LocalizationLanguage language = languages.Find(l => l.Language == row.Key);
			row.Value.gameObject.SetActive(language != null && language.IsEnabled);

			Transform selected = row.Value.FindChild("Selected");

			if (selected != null)
			{
				selected.gameObject.SetActive(row.Key == Manager<LocalizationManager>.Instance.Language);
			}
		}

		if (uiTable != null)
		{
			uiTable.repositionNow = true;
		}
	}

	/// <summary>
	/// Switches the game to the language of row (the row itself or any object inside it).
	/// </summary>
	public void SelectLanguage(GameObject row)
	{
		foreach (KeyValuePair<LocalizationManager.Languages, Transform> entry in rows)
		{
			if (row != null && (row.transform == entry.Value || row.transform.IsChildOf(entry.Value)))
			{
				Manager<LocalizationManager>.Instance.UpdateLanguage(entry.Key);
				UpdateLanguages();
				return;
			}
		}
	}
}
