using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One goal of a quest. The concrete class is "Objective" + ObjectiveType; it counts progress from
/// the entities QuestManager.UpdateObjectives hands to it, and its progress is saved with the quest.
/// </summary>
[System.Serializable]
public class Objective : SavableScriptableObject
{
	/// <summary>
	/// Every objective type; each value names its class, "Objective" + value.
	/// </summary>
	public enum ObjectiveTypes { Collect, Deliver, Destroy, Decorate, Evolve, Farm, Bury, Upgrade, Unlock, Plough, Harvest, Cut, Donate, Catch, Conversate, Sell };

	/// <summary>
	/// Category asks for anything in a category; Specific asks for one ID.
	/// </summary>
	public enum FilterTypes { Category, Specific };

	/// <summary>
	/// How an update changes the objective: an entity was added or removed, or the target was
	/// talked to.
	/// </summary>
	public enum UpdateTypes { Add, Remove, Progress };

	[SerializeField]
	protected ObjectiveTypes objectiveType;

	[SerializeField]
	private string objectiveID = string.Empty;

	[SerializeField]
	private int progress;

	[SerializeField]
	private bool overrideDescription;

	[SerializeField]
	private string description = string.Empty;

	[SerializeField]
	protected FilterTypes filterType = FilterTypes.Specific;

	[SerializeField]
	protected int amount = 1;

	[SerializeField]
	protected string id = string.Empty;

	/// <summary>
	/// Stacks of the target item the quest giver hands out when the objective starts; they are
	/// reserved as quest stacks while the objective runs.
	/// </summary>
	[SerializeField]
	protected int questItemStacks;

	/// <summary>
	/// The action the handed-out items may be used for (for example Farming for quest seeds).
	/// </summary>
	[SerializeField]
	protected Character.Actions questItemAction = Character.Actions.None;

	protected int currentAmount;
	private bool active;
	private bool complete;
	private bool updated;
	private Quest quest;
	private TutorialInfo tutorialInfo;
	private Transform requiredGameObject;

	/// <summary>
	/// Gets or sets the objective type.
	/// </summary>
	public ObjectiveTypes ObjectiveType
	{
		get { return objectiveType; }
		set { objectiveType = value; }
	}

	/// <summary>
	/// Gets or sets the objective ID, the key of its localized description.
	/// </summary>
	public string ObjectiveID
	{
		get { return objectiveID; }
		set { objectiveID = value; }
	}

	/// <summary>
	/// Gets or sets the quest step this objective belongs to.
	/// </summary>
	public int Progress
	{
		get { return progress; }
		set { progress = value; }
	}

	/// <summary>
	/// Gets or sets whether the objective's own description replaces the quest description.
	/// </summary>
	public bool OverrideDescription
	{
		get { return overrideDescription; }
		set { overrideDescription = value; }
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
	/// Gets or sets the filter type.
	/// </summary>
	public FilterTypes FilterType
	{
		get { return filterType; }
		set { filterType = value; }
	}

	/// <summary>
	/// Gets or sets the amount needed; at least 1.
	/// </summary>
	public int Amount
	{
		get { return Mathf.Max(1, amount); }
		set { amount = value; }
	}

	/// <summary>
	/// Gets or sets the ID of the target (item, plant or structure).
	/// </summary>
	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	/// <summary>
	/// Gets the amount counted so far.
	/// </summary>
	public int CurrentAmount
	{
		get { return currentAmount; }
	}

	/// <summary>
	/// Gets whether the objective is running.
	/// </summary>
	public bool Active
	{
		get { return active; }
	}

	/// <summary>
	/// Gets whether the amount is reached.
	/// </summary>
	public bool Complete
	{
		get { return complete; }
	}

	/// <summary>
	/// Gets or sets whether the objective changed since the quest badge last showed it.
	/// </summary>
	public bool Updated
	{
		get { return updated; }
		set { updated = value; }
	}

	/// <summary>
	/// Gets or sets the quest holding this objective.
	/// </summary>
	public Quest Quest
	{
		get { return quest; }
		set { quest = value; }
	}

	/// <summary>
	/// Gets or sets the tutorial steps of this objective.
	/// </summary>
	public TutorialInfo TutorialInfo
	{
		get { return tutorialInfo; }
		set { tutorialInfo = value; }
	}

	/// <summary>
	/// Gets the progress as "current/amount".
	/// </summary>
	public string Ratio
	{
		get { return Mathf.Min(currentAmount, Amount) + "/" + Amount; }
	}

	/// <summary>
	/// Gets the localized name of the objective type.
	/// </summary>
	public string LocalizedObjectiveType
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "QuestElements", objectiveType.ToString().ToUpper(), objectiveType.ToString()); }
	}

	/// <summary>
	/// Gets the ID of the required object; empty for category objectives.
	/// </summary>
	public string RequiredObjectID
	{
		get { return id; }
	}

	/// <summary>
	/// Gets the icon name of the required category; empty when the objective targets one ID.
	/// </summary>
	public string RequiredCategoryID
	{
		get { return filterType == FilterTypes.Category ? CategoryID() : string.Empty; }
	}

	/// <summary>
	/// Gets the catalogue path of the required category.
	/// </summary>
	public string RequiredCategoryPath
	{
		get { return filterType == FilterTypes.Category ? CategoryPath() : string.Empty; }
	}

	/// <summary>
	/// Gets the kind of entity the objective targets.
	/// </summary>
	public virtual Entity.Types ObjectType
	{
		get { return Entity.Types.Item; }
	}

	/// <summary>
	/// Gets a model of the target for the badge (trees and structures); built once.
	/// </summary>
	public Transform RequiredGameObject
	{
		get
		{
			if (requiredGameObject == null)
			{
				GameObject prefab = RequiredPrefab();

				if (prefab != null)
				{
					requiredGameObject = (Object.Instantiate(prefab) as GameObject).transform;
				}
			}
			return requiredGameObject;
		}
	}

	/// <summary>
	/// Gets whether the objective can no longer be reached.
	/// </summary>
	public virtual bool Failed
	{
		get { return false; }
	}

	/// <summary>
	/// Gets the ID of the item handed out for this objective.
	/// </summary>
	public string QuestItemID
	{
		get { return id; }
	}

	/// <summary>
	/// Gets the action the handed-out items may be used for.
	/// </summary>
	public Character.Actions QuestItemAction
	{
		get { return questItemAction; }
	}

	/// <summary>
	/// Gets the stacks still reserved for this objective.
	/// </summary>
	public virtual int QuestItemStacks
	{
		get { return active && !complete && !string.IsNullOrEmpty(QuestItemID) ? Mathf.Max(0, questItemStacks - currentAmount) : 0; }
	}

	/// <summary>
	/// Whether the NPC is the one this objective sends the player to.
	/// </summary>
	public virtual bool IsTarget(NPC npc)
	{
		return false;
	}

	/// <summary>
	/// Starts the objective. A fresh start hands out the quest items; a restore keeps the saved
	/// count.
	/// </summary>
	public void Activate(bool fromData)
	{
		active = true;

		if (!fromData && !complete && QuestItemStacks > 0)
		{
			Manager<GameManager>.Instance.ItemSystem.CreateQuestItem(QuestItemID, QuestItemStacks, questItemAction);
		}
	}

	public void Deactivate()
	{
		active = false;
	}

	/// <summary>
	/// Takes back the quest items that were not used, then resets the count.
	/// </summary>
	public void Cancel()
	{
		int stacks = QuestItemStacks;

		if (stacks > 0)
		{
			Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(QuestItemID, stacks, questItemAction);
		}
		Clear();
	}

	public void Clear()
	{
		active = false;
		complete = false;
		updated = false;
		currentAmount = 0;
	}

	/// <summary>
	/// Counts the entity if it matches; Remove takes one off again.
	/// </summary>
	public virtual void UpdateObjective(UpdateTypes updateType, Entity entity)
	{
		switch (updateType)
		{
			case UpdateTypes.Add:
			case UpdateTypes.Progress:
				if (IsMatch(entity))
				{
					AddProgress(1);
				}
				break;
			case UpdateTypes.Remove:
				if (IsMatch(entity))
				{
					AddProgress(-1);
				}
				break;
		}
	}

	/// <summary>
	/// Adds one to the count.
	/// </summary>
	public void HandleProgress()
	{
		AddProgress(1);
	}

	/// <summary>
	/// Changes the count and marks the objective updated; the tutorial gets a ProgressObjective
	/// check with this objective, then the quest is told.
	/// </summary>
	protected void AddProgress(int value)
	{
		bool wasComplete = complete;

		currentAmount = Mathf.Max(0, currentAmount + value);
		complete = currentAmount >= Amount;
		updated = true;

		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ProgressObjective, this);

		if (quest != null)
		{
			quest.HandleObjectiveUpdate(this, complete && !wasComplete);
		}
	}

	protected virtual bool IsMatch(Entity entity)
	{
		return entity != null && (filterType == FilterTypes.Specific ? entity.ID == id : IsCategoryMatch(entity));
	}

	protected virtual bool IsCategoryMatch(Entity entity)
	{
		return false;
	}

	protected virtual string CategoryID()
	{
		return string.Empty;
	}

	protected virtual string CategoryPath()
	{
		return string.Empty;
	}

	protected virtual GameObject RequiredPrefab()
	{
		return null;
	}

	/// <summary>
	/// The tree model of a tree plant; other plants show their mesh instead.
	/// </summary>
	protected static GameObject PlantPrefab(string plantID)
	{
		if (string.IsNullOrEmpty(plantID) || !Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(plantID))
		{
			return null;
		}

		PlantStageData lastStage = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[plantID].Component.LastStage;
		return lastStage.TreeData != null ? lastStage.TreeData.TreeObject : null;
	}

	protected override void SetData()
	{
		currentAmount = HandleData.StringToInt(0, saveData.Get("CurrentAmount"));
		complete = HandleData.StringToBool(false, saveData.Get("Complete"));
	}

	public override Hashtable GetData()
	{
		saveData.Set("ID", objectiveID);
		saveData.Set("CurrentAmount", currentAmount);
		saveData.Set("Complete", complete);
		return base.GetData();
	}
}
