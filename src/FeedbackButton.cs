/*
 * Opens the support web page through the menu manager when feedback is requested.
 */
using UnityEngine;

public class FeedbackButton : UIObject
{
	#region Functions (public)

	public void HandleFeedback()
	{
		Manager<MenuManager>.Instance.OpenWebPage("http://support.example/");
	}

	#endregion
}
