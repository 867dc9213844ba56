/*
 * Builds a randomized Reward from min/max ranges, or rebuilds one from saved hashtable data, and
 * writes it back for saving. CreateReward either rolls XP, gems, pearls and speed-ups plus
 * optional puzzle pieces and quest-manager items, or reads those values from a hashtable. The
 * Reward getter creates the reward lazily. SetData passes the inherited saveData into
 * CreateReward, and GetData writes the reward's amounts and an "id,stacks" item list back into
 * saveData. Clear drops the reward so the next access rolls a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class DynamicReward : SavableHashtable
{
	/// <summary>
	/// Each range is a two-element [min, max] pair read by GetAmount; the integer Random.Range
	/// excludes max, so {15, 50} rolls 15 to 49 before rounding.
	/// </summary>
	[SerializeField]  private int[] xpRewardRange = new int[] {15, 50};
	[SerializeField]  private int[] gemRewardRange = new int[] {50, 1000};
	/// <summary>
	/// Left at the default {0, 0}, the range makes GetAmount return 0.
	/// </summary>
	[SerializeField]  private int[] pearlRewardRange = new int[2];
	[SerializeField]  private int[] speedUpRewardRange = new int[2];
	
	/// <summary>
	/// A chance passes when a roll in [0, 1] is less than or equal to it, so 1 always passes.
	/// </summary>
	[SerializeField]  private float puzzlePieceChance = 0.5f;
	[SerializeField]  private int[] puzzlePieceCountRange = new int[] {0, 2};
	
	[SerializeField]  private float itemChance = 0.5f;
	[SerializeField]  private int[] itemCountRange = new int[] {0, 3};
	[SerializeField]  private int[] rewardCountPerItem = new int[] {1, 3};
	
	[SerializeField]  private bool limitGemPriceRange = false;
	[SerializeField]  private int[] itemGemPriceRange = new int[2];
	
	[SerializeField]  private bool limitPearlPriceRange = false;
	[SerializeField]  private int[] itemPearlPriceRange = new int[2];
	
	/// <summary>
	/// Holds "id,stacks" strings; GetList rebuilds it on every save.
	/// </summary>
	private ArrayList itemRewardList = new ArrayList();
	private Reward reward;
	
	public int[] XPRewardRange
	{
		get { return xpRewardRange; }
		set { xpRewardRange = value; }
	}
	public int[] GemRewardRange
	{
		get { return gemRewardRange; }
		set { gemRewardRange = value; }
	}
	public int[] PearlRewardRange
	{
		get { return pearlRewardRange; }
		set { pearlRewardRange = value; }
	}
	public int[] SpeedUpRewardRange
	{
		get { return speedUpRewardRange; }
		set { speedUpRewardRange = value; }
	}
	
	public float PuzzlePieceChance
	{
		get { return puzzlePieceChance; }
		set { puzzlePieceChance = value; }
	}
	public int[] PuzzlePieceCountRange
	{
		get { return puzzlePieceCountRange; }
		set { puzzlePieceCountRange = value; }
	}
	public float ItemChance
	{
		get { return itemChance; }
		set { itemChance = value; }
	}
	public int[] ItemCountRange
	{
		get { return itemCountRange; }
		set { itemCountRange = value; }
	}
	public int[] RewardCountPerItem
	{
		get { return rewardCountPerItem; }
		set { rewardCountPerItem = value; }
	}
	
	public bool LimitGemPriceRange
	{
		get { return limitGemPriceRange; }
		set { limitGemPriceRange = value; }
	}
	public int[] ItemGemPriceRange
	{
		get { return itemGemPriceRange; }
		set { itemGemPriceRange = value; }
	}
	
	public bool LimitPearlPriceRange
	{
		get { return limitPearlPriceRange; }
		set { limitPearlPriceRange = value; }
	}
	public int[] ItemPearlPriceRange
	{
		get { return itemPearlPriceRange; }
		set { itemPearlPriceRange = value; }
	}
	
	public Reward Reward
	{
		get{
			if(reward == null) CreateReward();
			return reward;
		}
	}
	
	
	/// <summary>
	/// With data, amounts and items come only from that hashtable. Without data, rolled amounts are
	/// added onto a copy of sourceReward, or onto a new Reward. Ranges come from
	/// sourceDynamicReward, which defaults to this.
	/// </summary>
	public void CreateReward(Hashtable data = null, DynamicReward sourceDynamicReward = null, Reward sourceReward = null)
	{
		if(sourceDynamicReward == null) sourceDynamicReward = this;
		
		// sourceReward is used only when data is null.
		reward = (data == null && sourceReward != null)? new Reward(sourceReward) : new Reward();
		
		reward.XPReward = (data == null)? 
			reward.XPReward + GetAmount(sourceDynamicReward.XPRewardRange, 5) : 
			HandleData.StringToInt(0, HashtableExtensions.Get(data, "XPReward"));
		
		reward.GemReward = (data == null)? 
			reward.GemReward + GetAmount(sourceDynamicReward.GemRewardRange, 5) : 
			HandleData.StringToInt(0, HashtableExtensions.Get(data, "GemReward"));
		
		reward.PearlReward = (data == null)? 
			reward.PearlReward + GetAmount(sourceDynamicReward.PearlRewardRange) : 
			HandleData.StringToInt(0, HashtableExtensions.Get(data, "PearlReward"));
		
		reward.SpeedUpReward = (data == null)? 
			reward.SpeedUpReward + GetAmount(sourceDynamicReward.SpeedUpRewardRange) : 
			HandleData.StringToInt(0, HashtableExtensions.Get(data, "SpeedUpReward"));
		
		
		if(data == null) {
			if(Random.Range(0f, 1f) <= sourceDynamicReward.PuzzlePieceChance) {
				AddItemReward("PUZZLE_PIECE", GetAmount(sourceDynamicReward.PuzzlePieceCountRange));
			}
			if(Random.Range(0f, 1f) <= sourceDynamicReward.ItemChance) {
				int count = GetAmount(sourceDynamicReward.ItemCountRange);
				// When a limit flag is off, 0 is passed in place of a rolled price.
				int gemPrice = sourceDynamicReward.LimitGemPriceRange? GetAmount(sourceDynamicReward.ItemGemPriceRange) : 0;
				int pearlPrice = sourceDynamicReward.LimitPearlPriceRange? GetAmount(sourceDynamicReward.ItemPearlPriceRange) : 0;
				
				List<Item> items = Manager<QuestManager>.Instance.GetDynamicQuestRewards(count, gemPrice, pearlPrice);
				
				foreach (Item item in items) {
					// Non-stackable items always get one stack. Stackable ones roll from
					// RewardCountPerItem, where {1, 3} gives 1 or 2.
					AddItemReward(item.ID, item.CurrentStage.InventoryData.IsStackable? GetAmount(sourceDynamicReward.RewardCountPerItem) : 1);
				}
			}
		}
		else {
			if(data.ContainsKey("Items")) SetList(ObjectExtensions.ToArrayList(data["Items"]));
		}
	}
	
	public void AddItemReward(string id, int stacks)
	{
		// Zero or negative rolls add nothing; the default puzzle range {0, 2} rolls 0 or 1, so
		// half the time no piece is added.
		if(stacks > 0)
			reward.AddItem(id, stacks);
	}
	
	public int GetAmount(int[] array, int roundFactor = 1)
	{
		// Rounds to the nearest multiple of roundFactor: with factor 5, a roll of 47 gives 9.4,
		// then 9, then 45, and 48 gives 9.6, then 10, then 50, so the excluded max can still be
		// reached.
		return Mathf.RoundToInt(Random.Range(array[0], array[1]) / (float)roundFactor) * roundFactor;
	}
	
	protected override void SetData() { CreateReward(saveData); }
	
	/// <summary>
	/// Expects reward to already exist, as it does when CreateReward calls this.
	/// </summary>
	public void SetList(ArrayList _itemRewardList)
	{
		itemRewardList = _itemRewardList;
		foreach (object str in itemRewardList) {
			// values[0] is the item ID and values[1] the stack count, matching the format GetList
			// writes.
			string[] values = str.ToString().Split(new char[] { ',' });
			reward.AddItem(values[0], HandleData.StringToInt(1, values[1]));
		}
	}
	public override Hashtable GetData()
	{
		if(reward == null) CreateReward();
		// Each amount is written only when it is positive.
		saveData.SetIf("XPReward", reward.XPReward, reward.XPReward > 0);
		saveData.SetIf("GemReward", reward.GemReward, reward.GemReward > 0);
		saveData.SetIf("PearlReward", reward.PearlReward, reward.PearlReward > 0);
		saveData.SetIf("SpeedUpReward", reward.SpeedUpReward, reward.SpeedUpReward > 0);
		saveData.SetIf("Items", GetList(), reward.ItemCount > 0);
		return base.GetData();
	}
	private ArrayList GetList()
	{
		// The list is cleared and refilled so it mirrors the reward's current items.
		itemRewardList.Clear();
		for (int i = 0; i < reward.RewardedItems.Count; i++) {
			itemRewardList.Add(reward.RewardedItems[i].ID +","+ reward.RewardedItems[i].Stacks);
		}
		return itemRewardList;
	}
	
	public void Clear()
	{
		if(reward != null) reward.Clear();
		// Nulling the field makes the Reward getter or GetData roll a fresh reward.
		reward = null;
	}
}
