/*
 * A base for popups that list rewards as badges in a scrolling grid. UpdateRewards fills badges in
 * a fixed order: XP, gems, pearls, speed-ups, then items. The shared index field acts as a cursor
 * that the item overloads continue from unless reset is true. Currency badges get a double option
 * only when doubling is allowed, a rewarded video is available and the popup's ClassName is in the
 * static list. SetSurprise shows a single surprise badge instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardPopup : Popup
{
	[SerializeField]
	protected GameObject rewardBadgePrefab;
	/// <summary>
	/// Popup class names whose currency rewards may be offered doubled.
	/// </summary>
	private readonly static List<string> doubleRewardPopupList;
	protected List<RewardBadge> rewardBadges = new List<RewardBadge>();
	protected UIGrid rewardGrid;
	protected UIPanel rewardPanel;
	protected Transform rewardPanelTransform;
	protected Vector3 rewardPanelPosition = Vector3.zero;
	protected int index;

	static RewardPopup()
	{
		List<string> list = new List<string>();
		list.Add("LevelUpPopup");
		list.Add("DailyRewardPopup");
		list.Add("QuestPopup");
		list.Add("SubscriptionWeeklyRewardPopup");
		doubleRewardPopupList = list;
	}

	public override void InitializeBase()
	{
		base.InitializeBase();
		// A subclass may assign rewardPanelTransform before this call to use a different panel.
		if (rewardPanelTransform == null)
		{
			rewardPanelTransform = cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/RewardPanel");
		}
		cachedTransforms.Add("RewardGrid", rewardPanelTransform.FindChild("RewardGrid"));
		rewardPanel = cachedTransforms["RewardGrid"].parent.GetComponent<UIPanel>();
		rewardGrid = cachedTransforms["RewardGrid"].GetComponent<UIGrid>();
		// The start position is saved so each UpdateItems call can move the panel back to it.
		rewardPanelPosition = rewardPanel.cachedTransform.localPosition;
		UpdateDragCamera();
		rewardGrid.Reposition();
	}

	public override void Enable()
	{
		base.Enable();
		rewardGrid.Reposition();
	}

	protected void SetSurprise()
	{
		InitializeObjects(rewardBadges, 1, rewardBadgePrefab, cachedTransforms["RewardGrid"]);
		rewardBadges.HandleAction(delegate(RewardBadge b)
		{
			b.Disable();
		});
		rewardBadges[0].ShowSurprise();
	}

	protected void UpdateRewards(Reward reward, bool allowDoubleReward = true)
	{
		InitializeObjects(rewardBadges, reward.BadgeCount, rewardBadgePrefab, cachedTransforms["RewardGrid"]);
		rewardBadges.HandleAction(delegate(RewardBadge b)
		{
			b.Disable();
		});
		if (reward.HasReward)
		{
			index = 0;
			// For example, QuestPopup passes false for a quest that is not complete, so its
			// rewards are never doubled.
			bool canDouble = allowDoubleReward && Manager<AdvertisementManager>.Instance.HasRewardedVideo() && doubleRewardPopupList.Contains(ClassName);
			if (reward.XPReward.IsPositive())
			{
				rewardBadges[index].UpdateBadge(reward.XPReward);
				index++;
			}
			// Each present currency takes the next badge. For example, XP plus gems plus two items
			// use badges 0, 1, 2 and 3.
			if (reward.GemRewardExists)
			{
				if (canDouble)
				{
					rewardBadges[index].ShowDoubleCurrencyBadge(Currency.Types.Gems, reward);
				}
				else
				{
					rewardBadges[index].HideDoubleCurrencyBadge(Currency.Types.Gems, reward);
				}
				index++;
			}
			if (reward.PearlRewardExists)
			{
				if (canDouble)
				{
					rewardBadges[index].ShowDoubleCurrencyBadge(Currency.Types.Pearls, reward);
				}
				else
				{
					rewardBadges[index].HideDoubleCurrencyBadge(Currency.Types.Pearls, reward);
				}
				index++;
			}
			if (reward.SpeedUpRewardExists)
			{
				if (canDouble)
				{
					rewardBadges[index].ShowDoubleCurrencyBadge(Currency.Types.SpeedUps, reward);
				}
				else
				{
					rewardBadges[index].HideDoubleCurrencyBadge(Currency.Types.SpeedUps, reward);
				}
				index++;
			}
			UpdateItems(reward.RewardedItems);
		}
	}

	protected void UpdateItems(List<ItemReward> rewardedItems, bool rewarded = true, bool reset = false)
	{
		InitializeObjects(rewardBadges, rewardedItems.Count, rewardBadgePrefab, cachedTransforms["RewardGrid"]);
		if (reset)
		{
			index = 0;
			rewardBadges.HandleAction(delegate(RewardBadge b)
			{
				b.Disable();
			});
		}
		for (int i = 0; i < rewardedItems.Count; i++)
		{
			// A missing resource ID is logged and its badge left as is, but index still advances
			// so later items keep their slots.
			if (Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(rewardedItems[i].ID))
			{
				rewardBadges[index].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[rewardedItems[i].ID].Component, rewardedItems[i].Stacks, rewarded);
			}
			else
			{
				Debug.LogError("Item " + rewardedItems[i].ID + " not found in the Item Resources...");
			}
			index++;
		}
		// Returns the panel to its saved position with a zero clip offset before the grid is laid
		// out again.
		rewardPanel.cachedTransform.localPosition = rewardPanelPosition;
		rewardPanel.clipOffset = Vector2.zero;
		rewardGrid.Reposition();
	}

	protected void UpdateItems(List<string> itemRewards, bool rewarded = true, bool reset = false)
	{
		InitializeObjects(rewardBadges, itemRewards.Count, rewardBadgePrefab, cachedTransforms["RewardGrid"]);
		if (reset)
		{
			index = 0;
			rewardBadges.ForEach(delegate(RewardBadge b)
			{
				b.Disable();
			});
		}
		for (int i = 0; i < itemRewards.Count; i++)
		{
			// Each string is a resource ID shown with a stack of 1.
			rewardBadges[index].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[itemRewards[i]].Component, 1, rewarded);
			index++;
		}
		rewardPanel.cachedTransform.localPosition = rewardPanelPosition;
		rewardPanel.clipOffset = Vector2.zero;
		rewardGrid.Reposition();
	}
}
