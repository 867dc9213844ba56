using System.Collections;
using UnityEngine;

/// <summary>
/// One row of SaveGamePopup, bound to a save slot key ("SaveData", "SaveData2", "SaveData3").
/// It shows whether the slot holds a game ("Date" label with the last save date, or the "New"
/// child for an empty slot) and offers to pick the slot (Select) or delete it (Delete, through
/// DeleteSaveGamePopup; its "DeleteButton" shows only for a used slot).
/// </summary>
public class SaveFileField : UIObject
{
	private string saveId = string.Empty;
	private UILabel dateLabel;

	private bool HasData
	{
		get { return !string.IsNullOrEmpty(saveId) && HandleData.HasKey(saveId); }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("New", CachedTransform.FindChild("New"));
		cachedTransforms.Add("DeleteButton", CachedTransform.FindChild("DeleteButton"));

		Transform date = CachedTransform.FindChild("Date");
		dateLabel = date != null ? date.GetComponent<UILabel>() : null;
	}

	/// <summary>
	/// Binds the row to its slot key.
	/// </summary>
	public void Initialize(string saveId)
	{
		this.saveId = saveId;
		Refresh();
	}

	/// <summary>
	/// Redraws the row from the slot's current content.
	/// </summary>
	public override void Refresh()
	{
		bool hasData = HasData;

		if (dateLabel != null)
		{
			dateLabel.text = hasData ? GetSaveDate() : string.Empty;
		}

		if (cachedTransforms["New"] != null)
		{
			cachedTransforms["New"].gameObject.SetActive(!hasData);
		}

		if (cachedTransforms["DeleteButton"] != null)
		{
			cachedTransforms["DeleteButton"].gameObject.SetActive(hasData);
		}
	}

	/// <summary>
	/// The "Date" the slot was last saved on, empty when it can't be read.
	/// </summary>
	private string GetSaveDate()
	{
		string data = HandleData.GetString(saveId);

		if (string.IsNullOrEmpty(data))
		{
			return string.Empty;
		}

		IDictionary saveData = Prime31.Json.decode(data) as IDictionary;

		return saveData != null && saveData.Contains("Date") && saveData["Date"] != null ? saveData["Date"].ToString() : string.Empty;
	}

	/// <summary>
	/// Plays this slot: it becomes HandleData.ActiveSaveId and the popup closes, letting the start
	/// transition go on. An empty slot starts a new game there.
	/// </summary>
	public void Select()
	{
		HandleData.ActiveSaveId = saveId;

		SaveGamePopup popup = Manager<MenuManager>.Instance.Popups.Current as SaveGamePopup;

		if (popup != null)
		{
			popup.ClosePopup();
		}
	}

	/// <summary>
	/// Asks to delete the slot; DeleteSaveGamePopup opens over the hidden save popup and returns
	/// to it.
	/// </summary>
	public void Delete()
	{
		if (!HasData)
		{
			return;
		}

		DeleteSaveGamePopup popup = Manager<MenuManager>.Instance.Get<Popup>("DeleteSaveGamePopup") as DeleteSaveGamePopup;

		if (popup != null)
		{
			popup.SaveId = saveId;
			Manager<MenuManager>.Instance.Set<Popup>("DeleteSaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
		}
	}
}
