/*
 * Completes the condition once ConditionMatch accepts objects[0] and objects[1], cast to an NPC
 * type, equals the configured npcType; otherwise the step keeps waiting.
 */
using UnityEngine;

public class TutorialStepCompleteConditionFinishedTalking : TutorialStepCompleteCondition
{
	#region properties
	[SerializeField] private NPC.NPCType npcType;

	public NPC.NPCType NpcType
	{
		get { return npcType; }
		set { npcType = value; }
	}

	#endregion
	
	#region methods
	
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		if (npcType != (NPC.NPCType) objects[1])
			return;

		Step.CompletedCondition(this);
	}

	#endregion
}
