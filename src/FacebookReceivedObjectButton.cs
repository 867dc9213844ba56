/*
 * Facebook button for received objects. It restores the default picture when no users are given
 * and also counts pending refund requests, so it can stay enabled with no users.
 */
using UnityEngine;

public class FacebookReceivedObjectButton : FacebookObjectButton
{
	#region Variables (private)
	
	private Texture baseTexture;
	
	#endregion
	
	
	#region UIElement Functions
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		//Get Default Profile Picture
		baseTexture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>().mainTexture;
	}
	
	public override void UpdateInformation(System.Collections.Generic.List<FBUser> _fbUsers)
	{
		// The base method loads no picture for an empty list, so the default one is restored
		// first.
		if(_fbUsers.IsEmpty())
			CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>().mainTexture = baseTexture;
		
		base.UpdateInformation(_fbUsers);
		
		// Pending refund requests re-enable the button even after the base disabled it. For
		// example, 2 users and 3 pending requests show 5.
		if(Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.IsFilled())
		{
			localizedObject.UpdateLabel(string.Empty, (fbUsers.IsFilled() ? fbUsers.Count : 0) + Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Count);
			
			Enable();
		}
	}
	
	public override void HandleRequest ()
	{
		// The popup opens only when UpdateRewards reports that it enabled something.
		bool hasEnabled = Manager<MenuManager>.Instance.Get<FacebookReceivedObjectsPopup>("FacebookReceivedObjectsPopup").UpdateRewards(fbUsers);
		
		if(hasEnabled)
			Manager<MenuManager>.Instance.Set<FacebookReceivedObjectsPopup>("FacebookReceivedObjectsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}
	
	#endregion
}
