/*
 * Shows the giver of the current quest tree as an NPC head, with New, Updated and Complete badges.
 * On the first UpdateQuest call, it creates one head per NPC type under the button and hides them
 * all. After that, each call shows the head for the tree's quest giver, enables or disables the
 * button, and sets the badges from the active quest's state. SelectQuest passes the tree and its
 * active quest to the quest manager and opens the quest popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quest button.
/// </summary>
public class QuestButton : UIObject {
	#region Main Attributes
	/// <summary>
	/// The quest tree.
	/// </summary>
	private QuestTree questTree;

	/// <summary>
	/// The active quest head.
	/// </summary>
	private Transform activeQuestHead;

	/// <summary>
	/// The quest heads.
	/// </summary>
	private Dictionary<NPC.NPCType, Transform> questHeads = new Dictionary<NPC.NPCType, Transform>();
	#endregion

	#region Properties
	/// <summary>
	/// Holds the tree most recently passed to UpdateQuest, and null when there is none.
	/// </summary>
	public QuestTree QuestTree {
		get {
			return questTree;
		}
	}
	#endregion

	#region Main Methods
	/// <summary>
	/// Initializes the base.
	/// </summary>
	public override void InitializeBase() {
		base.InitializeBase();
		
		cachedTransforms.Add("New", CachedTransform.FindChild("New"));
		cachedTransforms.Add("Updated", CachedTransform.FindChild("Updated"));
		cachedTransforms.Add("Complete", CachedTransform.FindChild("Complete"));
		// The button starts hidden until a quest tree is assigned.
		Hide();
	}

	/// <summary>
	/// Initializes the quest heads.
	/// </summary>
	private void InitializeQuestHeads() {
		foreach(var npc in Manager<GameManager>.Instance.NPCs.Values) {
			// Dictionary.Add throws if two NPCs share an npcType.
			questHeads.Add(npc.npcType, (Instantiate(npc.QuestHeadPrefab) as GameObject).transform);

			// The prefab's local transform is captured before reparenting and restored afterwards.
			// Without this, reparenting would alter its local values relative to the button.
			var originalTransform = new OriginalTransform(questHeads[npc.npcType], true);
			questHeads[npc.npcType].parent = CachedTransform;
			originalTransform.RestoreLocal(questHeads[npc.npcType]);

			questHeads[npc.npcType].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Updates the quest.
	/// </summary>
	/// <param name="_questTree">Quest tree.</param>
	public void UpdateQuest(QuestTree _questTree) {
		if(questHeads.IsEmpty()) {
			InitializeQuestHeads();
		}

		// Heads are swapped and the button is toggled only when the tree changes. The badges below
		// are refreshed on every call.
		if(questTree != _questTree) {
			questTree = _questTree;
			
			if(questTree != null) {
				if(activeQuestHead != null) {
					activeQuestHead.gameObject.SetActive(false);
				}
				
				// The quest giver must be one of the NPC types added in InitializeQuestHeads, or
				// the indexer throws.
				activeQuestHead = questHeads[questTree.QuestGiver];
				activeQuestHead.gameObject.SetActive(true);
				Enable();
			}
			else {
				if(activeQuestHead != null) {
					activeQuestHead.gameObject.SetActive(false);
					activeQuestHead = null;
				}

				Disable();
			}
		}
		
		if(Enabled) {
			if(questTree != null) {
				// New shows while the tree has no active quest.
				cachedTransforms["New"].gameObject.SetActive(questTree.ActiveQuest == null);
				
				if(questTree.ActiveQuest != null && questTree.ActiveQuest.ObjectiveComplete) {
					// The sound plays only on the call where Complete goes from hidden to shown,
					// not on every refresh.
					if(!cachedTransforms["Complete"].gameObject.activeSelf) {
						cachedTransforms["Complete"].gameObject.SetActive(true);
						Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-complete");
					}
				}
				else {
					cachedTransforms["Complete"].gameObject.SetActive(false);
				}

				// Updated and its sound are driven by the flags alone, so the sound plays on every
				// call while the objective stays updated and incomplete.
				if(questTree.ActiveQuest != null && !questTree.ActiveQuest.ObjectiveComplete && questTree.ActiveQuest.ObjectiveUpdated) {
					cachedTransforms["Updated"].gameObject.SetActive(true);
					Manager<AudioManager>.Instance.PlayDelayed("quest", "quest-update");
				}
				else {
					cachedTransforms["Updated"].gameObject.SetActive(false);
				}
			}
			else {
				Disable();
			}
		}
	}
	
	/// <summary>
	/// Select the quest.
	/// </summary>
	public void SelectQuest() {
		// Requires a non-null questTree, because ActiveQuest is read from it.
		Manager<QuestManager>.Instance.LastRequestedTree = questTree;
		Manager<QuestManager>.Instance.LastRequestedQuest = questTree.ActiveQuest;
		
		Manager<MenuManager>.Instance.Set<Popup>("QuestPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}
	#endregion
}
