using UnityEngine;
using Xunit;

/// <summary>
/// Faults found reviewing the classes written from their callers against those callers.
/// </summary>
public class TutorialObjectiveTests : GameTest
{
	private static TutorialInfo Info(TutorialStep.Condition condition)
	{
		TutorialInfo info = ScriptableObject.CreateInstance<TutorialInfo>();
		TutorialStepExecute step = ScriptableObject.CreateInstance<TutorialStepExecute>();
		step.Init(info);
		step.UpdateCompletionType(condition);
		step.CompleteCondition.CompleteConditionType = condition;
		info.TutorialSteps.Add(step);
		return info;
	}

	/// <summary>
	/// Quest.HandleObjectiveUpdate leaves a tutorial Conversate objective to its ProgressObjective
	/// condition, which stops the objective's steps and then, for the priority objective, tells the
	/// TutorialManager; so TutorialInfo.ObjectiveCompleted must keep the priority it is asked for.
	/// </summary>
	[Fact]
	public void TalkingToTheTargetMovesTheTutorialToTheNextObjective()
	{
		QuestScene.Build();
		NPC goat = QuestScene.AddNPC(NPC.NPCType.Goat);
		GameObject playerObject = new GameObject("Player");
		playerObject.SetActive(false);
		StartScene.Set(Manager<GameManager>.Instance, "player", playerObject.AddComponent<Player>());
		Manager<TutorialManager>.Instance.Initialize();

		QuestTree tree = new QuestTree(NPC.NPCType.Goat);
		Quest quest = tree.AddQuest(0);
		quest.DialogID = "GoatTutorial";
		quest.Tutorial = true;
		quest.ExecuteTutorialSteps = true;
		quest.AddDynamicReward = false;
		ObjectiveConversate talk = (ObjectiveConversate)quest.AddObjective(0, "Conversate");
		talk.Target = NPC.NPCType.Goat;
		talk.TutorialInfo = Info(TutorialStep.Condition.ProgressObjective);
		Objective collect = quest.AddObjective(1, "Collect");
		collect.ID = "Shell";
		collect.TutorialInfo = Info(TutorialStep.Condition.ProgressObjective);
		Manager<QuestManager>.Instance.QuestTrees.Add(tree);

		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.StartQuest(false, false);
		Assert.Equal(0, Manager<TutorialManager>.Instance.Priority);
		Assert.True(talk.TutorialInfo.Started);

		// As Dialog.HandleComplete reports a finished Conversate dialog.
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Conversate, Objective.UpdateTypes.Progress, goat);

		Assert.True(talk.Complete);
		Assert.False(talk.TutorialInfo.Started);
		Assert.Equal(1, Manager<TutorialManager>.Instance.Priority);
		Assert.True(collect.TutorialInfo.Priority);
	}
}
