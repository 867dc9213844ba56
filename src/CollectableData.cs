using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The museum's record of one collectable type (fish, bugs, shells, ...): every collectable of the
/// type by item ID, whether it has been donated, and the exhibit that shows it once donated. The
/// save data is the list of donated IDs.
/// </summary>
public class CollectableData
{
	/// <summary>
	/// One collectable: its donation and the museum exhibit of it, if placed.
	/// </summary>
	public class CollectableEntry
	{
		private bool donated;
		private Collectable exhibit;

		public bool Donated { get { return donated; } }

		public Collectable Exhibit
		{
			get { return exhibit; }
			set
			{
				exhibit = value;
				UpdateExhibit();
			}
		}

		public void Donate()
		{
			donated = true;
			UpdateExhibit();
		}

		private void UpdateExhibit()
		{
			if (exhibit != null)
			{
				exhibit.Toggle(donated);
			}
		}
	}

	private Dictionary<string, CollectableEntry> collectables = new Dictionary<string, CollectableEntry>();
	private ArrayList donatedList = new ArrayList();

	public Dictionary<string, CollectableEntry> Collectables { get { return collectables; } }

	public int AmountDonated
	{
		get
		{
			int amount = 0;
			foreach (CollectableEntry entry in collectables.Values)
			{
				if (entry.Donated)
				{
					amount++;
				}
			}
			return amount;
		}
	}

	/// <summary>
	/// Registers a collectable item ID.
	/// </summary>
	public void Add(string id)
	{
		GetEntry(id);
	}

	/// <summary>
	/// Registers a museum exhibit; it shows once its collectable is donated.
	/// </summary>
	public void Add(Collectable collectable)
	{
		GetEntry(collectable.ID).Exhibit = collectable;
	}

	private CollectableEntry GetEntry(string id)
	{
		if (!collectables.ContainsKey(id))
		{
			collectables.Add(id, new CollectableEntry());
		}
		return collectables[id];
	}

	/// <summary>
	/// Marks the saved IDs as donated.
	/// </summary>
	public void SetList(ArrayList list)
	{
		if (list == null)
		{
			return;
		}

		foreach (object id in list)
		{
			GetEntry(id.ToString()).Donate();
		}
	}

	public ArrayList GetList()
	{
		donatedList.Clear();
		foreach (KeyValuePair<string, CollectableEntry> entry in collectables)
		{
			if (entry.Value.Donated)
			{
				donatedList.Add(entry.Key);
			}
		}
		return donatedList;
	}
}
