/*
 * Lists three save slots, keyed by fixed save names, and refreshes them on every Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveGamePopup : Popup
{
	[SerializeField]
	private GameObject saveFileField;
	private List<SaveFileField> saveFiles = new List<SaveFileField>();

	public override void InitializeBase()
	{
		base.InitializeBase();
		InitializeObjects(saveFiles, 3, saveFileField, cachedTransforms["PopupPanel"].FindChild("Content/Table"));
		saveFiles[0].Initialize("SaveData");
		saveFiles[1].Initialize("SaveData2");
		saveFiles[2].Initialize("SaveData3");
		cachedTransforms["PopupPanel"].FindChild("Content/Table").GetComponent<UITable>().Reposition();
	}

	public override void Show()
	{
		base.Show();
		saveFiles.HandleAction(delegate(SaveFileField s)
		{
			s.Refresh();
		});
	}

	/// <summary>
	/// Left empty so the generic close path does nothing; only ClosePopup, which calls the base
	/// Close, dismisses the popup.
	/// </summary>
	public override void Close()
	{
	}

	public void ClosePopup()
	{
		base.Close();
	}
}
