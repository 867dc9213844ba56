/*
 * Tracks an inventory item's stacking rules from serialized settings, its runtime stack count and
 * a per-action count of quest actions. Quest counts can be added, decremented, loaded from a
 * Hashtable or exported to one keyed by the action's integer value. EffectiveStacks subtracts
 * quest stacks from the total and can add back one action's quest count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemInventoryData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private bool stackable;
	[SerializeField]
	private bool stackLimit;
	[SerializeField]
	private int numberOfStacks = 99;
	[SerializeField]
	private int maximumObjects;
	[SerializeField]
	private ItemTransformData transformData = new ItemTransformData();

	private int stacks = 1;
	private int questStacks = 0;
	private Dictionary<Character.Actions, int> questActions = new Dictionary<Character.Actions, int>();

	#endregion

	#region Properties

	public bool Stackable { get { return stackable; } set { stackable = value; } }
	public bool StackLimit { get { return stackLimit; } set { stackLimit = value; } }
	public int NumberOfStacks { get { return numberOfStacks; } set { numberOfStacks = value; } }
	public int MaximumObjects { get { return maximumObjects; } set { maximumObjects = value; } }
	/// <summary>
	/// Zero or less means there is no maximum.
	/// </summary>
	public bool HasMaximum { get { return maximumObjects > 0; } }

	public ItemTransformData TransformData { get { return transformData; } }

	public int Stacks { get { return stacks; } }
	/// <summary>
	/// A single stack doesn't count as having stacks.
	/// </summary>
	public bool HasStacks { get { return stackable && stacks > 1; } }

	public int QuestStacks { get { return questStacks; } set { questStacks = value; } }
	public Dictionary<Character.Actions, int> QuestActions { get { return questActions; } }

	public Hashtable QuestActionsFormatted
	{
		get
		{
			if (questActions.IsEmpty())
			{
				// An empty dictionary yields null rather than an empty table.
				return null;
			}
			else
			{
				Hashtable data = new Hashtable();

				foreach (KeyValuePair<Character.Actions, int> entry in questActions)
				{
					data.Set((int)entry.Key, entry.Value);
				}
				return data;
			}
		}
	}

	#endregion

	#region Constructor

	public ItemInventoryData()
	{
	}
	#endregion

	#region Methods

	public void AddQuestAction(Character.Actions action, int stacks = 1)
	{
		if (questActions.ContainsKey(action))
		{
			questActions[action] += stacks;
		}
		else
		{
			questActions.Add(action, stacks);
		}
	}

	public void SetQuestActions(Hashtable data)
	{
		foreach (DictionaryEntry entry in data)
		{
			// Entries that are already present but absent from data are kept, since nothing is
			// cleared first.
			questActions.Set((Character.Actions)entry.Key, (int)entry.Value);
		}
	}

	public void RemoveQuestAction(Character.Actions action)
	{
		if(questActions.ContainsKey(action))
		{
			// Decrements by one and removes the entry once IsPositive no longer holds, after which
			// QuestActionAllowed returns false.
			questActions[action]--;
			
			if(!questActions[action].IsPositive())
			{
				questActions.Remove(action);
			}
		}
	}

	public bool QuestActionAllowed(Character.Actions action)
	{
		return (this.questActions.ContainsKey(action));
	}

	public int NumberOfQuestActions(Character.Actions action)
	{
		return QuestActionAllowed(action) ? questActions[action] : 0;
	}

	/// <summary>
	/// For example, 5 stacks with 2 quest stacks gives 3; the overload below adds that action's
	/// quest count, so with 1 quest action it gives 4.
	/// </summary>
	public int EffectiveStacks()
	{
		return this.stacks - this.questStacks;
	}

	public int EffectiveStacks(Character.Actions action)
	{
		return this.EffectiveStacks() + this.NumberOfQuestActions(action);
	}

	#region Stacks

	public bool IsStackable
	{
		get
		{
			// With a limit of 99 and 99 stacks this is false; without stackLimit only stackable
			// matters.
			return stackable && (!stackLimit || stacks < numberOfStacks);
		}
	}

	/// <summary>
	/// These change the count without consulting IsStackable or NumberOfStacks.
	/// </summary>
	public void AddStack()
	{
		stacks++;
	}

	public void AddStacks(int amount)
	{
		stacks += amount;
	}

	public void RemoveStack()
	{
		stacks--;
	}

	public void RemoveStacks(int amount)
	{
		stacks -= amount;
	}

	#endregion

	public override void Optimize()
	{
		this.transformData.Optimize();

		base.Optimize();
	}

	/// <summary>
	/// Copies settings only: stacks and quest data stay as they are, and the transform data is
	/// copied into this instance's existing object.
	/// </summary>
	public void CopyData(ItemInventoryData originalData)
	{
		this.stackable = originalData.Stackable;
		this.stackLimit = originalData.StackLimit;
		this.numberOfStacks = originalData.NumberOfStacks;
		this.maximumObjects = originalData.MaximumObjects;
		this.transformData.CopyData(originalData.TransformData);
	}

	public override void Clear()
	{
		this.transformData.Clear();
		// After Clear, TransformData returns null.
		this.transformData = null;
	}
	#endregion
}
