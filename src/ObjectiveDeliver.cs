using UnityEngine;

/// <summary>
/// Deliver objective: the quest giver hands over the item, reserved as quest stacks, and the
/// objective is done when the player gives it to the target NPC.
/// </summary>
[System.Serializable]
public class ObjectiveDeliver : Objective
{
	[SerializeField]
	private NPC.NPCType target;

	/// <summary>
	/// Gets or sets the NPC to deliver to.
	/// </summary>
	public NPC.NPCType Target
	{
		get { return target; }
		set { target = value; }
	}

	/// <summary>
	/// Gets the stacks to carry; all of them until delivered.
	/// </summary>
	public override int QuestItemStacks
	{
		get { return Active && !Complete && !string.IsNullOrEmpty(id) ? Amount : 0; }
	}

	public override bool IsTarget(NPC npc)
	{
		return npc != null && npc.npcType == target;
	}

	/// <summary>
	/// Only a Progress update from the target NPC counts; the carried items are taken.
	/// </summary>
	public override void UpdateObjective(UpdateTypes updateType, Entity entity)
	{
		if (updateType == UpdateTypes.Progress && IsTarget(entity as NPC) && !Complete)
		{
			Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(id, QuestItemStacks, questItemAction);
			AddProgress(Amount - currentAmount);
		}
	}
}
