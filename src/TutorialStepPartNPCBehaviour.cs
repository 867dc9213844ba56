/*
 * Tutorial step part that applies one behaviour action to every NPC of each configured type, and
 * sets TutorialManager's quest-dialog-only flag. npcTypes and npcActions are parallel lists kept
 * the same length by AddNpcType and RemoveNpcType. Execute sets the flag first, then for each
 * entry scans all NPCs in GameManager, so all matching NPCs receive the action, not only the
 * first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialStepPartNPCBehaviour : TutorialStepExecutePart
{
	public enum Actions
	{
		SetIdle,
		Disable,
		Enable,
		DisableUpdateBehaviour,
		EnableUpdateBehaviour
	}

	[UnityEngine.SerializeField]
	private List<NPC.NPCType> npcTypes = new List<NPC.NPCType>();

	[UnityEngine.SerializeField]
	private List<TutorialStepPartNPCBehaviour.Actions> npcActions = new List<TutorialStepPartNPCBehaviour.Actions>();

	/// <summary>
	/// Defaults to true and is written to TutorialManager on every execution.
	/// </summary>
	[UnityEngine.SerializeField]
	private bool questDialogOnly = true;

	public List<NPC.NPCType> NpcTypes
	{
		get { return this.npcTypes; }
		set { this.npcTypes = value; }
	}

	public List<TutorialStepPartNPCBehaviour.Actions> NpcActions
	{
		get { return this.npcActions; }
		set { this.npcActions = value; }
	}

	public bool QuestDialogOnly
	{
		get { return this.questDialogOnly; }
		set { this.questDialogOnly = value; }
	}

	public void AddNpcType()
	{
		this.npcTypes.Add(NPC.NPCType.Baboon);
		// New entries start as a Baboon set to idle.
		this.npcActions.Add(TutorialStepPartNPCBehaviour.Actions.SetIdle);
	}

	public void RemoveNpcType(int i)
	{
		this.npcTypes.RemoveAt(i);
		this.npcActions.RemoveAt(i);
	}

	public override void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.QuestDialogOnly = this.questDialogOnly;
		for (int i = 0; i < this.npcTypes.Count; i++)
		{
			NPC.NPCType nPCType = this.npcTypes[i];
			foreach (NPC current in Manager<GameManager>.Instance.NPCs.Values)
			{
				if (current.npcType == nPCType)
				{
					// If a type appears twice, its later entry is applied after the earlier one,
					// so the last conflicting action wins.
					switch (this.npcActions[i])
					{
						case TutorialStepPartNPCBehaviour.Actions.SetIdle:
						{
							// The behaviour is switched to IdleHold before SetIdle is called.
							current.SetBehaviour(NPC.BehaviourType.IdleHold);
							current.SetIdle(false);
							break;
						}
						case TutorialStepPartNPCBehaviour.Actions.Disable:
						{
							current.gameObject.SetActive(false);
							break;
						}
						case TutorialStepPartNPCBehaviour.Actions.Enable:
						{
							current.gameObject.SetActive(true);
							break;
						}
						case TutorialStepPartNPCBehaviour.Actions.DisableUpdateBehaviour:
						{
							current.IsUpdatingBehaviour = false;
							break;
						}
						case TutorialStepPartNPCBehaviour.Actions.EnableUpdateBehaviour:
						{
							current.IsUpdatingBehaviour = true;
							break;
						}
					}
				}
			}
		}
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
