/*
 * Base for the Facebook object buttons. It stays hidden until UpdateInformation receives users.
 * With users, it loads the first user's picture, shows the user count and enables itself; with
 * none, it disables itself. HandleRequest does nothing here and is overridden by the subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookObjectButton : UIObject
{
	#region Variables (protected)
	
	protected List<FBUser> fbUsers;
	
	protected LocalizedObject localizedObject;
	
	#endregion
	
	
	#region UIElement Functions
	
	public override void InitializeBase ()
	{
		base.InitializeBase ();
		
		localizedObject = CachedTransform.FindChild ("Bar/Text").GetComponent<LocalizedObject> ();
		
		Hide ();
	}
	
	public virtual void UpdateInformation (List<FBUser> _fbUsers)
	{
		fbUsers = _fbUsers;

		// The picture coroutine runs on the Facebook manager rather than on this button.
		if(fbUsers.IsFilled())
		{
			Manager<FacebookManager>.Instance.StartCoroutine(fbUsers.First().SetProfilePicture(CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>(), FBUser.PictureTypes.ObjectButton));
		
			localizedObject.UpdateLabel(string.Empty, _fbUsers.Count);
			
			Enable ();
		}
		else
			Disable();
	}
	
	/// <summary>
	/// Empty on purpose for the base type; each subclass supplies the popup it opens.
	/// </summary>
	public virtual void HandleRequest ()
	{
	}
	
	#endregion
}
