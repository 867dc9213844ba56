/*
 * Holds the gem, pearl, XP, speed-up and item amounts granted as a reward, and decides which of
 * them apply under the BuildProfile pearl and speed-up switches. HandleReward pays them into
 * player data and then saves. When pearls are switched off, pearl amounts are paid as gems
 * instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Reward
{
	[SerializeField]
	private int gemReward, pearlReward, xpReward, speedUpReward;

	[SerializeField]
	private bool foldOut;

	[SerializeField]
	private List<ItemReward> rewardedItems = new List<ItemReward>();

	private List<string> voucherIds;

	private int badgeCount, gemRewardMultiplier = 1, pearlRewardMultiplier = 1, speedUpsRewardMultiplier = 1;

	public Reward() { }

	/// <summary>
	/// Copies amounts and items only; multipliers stay at 1, and items go through AddItem so
	/// repeated IDs merge their stacks.
	/// </summary>
	public Reward(Reward sourceReward)
	{
		GemReward = sourceReward.GemReward;
		PearlReward = sourceReward.PearlReward;
		XPReward = sourceReward.XPReward;
		SpeedUpReward = sourceReward.SpeedUpReward;
		foreach (ItemReward ir in sourceReward.RewardedItems)
		{
			AddItem(ir.ID, ir.Stacks);
		}
	}

	public int GemReward
	{
		get { return gemReward;}
		set { gemReward = value;}
	}

	public int GemRewardProcessed
	{
		// Converts each pearl to 250 gems when pearls do not count: gem 10 and pearl 2 give 510
		// with pearls off and 10 with them on.
		get { return PearlRewardExists ? gemReward : gemReward + (pearlReward * 250); }
	}

	public int PearlReward
	{
		get { return pearlReward;}
		set { pearlReward = value;}
	}

	public bool PearlRewardExists
	{
		get { return BuildProfile.Instance.PearlsActive && pearlReward.IsPositive();}
	}

	public bool GemRewardExists
	{
		get { return gemReward.IsPositive() || (!BuildProfile.Instance.PearlsActive && pearlReward.IsPositive()); }
	}

	public int XPReward
	{
		get { return xpReward;}
		set { xpReward = value;}
	}

	public int SpeedUpReward
	{
		get { return speedUpReward;}
		set { speedUpReward = value;}
	}

	public bool SpeedUpRewardExists
	{
		get { return BuildProfile.Instance.SpeedupsActive && speedUpReward.IsPositive();}
	}

	public List<ItemReward> RewardedItems
	{
		get { return rewardedItems;}
	}

	public int ItemCount
	{
		get { return rewardedItems.Count;}
		set { rewardedItems.Update(value); }
	}

	public bool FoldOut
	{
		get { return foldOut;}
		set { foldOut = value;}
	}

	public List<string> VoucherIds
	{
		get { return voucherIds;}
		set { voucherIds = value;}
	}
		
	public bool HasReward
	{
		get { return ItemCount.IsPositive() || GemRewardExists || PearlRewardExists || xpReward.IsPositive() || SpeedUpRewardExists; }
	}

	public int BadgeCount
	{
		get
		{
			// Counted on a read while a reward exists and badgeCount is still neutral: one badge
			// per currency kind plus one per item entry, so XP 50, gems 10 and two items give 4.
			// Later changes are not reflected until Clear sets it back to 0.
			if(HasReward && badgeCount.IsNeutral())
			{
				if(xpReward.IsPositive())
					badgeCount++;

				if(GemRewardExists)
					badgeCount++;

				if(PearlRewardExists)
					badgeCount++;

				if(SpeedUpRewardExists)
					badgeCount++;

				badgeCount += ItemCount;
			}

			return badgeCount;
		}
	}

	public int GemRewardMultiplier
	{
		get { return gemRewardMultiplier;}
		set { gemRewardMultiplier = value;}
	}

	public int PearlRewardMultiplier
	{
		get { return pearlRewardMultiplier;}
		set { pearlRewardMultiplier = value;}
	}

	public int SpeedUpsRewardMultiplier
	{
		get { return speedUpsRewardMultiplier;}
		set { speedUpsRewardMultiplier = value;}
	}

	public void AddItem(string id, int stacks = 1)
	{
		// Adds to an existing entry's stacks when the ID is already listed instead of adding a
		// duplicate.
		var item = rewardedItems.Find(i => i.ID == id);
		if (item == null)
		{
			rewardedItems.Add(new ItemReward(id, stacks));
		}
		else
		{
			item.Stacks += stacks;
		}
	}

	public void HandleReward()
	{
		// Multipliers apply to gems, pearls and speed-ups but not to XP; with gem 10, pearl 2,
		// pearls off and a gem multiplier of 2, 1020 gems are added. The game is saved even when
		// there is no reward.
		if(HasReward)
		{
			rewardedItems.ForEach(i => i.HandleReward());

			if(GemRewardExists)
				Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(GemRewardProcessed *GemRewardMultiplier);
			
			if(PearlRewardExists)
				Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Add(pearlReward *PearlRewardMultiplier);
			
			if(SpeedUpRewardExists)
				Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Add(speedUpReward *SpeedUpsRewardMultiplier);
			
			if(xpReward.IsPositive())
				Manager<LevelManager>.Instance.AddXP(xpReward);
		}

		HandleData.SaveGame();
	}

	public void Clear()
	{
		// Multipliers are left unchanged.
		gemReward = 0;
		pearlReward = 0;
		speedUpReward = 0;
		xpReward = 0;
		badgeCount = 0;

		rewardedItems.Clear(r => r.Clear());

		if(voucherIds.IsFilled()) voucherIds.Clear();
	}
}
