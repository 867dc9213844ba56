/*
 * Sets up the caught popup for fish. The leaderboard and score id is "Fish_" plus the item id. The
 * length is the biting fish's length when just caught, and the stored local record otherwise.
 */
using UnityEngine;
using Pathfinding.JsonFx; 
using Parse;

public class FishCaughtPopup : CollectableCaughtPopup
{
	public override void InitializeBase()
	{
		collectableType = ItemCollectableData.CollectableTypes.Fish;

		base.InitializeBase();
	}

	public override void UpdatePanel(Item item, bool isCaught, bool retrieveScores = false)
	{
		scoreId = leaderboardId = string.Format("{0}_{1}", collectableType, item.ID);
		length = isCaught? Manager<GameManager>.Instance.FishSystem.FishBiting.FishLength : Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId);

		base.UpdatePanel(item, isCaught, retrieveScores);
	}
}
