/*
 * Keeps the scripted quests and dynamic quest templates that one NPC quest giver offers, picks the
 * next quest to hand out, and saves and restores their progress through the inherited saveData
 * table. NextQuest prefers a playable tutorial quest. If there is none, it takes a dynamic quest
 * when IsNextQuestDynamic says it is the dynamic turn or no scripted quest is playable, and
 * otherwise a random playable scripted quest. The Has... properties are not pure checks: they
 * refill lastRequestedQuests and lastRequestedDynamicQuest, which NextQuest reads right after
 * them. SetData rebuilds state from a loaded table, GetData writes it back, and StartActiveQuest
 * activates the quest SetData restored or drops it when it is no longer playable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Extensions;

[Serializable]
public class QuestTree : SavableHashtable
{
	[SerializeField]
	private NPC.NPCType questGiver;

	[SerializeField]
	private List<Quest> quests = new List<Quest>();

	[SerializeField]
	private int selectedQuest;

	/// <summary>
	/// Cached labels, reused while the array length matches quests.Count and reallocated otherwise.
	/// </summary>
	private string[] questNames;

	/// <summary>
	/// Result of the latest HasTutorialQuest or HasQuest read; NextQuest relies on it being filled
	/// by those properties just before.
	/// </summary>
	private List<Quest> lastRequestedQuests = new List<Quest>();

	/// <summary>
	/// Scratch lists reused on each save; GetData clears them before GetDynamicQuestList and
	/// GetQuestList append to them, and questData also receives the Quest of each saved dynamic
	/// quest.
	/// </summary>
	private ArrayList questData = new ArrayList();
	private ArrayList dynamicQuestData = new ArrayList();

	/// <summary>
	/// Set by HasDynamicQuest through SetNextDynamicQuest; null means no dynamic quest could be
	/// chosen.
	/// </summary>
	private DynamicQuest lastRequestedDynamicQuest;

	[SerializeField]
	private bool dynamicQuestsEnabled = true;

	[SerializeField]
	private List<DynamicQuest> dynamicQuests = new List<DynamicQuest>();

	[SerializeField]
	private int selectedDynamicQuest;

	private string[] dynamicQuestNames;

	/// <summary>
	/// DialogIDs of recently handed out dynamic quests, oldest first; HasDynamicQuest trims it and
	/// appends each new pick at the end.
	/// </summary>
	private List<string> lastUniqueDynamicQuests = new List<string>();

	private ArrayList lastUniqueDynamicQuestData = new ArrayList();

	private Quest activeQuest;

	/// <summary>
	/// Drives IsNextQuestDynamic and is restored from the QuestsComplete save key.
	/// </summary>
	private int questsComplete;

	/// <summary>
	/// Set on load when the NewQuest key is present, which GetData writes for a tree that was
	/// active without a chosen quest.
	/// </summary>
	private bool startImmediately;

	public QuestTree() { }

	public QuestTree(NPC.NPCType _questGiver)
	{
		questGiver = _questGiver;
	}

	public NPC.NPCType QuestGiver
	{
		get{ return questGiver; }
		set{ questGiver = value; }
	}

	public List<Quest> Quests
	{
		get { return quests; }
	}

	public int SelectedQuest
	{
		get{ return selectedQuest; }
		set{ selectedQuest = value; }
	}

	/// <summary>
	/// Labels are 1-based, so a first quest titled Bridge becomes "1) Bridge"; every entry is
	/// rewritten on each read so title edits show up.
	/// </summary>
	public string[] QuestNames
	{
		get
		{
			if(questNames == null || questNames.Length != quests.Count)
			{
				questNames = new string[quests.Count];
			}

			for(int i=0; i<quests.Count; i++)
			{
				questNames[i] = (i + 1) +") "+ quests[i].Title;
			}

			return questNames;
		}
	}

	public bool DynamicQuestsEnabled
	{
		get{ return dynamicQuestsEnabled; }
		set{ dynamicQuestsEnabled = value; }
	}

	public List<DynamicQuest> DynamicQuests
	{
		get { return dynamicQuests; }
	}

	/// <summary>
	/// History length used to avoid repeats, capped at five: 3 dynamic quests give 3, 8 give 5.
	/// </summary>
	public int UniqueDynamicQuestsOnARow
	{
		get
		{
			return dynamicQuests.Count < 5 ? dynamicQuests.Count : 5;
		}
	}

	public int SelectedDynamicQuest
	{
		get{ return selectedDynamicQuest; }
		set{ selectedDynamicQuest = value; }
	}

	public string[] DynamicQuestNames
	{
		get
		{
			if(dynamicQuestNames == null || dynamicQuestNames.Length != dynamicQuests.Count)
			{
				dynamicQuestNames = new string[dynamicQuests.Count];
			}

			for(int i=0; i<dynamicQuests.Count; i++)
			{
				dynamicQuestNames[i] = (i + 1) +") "+ dynamicQuests[i].Title;
			}

			return dynamicQuestNames;
		}
	}

	public Quest ActiveQuest
	{
		get { return activeQuest;}
		set { activeQuest = value;}
	}

	public int QuestsComplete
	{
		get { return questsComplete;}
		set { questsComplete = value;}
	}

	public bool StartImmediately
	{
		get { return startImmediately;}
		set { startImmediately = value;}
	}

	public string DisplayName
	{
		get { return questGiver.ToString(); }
	}

	/// <summary>
	/// A quest counts as playable only when it is not null, the giver NPC is found, that NPC's
	/// dialog holds a Quest dialog with the quest's DialogID, and the quest itself reports
	/// IsPlayable.
	/// </summary>
	public bool IsPlayable(Quest quest)
	{
		var npc = Manager<GameManager>.Instance.GetNPC(questGiver);
		return quest != null && npc != null && npc.Dialog.HasDialog(Dialog.DialogTypes.Quest, quest.DialogID) && quest.IsPlayable;
	}

	/// <summary>
	/// Keeps only playable tutorial quests so NextQuest can return the first of them.
	/// </summary>
	public bool HasTutorialQuest
	{
		get
		{
			lastRequestedQuests = quests.FindAll(q => q.Tutorial && IsPlayable (q));

			return lastRequestedQuests.IsFilled();
		}
	}

	/// <summary>
	/// Overwrites lastRequestedQuests with every playable scripted quest, the list NextQuest picks
	/// from at random when no tutorial or dynamic quest wins.
	/// </summary>
	public bool HasQuest
	{
		get
		{
			lastRequestedQuests = quests.FindAll(q => IsPlayable (q));

			return lastRequestedQuests.IsFilled();
		}
	}

	public bool HasDynamicQuest
	{
		get
		{
			// HasQuest runs before the early return so lastRequestedQuests is refreshed for
			// NextQuest either way. Dynamic quests are refused when disabled globally or for this
			// tree, or when it is not the dynamic turn and a scripted quest is playable.
			bool hasQuest = HasQuest;
			if(!Constants.DYNAMIC_QUESTS_ENABLED || !dynamicQuestsEnabled || (!IsNextQuestDynamic && hasQuest)) return false;

			// Drops the oldest history entries until the list is shorter than the cap, leaving
			// room for this pick: with a cap of 5 and 5 entries one is dropped; with no dynamic
			// quests the cap is 0 and the history is emptied.
			while(lastUniqueDynamicQuests.Count > 0 && lastUniqueDynamicQuests.Count >= UniqueDynamicQuestsOnARow)
			{
				lastUniqueDynamicQuests.RemoveAt(0);
			}

			lastRequestedDynamicQuest = null;

			// First pass, picked at random: enabled templates not in the recent history whose
			// first objective type is not already used by the active dynamic quest of any active
			// quest tree.
			var _dynamicQuests = new List<DynamicQuest>(dynamicQuests.FindAll(q => q.Enabled && Manager<QuestManager>.Instance.ActiveQuestTrees.Find(t => t.ActiveQuest != null && t.ActiveQuest.DynamicQuest != null && t.ActiveQuest.DynamicQuest.Objectives[0].ObjectiveType == q.Objectives[0].ObjectiveType) == null && !lastUniqueDynamicQuests.Contains(q.DialogID)));
			SetNextDynamicQuest(_dynamicQuests);

			// When no fresh candidate is available, a quest from the history is repeated, taking
			// candidates in history order rather than at random.
			if(lastRequestedDynamicQuest == null)
			{
				_dynamicQuests = new List<DynamicQuest>(dynamicQuests.FindAll(q => q.Enabled && lastUniqueDynamicQuests.Contains(q.DialogID)));
				//Order the repeatable dynamic quests according to the list of last quests
				lastUniqueDynamicQuests.ForEach(d => _dynamicQuests.Reposition(_dynamicQuests.Find(q => q.DialogID == d), lastUniqueDynamicQuests.IndexOf(d)));
				SetNextDynamicQuest(_dynamicQuests, false);
			}

			// Moves the chosen DialogID to the end of the history so it becomes the most recent
			// entry and is excluded from the first pass next time.
			if(lastRequestedDynamicQuest != null)
			{
				lastUniqueDynamicQuests.SafelyRemove(lastRequestedDynamicQuest.DialogID);

				lastUniqueDynamicQuests.Add(lastRequestedDynamicQuest.DialogID);
			}

			return lastRequestedDynamicQuest != null;
		}
	}

	public bool HasActivatableQuest
	{
		get
		{
			NPC npc = Manager<GameManager>.Instance.GetNPC(questGiver);

			// True only for a main-role NPC that has introduced itself, is active in the scene,
			// has a quest in its dialog, and whose giver has no tree among the QuestManager's
			// active quest trees.
			return npc != null && npc.Role == NPC.NPCRole.Main &&
				npc.Dialog.HasIntroduced && Manager<QuestManager>.Instance.ActiveQuestTrees.Find(q => q.QuestGiver == questGiver) == null &&
				npc.Dialog.HasQuest && npc.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Draws candidates until one is available for this giver, removing each unavailable one from
	/// the passed list; it does nothing if a quest is already chosen and leaves the field null when
	/// the list runs out.
	/// </summary>
	private void SetNextDynamicQuest(List<DynamicQuest> _dynamicQuests, bool isRandom = true)
	{
		while(lastRequestedDynamicQuest == null && _dynamicQuests.IsFilled())
		{
			DynamicQuest newDynamicQuest = isRandom ? _dynamicQuests.RandomEntry() : _dynamicQuests[0];
			if(newDynamicQuest.IsAvailable(questGiver))
			{
				lastRequestedDynamicQuest = newDynamicQuest;
			}
			else
			{
				_dynamicQuests.Remove(newDynamicQuest);
			}
		}
	}

	public Quest NextQuest
	{
		get
		{
			// Order matters: HasTutorialQuest fills lastRequestedQuests, and when it finds none,
			// HasDynamicQuest refills it through HasQuest before the final fallback reads it. A
			// dynamic pick returns a new Quest from CreateQuest rather than a stored one.
			if(HasTutorialQuest) return lastRequestedQuests[0];
			if(HasDynamicQuest) return lastRequestedDynamicQuest.CreateQuest();
			if(lastRequestedQuests.IsFilled()) return lastRequestedQuests.RandomEntry();
			return null;
		}
	}

	public bool IsNextQuestDynamic
	{
		get
		{
			// Replays the completed count through a cycle of three scripted quests then one
			// dynamic quest. Traced: 0 to 2 completions give false, 3 gives true, 4 to 6 give
			// false, 7 gives true, so the result is true when questsComplete modulo 4 is 3.
			bool result = false;
			int tempQuestsComplete = 0;
			int inverseRepeatFrequency = 0;

			while(questsComplete > tempQuestsComplete)
			{
				tempQuestsComplete++;

				inverseRepeatFrequency++;

				if(inverseRepeatFrequency == (result ? 1 : 3))
				{
					result = !result;
					inverseRepeatFrequency = 0;
				}
			}

			return result;
		}
	}

	public string LocalizedTitle
	{
		get
		{
			// Looks up the TITLE entry under the giver's QuestManager path and the active quest's
			// DialogID, passing FormattedTitle along, then runs the text through
			// ProcessDynamicQuest; activeQuest must be set.
			return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/QuestManager/"+ QuestGiver, activeQuest.DialogID, "TITLE", FormattedTitle).ProcessDynamicQuest(activeQuest.DynamicQuest);
		}
	}

	public string LocalizedDescription
	{
		get
		{
			// Uses the first current objective's own entry, keyed by its ObjectiveID and run
			// through ProcessNPCs, when that objective overrides the description with non-empty
			// text. Otherwise it uses the quest's DESCRIPTION entry run through
			// ProcessDynamicQuest.
			return activeQuest.CurrentObjectives[0].OverrideDescription && !string.IsNullOrEmpty(activeQuest.CurrentObjectives[0].Description) ?
				Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/QuestManager/"+ QuestGiver, activeQuest.DialogID, activeQuest.CurrentObjectives[0].ObjectiveID, FormattedDescription).ProcessNPCs() :
				Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/QuestManager/"+ QuestGiver, activeQuest.DialogID, "DESCRIPTION", FormattedDescription).ProcessDynamicQuest(activeQuest.DynamicQuest);
		}
	}

	public string FormattedTitle
	{
		get
		{
			return activeQuest.Title.ProcessNPCs();
		}
	}

	public string FormattedDescription
	{
		get
		{
			return activeQuest.FormattedDescription;
		}
	}

	public Quest AddQuest(int index)
	{
		// Inserts a blank quest at index, shifting later ones down, and selects the new entry.
		quests.Insert(index, new Quest());
		selectedQuest = index;

		return quests[index];
	}

	public void RemoveQuest(int index)
	{
		quests.RemoveAt(index);

		// Selection changes only when the removed entry was the last one; otherwise the same index
		// now points at the following quest.
		if(index >= quests.Count)
		{
			selectedQuest = IntExtensions.Min(index-1, 0);
		}
	}

	public void SetQuest(Hashtable data)
	{
		// Entries whose ID matches no quest, scripted or dynamic, are ignored.
		Quest quest = FindQuest(data.Get("ID"));

		if(quest != null)
			quest.SetData(data);
	}

	public DynamicQuest AddDynamicQuest(int index)
	{
		dynamicQuests.Insert(index, new DynamicQuest());
		selectedDynamicQuest = index;

		return dynamicQuests[index];
	}

	public void RemoveDynamicQuest(int index)
	{
		dynamicQuests.RemoveAt(index);

		if(index >= dynamicQuests.Count)
		{
			selectedDynamicQuest = IntExtensions.Min(index-1, 0);
		}
	}

	public void SetDynamicQuest(Hashtable data)
	{
		DynamicQuest dynamicQuest = dynamicQuests.Find(q => q.DialogID == data.Get("ID"));

		if(dynamicQuest != null)
			dynamicQuest.SetData(data);
	}

	public Quest FindQuest(string dialogID)
	{
		// Scripted quests are searched first; a DialogID found only among dynamic quests yields
		// that dynamic quest's Quest, so saved entries and the ActiveQuest key can point at either
		// kind.
		var quest = quests.Find(q => q.DialogID == dialogID);
		if(quest == null)
		{
			var dynamicQuest = dynamicQuests.Find(q => q.DialogID == dialogID);
			return dynamicQuest != null ? dynamicQuest.Quest : null;
		}

		return quest;
	}

	public DynamicQuest FindDynamicQuest(string dialogID)
	{
		var dynamicQuest = dynamicQuests.Find(q => q.DialogID == dialogID);

		return dynamicQuest != null ? dynamicQuest : null;
	}

	public void SetQuestItems(Dictionary<string, int> questItems)
	{
		if(activeQuest != null)
			activeQuest.SetQuestItems(questItems);
	}

	public void SetQuestActions(Item item)
	{
		if(activeQuest != null)
			activeQuest.SetQuestActions(item);
	}

	public void Clear()
	{
		dynamicQuests.Clear(q => q.Clear ());
		quests.Clear(q => q.Clear ());
	}
		
	protected override void SetData()
	{
		questsComplete = HandleData.StringToInt(0, saveData.Get ("QuestsComplete"));

		// Dynamic quests are restored first, then the Quests list, which also holds entries for
		// dynamic quests' Quest objects reached through FindQuest.
		if(saveData.ContainsKey("DynamicQuests"))
			SetDynamicQuestList(saveData.GetArrayList("DynamicQuests"));

		if(saveData.ContainsKey("Quests"))
			SetQuestList(saveData.GetArrayList("Quests"));

		// HandleAvailable runs on every dynamic quest only after both lists are loaded.
		dynamicQuests.HandleAction(q => q.HandleAvailable ());

		// The active quest is resolved after the lists, so the object it points at already carries
		// its loaded data.
		if(saveData.ContainsKey("ActiveQuest"))
		{
			activeQuest = FindQuest(saveData.Get("ActiveQuest"));
		}

		if(saveData.ContainsKey("NewQuest"))
		{
			startImmediately = true;
		}
	}

	public void StartActiveQuest()
	{
		// A restored quest that is no longer playable is dropped instead of started. An already
		// started tutorial quest is handed to the TutorialManager before ActivateQuest, and
		// Updated flags on current objectives are reset afterwards.
		if(activeQuest == null) return;

		if(IsPlayable(activeQuest))
		{
			if(activeQuest.Tutorial && activeQuest.TutorialStarted)
			{
				Manager<TutorialManager>.Instance.AssignQuest(this, activeQuest);
			}
			activeQuest.ActivateQuest();
			activeQuest.CurrentObjectives.ForEach(o => o.Updated = false);
		}
		else
		{
			activeQuest = null;
		}
	}

	private void SetDynamicQuestList(ArrayList _dynamicQuestData)
	{
		this.dynamicQuestData = _dynamicQuestData;

		foreach(var d in dynamicQuestData)
		{
			SetDynamicQuest(d.ToHashtable());
		}
	}

	private void SetQuestList(ArrayList _questData)
	{
		this.questData = _questData;

		foreach(var d in questData)
		{
			SetQuest(d.ToHashtable());
		}
	}

	public override Hashtable GetData()
	{
		// Both scratch lists are cleared first because the list builders append to them; without
		// this each save would repeat earlier entries. Dynamic quests are gathered before scripted
		// ones, so their Quest entries come first in Quests.
		questData.Clear();

		dynamicQuestData.Clear();

		// QuestGiver is written only for enum values above 0, and QuestsComplete only when
		// positive.
		saveData.SetIf("QuestGiver", (int) questGiver, (int) questGiver > 0);
		saveData.SetIf("QuestsComplete", questsComplete, questsComplete > 0);

		var dqd = GetDynamicQuestList();
		saveData.SetIf("DynamicQuests", dqd, dqd.IsFilled());

		saveData.SetIf("LastUniqueDynamicQuests", GetUniqueDynamicQuestsList(), lastUniqueDynamicQuests.IsFilled());

		var qd = GetQuestList();
		saveData.SetIf("Quests", qd, qd.IsFilled());

		// With an active quest its DialogID is saved. Without one, NewQuest marks a tree that
		// QuestManager still lists as active, and SetData turns that flag into StartImmediately.
		if(activeQuest != null)
		{
			saveData.Set("ActiveQuest", activeQuest.DialogID);
			saveData.SafelyRemove("NewQuest");
		}
		else
		{
			if(Manager<QuestManager>.Instance.ActiveQuestTrees.Contains(this))
			{
				saveData.Set("NewQuest", true);
			}
			else
			{
				saveData.SafelyRemove("NewQuest");
			}
			saveData.SafelyRemove("ActiveQuest");
		}

		return base.GetData();
	}

	private void SetUniqueDynamicQuestsList(ArrayList _lastUniqueDynamicQuestData)
	{
		this.lastUniqueDynamicQuestData = _lastUniqueDynamicQuestData;

		foreach(var d in lastUniqueDynamicQuestData)
		{
			lastUniqueDynamicQuests.Add(d.ToString ());
		}
	}

	/// <summary>
	/// Only dynamic quests whose GetData returns a table are saved, and each of them also adds its
	/// Quest's data to questData.
	/// </summary>
	private ArrayList GetDynamicQuestList()
	{
		for(int i=0; i<dynamicQuests.Count; i++)
		{
			Hashtable dq = dynamicQuests[i].GetData ();
			if(dq != null)
			{
				dynamicQuestData.Add(dq);
				questData.Add (dynamicQuests[i].Quest.GetData ());
			}
		}

		return dynamicQuestData;
	}

	private ArrayList GetQuestList()
	{
		for(int i=0; i<quests.Count; i++)
		{
			Hashtable q = quests[i].GetData ();
			if(q != null)
				questData.Add(q);
		}

		return questData;
	}

	/// <summary>
	/// Rebuilds the stored history from lastUniqueDynamicQuests, keeping its oldest-first order.
	/// </summary>
	private ArrayList GetUniqueDynamicQuestsList()
	{
		lastUniqueDynamicQuestData.Clear();

		for(int i=0; i<lastUniqueDynamicQuests.Count; i++)
		{
			lastUniqueDynamicQuestData.Set(i, lastUniqueDynamicQuests[i]);
		}

		return lastUniqueDynamicQuestData;
	}
}
