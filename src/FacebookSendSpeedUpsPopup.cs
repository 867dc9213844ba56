/*
 * Sends a speed-up request and a "Speedup" notification to every toggled friend, then closes.
 */
using BestHTTP;
using UnityEngine;

public class FacebookSendSpeedUpsPopup : FacebookToggleUserPopup
{
	public override void HandleRequest()
	{
		Manager<FacebookManager>.Instance.HandleSendSpeedUpsRequest(ToggledUsers);
		Manager<NotificationManager>.Instance.PublishNotification(ToggledUsers, string.Format("{0} has sent you a Speedup", Manager<FacebookManager>.Instance.LoggedInUser.DisplayName), "SendSpeedup");
		Close();
	}
}
