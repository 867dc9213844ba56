/*
 * Shows the rewards for reaching a level. UpdateLevel must run before Enable to set levelData, and
 * it queues that level for claiming. Enable plays the preview's level-up, refreshes starter packs,
 * shows rewards and, outside the intro tutorial, the unlocks, then saves. Close claims every
 * queued level, clears the queue, opens a starter pack and may handle the premium subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpPopup : RewardPopup
{
	LocalizedObject levelLocalizedObject;

	public int HighestUnlockCount
	{
		get
		{
			// This gives the largest Unlocks.Count among levels whose unlocks are filled, and 0
			// when none are. For example, counts 2, 5 and 3 give 5.
			int highestCount = 0;

			foreach(LevelData data in Manager<LevelManager>.Instance.data.FindAll(l=>l.Unlocks.IsFilled()))
			{
				if(data.Unlocks.Count > highestCount)
					highestCount = data.Unlocks.Count;
			}

			return highestCount;
		}
	}

	LevelData levelData;
	/// <summary>
	/// Every UpdateLevel call is kept until Close, so several level-ups before closing are all
	/// claimed, while levelData holds only the last.
	/// </summary>
	List<LevelData> rewardClaimData = new List<LevelData>();

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Preview", cachedTransforms["PopupPanel"].FindChild("Content/Preview"));
		levelLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/XPBar/FillBar/LevelText").GetComponent<LocalizedObject>();
	}

	public override void Show()
	{
		base.Show();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(cachedTransforms["Preview"]);
	}

	public override void Enable()
	{
		base.Enable();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.HandleLevelUp();
	
		Manager<StarterPackManager>.Instance.UpdateStarterPacks();

		UpdateRewards(levelData.Reward);
		
		if(Manager<TutorialManager>.Instance.IntroTutorial == false)
			UpdateUnlocks(levelData.Unlocks.FindAll(u=>u.Data.IsPurchasable(true, false, false, false) && levelData.Reward.RewardedItems.Find(i=>i.ID == u.ID) == null));

		HandleData.SaveGame();
	}

	public override void Disable()
	{
		base.Disable();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(null);
	}

	public void UpdateLevel(LevelData _levelData, int _level)
	{
		levelData = _levelData;
		levelLocalizedObject.UpdateLabel(string.Empty, _level);

		rewardClaimData.Add(_levelData);
	}

	protected void UpdateUnlocks(List<Item> unlocks)
	{
		if((levelData.Reward.BadgeCount + unlocks.Count).IsNeutral())
			return;
		
		InitializeObjects<RewardBadge>(rewardBadges, levelData.Reward.BadgeCount + unlocks.Count, rewardBadgePrefab, cachedTransforms["RewardGrid"]);

		foreach(Item item in unlocks)
		{
			rewardBadges[index].UpdateBadge(item);
			index++;
		}

		// The scroll panel is reset to its start position and zero clip offset, so the grid is
		// shown from its beginning.
		rewardPanel.cachedTransform.localPosition = rewardPanelPosition;
		rewardPanel.clipOffset = Vector2.zero;
		rewardGrid.Reposition();
	}

	public void Share()
	{
		if(Manager<DataManager>.Instance.Options.ShareMessages == false)
			Close();
		else
			Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Reach, Manager<LevelManager>.Instance.Level.ToString(), FacebookManager.ScreenshotType.TakeScreenshot, this));
	}

	public override void Close()
	{
		base.Close();

		foreach(LevelData data in rewardClaimData)
		{
			Manager<LevelManager>.Instance.HandleRewards(data);
		}

		rewardClaimData.Clear();

		Manager<StarterPackManager>.Instance.OpenNewStarterPack();

		// The premium subscription is handled once the level is at or above
		// STEAM_PREMIUM_VIP_REWARD.
		if(Manager<LevelManager>.Instance.Level >= Constants.STEAM_PREMIUM_VIP_REWARD)
			Manager<SubscriptionManager>.Instance.HandlePremiumSubscription();
	}
}
