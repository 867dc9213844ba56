/*
 * Tutorial step part that calls Interact with a null argument on every NPC whose type matches
 * NpcTargetType, which defaults to PigFemale.
 */
using UnityEngine;

public class TutorialStepPartTalk : TutorialStepExecutePart
{
	[SerializeField]
	private NPC.NPCType npcTargetType = NPC.NPCType.PigFemale;
	
	public NPC.NPCType NpcTargetType
	{
		get { return this.npcTargetType; }
		set { this.npcTargetType = value; }
	}

	public override void Execute(bool priority)
	{
		foreach (NPC current in Manager<GameManager>.Instance.NPCs.Values)
		{
			if (current.npcType == this.NpcTargetType)
			{
				current.Interact(null);
			}
		}
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
