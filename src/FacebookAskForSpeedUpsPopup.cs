/// <summary>
/// Lets a player pick Facebook friends to ask for speed-ups. When the player is logged in, or once
/// friends arrive after a login, the list is filled with all friends. HandleRequest does nothing
/// while logged out. Otherwise it sends the ask to the toggled users, publishes a notification
/// naming the player, reports the count to analytics and closes.
/// </summary>
public class FacebookAskForSpeedUpsPopup : FacebookToggleUserPopup
{
	#region Methods

	public void UpdateInformation()
	{
		UpdateInformation(!Manager<FacebookManager>.Instance.IsLoggedIn);

		// Update friends if logged in
		if (Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All));
		}
	}

	public override void RetrieveFriendsSuccessful ()
	{
		UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All));
	}

	public override void HandleRequest()
	{
		if (HandleLogin)
		{
			return;
		}

		Manager<FacebookManager>.Instance.AskForSpeedUps(ToggledUsers);
		Manager<NotificationManager>.Instance.PublishNotification(ToggledUsers, Manager<FacebookManager>.Instance.LoggedInUser.DisplayName + " is asking for a Speedup!", "AskSpeedup");
		Manager<AnalyticsManager>.Instance.AskForSpeedups(ToggledUsers.Count);
		Close();
	}

	#endregion
}
