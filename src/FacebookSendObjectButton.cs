/*
 * Opens the send-speed-ups popup for the stored Facebook users, after filling its user fields.
 */
using UnityEngine;

public class FacebookSendObjectButton : FacebookObjectButton
{
	#region UIElement Functions

	public override void HandleRequest()
	{
		Manager<MenuManager>.Instance.Get<FacebookSendSpeedUpsPopup>("FacebookSendSpeedUpsPopup").UpdateUserFields(fbUsers, false, true);
		Manager<MenuManager>.Instance.Set<FacebookSendSpeedUpsPopup>("FacebookSendSpeedUpsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion
}
