/*
 * Presents the quest that QuestManager last requested. It shows a new-quest greeting when none is
 * set, the objectives and title while the quest is active, or the completed title, plus the
 * rewards and the quest giver's NPC figure. Show runs UpdateQuest first to copy the reward, state
 * and dynamic quest into fields, then UpdateFeedback, which reads that state to toggle the content
 * sections. LastRequestedTree must be set in every case, since the NPC lookups read it even when
 * no quest is requested. Close pays out a completed quest's reward and clears both QuestManager
 * references.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestPopup : RewardPopup
{
	[SerializeField]
	private GameObject objectiveBadgePrefab;
	private Quest.QuestStates questState = Quest.QuestStates.Active;
	private UIGrid objectiveGrid;
	private UILabel activeTitleLabel;
	private UILabel activeDescriptionLabel;
	private UILabel completedTitleLabel;
	private UILabel npcNameLabel;
	private UILabel skipPearlPriceLabel;
	private LocalizedObject activeDescriptionLocalizedObject;
	private LocalizedObject newQuestLocalizedObject;
	private Reward reward;
	private DynamicQuest dynamicQuest;
	private List<ObjectiveBadge> objectiveBadges = new List<ObjectiveBadge>();
	private Transform npcPopupObject;

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("New", cachedTransforms["PopupPanel"].FindChild("Content/New"));
		cachedTransforms.Add("Active", cachedTransforms["PopupPanel"].FindChild("Content/Active"));
		cachedTransforms.Add("Resignable", cachedTransforms["PopupPanel"].FindChild("Content/Resignable"));
		cachedTransforms.Add("NotResignable", cachedTransforms["PopupPanel"].FindChild("Content/NotResignable"));
		cachedTransforms.Add("Completed", cachedTransforms["PopupPanel"].FindChild("Content/Completed"));
		cachedTransforms.Add("CompletedTitle", cachedTransforms["Completed"].FindChild("Title"));
		cachedTransforms.Add("ObjectiveGrid", cachedTransforms["Active"].FindChild("ObjectiveGrid"));
		cachedTransforms.Add("SkipPearlPrice", cachedTransforms["Resignable"].FindChild("SkipButton/Price/Content"));
		cachedTransforms.Add("Pearl", cachedTransforms["SkipPearlPrice"].FindChild("Pearl"));
		cachedTransforms.Add("Gem", cachedTransforms["SkipPearlPrice"].FindChild("Gem"));
		activeTitleLabel = cachedTransforms["Active"].FindChild("Title").GetComponent<UILabel>();
		activeDescriptionLabel = cachedTransforms["Active"].FindChild("Description").GetComponent<UILabel>();
		completedTitleLabel = cachedTransforms["Completed"].FindChild("Title/Title").GetComponent<UILabel>();
		npcNameLabel = cachedTransforms["PopupPanel"].FindChild("Content/NPCName").GetComponent<UILabel>();
		skipPearlPriceLabel = cachedTransforms["SkipPearlPrice"].FindChild("Price").GetComponent<UILabel>();
		activeDescriptionLocalizedObject = cachedTransforms["Active"].FindChild("Description").GetComponent<LocalizedObject>();
		newQuestLocalizedObject = cachedTransforms["New"].FindChild("Description").GetComponent<LocalizedObject>();
		objectiveGrid = cachedTransforms["ObjectiveGrid"].GetComponent<UIGrid>();
		// Each objective badge is told its own list position once, here.
		InitializeObjects(objectiveBadges, Constants.MAX_OBJECTIVES, objectiveBadgePrefab, cachedTransforms["ObjectiveGrid"]);
		objectiveBadges.ForEach(delegate(ObjectiveBadge o)
		{
			o.Initialize(objectiveBadges.IndexOf(o));
		});
	}

	public override void Show()
	{
		UpdateQuest();
		base.Show();
		UpdateFeedback();
		objectiveGrid.Reposition();
	}

	public void UpdateQuest()
	{
		if (Manager<QuestManager>.Instance.LastRequestedQuest != null)
		{
			reward = Manager<QuestManager>.Instance.LastRequestedQuest.CurrentReward;
			questState = Manager<QuestManager>.Instance.LastRequestedQuest.QuestState;
			// Kept only for dynamic quests, so Close can clear it after completion.
			dynamicQuest = (Manager<QuestManager>.Instance.LastRequestedQuest.IsDynamic ? Manager<QuestManager>.Instance.LastRequestedQuest.DynamicQuest : null);
			switch (questState)
			{
			case Quest.QuestStates.Complete:
				// A completed quest shows no objectives: every badge gets null.
				objectiveBadges.ForEach(delegate(ObjectiveBadge b)
				{
					b.UpdateBadge(null);
				});
				break;
			default:
				objectiveBadges.ForEach(delegate(ObjectiveBadge b)
				{
					// Badge i shows objective i, or null past the end. For example, two objectives
					// fill badges 0 and 1 and blank the rest.
					b.UpdateBadge((Manager<QuestManager>.Instance.LastRequestedQuest.Objectives.Count > objectiveBadges.IndexOf(b)) ? Manager<QuestManager>.Instance.LastRequestedQuest.Objectives[objectiveBadges.IndexOf(b)] : null);
				});
				break;
			}
			// Doubling of currency rewards is offered only for a completed quest.
			UpdateRewards(reward, questState == Quest.QuestStates.Complete);
		}
		else
		{
			// With no quest requested, questState keeps its previous value and the reward area
			// shows one surprise badge.
			SetSurprise();
		}
		UpdateNPC();
		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
	}

	public void UpdateNPC()
	{
		// The previous NPC figure is unparented and hidden before the current quest giver's figure
		// is attached. Setting Transform.parent keeps the world placement, so the local values
		// captured beforehand are reapplied with RestoreLocal after each move.
		if (npcPopupObject != null)
		{
			OriginalTransform originalTransform = new OriginalTransform(npcPopupObject, true);
			npcPopupObject.parent = null;
			originalTransform.RestoreLocal(npcPopupObject);
			npcPopupObject.gameObject.SetActive(false);
		}
		npcPopupObject = Manager<GameManager>.Instance.GetNPC(Manager<QuestManager>.Instance.LastRequestedTree.QuestGiver).PopupObject;
		OriginalTransform originalTransform2 = new OriginalTransform(npcPopupObject, true);
		npcPopupObject.parent = cachedTransforms["PopupPanel"].FindChild("Content");
		originalTransform2.RestoreLocal(npcPopupObject);
		npcPopupObject.gameObject.SetActive(true);
	}

	public void UpdateFeedback()
	{
		npcNameLabel.text = Manager<GameManager>.Instance.GetNPC(Manager<QuestManager>.Instance.LastRequestedTree.QuestGiver).LocalizedDisplayName;
		cachedTransforms["New"].gameObject.SetActive(Manager<QuestManager>.Instance.LastRequestedQuest == null);
		cachedTransforms["Active"].gameObject.SetActive(Manager<QuestManager>.Instance.LastRequestedQuest != null && questState != Quest.QuestStates.Complete);
		// Resigning needs a quest that is not complete, whose objective is unfinished and which is
		// not a tutorial. NotResignable shows in every other case, including when there is no
		// quest.
		bool resignable = Manager<QuestManager>.Instance.LastRequestedQuest != null && questState != Quest.QuestStates.Complete && !Manager<QuestManager>.Instance.LastRequestedQuest.ObjectiveComplete && !Manager<QuestManager>.Instance.LastRequestedQuest.Tutorial;
		cachedTransforms["Resignable"].gameObject.SetActive(resignable);
		cachedTransforms["NotResignable"].gameObject.SetActive(!resignable);
		cachedTransforms["Completed"].gameObject.SetActive(Manager<QuestManager>.Instance.LastRequestedQuest != null && questState == Quest.QuestStates.Complete);
		if (resignable)
		{
			// Only the icon for the currency that Skip will charge is shown.
			cachedTransforms["Pearl"].gameObject.SetActive(BuildProfile.Instance.PearlsActive);
			cachedTransforms["Gem"].gameObject.SetActive(!BuildProfile.Instance.PearlsActive);
		}
		if (Manager<QuestManager>.Instance.LastRequestedQuest == null)
		{
			// The new-quest text is filled with the NPC's display name. Everything after this
			// needs a quest, hence the early return.
			newQuestLocalizedObject.UpdateLabel(string.Empty, Manager<GameManager>.Instance.GetNPC(Manager<QuestManager>.Instance.LastRequestedTree.QuestGiver).LocalizedDisplayName);
			return;
		}
		// This is the same amount Skip charges: the cost as is with pearls, and times 250
		// otherwise. For example, a cost of 2 shows 500 gems.
		skipPearlPriceLabel.text = (Manager<QuestManager>.Instance.LastRequestedQuest.SkipPearlCost * ((!BuildProfile.Instance.PearlsActive) ? 250 : 1)).ToString();
		switch (questState)
		{
		case Quest.QuestStates.Complete:
			completedTitleLabel.text = Manager<QuestManager>.Instance.LastRequestedTree.LocalizedTitle;
			// Re-centred after the title text changes.
			cachedTransforms["CompletedTitle"].GetComponent<CenterContent>().Center();
			break;
		default:
			activeTitleLabel.text = Manager<QuestManager>.Instance.LastRequestedTree.LocalizedTitle;
			// A finished objective swaps the tree description for a localized line carrying the
			// NPC name.
			if (Manager<QuestManager>.Instance.LastRequestedQuest.ObjectiveComplete)
			{
				activeDescriptionLocalizedObject.UpdateLabel(string.Empty, Manager<GameManager>.Instance.GetNPC(Manager<QuestManager>.Instance.LastRequestedTree.QuestGiver).LocalizedDisplayName);
			}
			else
			{
				activeDescriptionLabel.text = Manager<QuestManager>.Instance.LastRequestedTree.LocalizedDescription;
			}
			break;
		}
	}

	public void Continue()
	{
		Close();
	}

	public void Skip()
	{
		// Charges the amount shown on the skip label; the quest completes only if
		// HandleTransaction reports success.
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems, Manager<QuestManager>.Instance.LastRequestedQuest.SkipPearlCost * ((!BuildProfile.Instance.PearlsActive) ? 250 : 1)))
		{
			Manager<QuestManager>.Instance.CompleteQuest();
		}
	}

	public override void Close()
	{
		// Does nothing unless the in-game menu or the world map menu is enabled, so the popup
		// stays open otherwise.
		if (Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
		{
			base.Close();
			// A completed quest's reward is paid and its dynamic quest cleared after the base
			// close.
			if (questState == Quest.QuestStates.Complete)
			{
				if (reward != null)
				{
					reward.HandleReward();
				}
				if (dynamicQuest != null)
				{
					dynamicQuest.Clear();
				}
			}
			// Both fields and both QuestManager references are reset, so no state carries over to
			// the next quest.
			reward = null;
			dynamicQuest = null;
			Manager<QuestManager>.Instance.LastRequestedTree = null;
			Manager<QuestManager>.Instance.LastRequestedQuest = null;
		}
	}
}
