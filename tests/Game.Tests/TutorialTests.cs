using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 45: the tutorial steps of a tutorial quest, started on assignment or resumed after loading,
/// moved on by TutorialManager.CheckConditions; and the step parts and conditions the tutorial
/// creates by name from its enums.
/// </summary>
public class TutorialTests : GameTest
{
	private QuestTree tree;
	private Quest quest;
	private Objective collect;
	private TutorialInfo info;

	/// <summary>
	/// A tutorial quest whose objective has two execute steps: the first completes when the
	/// objective progresses, the second when the quest popup closes; the plainest form of the
	/// TutorialInfo assets under Data/TutorialManagerData.
	/// </summary>
	private void BuildTutorialQuest()
	{
		QuestScene.Build();
		QuestScene.AddNPC(NPC.NPCType.Goat);
		GameObject playerObject = new GameObject("Player");
		playerObject.SetActive(false);
		// The player GameManager instantiates from the PlayerUnibody prefab, which is not in the source.
		StartScene.Set(Manager<GameManager>.Instance, "player", playerObject.AddComponent<Player>());
		Manager<TutorialManager>.Instance.Initialize();

		tree = new QuestTree(NPC.NPCType.Goat);
		quest = tree.AddQuest(0);
		quest.DialogID = "GoatTutorial";
		quest.Tutorial = true;
		quest.ExecuteTutorialSteps = true;
		quest.AddDynamicReward = false;
		collect = quest.AddObjective(0, "Collect");
		collect.ID = "Shell";
		collect.Amount = 2;
		Manager<QuestManager>.Instance.QuestTrees.Add(tree);

		info = ScriptableObject.CreateInstance<TutorialInfo>();
		info.TutorialSteps.Add(Step(TutorialStep.Condition.ProgressObjective));
		info.TutorialSteps.Add(Step(TutorialStep.Condition.ClosePopup));
		collect.TutorialInfo = info;
	}

	private TutorialStepExecute Step(TutorialStep.Condition condition)
	{
		TutorialStepExecute step = ScriptableObject.CreateInstance<TutorialStepExecute>();
		step.Init(info);
		step.UpdateCompletionType(condition);
		step.CompleteCondition.CompleteConditionType = condition;
		if (step.CompleteCondition is TutorialStepCompleteConditionClosePopup)
		{
			((TutorialStepCompleteConditionClosePopup)step.CompleteCondition).PopupID = "QuestPopup";
		}
		return step;
	}

	[Fact]
	public void ResumeTutorialStartsStepsAndReplaysConditionsQueuedWhileLoading()
	{
		BuildTutorialQuest();
		// As QuestTree.StartActiveQuest does for a tutorial quest restored from a save.
		Manager<TutorialManager>.Instance.AssignQuest(tree, quest, true);
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ProgressObjective, collect);
		Assert.False(Manager<TutorialManager>.Instance.IsTutorialActive);
		Assert.False(info.Started);

		Manager<TutorialManager>.Instance.ResumeTutorial();

		Assert.True(Manager<TutorialManager>.Instance.IsTutorialActive);
		Assert.True(quest.TutorialStarted);
		Assert.True(info.Started);
		Assert.True(info.Priority);
		Assert.Equal(1, info.Progress);
	}

	[Fact]
	public void StartedTutorialQuestRunsStepsUntilConditionsAreMet()
	{
		BuildTutorialQuest();
		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.StartQuest(false, false);

		Assert.Same(quest, Manager<TutorialManager>.Instance.CurrentTutorialQuest);
		Assert.True(Manager<TutorialManager>.Instance.IsTutorialActive);
		Assert.True(info.Started);
		Assert.Equal(0, info.Progress);

		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClosePopup, "QuestPopup");
		Assert.Equal(0, info.Progress);

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, NewItem("Shell"));
		Assert.Equal(1, info.Progress);

		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClosePopup, "InventoryPopup");
		Assert.Equal(1, info.Progress);
		// As Popup.Disable reports the quest popup closing.
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClosePopup, "QuestPopup");
		Assert.Null(info.CurrentStep);
		Assert.False(info.Started);
	}

	private static Item NewItem(string id)
	{
		GameObject itemObject = new GameObject(id);
		itemObject.SetActive(false);
		Item item = itemObject.AddComponent<Item>();
		item.Data.ID = id;
		return item;
	}

	/// <summary>
	/// The game's classes derived from the given base whose names start with the prefix.
	/// </summary>
	private static List<Type> Classes(Type baseType, string prefix)
	{
		return new List<Type>(typeof(TutorialStep).Assembly.GetTypes()).FindAll(t => baseType.IsAssignableFrom(t) && t != baseType && !t.IsAbstract && t.Name.StartsWith(prefix));
	}

	/// <summary>
	/// TutorialStepExecute.UpdateCompletionType/UpdateCleanType/UpdateFailedType create the condition
	/// "TutorialStepCompleteCondition" / "TutorialStepFailedCondition" + Condition value by name.
	/// </summary>
	[Fact]
	public void EveryConditionClassResolvesFromItsConditionMember()
	{
		TutorialStepExecute step = ScriptableObject.CreateInstance<TutorialStepExecute>();
		step.Init(ScriptableObject.CreateInstance<TutorialInfo>());

		foreach (Type condition in Classes(typeof(TutorialStepCompleteCondition), "TutorialStepCompleteCondition"))
		{
			TutorialStep.Condition member = (TutorialStep.Condition)Enum.Parse(typeof(TutorialStep.Condition), condition.Name.Substring("TutorialStepCompleteCondition".Length));
			step.UpdateCompletionType(member);
			Assert.IsType(condition, step.CompleteCondition);
			Assert.Same(step, step.CompleteCondition.Step);
		}

		foreach (Type condition in Classes(typeof(TutorialStepFailedCondition), "TutorialStepFailedCondition"))
		{
			TutorialStep.Condition member = (TutorialStep.Condition)Enum.Parse(typeof(TutorialStep.Condition), condition.Name.Substring("TutorialStepFailedCondition".Length));
			step.UpdateFailedType(member, 0);
			Assert.IsType(condition, step.FailedConditions[0]);
		}
	}

	/// <summary>
	/// Both step kinds create their parts as "TutorialStepPart" + PartTypes value; every value needs
	/// its class, and every part class its value.
	/// </summary>
	[Fact]
	public void EveryStepPartTypeResolvesToItsPartClass()
	{
		TutorialStepExecute execute = ScriptableObject.CreateInstance<TutorialStepExecute>();
		execute.AddTutorialStepPart(0);
		foreach (TutorialStepExecutePart.PartTypes type in Enum.GetValues(typeof(TutorialStepExecutePart.PartTypes)))
		{
			execute.UpdateStepPartType(0, type);
			Assert.NotNull(execute.TutorialStepParts[0]);
			Assert.Equal("TutorialStepPart" + type, execute.TutorialStepParts[0].GetType().Name);
		}

		TutorialStepCheck check = ScriptableObject.CreateInstance<TutorialStepCheck>();
		check.AddTutorialStepPart(0);
		foreach (TutorialStepCheckPart.PartTypes type in Enum.GetValues(typeof(TutorialStepCheckPart.PartTypes)))
		{
			check.UpdateStepPartType(0, type);
			Assert.Equal("TutorialStepPart" + type, check.TutorialStepParts[0].GetType().Name);
			Assert.Equal(type, check.TutorialStepParts[0].PartType);
			Assert.Equal(check.TutorialStepParts[0].ReturnPossibleOutcomes().Length, check.TutorialStepParts[0].PossibleOutcomeNames.Count);
		}

		int partTypes = Enum.GetValues(typeof(TutorialStepExecutePart.PartTypes)).Length + Enum.GetValues(typeof(TutorialStepCheckPart.PartTypes)).Length;
		Assert.Equal(partTypes, Classes(typeof(TutorialStepExecutePart), "TutorialStepPart").Count + Classes(typeof(TutorialStepCheckPart), "TutorialStepPart").Count);
	}
}
