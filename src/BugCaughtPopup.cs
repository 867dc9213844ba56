/*
 * Bug variant of the caught-collectable popup, keyed by "Bug_" plus the item ID.
 */
using UnityEngine;

public class BugCaughtPopup : CollectableCaughtPopup
{
    public override void InitializeBase()
    {
        // Set before base.InitializeBase so the base already sees the bug type.
        collectableType = ItemCollectableData.CollectableTypes.Bug;
     
        base.InitializeBase();
    }
    
    public override void UpdatePanel (Item item, bool isCaught, bool retrieveScores = false)
    {
        scoreId = leaderboardId = string.Format("{0}_{1}", collectableType, item.ID);

        // A fresh catch shows the caught insect's length; otherwise the stored local record is
        // shown.
        length = isCaught ? Manager<GameManager>.Instance.InsectSystem.CaughtInsect.Length : Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId);
        base.UpdatePanel (item, isCaught, retrieveScores);
    }
}
