/*
 * Manages authored start-of-game messages: it chooses which ones to show, orders them by date, and
 * saves and restores each message's state. Editor helpers add and remove messages and track the
 * selected index. Loading data, or starting a new game with no save, refreshes the active list.
 * Clear then keeps only the messages that have been read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartOfGameMessageManager : Manager<StartOfGameMessageManager>
{
	public List<StartOfGameMessage> StartOfGameMessages { get { return startOfGameMessages; } }
	public List<StartOfGameMessage> ActiveStartOfGameMessages { get { return activeStartOfGameMessages; } }

	[SerializeField]
	private List<StartOfGameMessage> startOfGameMessages = new List<StartOfGameMessage>();

	private List<StartOfGameMessage> activeStartOfGameMessages = new List<StartOfGameMessage>();

	[SerializeField]
	private int selectedStartOfGameMessage;
	public int SelectedStartOfGameMessage { get { return selectedStartOfGameMessage; } set { selectedStartOfGameMessage = value; } }

	private string[] startOfGameMessageNames;
	public string[] StartOfGameMessagesNames
	{
		get
		{
			// The cached array is reused unless the message count changes. Labels are rewritten on
			// each read, for example "2) " plus the second message's ID.
			if (startOfGameMessageNames == null || startOfGameMessageNames.Length != startOfGameMessages.Count)
			{
				startOfGameMessageNames = new string[startOfGameMessages.Count];
			}

			for (int i = 0; i < startOfGameMessages.Count; i++)
			{
				startOfGameMessageNames[i] = (i + 1) + ") " + startOfGameMessages[i].ID;
			}

			return startOfGameMessageNames;
		}
	}

	private ArrayList startOfGameMessageList = new ArrayList();

	public override void Initialize()
	{
		base.Initialize();
	}

	/// <summary>
	/// Inserts a blank message at index and selects it.
	/// </summary>
	public void AddStartOfGameMessage(int index)
	{
		startOfGameMessages.Insert(index, new StartOfGameMessage());
		selectedStartOfGameMessage = index;
	}

	public void SetStartOfGameMessage(Hashtable data)
	{
		// Saved entries are matched by ID, and entries with no matching message are ignored.
		StartOfGameMessage startOfGameMessage = startOfGameMessages.Find(m => m.ID == data.Get("ID"));

		if (startOfGameMessage != null)
		{
			startOfGameMessage.SetData(data);
		}
	}

	public void RemoveStartOfGameMessage(int index)
	{
		startOfGameMessages.RemoveAt(index);

		// When the removed message was the last one, the selection moves to the preceding entry.
		if (index >= startOfGameMessages.Count)
		{
			selectedStartOfGameMessage = (index - 1).Min();
		}
	}

	/// <summary>
	/// Collects available messages. If any of them are not AlwaysLimited, all of those are shown.
	/// Otherwise exactly one AlwaysLimited message is picked at random. The result is sorted newest
	/// start date first and can open the popup.
	/// </summary>
	public void UpdateActiveStartOfGameMessages(bool handlePopup = false)
	{
		activeStartOfGameMessages = startOfGameMessages.FindAll(m => m.IsAvailable);

		if (activeStartOfGameMessages.IsEmpty())
		{
			return;
		}

		List<StartOfGameMessage> limitedStartOfGameMessages = activeStartOfGameMessages.FindAll(s => s.AvailabilityType != StartOfGameMessage.AvailabilityTypes.AlwaysLimited);
		if (limitedStartOfGameMessages.IsFilled())
		{
			activeStartOfGameMessages = limitedStartOfGameMessages;
		}
		else
		{
			activeStartOfGameMessages = new List<StartOfGameMessage>() { activeStartOfGameMessages.RandomEntry() };
		}

		if (activeStartOfGameMessages.IsFilled())
		{
			// SortByDate compares b to a, so a message starting later comes before one starting
			// earlier.
			activeStartOfGameMessages.Sort(SortByDate);
		}

		if (handlePopup)
		{
			Manager<MenuManager>.Instance.Set<Popup>("StartOfGameMessagePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	public void UpdateReadStartOfGameMessages()
	{
		// Replaces the active list with messages that have a DateRead, sorted by largest
		// SecondsElapsed first.
		activeStartOfGameMessages = startOfGameMessages.FindAll(m => !string.IsNullOrEmpty(m.DateRead));

		if (activeStartOfGameMessages.IsEmpty())
		{
			return;
		}

		activeStartOfGameMessages.Sort(SortByDateRead);
	}

	private int SortByDate(StartOfGameMessage a, StartOfGameMessage b)
	{
		return b.GetStartDate.CompareTo(a.GetStartDate);
	}

	private int SortByDateRead(StartOfGameMessage a, StartOfGameMessage b)
	{
		return b.SecondsElapsed.CompareTo(a.SecondsElapsed);
	}

	public override void NewGame()
	{
		base.NewGame();

		// Active messages are only prepared when no save exists for the active save ID and no
		// tutorial is running.
		if (!HandleData.HasKey(HandleData.ActiveSaveId) && !Manager<TutorialManager>.Instance.IsTutorialActive)
		{
			UpdateActiveStartOfGameMessages();
		}
	}

	#region Handle Data
	protected override void SetData()
	{
		// The active list is rebuilt only after every saved message state has been applied.
		SetList(saveData.GetArrayList("StartOfGameMessages"));
		UpdateActiveStartOfGameMessages();
	}

	void SetList(ArrayList _startOfGameMessageList)
	{
		startOfGameMessageList = _startOfGameMessageList;

		foreach (object o in startOfGameMessageList)
		{
			SetStartOfGameMessage(o.ToHashtable());
		}
	}

	public override void GetData(Hashtable data)
	{
		saveData.Set("StartOfGameMessages", GetList());

		base.GetData(data);
	}

	ArrayList GetList()
	{
		startOfGameMessageList.Clear();

		for (int i = 0; i < startOfGameMessages.Count; i++)
		{
			// Messages whose GetData returns null are left out of the saved list.
			Hashtable list = startOfGameMessages[i].GetData();

			if (list != null)
			{
				startOfGameMessageList.Add(list);
			}
		}

		return startOfGameMessageList;
	}

	public override void Clear()
	{
		// After this call, activeStartOfGameMessages holds only the read messages. Unread messages
		// are then cleared, and the popup is removed when nothing has been read.
		UpdateReadStartOfGameMessages();

		startOfGameMessages.HandleAction(m => string.IsNullOrEmpty(m.DateRead), m => m.Clear());

		if (activeStartOfGameMessages.IsEmpty())
		{
			Manager<MenuManager>.Instance.Popups.Remove("StartOfGameMessagePopup");
		}
	}
	#endregion
}
