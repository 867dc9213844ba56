using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds and updates the running objectives of one objective type across the active quest trees.
/// QuestManager keeps one handler per type; a class named "Objective{type}Handler" replaces this
/// one for its type.
/// </summary>
public class ObjectiveHandler
{
	protected Objective.ObjectiveTypes objectiveType;

	public ObjectiveHandler(Objective.ObjectiveTypes _objectiveType)
	{
		objectiveType = _objectiveType;
	}

	/// <summary>
	/// Whether an active quest has a running objective of this type aimed at the NPC.
	/// </summary>
	public virtual bool HasObjective(NPC npc)
	{
		return GetObjective(npc) != null;
	}

	/// <summary>
	/// The first active quest tree whose quest has a running, unfinished objective of this type
	/// aimed at the NPC; null when there is none.
	/// </summary>
	public virtual QuestTree GetObjective(NPC npc)
	{
		return Manager<QuestManager>.Instance.ActiveQuestTrees.Find(t => t.ActiveQuest != null && t.ActiveQuest.CurrentObjectives.Find(o => IsRunning(o) && o.IsTarget(npc)) != null);
	}

	/// <summary>
	/// Hands the update to every running objective of this type. An update from an NPC whose
	/// dialog belongs to one quest tree only reaches that tree.
	/// </summary>
	public virtual void UpdateQuests(Objective.UpdateTypes updateType, Entity entity)
	{
		NPC npc = entity as NPC;
		List<QuestTree> trees = npc != null && npc.DialogQuestTree != null ? new List<QuestTree> { npc.DialogQuestTree } : new List<QuestTree>(Manager<QuestManager>.Instance.ActiveQuestTrees);

		foreach (QuestTree tree in trees)
		{
			if (tree.ActiveQuest == null)
			{
				continue;
			}

			foreach (Objective objective in tree.ActiveQuest.CurrentObjectives)
			{
				if (objective.ObjectiveType == objectiveType && objective.Active)
				{
					objective.UpdateObjective(updateType, entity);
				}
			}
		}
	}

	protected bool IsRunning(Objective objective)
	{
		return objective.ObjectiveType == objectiveType && objective.Active && !objective.Complete;
	}
}
