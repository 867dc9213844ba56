using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dynamic version of the Quest.
/// </summary>
[Serializable]
public class DynamicQuest : SavableHashtable
{
    /// <summary>
    /// Enables the dynamic Quest.
    /// </summary>
    [SerializeField]
    private bool enabled = true;

    /// <summary>
    /// The ID of the Dialog attached to the Quest.
    /// </summary>
    [SerializeField]
    private string dialogID;
    
    /// <summary>
    /// The title of the Quest.
    /// </summary>
    [SerializeField]
    private string title = "TITLE";
    
    /// <summary>
    /// The description of the Quest.
    /// </summary>
    [SerializeField]
    protected string description = string.Empty;

    /// <summary>
    /// The pearl cost range to skip the Quest.
    /// </summary>
    [SerializeField]
    private int[] skipPearlCostRange = new int[] { 5, 20 };

    /// <summary>
    /// The amount of objectives in the Quest. 
    /// </summary>
    [SerializeField]
    private int objectiveCount = 1;

    /// <summary>
    /// A List of dynamic objectives.
    /// </summary>
    [SerializeField]
    private List<DynamicObjective> objectives = new List<DynamicObjective>();

    /// <summary>
    /// The Quest size.
    /// </summary>
    [SerializeField]
    private Quest.QuestSizes questSize;

    /// <summary>
    /// The dynamic reward.
    /// </summary>
    [SerializeField]
    private DynamicReward reward = new DynamicReward();

    /// <summary>
    /// The selected objective index.
    /// </summary>
    [SerializeField]
    private int selectedObjective;

    /// <summary>
    /// The objective names as an array of strings.
    /// </summary>
    private string[] objectiveNames;

    /// <summary>
    /// The Quest attached to the dynamic Quest.
    /// </summary>
    private Quest quest;

    /// <summary>
    /// The objective data.
    /// </summary>
    private ArrayList objectiveData = new ArrayList();

    /// <summary>
    /// Gets or sets wether the dynamic Quest is enabled or not.
    /// </summary>
    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// Gets or sets the dialog ID; this has to be the same the Quest section.
    /// </summary>
    public string DialogID
    {
        get { return dialogID; }
        set { dialogID = value; }
    }

    /// <summary>
    /// Gets or sets the Quest title.
    /// </summary>
    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    /// <summary>
    /// Gets or sets the Quest description; use [i] as a placeholder for the number of resources.
    /// </summary>
    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    /// <summary>
    /// Gets or sets the skip pearl cost range.
    /// </summary>
    public int[] SkipPearlCostRange
    {
        get { return skipPearlCostRange; }
        set { skipPearlCostRange = value; }
    }

    /// <summary>
    /// Gets or sets the objective count.
    /// </summary>
    public int ObjectiveCount
    {
        get { return objectiveCount; }
        set { objectiveCount = value; }
    }

    /// <summary>
    /// Gets the objective List.
    /// </summary>
    public List<DynamicObjective> Objectives
    {
        get { return objectives; }
    }

    /// <summary>
    /// Gets or sets the size of the Quest.
    /// </summary>
    public Quest.QuestSizes QuestSize
    {
        get { return questSize; }
        set { questSize = value; }
    }
    
    /// <summary>
    /// Gets the dynamic reward.
    /// </summary>
    public DynamicReward Reward
    {
        get { return reward; }
    }

    /// <summary>
    /// Gets the objective names for the editor.
    /// </summary>
    public string[] ObjectiveNames
    {
        get
        {
            // The array is reallocated only when the objective count changes, so the editor gets
            // the same instance back between calls while the count is stable.
            if (objectiveNames == null || objectiveNames.Length != Objectives.Count)
            {
                objectiveNames = new string[Objectives.Count];
            }

            for (int i = 0; i < Objectives.Count; i++)
            {
                // DisplayName already starts with "[", so "Objective 2" plus it reads "Objective
                // 2[Collect] - Progress 1" with no space between.
                objectiveNames[i] = "Objective " + (i + 1) + objectives[i].DisplayName;
            }
            return objectiveNames;
        }
    }

    /// <summary>
    /// Gets the Quest.
    /// </summary>
    public Quest Quest
    {
        get { return quest; }
    }

    /// <summary>
    /// Gets or sets the selected objective index.
    /// </summary>
    /// <value>The index of the selected objective.</value>
    public int SelectedObjective
    {
        get { return selectedObjective; }
        set { selectedObjective = value; }
    }

    /// <summary>
    /// Gets whether the Quest is available.
    /// </summary>
    /// <returns><c>true</c>, if available was ised, <c>false</c> otherwise.</returns>
    /// <param name="npcType">The NPC type which will give the Quest.</param>
    public bool IsAvailable(NPC.NPCType npcType)
    {
        // True only when no objective reports unavailable; an empty objective list therefore
        // always counts as available.
        return objectives.Find(o => !o.IsAvailable(npcType)) == null;
    }

    /// <summary>
    /// Adds the objective.
    /// </summary>
    /// <returns>The objective.</returns>
    /// <param name="index">Index.</param>
    /// <param name="type">Type.</param>
    public DynamicObjective AddObjective(int index, string type = "Collect")
    {
        // The concrete class is resolved by name, "DynamicObjective" + type, so every objective
        // type string needs a matching class or Type.GetType returns null and the cast fails.
        objectives.Insert(index, ScriptableObject.CreateInstance(Type.GetType("DynamicObjective" + type)) as DynamicObjective);
        selectedObjective = index;

        if (objectives.Count > 1)
        {
            Debug.Log(objectives.Count);
        }

        // The progress step is taken from the last two entries, not from the inserted index, so
        // inserting in the middle bumps the tail objective. Example: progresses 0 and 1 become 0,
        // 1 and 2.
        if (objectives.Count > 1)
        {
            objectives.Last().Progress = objectives[objectives.Count - 2].Progress + 1;
        }
        return objectives[index];
    }

    /// <summary>
    /// Finds an objective.
    /// </summary>
    /// <returns>The objective.</returns>
    /// <param name="objectiveID">The objective ID.</param>
    /// <param name="objectiveType">The objective type.</param>
    public DynamicObjective FindObjective(string objectiveID, DynamicObjective.ObjectiveTypes objectiveType)
    {
        DynamicObjective objective = objectives.Find(o => o.ObjectiveID == objectiveID);

        // A stored objective whose type differs is replaced with a fresh instance of the requested
        // type, which drops its ID, progress and description.
        if (objective != null && objective.ObjectiveType != objectiveType)
        {
            objective = UpdateObjective(objectives.IndexOf(objective), objectiveType);
        }
        return objective;
    }
    
    /// <summary>
    /// Sets the objective data.
    /// </summary>
    /// <param name="data">The data as Hashtable.</param>
    public void SetObjective(Hashtable data)
    {
        // Matching is by ID only; when several objectives share an ID, Find returns the first and
        // the others never receive saved data.
        DynamicObjective objective = objectives.Find(o => o.ObjectiveID == data.Get("ID"));

        if (objective != null)
        {
            objective.SetData(data);
        }
    }

    /// <summary>
    /// Updates the objective.
    /// </summary>
    /// <returns>The updated objective.</returns>
    /// <param name="index">Index.</param>
    /// <param name="type">Type.</param>
    public DynamicObjective UpdateObjective(int index, DynamicObjective.ObjectiveTypes type)
    {
        objectives[index] = ScriptableObject.CreateInstance(Type.GetType("DynamicObjective" + type)) as DynamicObjective;
        return objectives[index];
    }

    /// <summary>
    /// Removes the objective.
    /// </summary>
    /// <param name="index">Index.</param>
    public void RemoveObjective(int index)
    {
        objectives.RemoveAt(index);

        // Selection moves back only when the removed entry was the last one. Min(0) is an
        // extension whose clamping is defined elsewhere.
        if (index >= objectives.Count)
        {
            selectedObjective = (index - 1).Min(0);
        }
    }

    /// <summary>
    /// Creates the Quest.
    /// </summary>
    /// <returns>The Quest.</returns>
    /// <param name="data">Data.</param>
    public Quest CreateQuest(Hashtable data = null)
    {
        // A new Quest is built on every call, so any earlier Quest is dropped along with its
        // objectives.
        quest = new Quest();

        if (data != null)
        {
            // Saved objective data must be applied before CreateObjective runs below, because each
            // objective reads its own SaveData there.
            objectiveData = data.GetArrayList("Objectives");

            foreach (var o in objectiveData)
            {
                SetObjective(o.ToHashtable());
            }
        }

        objectives.ForEach(delegate(DynamicObjective o)
        {
            // Objectives are created in list order, so the quest's objectives follow the editor
            // order.
            quest.Objectives.Add(o.CreateObjective(data != null ? o.SaveData : null));
        });

        if (data != null)
        {
            // When the "Reward" key is missing, null is passed on, so the reward falls back to its
            // own defaults.
            reward.SetData(data.ContainsKey("Reward") ? data["Reward"].ToHashtable() : null);
        }

        quest.DialogID = dialogID;
        // The title and description are processed after the objectives exist, since the
        // placeholders in them draw on this quest's objectives.
        quest.Title = title.ProcessDynamicQuest(this);
        quest.Description = description.ProcessDynamicQuest(this);
        // A saved cost is reused as is; a new quest rolls within the range, rounded to the nearest
        // 5. Example: a roll of 13 gives 13/5 = 2.6, which rounds to 3, so the cost is 15.
        quest.SkipPearlCost = data != null ? HandleData.StringToInt(0, data.Get("SkipPearlCost")) : GetAmount(skipPearlCostRange, 5);
        quest.Reward = reward.Reward;
        quest.AddDynamicReward = false;
        quest.DynamicQuest = this;
        return quest;
    }

    /// <summary>
    /// Handles the Quest, if the it isn't available.
    /// </summary>
    public void HandleAvailable()
    {
        // One objective whose saved target is no longer available is enough to drop the whole
        // quest.
        if (objectives.FindAll(o => !o.IsAvailable(o.SaveData)).IsFilled())
        {
            quest = null;
        }
    }

    /// <summary>
    /// Gets a amount of a array, rounded for specific factor.
    /// </summary>
    /// <returns>The amount.</returns>
    /// <param name="array">Array.</param>
    /// <param name="roundFactor">Round factor.</param>
    public int GetAmount(int[] array, int roundFactor)
    {
        // Random.Range on ints excludes the upper bound, so the range {5, 20} rolls 5 to 19 before
        // rounding.
        return Mathf.RoundToInt((float)UnityEngine.Random.Range(array[0], array[1]) / (float)roundFactor) * roundFactor;
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    protected override void SetData()
    {
        CreateQuest(saveData);
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    public override Hashtable GetData()
    {
        // Only quests that are in progress are saved; completed and not-started quests return null
        // and are not stored.
        if (quest != null && !(quest.Complete || quest.QuestState == Quest.QuestStates.NotStarted))
        {
            saveData.Set("ID", dialogID);
            saveData.Set("SkipPearlCost", quest.SkipPearlCost);
            saveData.Set("Reward", reward.GetData());
            saveData.Set("Objectives", GetList());
            return base.GetData();
        }
        return null;
    }

    /// <summary>
    /// Gets the objective data List.
    /// </summary>
    private ArrayList GetList()
    {
        // The list is shared with CreateQuest's loaded data and is rebuilt here, keeping one entry
        // per objective by index.
        objectiveData.Clear();
        for (int i = 0; i < objectives.Count; i++)
        {
            objectiveData.Set(i, objectives[i].GetData());
        }
        return objectiveData;
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
        reward.Clear();
        // The quest is skipped when none has been created or after HandleAvailable has cleared it.
        if (quest != null)
        {
            quest.Clear();
        }
        quest = null;
    }

}
