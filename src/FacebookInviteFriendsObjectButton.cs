/*
 * Facebook invite button labelled with the invite gift type, which opens the invite-friends popup.
 */
using UnityEngine;

public class FacebookInviteFriendsObjectButton : FacebookObjectButton
{
	#region UIElement Functions

	public void UpdateInformation()
	{
		// The localisation key is FREE_ plus the upper-cased gift type, so a type named Coin gives
		// FREE_COIN.
		localizedObject.UpdateLabel(string.Format("FREE_{0}", Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString().ToUpper()));

		Enable();
	}

	public override void HandleRequest()
	{
		// The popup's invite information is updated before the popup is shown.
		Manager<MenuManager>.Instance.Get<FacebookInviteFriendsPopup>("FacebookInviteFriendsPopup").UpdateInviteInformation(false);
		Manager<MenuManager>.Instance.Set<FacebookInviteFriendsPopup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion
}
