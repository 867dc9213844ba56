/*
 * Confirms a received starter pack by showing its title and rewards, and lets the player share it
 * through the Facebook share popup.
 */
using UnityEngine;

public class StarterPackReceivedPopup : RewardPopup 
{
	#region Variables

	StarterPack starterPack = null;
	#endregion

	#region Main Methods
	
	public StarterPack StarterPack { set { this.starterPack = value; } }
	
	public override void Enable()
	{
		base.Enable();
		
		this.UpdateInformation();
		this.UpdateRewards(this.starterPack.Reward);
	}

	public void UpdateInformation()
	{
		this.cachedTransforms["TitleBar"].GetComponent<UILabel>().text = this.starterPack.LocalizedTitle;
	}
	
	public void Share()
	{
		// When the share-messages option is off the popup just closes. Otherwise FacebookManager
		// runs the share popup coroutine for this pack's ID, taking a screenshot and passing this
		// popup along.
		if (!Manager<DataManager>.Instance.Options.ShareMessages) {
			this.Close();
			return;
		}
		
		Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Unlock, this.starterPack.ID, FacebookManager.ScreenshotType.TakeScreenshot, this, null));
	}
	#endregion
}
