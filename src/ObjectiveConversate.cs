using UnityEngine;

/// <summary>
/// Conversate objective: done when the player talks to the target NPC, either in a conversation
/// or, for Introduction objectives, when the NPC introduces itself.
/// </summary>
[System.Serializable]
public class ObjectiveConversate : Objective
{
	/// <summary>
	/// Conversation needs the Conversate dialog; Introduction is met by the NPC's introduction.
	/// </summary>
	public enum ConversationTypes { Conversation, Introduction };

	[SerializeField]
	private NPC.NPCType target;

	[SerializeField]
	private ConversationTypes conversationType;

	/// <summary>
	/// Gets or sets the NPC to talk to.
	/// </summary>
	public NPC.NPCType Target
	{
		get { return target; }
		set { target = value; }
	}

	/// <summary>
	/// Gets or sets the conversation type.
	/// </summary>
	public ConversationTypes ConversationType
	{
		get { return conversationType; }
		set { conversationType = value; }
	}

	public override bool IsTarget(NPC npc)
	{
		return npc != null && npc.npcType == target;
	}

	/// <summary>
	/// A Progress update from the target NPC counts one talk.
	/// </summary>
	public override void UpdateObjective(UpdateTypes updateType, Entity entity)
	{
		if (updateType == UpdateTypes.Progress && IsTarget(entity as NPC) && !Complete)
		{
			HandleProgress();
		}
	}
}
