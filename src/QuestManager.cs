/*
 * Runs quest progression for NPC quest trees and keeps the pool of items that dynamic quests draw
 * from. HasQuest or StartQuest(tree, quest) records a requested tree and quest in shared fields,
 * and StartQuest, AdvanceQuest, CompleteQuest and CancelQuest then act on that pair, so a request
 * must come first. Active trees are capped by Constants.MAX_ACTIVE_QUEST_TREES. Freeing a slot
 * through RemoveActiveTree starts a coroutine that waits and then activates a random tree with an
 * activatable quest. Objective checks go to one handler per objective type, built in Initialize,
 * and tree state is saved and restored through the Trees entry of saveData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestManager : Manager<QuestManager>
{
	#region CONSTANTS
	#endregion

	#region PROPERTIES
	[SerializeField]
	private List<QuestTree> questTrees = new List<QuestTree>();

	[SerializeField]
	private List<DynamicReward> dynamicRewards = new List<DynamicReward>();

	[SerializeField]
	private DynamicReward dynamicVIPReward;

    [SerializeField]
    private int maxDynamicItemPearlPrice = 10;

    [SerializeField]
    private int maxDynamicItemGemPrice = 500;

    public List<QuestTree> QuestTrees { get { return questTrees; } }
	public List<QuestTree> ActiveQuestTrees { get { return activeQuestTrees; } }
	public List<DynamicReward> DynamicRewards { get { return dynamicRewards; } }
	public DynamicReward DynamicVipReward { get { return dynamicVIPReward; } }

	[SerializeField]
	private int selectedTree;
	public int SelectedTree { get { return selectedTree; } set { selectedTree = value; } }

	private string[] questTreeNames;
    /// <summary>
    /// Labels are 1-based and follow list order, so the third tree shows as "3) " plus its
    /// DisplayName.
    /// </summary>
    public string[] QuestTreeNames
    {
        get
        {
            // The cached array is reused and only reallocated when the tree count changes, but its
            // labels are rewritten on every read.
            if (questTreeNames == null || questTreeNames.Length != questTrees.Count)
            {
                questTreeNames = new string[questTrees.Count];
            }

            for (int i = 0; i < questTrees.Count; i++)
            {
                questTreeNames[i] = (i + 1) + ") " + questTrees[i].DisplayName;
            }

            return questTreeNames;
        }
    }

    public int MaxDynamicItemPearlPrice { get { return maxDynamicItemPearlPrice; } set { maxDynamicItemPearlPrice = value; } }
    public int MaxDynamicItemGemPrice{ get { return maxDynamicItemGemPrice; } set { maxDynamicItemGemPrice = value; } }

	private List<QuestTree> activeQuestTrees = new List<QuestTree>();

	public QuestTree LastRequestedTree { get { return lastRequestedTree; } set { lastRequestedTree = value; } }
	public Quest LastRequestedQuest { get { return lastRequestedQuest; } set { lastRequestedQuest = value; } }

	/// <summary>
	/// Sums QuestsComplete across every tree, active or not. It is recomputed on each read.
	/// </summary>
	public int QuestsCompleted
	{
		get
		{
			int questsCompleted = 0;

			questTrees.HandleAction((q) =>
			{
				questsCompleted += q.QuestsComplete;
			});
			return questsCompleted;
		}
	}

	/// <summary>
	/// Initialize fills this with one handler per objective type. HasObjective, GetObjective and
	/// UpdateObjectives index it directly, so calling them before Initialize throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<Objective.ObjectiveTypes, ObjectiveHandler> objectiveHandlers = new Dictionary<Objective.ObjectiveTypes, ObjectiveHandler>();

	/// <summary>
	/// Shared request state: HasQuest and StartQuest(tree, quest) set these, and StartQuest(bool),
	/// AdvanceQuest, CompleteQuest and CancelQuest read them. RemoveActiveTree resets both to null.
	/// </summary>
	private QuestTree lastRequestedTree;
	private Quest lastRequestedQuest;
	/// <summary>
	/// An active tree with no active quest that HasQuest picked to give up its slot.
	/// StartQuest(bool) removes it from activeQuestTrees and clears this field.
	/// </summary>
	private QuestTree inactiveTree;

	/// <summary>
	/// Counts every completion in this run, including tutorial quests, and is not part of the Trees
	/// save data.
	/// </summary>
	private int questsCompleteInSession;
	public int QuestsCompleteInSession { get { return questsCompleteInSession; } }
	/// <summary>
	/// The list loaded by SetList is kept, then cleared and refilled by GetList on each save.
	/// </summary>
	private ArrayList treeData = new ArrayList();

	/// <summary>
	/// Root level of a category tree keyed by category name. Each node holds Subcategories and the
	/// Objects (items) filed directly under it.
	/// </summary>
	private Dictionary<string, DynamicQuestCategory> dynamicQuestCategories = new Dictionary<string, DynamicQuestCategory>();
	public Dictionary<string, DynamicQuestCategory> DynamicQuestCategories { get { return dynamicQuestCategories; } }

	/// <summary>
	/// Items flagged CanBeDynamicReward, collected regardless of their category or price.
	/// </summary>
	private List<Item> dynamicQuestRewards = new List<Item>();
	public List<Item> DynamicQuestRewards { get { return dynamicQuestRewards; } }

	/// <summary>
	/// Handle of the running HandleNewQuests coroutine. Null means none is running, and the
	/// coroutine sets it back to null on each exit.
	/// </summary>
	Coroutine handleNewQuests;
	#endregion

	#region UNITY FUNCTIONS
	#endregion

	#region INITIALIZATION FUNCTIONS
	public override void Initialize()
	{
		base.Initialize();

		// For an enum value X, reflection looks up a class named ObjectiveXHandler and builds it
		// with the type as its only constructor argument. If no such class is found, the base
		// ObjectiveHandler is used.
		foreach (Objective.ObjectiveTypes type in System.Enum.GetValues(typeof(Objective.ObjectiveTypes)))
		{
			var handlerType = System.Type.GetType(string.Format("Objective{0}Handler", type));
			var handler = handlerType != null ? System.Activator.CreateInstance(handlerType, new object[] { type }) as ObjectiveHandler : new ObjectiveHandler(type);
			objectiveHandlers.Add(type, handler);
		}
	}
	#endregion

	#region PUBLIC FUNCTIONS
	/// <summary>
	/// Files an item under the category path in categories. The list is consumed by SetCategory, so
	/// the caller's list is empty afterwards.
	/// </summary>
	public void AddDynamicItem(Item item, List<string> categories)
	{
		// Reward eligibility is recorded before any quest-item checks, so an item can join the
		// reward pool even when it is rejected below.
		if (item.CurrentStage.InformationData.CanBeDynamicReward)
		{
			dynamicQuestRewards.Add(item);
		}

		if (!item.CurrentStage.InformationData.CanBeDynamicQuestItem)
		{
			return;
		}

		// A purchasable item needs Data.IsPurchasable plus at least one capped price. A gem price
		// must pass IsPositive and be at most maxDynamicItemGemPrice, and a pearl price likewise
		// against maxDynamicItemPearlPrice. With caps of 500 and 10, a gem price of 600 and a
		// pearl price of 0 fail both checks, so the item is rejected.
		if (item.CurrentStage.Purchasable)
		{
			bool hasSustainable = item.Data.IsPurchasable();
			bool hasGemPrice = item.CurrentStage.StoreData.ProcessedCatalogueGemPrice.IsPositive() && item.CurrentStage.StoreData.ProcessedCatalogueGemPrice <= maxDynamicItemGemPrice;
			bool hasPearlPrice = item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive() && item.CurrentStage.StoreData.ProcessedCataloguePearlPrice <= maxDynamicItemPearlPrice;

			// The && binds before the ||. The item is dropped when it is not purchasable, or when
			// neither price qualifies.
			if (!hasSustainable || !hasGemPrice && !hasPearlPrice)
			{
				return;
			}
		}

		DynamicQuestCategory lastCategoryObject = null;
		string categoryPath = string.Empty;

		// Each pass descends one level, starting at the root dictionary and then using the
		// previous category's Subcategories.
		while (categories.IsFilled())
		{
			lastCategoryObject = SetCategory(categories, lastCategoryObject == null ? dynamicQuestCategories : lastCategoryObject.Subcategories);

			// Paths are comma-joined IDs, so IDs A then B give the paths "A" and then "A,B",
			// stored on each node as it is visited.
			categoryPath += (string.IsNullOrEmpty(categoryPath) ? string.Empty : ",") + lastCategoryObject.ID;

			lastCategoryObject.Path = categoryPath;
		}

		// The item is attached only to the deepest category of its path, not to its ancestors.
		lastCategoryObject.Objects.Add(item);
	}

	/// <summary>
	/// Returns the existing node for the first name in categories, or creates and registers one. It
	/// then removes that name so the caller's loop advances.
	/// </summary>
	public DynamicQuestCategory SetCategory(List<string> categories, Dictionary<string, DynamicQuestCategory> dictionary)
	{
		DynamicQuestCategory questCategory = null;

		if (!dictionary.ContainsKey(categories[0]))
		{
			questCategory = new DynamicQuestCategory(categories[0]);
			dictionary.Add(categories[0], questCategory);
		}
		else
		{
			questCategory = dictionary[categories[0]];
		}

		categories.RemoveAt(0);

		return questCategory;
	}

	/// <summary>
	/// Depth-first search that lists each category, at any depth, with items where at least one
	/// matches. A null match accepts any category with items. Parents come before their
	/// subcategories.
	/// </summary>
	public List<DynamicQuestCategory> GetCategories(System.Predicate<Item> match, Dictionary<string, DynamicQuestCategory> categories = null)
	{
		List<DynamicQuestCategory> matchedCategories = new List<DynamicQuestCategory>();

		if (categories == null)
		{
			categories = dynamicQuestCategories;
		}

		foreach (var category in categories.Values)
		{
			if (category.Objects.IsFilled() && (match == null || category.Objects.Find(match) != null))
			{
				matchedCategories.Add(category);
			}

			// Subcategories are searched even when the parent itself did not qualify.
			if (category.Subcategories.IsFilled())
			{
				matchedCategories.AddRange(GetCategories(match, category.Subcategories));
			}
		}

		return matchedCategories;
	}

	/// <summary>
	/// Resolves each ItemCategoryData path from the root. It then applies the same filter as
	/// GetCategories to that node and everything below it. Overlapping paths add their results
	/// again.
	/// </summary>
	public List<DynamicQuestCategory> GetSpecificCategories(System.Predicate<Item> match, params ItemCategoryData[] categoryData)
	{
		List<DynamicQuestCategory> filteredCategories = new List<DynamicQuestCategory>();

		foreach (ItemCategoryData data in categoryData)
		{
			List<string> categories = data.GetCategories();
			DynamicQuestCategory filteredCategory = null;

			// The walk stops at the first name that is missing, so a partly matching path uses the
			// deepest category found so far. If even the first name is missing, that entry
			// contributes nothing.
			while (categories.IsFilled())
			{
				var childCategories = filteredCategory == null ? dynamicQuestCategories : filteredCategory.Subcategories;
				if (!childCategories.ContainsKey(categories[0])) {
					break;
				}

				filteredCategory = childCategories[categories[0]];
				categories.RemoveAt(0);
			}

			if (filteredCategory != null)
			{
				if (filteredCategory.Objects.IsFilled() && (match == null || filteredCategory.Objects.Find(match) != null))
				{
					filteredCategories.Add(filteredCategory);
				}

				if (filteredCategory.Subcategories.IsFilled())
				{
					filteredCategories.AddRange(GetCategories(match, filteredCategory.Subcategories));
				}
			}
		}

		return filteredCategories;
	}

	/// <summary>
	/// Depth-first collection of items from every category below the given level, or from the root
	/// when categories is null. A null match returns every item.
	/// </summary>
	public List<Item> GetItems(System.Predicate<Item> match, Dictionary<string, DynamicQuestCategory> categories = null)
	{
		List<Item> matchedItems = new List<Item>();

		if (categories == null)
		{
			categories = dynamicQuestCategories;
		}

		foreach (var category in categories.Values)
		{
			if (category.Objects.IsFilled())
			{
				matchedItems.AddRange(match != null ? category.Objects.FindAll(match) : category.Objects);
			}

			if (category.Subcategories.IsFilled())
			{
				matchedItems.AddRange(GetItems(match, category.Subcategories));
			}
		}

		return matchedItems;
	}

	/// <summary>
	/// Uses the same path walk as GetSpecificCategories, but returns items from the resolved
	/// category and all of its subcategories.
	/// </summary>
	public List<Item> GetSpecificItems(System.Predicate<Item> match, params ItemCategoryData[] categoryData)
	{
		List<Item> filteredItems = new List<Item>();

		foreach (ItemCategoryData data in categoryData)
		{
			List<string> categories = data.GetCategories();
			DynamicQuestCategory filteredCategory = null;

			while (categories.IsFilled())
			{
				var childCategories = filteredCategory == null ? dynamicQuestCategories : filteredCategory.Subcategories;
				if (!childCategories.ContainsKey(categories[0]))
				{
					break;
				}

				filteredCategory = childCategories[categories[0]];
				categories.RemoveAt(0);
			}

			if (filteredCategory != null)
			{
				if (filteredCategory.Objects.IsFilled())
				{
					filteredItems.AddRange(match != null ? filteredCategory.Objects.FindAll(match) : filteredCategory.Objects);
				}

				if (filteredCategory.Subcategories.IsFilled())
				{
					filteredItems.AddRange(GetItems(match, filteredCategory.Subcategories));
				}
			}
		}

		return filteredItems;
	}

    /// <summary>
    /// Draws up to numberOfItems distinct items at random from the reward pool, after filtering it
    /// by the price limits. Asking for 3 from a pool of 2 returns 2, and zero or a negative count
    /// returns an empty list.
    /// </summary>
    public List<Item> GetDynamicQuestRewards(int numberOfItems, int maxGemPrice = 0, int maxPearlPrice = 0)
    {
		List<Item> dynamicItemsFound = new List<Item>();
		List<Item> dynamicItemPool = dynamicQuestRewards.FindAll(r =>
		{
			return r.Data.IsValidDynamicReward(maxPearlPrice, maxGemPrice);
		});

		while (numberOfItems > 0 && dynamicItemPool.IsFilled())
		{
			dynamicItemsFound.Add(dynamicItemPool.RandomEntry());
			// Removing each pick from the pool prevents the same item from being returned twice.
			dynamicItemPool.Remove(dynamicItemsFound.Last());
			numberOfItems--;
		}

		return dynamicItemsFound;
	}

	// Add a quest tree for the specified npc type.
	public void AddTree(NPC.NPCType questGiver)
    {
        // At most one tree exists per quest giver. A new tree is inserted at the index equal to
        // the giver's enum value.
        if (questTrees.Find(t => t.QuestGiver == questGiver) == null)
        {
            questTrees.Insert((int)questGiver, new QuestTree(questGiver));
        }
    }

	/// <summary>
	/// Restores one saved tree, matched by its QuestGiver number, and marks it active if it has an
	/// active quest or StartImmediately is set. Saved entries that match no tree are ignored.
	/// </summary>
	public void SetTree(Hashtable data)
    {
        QuestTree tree = questTrees.Find(t => (int)t.QuestGiver == HandleData.StringToInt(0, data.Get("QuestGiver")));

        if (tree != null)
        {
            tree.SetData(data);

            if (tree.ActiveQuest != null || tree.StartImmediately)
            {
                activeQuestTrees.Add(tree);
            }
        }
    }

	// Retrieve the quest tree corresponding to the provided npc.
	public QuestTree GetTree(NPC npc)
	{
		return questTrees.Find(t => t.QuestGiver == npc.npcType);
	}

	// Retrieve the currently active quest tree corresponding to the provided npc.
	public QuestTree GetActiveTree(NPC npc)
	{
		return activeQuestTrees.Find(t => t.QuestGiver == npc.npcType);
	}

	// Retrieve the currently active quest tree containing the provided quest.
	public QuestTree GetActiveTree(Quest quest)
	{
		return activeQuestTrees.Find(t => t.ActiveQuest == quest);
	}

	// Check if quests exist for the specified npc type and set the dialog state of the current quest for that npc type.
	//		active quest - show dialog
	//		complete quest - complete dialog
	//		fail quest - failed dialog
	//		no data - inactive dialog
	public bool HasQuest(NPC npc)
	{
		// A negative minute count from the NPC's LastQuestDate to now makes the NPC offer nothing
		// yet.
		if (!string.IsNullOrEmpty(npc.LastQuestDate))
		{
			if (TimeData.GetMinutesElapsed(npc.LastQuestDate, TimeData.DateAndTime) < 0)
			{
				return false;
			}
		}

		QuestTree tree = GetTree(npc);

		if (tree != null)
		{
			// The NPC's own active tree is preferred. inactiveTree is reset here so a stale pick
			// from an earlier call is not evicted later.
			lastRequestedTree = GetActiveTree(npc);
			inactiveTree = null;

			// If we don't have an active tree for this NPC
			if (lastRequestedTree == null)
			{
				// and we already have 3 currently active quests
				if (activeQuestTrees.Count >= Constants.MAX_ACTIVE_QUEST_TREES)
				{
					// try to find an accepted tree for this NPC that has no active quest
					inactiveTree = activeQuestTrees.Find(t => t.ActiveQuest == null && t.QuestGiver == npc.npcType);

					// otherwise, find the first accepted tree that has no active quest
					if (inactiveTree == null)
					{
						inactiveTree = activeQuestTrees.Find(t => t.ActiveQuest == null);
					}

					// and if none can be found, leave the NPC inactive
					if (inactiveTree == null)
					{
						return false;
					}
				}

				// When the cap was reached, the tree found above will be swapped out by
				// StartQuest(bool) for this NPC's tree.
				lastRequestedTree = tree;
			}
			else
			{
				// If the NPC's own active tree has no active quest, it is marked here.
				// StartQuest(bool) then removes it and adds it back to the end of the list.
				inactiveTree = activeQuestTrees.Find(t => t.ActiveQuest == null && t.QuestGiver == npc.npcType);
			}

			if (lastRequestedTree.ActiveQuest != null)
			{
				// If he has an active quest, assign it, and show either the in-progress, complete, or failed dialogs
				lastRequestedQuest = lastRequestedTree.ActiveQuest;
				// Failed takes precedence over Complete. Complete applies when either the whole
				// quest or its current objective is done; otherwise the quest is Incomplete.
				lastRequestedQuest.DialogState = lastRequestedQuest.Failed ? DialogData.DialogDataTypes.Failed :
					lastRequestedQuest.QuestComplete || lastRequestedQuest.ObjectiveComplete ? DialogData.DialogDataTypes.Complete : DialogData.DialogDataTypes.Incomplete;

				return true;
			}

			// If he doesn't have an active quest, take his next one
			lastRequestedQuest = lastRequestedTree.NextQuest;

			// If there are more quests available, show the npc's initial dialog
			if (lastRequestedQuest != null)
			{
				lastRequestedQuest.DialogState = DialogData.DialogDataTypes.Dialog;
			}

			// A tree with no NextQuest leaves lastRequestedQuest null and returns false.
			return lastRequestedQuest != null;
		}

		// Clears the request so a later StartQuest(bool) does not act on a quest from another NPC.
		lastRequestedQuest = null;
		return false;
	}

	// Check if an objective for the provided objective type exists for the specfied npc type.
	public bool HasObjective(Objective.ObjectiveTypes objectiveType, NPC npc)
	{
		return objectiveHandlers[objectiveType].HasObjective(npc);
	}

	// Retrieve the quest tree with the provided objective type and npc type.
	public QuestTree GetObjective(Objective.ObjectiveTypes objectiveType, NPC npc)
	{
		return objectiveHandlers[objectiveType].GetObjective(npc);
	}

	// Update all quests that are waiting on the provided objective type and any optional entity.
	public void UpdateObjectives(Objective.ObjectiveTypes objectiveType, Objective.UpdateTypes updateType, Entity entity = null)
	{
		objectiveHandlers[objectiveType].UpdateQuests(updateType, entity);
	}

	// Set the last requested tree and quest with the variables passed in
	// Show the new quest menu
	public void StartQuest(QuestTree tree, Quest quest)
	{
		// An existing quest on the tree is cancelled first through the shared fields. That
		// cancellation also frees the tree's slot and may start the new-quests coroutine.
		if (tree.ActiveQuest != null)
		{
			lastRequestedTree = tree;
			lastRequestedQuest = tree.ActiveQuest;
			CancelQuest();
		}

		// These assignments must come after CancelQuest, because RemoveActiveTree nulls both
		// fields.
		lastRequestedTree = tree;
		lastRequestedQuest = quest;

        (Manager<MenuManager>.Instance.Get<Menu>("DialogMenu") as DialogMenu).SetDialog(Dialog.DialogTypes.Quest);

		Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-new");
	}

	// Begin the currently requested quest
	// Notify all objectives that may want to be handled now that the quest is active
	// Update the UI
	public void StartQuest(bool startSilently = false, bool disableQuestSound = false)
	{
		// Requires lastRequestedTree and lastRequestedQuest to be set by HasQuest or
		// StartQuest(tree, quest).
		if (lastRequestedQuest.HasTutorialSteps)
		{
			Manager<TutorialManager>.Instance.AssignQuest(LastRequestedTree, lastRequestedQuest, false);
		}

		// Evicting the chosen tree before adding the requested one keeps the active count within
		// the cap.
		if (inactiveTree != null)
		{
			activeQuestTrees.Remove(inactiveTree);
			inactiveTree = null;
		}

		lastRequestedTree.ActiveQuest = lastRequestedQuest;
		// Contains keeps a tree that is already active from being listed twice.
		if (!activeQuestTrees.Contains(lastRequestedTree))
		{
			activeQuestTrees.Add(lastRequestedTree);
		}

		lastRequestedQuest.ActivateQuest(false);
		lastRequestedQuest.SetQuestState(Quest.QuestStates.Start, startSilently);

		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
		
		Manager<NotificationManager>.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.QuestIncomplete, 82800, true);
		Manager<AnalyticsManager>.Instance.SubmitDesignEvent("Player:QuestStarted:" + lastRequestedQuest.DialogID);

		if (!disableQuestSound)
		{
			Manager<AudioManager>.Instance.PlayQueue("quest-new");
		}
	}

	// If the quest is complete, complete the quest
	// Else, continue to the next objective of the quest
	// Update the UI
	public void AdvanceQuest()
	{
		if (lastRequestedQuest.QuestComplete)
		{
			CompleteQuest();
		}
		else
		{
			// The current objective is closed and its completion handled before the next objective
			// is activated.
			lastRequestedQuest.DeactivateObjective();
			lastRequestedQuest.HandleComplete();
			lastRequestedQuest.ActivateObjective(false);
			lastRequestedQuest.SetQuestState(Quest.QuestStates.Advance);

			Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
			Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-update");
		}
	}

	// Finish all objectives of the active quest
	// Remove the active quest from the provided quest giver
	// Prepare for giving a new quest.
	// Update the UI
	public void CompleteQuest()
	{
		Manager<AudioManager>.Instance.PlayQueue("quest-complete");
		Manager<AnalyticsManager>.Instance.SubmitDesignEvent("Player:QuestCompleted:" + lastRequestedQuest.DialogID);

		// The quest is marked complete and its objective closed before any counters change.
		lastRequestedQuest.Complete = true;
		lastRequestedQuest.SetQuestState(Quest.QuestStates.Complete);
		lastRequestedQuest.DeactivateObjective();
		lastRequestedQuest.HandleComplete();

		// Tutorial quests are not counted in the tree's QuestsComplete, though they still count
		// toward questsCompleteInSession.
		if (!lastRequestedQuest.Tutorial)
		{
			lastRequestedTree.QuestsComplete++;
		}

		Manager<AchievementsManager>.Instance.HandleQuestComplete();

		// The event list is taken now because RemoveActiveTree nulls lastRequestedQuest. The
		// events run only after the tree's slot has been freed.
		List<EventDelegate> eventDelegateList = lastRequestedQuest.CompleteEvents;

		++questsCompleteInSession;

		Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Quest, questsCompleteInSession);
		lastRequestedTree.ActiveQuest = null;
		RemoveActiveTree();

		EventDelegate.Execute(eventDelegateList);
        Manager<TutorialManager>.Instance.QuestCompleted();
	}

	// Remove the quest from the active quest list
	// Remove the active quest from the provided quest giver
	// Prepare for giving a new quest.
	// Update the UI
	public void CancelQuest()
	{
		// Requires a current request. It clears the tree's active quest and frees its slot the
		// same way CompleteQuest does.
		Manager<AnalyticsManager>.Instance.SubmitDesignEvent("Player:QuestCancelled:" + lastRequestedQuest.DialogID);
		lastRequestedQuest.CancelQuest();
		lastRequestedTree.ActiveQuest = null;
		RemoveActiveTree();
	}

	public void RemoveActiveTree()
	{
		// Frees the requested tree's slot, clears the shared request and refreshes the quest UI.
		// It then starts the coroutine that may fill the slot.
		activeQuestTrees.Remove(lastRequestedTree);

		lastRequestedTree = null;
		lastRequestedQuest = null;

		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
		HandleNewQuestsCheck();
	}

	public void HandleNewQuestsCheck()
	{
		// Only one HandleNewQuests run is tracked at a time.
		if (handleNewQuests == null)
		{
			handleNewQuests = StartCoroutine(HandleNewQuests());
		}
	}

	public void InitializeQuestHints()
	{
		// Runs HandleNewQuests with no waiting. Its handle is not stored, so HandleNewQuestsCheck
		// does not see this run.
		StartCoroutine(HandleNewQuests(true));
	}

	public void SetQuestItems(Dictionary<string, int> questItems)
	{
		// Only trees currently in activeQuestTrees receive the update.
		activeQuestTrees.HandleAction(t =>
		{
			t.SetQuestItems(questItems);
		});
	}

	public void SetQuestActions(Item item)
	{
		activeQuestTrees.HandleAction(t =>
		{
			t.SetQuestActions(item);
		});
	}

	public void SpawnInsectsNearPlayer(GameObject insectObject)
	{
		// The spawn point is the grid location tagged "Spawn" relative to the player's transform.
		Vector3 spawnPoint = GridData.GetGridLocation(0, Manager<GameManager>.Instance.Player.CachedTransform, "Spawn");

		Manager<GameManager>.Instance.InsectSystem.SpawnInsectByObject(insectObject, spawnPoint);
	}
	#endregion

	#region PRIVATE FUNCTIONS
	/// <summary>
	/// Fills free active slots one at a time until the cap is reached or no tree has an activatable
	/// quest. Unless instant is set, each fill waits START_NEW_QUEST_EACH_SECONDS of real time
	/// first.
	/// </summary>
	public IEnumerator HandleNewQuests(bool instant = false)
	{
		float startTime = 0f;
		float elapsed = 0f;

		DialogMenu dialogMenu = Manager<MenuManager>.Instance.Get<Menu>("DialogMenu") as DialogMenu;

		while (activeQuestTrees.Count < Constants.MAX_ACTIVE_QUEST_TREES)
		{
			startTime = Time.realtimeSinceStartup;
			elapsed = 0.0f;

			while (!instant && elapsed < Constants.START_NEW_QUEST_EACH_SECONDS)
			{
				// While a menu transition runs, the in-game menu is off, or a tutorial is active,
				// the countdown is held.
				while (Manager<MenuManager>.Instance.Transitions.Assigned || !Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<TutorialManager>.Instance.IsTutorialActive)
				{
					// A tutorial or an open new-quest dialog restarts the countdown from zero,
					// rather than just pausing it.
					if (Manager<TutorialManager>.Instance.IsTutorialActive || dialogMenu.NewQuestDialogActive)
					{
						startTime = Time.realtimeSinceStartup;
					}

					yield return new WaitForSeconds(Time.deltaTime);
				}

				// Time.realtimeSinceStartup is unaffected by Time.timeScale, so the wait runs in
				// real seconds.
				elapsed = Time.realtimeSinceStartup - startTime;
				yield return new WaitForSeconds(Time.deltaTime);
			}

			// The count is checked again because a quest may have been started during the wait.
			if (activeQuestTrees.Count >= Constants.MAX_ACTIVE_QUEST_TREES)
			{
				handleNewQuests = null;
				yield break;
			}

			List<QuestTree> activatableQuestTrees = questTrees.FindAll(t => t.HasActivatableQuest);

			if (activatableQuestTrees.IsFilled())
			{
				activeQuestTrees.Add(activatableQuestTrees.RandomEntry());
				// StartImmediately lets SetTree re-list this tree after a reload even when it has
				// no active quest yet.
				activeQuestTrees.Last().StartImmediately = true;

				Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();

				// The save is written as soon as a tree is activated.
				HandleData.SaveGame();
			}
			else
			{
				handleNewQuests = null;
				yield break;
			}
		}

		handleNewQuests = null;
	}
	#endregion

	#region HANDLE DATA
	protected override void SetData()
	{
		// Loads every saved tree first, then calls StartActiveQuest on all trees, so each tree is
		// restarted only after its data is in place.
		SetList(saveData.GetArrayList("Trees"));
	}

	void SetList(ArrayList _treeData)
	{
		treeData = _treeData;

		foreach (object o in treeData)
		{
			SetTree(o.ToHashtable());
		}

		foreach (QuestTree questTree in questTrees)
		{
			questTree.StartActiveQuest();
		}
	}

	public override void GetData(Hashtable data)
	{
		// The Trees entry is written into saveData before the base call runs.
		saveData.Set("Trees", GetList());

		base.GetData(data);
	}

	ArrayList GetList()
	{
		treeData.Clear();

		for (int i = 0; i < questTrees.Count; i++)
		{
			// Entries are stored by list index, while SetTree matches them back by QuestGiver, so
			// loading does not depend on list order.
			treeData.Set(i, questTrees[i].GetData());
		}

		return treeData;
	}
	#endregion
}
