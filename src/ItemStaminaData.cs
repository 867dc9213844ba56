/*
 * Holds an equipment item's stamina: a serialized capacity (count), cost per use and refill cost,
 * plus the runtime stamina level and empty flag. Initialize and Fill reset stamina to count.
 * Regeneration settings sit in a nested object that Optimize may strip.
 */
using UnityEngine;

[System.Serializable]
public class ItemStaminaData : ItemBaseData
{
	private int stamina;
	
	[SerializeField] private int count = 5;
	
	[SerializeField] private int costPerUse = 1;
	
	[SerializeField] private int refillCost = 1;
	
	private bool hasBeenEmpty;
	
	[SerializeField] private bool regeneration;

	[SerializeField] private ItemStaminaRegenerationData regenerationData = new ItemStaminaRegenerationData();
	
	public ItemStaminaData() { }

	/// <summary>
	/// Copies only the serialized settings: stamina and hasBeenEmpty start at defaults, and the
	/// regeneration data is deep-copied only when regeneration is on.
	/// </summary>
	public ItemStaminaData(ItemStaminaData originalData) 
	{
		count = originalData.Count;
		costPerUse = originalData.CostPerUse;
		refillCost = originalData.RefillCost;
		regeneration = originalData.Regeneration;
		
		if (regeneration) regenerationData = new ItemStaminaRegenerationData(originalData.RegenerationData);
	}

	// Data Properties
	
	public int Count { get { return count; } set { count = value; } }
	
	public int CostPerUse { get { return costPerUse; } set { costPerUse = value; } }
	
	public int RefillCost { get { return refillCost; } set { refillCost = value; } }
	
	/// <summary>
	/// Multiplies by 250 when pearls are inactive; a refill cost of 2 shows as 500.
	/// </summary>
	public int RefillCostFormatted { get { return BuildProfile.Instance.PearlsActive ? refillCost : refillCost * 250; } }
	
	public bool Regeneration { get { return regeneration; } set { regeneration = value; } }
	
	public ItemStaminaRegenerationData RegenerationData { get { return regenerationData; } set { regenerationData = value; } }
	
	// Non-Data Properties
	
	public int Stamina { get { return stamina; } set { stamina = value; } }
	
	public bool HasBeenEmpty { get { return hasBeenEmpty; } set { hasBeenEmpty = value; } }
	
	public bool IsFull { get { return stamina >= count; } }

	/// <summary>
	/// During play, subscribers always get the full costPerUse. Otherwise the value is capped at
	/// the stamina left: with costPerUse 2 and stamina 1, it gives 1.
	/// </summary>
	public int StaminaGiven { get { return (UnityEngine.Application.isPlaying && Manager<SubscriptionManager>.Instance.IsSubscribed) || stamina >= costPerUse ? costPerUse : stamina; } }

	public string Ratio { get { return stamina + "/" + count; } }

	// Activate

	public override void Initialize() { stamina = count; }

	// Actions
	
	public void Fill() { stamina = count; }

	// Optimization Suite
	
	public override void Optimize()
	{
		this.Optimize<ItemStaminaRegenerationData>(ref regenerationData);

		base.Optimize();
	}
}
