/*
 * Tutorial step part that does not start a quest itself; it raises TutorialManager's
 * StartNextQuest flag and stores which quest tree and quest number come next.
 */
using UnityEngine;

public class TutorialStepPartStartQuest : TutorialStepExecutePart
{
	[SerializeField]
	private int questTree;

	[SerializeField]
	private int quest;

	public int QuestTree
	{
		get { return this.questTree; }
		set { this.questTree = value; }
	}

	public int Quest
	{
		get { return this.quest; }
		set { this.quest = value; }
	}

	public override void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.StartNextQuest = true;
		Manager<TutorialManager>.Instance.NextQuestTree = this.questTree;
		Manager<TutorialManager>.Instance.NextQuest = this.quest;
	}
}
