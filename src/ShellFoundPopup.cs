/*
 * Configures the collectable popup for shells. The type is set before base initialization. Each
 * panel update builds a score key from the type and item ID, shows either the caught length or the
 * local record, and targets the Shells leaderboard.
 */
using UnityEngine;

public class ShellFoundPopup : CollectableCaughtPopup 
{
	#region Main Methods
	
	public override void InitializeBase()
	{
		this.collectableType = ItemCollectableData.CollectableTypes.Shell;
		base.InitializeBase();
	}
	public override void UpdatePanel(Item item, bool isCaught, bool retrieveScores = false)
	{
		// For example, item ID 7 gives the key "Shell_7".
		this.scoreId = string.Format("{0}_{1}", this.collectableType, item.ID);
		this.length = (isCaught) ? item.CurrentStage.CollectableData.Length : Manager<LeaderboardManager>.Instance.GetLocalRecord(this.scoreId);
		this.leaderboardId = "Shells";
		
		base.UpdatePanel(item, isCaught, retrieveScores);
	}
	#endregion
}
