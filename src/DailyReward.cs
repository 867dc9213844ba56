using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// The <see cref="DailyReward"/> class.
/// </summary>
[Serializable]
public class DailyReward : SavableHashtable
{
	/// <summary>
	/// The id.
	/// </summary>
	[SerializeField]
	private string id = string.Empty;
	
	/// <summary>
	/// The rewards.
	/// </summary>
	[SerializeField]
	private List<DailyRewardData> rewards = new List<DailyRewardData>();
	
	/// <summary>
	/// The selected reward.
	/// </summary>
	[SerializeField]
	private int selectedReward;

	/// <summary>
	/// The rewards list.
	/// </summary>
	private ArrayList rewardsList = new ArrayList();
	
	/// <summary>
	/// The reward names.
	/// </summary>
	private string[] rewardNames;

	/// <summary>
	/// Gets or sets the id.
	/// </summary>
	/// <value>The id.</value>
	public string ID
	{
		get
		{
			return id;
		}
		
		set
		{
			id = value;
		}
	}
	
	/// <summary>
	/// Gets the rewards.
	/// </summary>
	/// <value>The rewards.</value>
	public List<DailyRewardData> Rewards
	{
		get
		{
			return rewards;
		}
	}
	
	/// <summary>
	/// Gets or sets the index of the selected reward.
	/// </summary>
	/// <value>The index of the selected reward.</value>
	public int SelectedReward
	{
		get
		{
			return selectedReward;
		}
		
		set
		{
			selectedReward = value;
		}
	}
	
	/// <summary>
	/// Gets the reward names.
	/// </summary>
	/// <value>The reward names.</value>
	public string[] RewardNames
	{
		get
		{
			// The array is reused while the reward count is unchanged, so callers holding the
			// previous array see its entries rewritten on each get.
			if (rewardNames == null || rewardNames.Length != rewards.Count)
			{
				rewardNames = new string[rewards.Count];
			}
			
			for (int i = 0; i < rewards.Count; i++)
			{
				// Labels are one-based, e.g. the third reward with ID "GEM" reads "3) GEM".
				rewardNames[i] = (i + 1) + ") " + rewards[i].ID;
			}
			
			return rewardNames;
		}
	}
	
	/// <summary>
	/// Adds the reward.
	/// </summary>
	/// <param name="index">Index.</param>
	public void AddReward(int index)
	{
		// Inserting shifts later rewards up by one; the new entry becomes the selection.
		rewards.Insert(index, new DailyRewardData());
		selectedReward = index;
	}
	
	/// <summary>
	/// Sets the reward.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetReward(Hashtable data)
	{
		// Matching is by ID only, so a saved entry whose ID no longer exists in the list is
		// dropped silently, and with duplicate IDs only the first one receives the data.
		DailyRewardData reward = rewards.Find(p => p.ID == data.Get("ID"));
		
		if (reward != null)
		{
			reward.SetData(data);
		}
	}
	
	/// <summary>
	/// Removes the reward.
	/// </summary>
	/// <param name="index">Index.</param>
	public void RemoveReward(int index)
	{
		rewards.RemoveAt(index);
		
		// The selection changes only when the removed entry was the last one; removing an earlier
		// entry leaves the index pointing at the reward that moved into its place.
		if (index >= rewards.Count)
		{
			// The result depends on the Min extension as defined; e.g. removing index 0 from a
			// one-element list passes -1 to it.
			selectedReward = (index - 1).Min(0);
		}
	}
	
	/// <summary>
	/// Gets the reward.
	/// </summary>
	/// <returns>The reward.</returns>
	/// <param name="isBigReward">If set to <c>true</c> is big reward.</param>
	public DailyRewardData GetReward(bool isBigReward = false)
	{
		// Stays null unless a big reward is asked for; the IsEmpty extension is relied on to treat
		// null as empty so the general pool is used.
		List<DailyRewardData> rewardLotery = null;
		
		if (isBigReward)
		{
			// Big rewards prefer theme unlocks that have never been granted; if none remain, any
			// available reward is drawn instead.
			rewardLotery = rewards.FindAll(r => r.IsUnlockable && !r.HasBeenActive);
		}
		
		if (rewardLotery.IsEmpty())
		{
			rewardLotery = rewards.FindAll(r => r.IsAvailable);
		}
		
		// Returns null when nothing is available, so callers must handle a missing reward.
		return rewardLotery.IsFilled() ? rewardLotery.RandomEntry() : null;
	}
	
	/// <summary>
	/// Sets the data.
	/// </summary>
	protected override void SetData()
	{
		// Saved entries are applied onto rewards that already exist; the saved list never adds
		// rewards.
		SetList(saveData.GetArrayList("Rewards"));
	}
	
	/// <summary>
	/// Sets the list.
	/// </summary>
	/// <param name="rewardsList">Rewards list.</param>
	private void SetList(ArrayList rewardsList)
	{
		this.rewardsList = rewardsList;
		
		foreach (object reward in this.rewardsList)
		{
			SetReward(reward.ToHashtable());
		}
	}
	
	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	public override Hashtable GetData()
	{
		saveData.Set("Rewards", GetList());
		return base.GetData();
	}
	
	/// <summary>
	/// Gets the list.
	/// </summary>
	/// <returns>The list.</returns>
	private ArrayList GetList()
	{
		// The same ArrayList instance is cleared and refilled on every save.
		rewardsList.Clear();
		
		for (int i = 0; i < rewards.Count; i++)
		{
			Hashtable reward = rewards[i].GetData();
			
			// Entries that return null (repeatable or not yet rewarded) are left out, so only
			// one-time rewards that were claimed are saved.
			if (reward != null)
			{
				rewardsList.Add(reward);
			}
		}
		
		return rewardsList;
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		// Each entry's reward is cleared and set to null, so the entries can no longer be used for
		// rewarding afterwards.
		rewards.HandleAction(r =>
		                     {
			r.Clear();
		});
	}
}
