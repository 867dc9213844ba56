/*
 * Lets the player enter the building only when the DLC check passes.
 */
using UnityEngine;

public class VipDoor : Door
{
	protected override void EnterBuilding (GameObject origin)
	{
		// Without the DLC, the base entry is skipped and a feedback message is shown instead.
		if (Manager<InAppPurchaseManager>.Instance.ContainsDLC (388780))
		{
			base.EnterBuilding (origin);
		}
		else
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message> ("FeedbackMessage")).UpdateMessage (FeedbackMessage.MessageTypes.DownloadPlatypusDLC);
			Manager<MenuManager>.Instance.Set<Message> ("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}
}
