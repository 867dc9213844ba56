using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 43: quests and objectives, started, advanced, completed and cancelled through QuestManager,
/// with objectives counted through its objective handlers. Job 42: the objective and time-event
/// classes the code creates by name.
/// </summary>
public class QuestTests : GameTest
{
	private QuestTree tree;
	private Quest quest;
	private Objective collect;
	private Objective harvest;

	/// <summary>
	/// A quest giver with one quest of two steps: collect two shells, then harvest a carrot; the
	/// plainest form of the serialized QuestTree list on QuestManager.
	/// </summary>
	private void BuildQuest()
	{
		QuestScene.Build();
		QuestScene.AddNPC(NPC.NPCType.Goat);

		tree = new QuestTree(NPC.NPCType.Goat);
		quest = tree.AddQuest(0);
		quest.DialogID = "GoatShells";
		quest.AddDynamicReward = false;
		collect = quest.AddObjective(0, "Collect");
		collect.ID = "Shell";
		collect.Amount = 2;
		harvest = quest.AddObjective(1, "Harvest");
		harvest.ID = "Carrot";
		harvest.Progress = 1;
		Manager<QuestManager>.Instance.QuestTrees.Add(tree);
	}

	/// <summary>
	/// Starts the quest as a StartQuest dialog answer does once HasQuest has picked it.
	/// </summary>
	private void StartQuest()
	{
		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.StartQuest(false, false);
	}

	private static Item NewItem(string id)
	{
		GameObject itemObject = new GameObject(id);
		itemObject.SetActive(false);
		Item item = itemObject.AddComponent<Item>();
		item.Data.ID = id;
		return item;
	}

	private static Plant NewPlant(string id)
	{
		GameObject plantObject = new GameObject(id);
		plantObject.SetActive(false);
		Plant plant = plantObject.AddComponent<Plant>();
		plant.Data.ID = id;
		return plant;
	}

	[Fact]
	public void StartedQuestCountsCollectObjectiveUntilComplete()
	{
		BuildQuest();
		StartQuest();

		Assert.Contains(tree, Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Same(quest, tree.ActiveQuest);
		Assert.Equal(Quest.QuestStates.Start, quest.QuestState);
		Assert.True(collect.Active);
		Assert.False(harvest.Active);

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, NewItem("Shell"));
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, NewItem("Stone"));
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Harvest, Objective.UpdateTypes.Add, NewPlant("Shell"));
		Assert.Equal(1, collect.CurrentAmount);
		Assert.False(quest.ObjectiveComplete);

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, NewItem("Shell"));
		Assert.True(collect.Complete);
		Assert.Equal("2/2", collect.Ratio);
		Assert.True(quest.ObjectiveComplete);
		Assert.False(quest.QuestComplete);
		// Completing an objective saves the game, quest progress included.
		Assert.Contains("GoatShells", PlayerPrefs.GetString(HandleData.ActiveSaveId));

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Remove, NewItem("Shell"));
		Assert.False(collect.Complete);
	}

	[Fact]
	public void AdvanceQuestMovesToNextStepThenCompletesQuest()
	{
		BuildQuest();
		StartQuest();
		collect.HandleProgress();
		collect.HandleProgress();

		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.AdvanceQuest();
		Assert.Equal(1, quest.Progress);
		Assert.Equal(Quest.QuestStates.Advance, quest.QuestState);
		Assert.False(collect.Active);
		Assert.True(harvest.Active);

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Harvest, Objective.UpdateTypes.Add, NewPlant("Carrot"));
		Assert.True(quest.QuestComplete);

		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.AdvanceQuest();
		Assert.True(quest.Complete);
		Assert.Equal(Quest.QuestStates.Complete, quest.QuestState);
		Assert.Null(tree.ActiveQuest);
		Assert.DoesNotContain(tree, Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Equal(1, Manager<QuestManager>.Instance.QuestsCompleted);
		Assert.Equal(1, Manager<QuestManager>.Instance.QuestsCompleteInSession);
		Assert.False(quest.IsPlayable);
	}

	[Fact]
	public void CancelQuestResetsProgressAndDropsTree()
	{
		BuildQuest();
		StartQuest();
		collect.HandleProgress();

		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.CancelQuest();

		Assert.Equal(Quest.QuestStates.Inactive, quest.QuestState);
		Assert.Equal(0, collect.CurrentAmount);
		Assert.False(collect.Active);
		Assert.Null(tree.ActiveQuest);
		Assert.Empty(Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Equal(0, Manager<QuestManager>.Instance.QuestsCompleted);
		Assert.True(quest.IsPlayable);
	}

	/// <summary>
	/// Quest.AddObjective and DynamicObjective create "Objective" + type by name.
	/// </summary>
	[Fact]
	public void EveryObjectiveTypeResolvesToItsObjectiveClass()
	{
		Quest anyQuest = new Quest();
		foreach (Objective.ObjectiveTypes type in Enum.GetValues(typeof(Objective.ObjectiveTypes)))
		{
			Objective objective = anyQuest.AddObjective(0, type.ToString());
			Assert.Equal("Objective" + type, objective.GetType().Name);
			Assert.Equal(type, objective.ObjectiveType);
		}
	}

	/// <summary>
	/// EventManager.AddEvent creates "TimeEvent" + type by name with a (date, duration) constructor.
	/// </summary>
	[Fact]
	public void EveryTimeEventTypeResolvesToItsTimeEventClass()
	{
		foreach (TimeEvent.TimeEventTypes type in Enum.GetValues(typeof(TimeEvent.TimeEventTypes)))
		{
			Type eventType = typeof(TimeEvent).Assembly.GetType("TimeEvent" + type);
			Assert.NotNull(eventType);
			TimeEvent timeEvent = Activator.CreateInstance(eventType, new object[] { TimeData.DateAndTime, 60 }) as TimeEvent;
			Assert.NotNull(timeEvent);
			Assert.Equal(60, timeEvent.Duration);
		}
	}
}
