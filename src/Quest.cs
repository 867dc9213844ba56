using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A quest of a quest giver: objectives grouped into steps by their Progress value, a reward and
/// the tutorial steps of tutorial quests. Its progress is saved through saveData.
/// </summary>
[Serializable]
public class Quest : SavableHashtable
{
	/// <summary>
	/// NotStarted is a quest never taken; Inactive one declined or cancelled. The positive states
	/// belong to a quest that has been started.
	/// </summary>
	public enum QuestStates { NotStarted = -1, Inactive = 0, Start, Active, Advance, Continue, Complete };

	/// <summary>
	/// Sizes of dynamic quests; each picks the dynamic reward of the same index.
	/// </summary>
	public enum QuestSizes { Small, Medium, Large };

	[SerializeField]
	private string dialogID = "DialogID";

	[SerializeField]
	private string title = "TITLE";

	[SerializeField]
	private string description = string.Empty;

	[SerializeField]
	private List<Objective> objectives = new List<Objective>();

	[SerializeField]
	private Reward reward = new Reward();

	[SerializeField]
	private bool addDynamicReward = true;

	[SerializeField]
	private QuestSizes questSize;

	[SerializeField]
	private int skipPearlCost = 5;

	[SerializeField]
	private bool tutorial;

	[SerializeField]
	private bool tutorialChainQuest;

	[SerializeField]
	private bool executeTutorialSteps;

	[SerializeField]
	private bool toolModeEnabled;

	[SerializeField]
	private List<EventDelegate> completeEvents = new List<EventDelegate>();

	private int progress;
	private bool complete;
	private bool tutorialStarted;
	private QuestStates questState = QuestStates.NotStarted;
	private DialogData.DialogDataTypes dialogState = DialogData.DialogDataTypes.Dialog;
	private DynamicQuest dynamicQuest;
	private DynamicReward dynamicReward;
	private TutorialInfo lastStep;
	private ArrayList objectiveData = new ArrayList();

	/// <summary>
	/// Gets or sets the ID of the quest's dialog; it also identifies the quest in save data.
	/// </summary>
	public string DialogID
	{
		get { return dialogID; }
		set { dialogID = value; }
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	public string Title
	{
		get { return title; }
		set { title = value; }
	}

	/// <summary>
	/// Gets or sets the description.
	/// </summary>
	public string Description
	{
		get { return description; }
		set { description = value; }
	}

	/// <summary>
	/// Gets the description with NPC names filled in.
	/// </summary>
	public string FormattedDescription
	{
		get { return description.ProcessNPCs(); }
	}

	/// <summary>
	/// Gets all objectives.
	/// </summary>
	public List<Objective> Objectives
	{
		get { return objectives; }
	}

	/// <summary>
	/// Gets the objectives of the current step.
	/// </summary>
	public List<Objective> CurrentObjectives
	{
		get { return objectives.FindAll(o => o.Progress == progress); }
	}

	/// <summary>
	/// Gets or sets the current step.
	/// </summary>
	public int Progress
	{
		get { return progress; }
		set { progress = value; }
	}

	/// <summary>
	/// Gets or sets whether the quest has been completed.
	/// </summary>
	public bool Complete
	{
		get { return complete; }
		set { complete = value; }
	}

	/// <summary>
	/// Gets the quest state.
	/// </summary>
	public QuestStates QuestState
	{
		get { return questState; }
	}

	/// <summary>
	/// Gets or sets the part of the quest dialog to show.
	/// </summary>
	public DialogData.DialogDataTypes DialogState
	{
		get { return dialogState; }
		set { dialogState = value; }
	}

	/// <summary>
	/// Gets whether every objective of the current step is complete.
	/// </summary>
	public bool ObjectiveComplete
	{
		get
		{
			List<Objective> current = CurrentObjectives;
			return current.IsFilled() && current.TrueForAll(o => o.Complete);
		}
	}

	/// <summary>
	/// Gets whether the current step is complete and no later step exists.
	/// </summary>
	public bool QuestComplete
	{
		get { return ObjectiveComplete && objectives.Find(o => o.Progress > progress) == null; }
	}

	/// <summary>
	/// Gets whether an objective of the current step changed since it was last shown.
	/// </summary>
	public bool ObjectiveUpdated
	{
		get { return CurrentObjectives.Find(o => o.Updated) != null; }
	}

	/// <summary>
	/// Gets whether an objective of the current step can no longer be reached.
	/// </summary>
	public bool Failed
	{
		get { return CurrentObjectives.Find(o => o.Failed) != null; }
	}

	/// <summary>
	/// Gets or sets the fixed reward.
	/// </summary>
	public Reward Reward
	{
		get { return reward; }
		set { reward = value; }
	}

	/// <summary>
	/// Gets or sets whether a dynamic reward of the quest size is rolled on top of the fixed one.
	/// </summary>
	public bool AddDynamicReward
	{
		get { return addDynamicReward; }
		set { addDynamicReward = value; }
	}

	/// <summary>
	/// Gets the reward given on completion: the fixed reward, plus a dynamic reward rolled once
	/// when AddDynamicReward is set.
	/// </summary>
	public Reward CurrentReward
	{
		get
		{
			if (!addDynamicReward || Manager<QuestManager>.Instance.DynamicRewards.Count <= (int)questSize)
			{
				return reward;
			}

			if (dynamicReward == null)
			{
				dynamicReward = new DynamicReward();
				dynamicReward.CreateReward(null, Manager<QuestManager>.Instance.DynamicRewards[(int)questSize], reward);
			}
			return dynamicReward.Reward;
		}
	}

	/// <summary>
	/// Gets or sets the pearl cost of skipping the quest.
	/// </summary>
	public int SkipPearlCost
	{
		get { return skipPearlCost; }
		set { skipPearlCost = value; }
	}

	/// <summary>
	/// Gets or sets the dynamic quest this quest was made from.
	/// </summary>
	public DynamicQuest DynamicQuest
	{
		get { return dynamicQuest; }
		set { dynamicQuest = value; }
	}

	/// <summary>
	/// Gets whether the quest was made from a dynamic quest.
	/// </summary>
	public bool IsDynamic
	{
		get { return dynamicQuest != null; }
	}

	/// <summary>
	/// Gets or sets the events run when the quest completes.
	/// </summary>
	public List<EventDelegate> CompleteEvents
	{
		get { return completeEvents; }
		set { completeEvents = value; }
	}

	/// <summary>
	/// Gets or sets whether this is a tutorial quest.
	/// </summary>
	public bool Tutorial
	{
		get { return tutorial; }
		set { tutorial = value; }
	}

	/// <summary>
	/// Gets or sets whether the quest belongs to the tutorial chain.
	/// </summary>
	public bool TutorialChainQuest
	{
		get { return tutorialChainQuest; }
		set { tutorialChainQuest = value; }
	}

	/// <summary>
	/// Gets or sets whether the tutorial steps of the objectives run.
	/// </summary>
	public bool ExecuteTutorialSteps
	{
		get { return executeTutorialSteps; }
		set { executeTutorialSteps = value; }
	}

	/// <summary>
	/// Gets or sets whether tool mode may be used while this tutorial quest runs.
	/// </summary>
	public bool ToolModeEnabled
	{
		get { return toolModeEnabled; }
		set { toolModeEnabled = value; }
	}

	/// <summary>
	/// Gets whether starting the quest assigns it to the tutorial manager.
	/// </summary>
	public bool HasTutorialSteps
	{
		get { return tutorial && executeTutorialSteps; }
	}

	/// <summary>
	/// Gets or sets whether the tutorial of this quest has started.
	/// </summary>
	public bool TutorialStarted
	{
		get { return tutorialStarted; }
		set { tutorialStarted = value; }
	}

	/// <summary>
	/// Gets or sets the steps run once every objective is complete.
	/// </summary>
	public TutorialInfo LastStep
	{
		get { return lastStep; }
		set { lastStep = value; }
	}

	/// <summary>
	/// Gets whether the quest can be offered: not completed, and allowed by the tutorial chain.
	/// </summary>
	public bool IsPlayable
	{
		get { return !complete && objectives.IsFilled() && Manager<TutorialManager>.Instance.IsQuestPlayable(this); }
	}

	/// <summary>
	/// Adds an objective of the given type ("Objective" + type) at the index.
	/// </summary>
	public Objective AddObjective(int index, string type = "Collect")
	{
		Objective objective = ScriptableObject.CreateInstance(Type.GetType("Objective" + type)) as Objective;
		objective.ObjectiveType = HandleData.StringToEnum(Objective.ObjectiveTypes.Collect, type);
		objectives.Insert(index, objective);
		return objective;
	}

	/// <summary>
	/// Links the objectives to this quest and starts the current step; fromData restores without
	/// handing out quest items again.
	/// </summary>
	public void ActivateQuest(bool fromData = true)
	{
		objectives.ForEach(o => o.Quest = this);

		if (!fromData)
		{
			progress = 0;
			objectives.ForEach(o => o.Clear());
		}
		ActivateObjective(fromData);
	}

	/// <summary>
	/// Starts the objectives of the current step. On a fresh start of the tutorial quest the
	/// priority objective's tutorial steps begin.
	/// </summary>
	public void ActivateObjective(bool fromData)
	{
		CurrentObjectives.ForEach(o => o.Activate(fromData));

		TutorialManager tutorialManager = Manager<TutorialManager>.Instance;
		if (!fromData && tutorialManager.IsTutorialActive && tutorialManager.CurrentTutorialQuest == this && tutorialManager.TutorialInfo != null && !tutorialManager.TutorialInfo.Started)
		{
			tutorialManager.TutorialInfo.StartObjectiveSteps(true);
		}
	}

	public void DeactivateObjective()
	{
		CurrentObjectives.ForEach(o => o.Deactivate());
	}

	/// <summary>
	/// Closes the current step and moves to the next one while one exists.
	/// </summary>
	public void HandleComplete()
	{
		if (objectives.Find(o => o.Progress > progress) != null)
		{
			progress++;
		}
	}

	/// <summary>
	/// Sets the state; unless silent, a start, advance or completion opens the quest popup.
	/// </summary>
	public void SetQuestState(QuestStates state, bool silently = false)
	{
		questState = state;

		if (!silently && Manager<TutorialManager>.Instance.ShowQuestPopup && (state == QuestStates.Start || state == QuestStates.Advance || state == QuestStates.Complete))
		{
			Manager<MenuManager>.Instance.Set<Popup>("QuestPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	/// <summary>
	/// Called by an objective whose count changed; refreshes the quest buttons. A completed
	/// objective of the tutorial quest moves the tutorial on; Conversate objectives do that through
	/// their ProgressObjective condition instead.
	/// </summary>
	public void HandleObjectiveUpdate(Objective objective, bool completed)
	{
		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();

		if (completed)
		{
			if (Manager<TutorialManager>.Instance.CurrentTutorialQuest == this && objective.ObjectiveType != Objective.ObjectiveTypes.Conversate)
			{
				Manager<TutorialManager>.Instance.ObjectiveCompleted(objective);
			}
			HandleData.SaveGame();
		}
	}

	/// <summary>
	/// Stops the quest, takes back unused quest items and returns it to the first step.
	/// </summary>
	public void CancelQuest()
	{
		objectives.ForEach(o => o.Cancel());
		progress = 0;
		tutorialStarted = false;
		questState = QuestStates.Inactive;
	}

	/// <summary>
	/// Adds the stacks reserved by the running objectives to the quest item counts.
	/// </summary>
	public void SetQuestItems(Dictionary<string, int> questItems)
	{
		foreach (Objective objective in CurrentObjectives)
		{
			int stacks = objective.QuestItemStacks;

			if (stacks > 0)
			{
				questItems[objective.QuestItemID] = (questItems.ContainsKey(objective.QuestItemID) ? questItems[objective.QuestItemID] : 0) + stacks;
			}
		}
	}

	/// <summary>
	/// Gives the item the actions its running objectives allow.
	/// </summary>
	public void SetQuestActions(Item item)
	{
		foreach (Objective objective in CurrentObjectives)
		{
			if (objective.QuestItemAction != Character.Actions.None && objective.QuestItemID == item.ID && objective.QuestItemStacks > 0)
			{
				item.CurrentStage.InventoryData.AddQuestAction(objective.QuestItemAction, objective.QuestItemStacks);
			}
		}
	}

	/// <summary>
	/// Resets all progress, as for a new game.
	/// </summary>
	public void Clear()
	{
		objectives.ForEach(o => o.Clear());
		progress = 0;
		complete = false;
		tutorialStarted = false;
		questState = QuestStates.NotStarted;
		dynamicReward = null;
		saveData = new Hashtable();
	}

	protected override void SetData()
	{
		progress = HandleData.StringToInt(0, saveData.Get("Progress"));
		complete = HandleData.StringToBool(false, saveData.Get("Complete"));
		tutorialStarted = HandleData.StringToBool(false, saveData.Get("TutorialStarted"));
		questState = (QuestStates)HandleData.StringToInt((int)QuestStates.NotStarted, saveData.Get("State"));

		if (saveData.ContainsKey("DynamicReward"))
		{
			dynamicReward = new DynamicReward();
			dynamicReward.SetData(saveData["DynamicReward"].ToHashtable());
		}

		if (saveData.ContainsKey("Objectives"))
		{
			objectiveData = saveData.GetArrayList("Objectives");

			for (int i = 0; i < objectiveData.Count && i < objectives.Count; i++)
			{
				objectives[i].SetData(objectiveData[i].ToHashtable());
			}
		}
	}

	/// <summary>
	/// A quest never started and not completed has nothing to save and returns null.
	/// </summary>
	public override Hashtable GetData()
	{
		if (questState == QuestStates.NotStarted && !complete)
		{
			return null;
		}

		saveData.Set("ID", dialogID);
		saveData.Set("State", (int)questState);
		saveData.Set("Progress", progress);
		saveData.Set("Complete", complete);
		saveData.Set("TutorialStarted", tutorialStarted);

		if (dynamicReward != null)
		{
			saveData.Set("DynamicReward", dynamicReward.GetData());
		}
		else
		{
			saveData.SafelyRemove("DynamicReward");
		}

		objectiveData.Clear();
		for (int i = 0; i < objectives.Count; i++)
		{
			objectiveData.Set(i, objectives[i].GetData());
		}
		saveData.Set("Objectives", objectiveData);

		return base.GetData();
	}
}
