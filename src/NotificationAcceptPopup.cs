/// <summary>
/// Asks the player to accept notifications. AcceptNotifications marks them handled and calls
/// HandleCachedNotification with false. Close calls the default overload only when the player has
/// not accepted. It then returns to the previous popup and clears Previous, or closes normally.
/// </summary>
public class NotificationAcceptPopup : Popup
{
	bool notificationsHandled;

	public void AcceptNotifications()
	{
		notificationsHandled = true;
		Manager<NotificationManager>.Instance.HandleCachedNotification(false);
	}

	public override void Close()
	{
		if(notificationsHandled == false)
			Manager<NotificationManager>.Instance.HandleCachedNotification();
		
		if(Manager<MenuManager>.Instance.Popups.Previous != null)
		{
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
			// Previous is cleared so the stored popup is not routed back to on a later Close.
			Manager<MenuManager>.Instance.Popups.Previous = null;
		}
		else
			base.Close();
	}
}
