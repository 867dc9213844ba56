using UnityEngine;

/// <summary>
/// Talks to the web page around the web build: the page's dropdown menu shows the player's VIP
/// state next to the game.
/// </summary>
public class WebManager : Manager<WebManager>
{
	[SerializeField]
	private string dropdownFunction = "UpdateDropdown";

	/// <summary>
	/// Tells the page whether the player is a VIP and whether for life, so its dropdown offers the
	/// right entries. Only the web build has a page to tell.
	/// </summary>
	public void UpdateDropdown()
	{
		if (BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.Web)
			return;

		Application.ExternalCall(dropdownFunction, Manager<SubscriptionManager>.Instance.IsSubscribed, Manager<SubscriptionManager>.Instance.LifeTimeSubscription);
	}
}
