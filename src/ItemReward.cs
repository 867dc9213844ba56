using UnityEngine;
using System;

/// <summary>
/// An item given as part of a reward: an item ID and the number of stacks.
/// </summary>
[Serializable]
public class ItemReward
{
	[SerializeField]
	private string id = string.Empty;

	[SerializeField]
	private int stacks = 1;

	public ItemReward() { }

	public ItemReward(string _id, int _stacks)
	{
		id = _id;
		stacks = _stacks;
	}

	/// <summary>
	/// Gets or sets the item ID.
	/// </summary>
	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	/// <summary>
	/// Gets or sets the number of stacks.
	/// </summary>
	public int Stacks
	{
		get { return stacks; }
		set { stacks = value; }
	}

	/// <summary>
	/// Stores the stacks in the player's collections; unknown IDs are skipped.
	/// </summary>
	public void HandleReward()
	{
		if (string.IsNullOrEmpty(id) || !stacks.IsPositive() || !Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id))
		{
			return;
		}

		Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(id, stacks, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);
	}

	public void Clear()
	{
		id = string.Empty;
		stacks = 0;
	}
}
