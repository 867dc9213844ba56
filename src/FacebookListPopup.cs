/*
 * Base for Facebook popups that list friends in a scroll view. It keeps the current friend list
 * and exposes the toggled subset. When the popup is available offline, it switches between a login
 * panel and the list depending on login state. Subclasses fill the scroll view in AddUserField and
 * act in HandleRequest. Subclasses also reload friends in RetrieveFriendsSuccessful, which Login
 * passes as its callback after a successful login. Closing resets the toggles of every user.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookListPopup<T> : ScrollViewPopup<T> where T : UIObject
{	
	#region Properties
	
	protected virtual bool HandleLogin 
	{ 
		get	
		{ 
			// Subclasses check this first and return from HandleRequest while the player is logged
			// out.
			return !Manager<FacebookManager>.Instance.IsLoggedIn; 
		} 
	}
	
	public List<FBUser> ToggledUsers 
	{ 
		get	
		{ 
			// Each read builds a new list holding only the users whose IsToggled is set.
			return fbUsers.FindAll(delegate(FBUser u) { return u.IsToggled; });
		} 
	}
	
	#endregion
	
	#region Fields
	
	protected List<FBUser> fbUsers;
	protected LocalizedObject rewardLocalizedObject;
	/// <summary>
	/// When false, the login panel and collider are never cached, so UpdateInformation, which reads
	/// them, must not run.
	/// </summary>
	[SerializeField] private bool availableOffline = true;
	
	#endregion
	
	public override void InitializeBase ()
	{
		base.InitializeBase();
		
		if (availableOffline)
		{
			cachedTransforms.Add("LoginInformation", cachedTransforms["PopupPanel"].FindChild("Content/ConnectWithFacebook"));
			cachedTransforms.Add("UserFieldsCollider", cachedTransforms["PopupPanel"].FindChild("Content/UserFields/ScrollCollider"));	
			rewardLocalizedObject = cachedTransforms["LoginInformation"].FindChild("Reward/Reward").GetComponent<LocalizedObject>();
		}
	}

	public override void Show ()
	{
		base.Show ();
		
		if (availableOffline)
		{
			UpdateReward();
			UpdateInformation(HandleLogin);
		}
	}

	private void UpdateReward()
	{
		// The register reward is shown only to players who are not yet logged in.
		if (!Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			Voucher voucher = Manager<FacebookManager>.Instance.RegisterRewardVoucher;
			
			if (voucher != null)
			{
				rewardLocalizedObject.UpdateLabel(string.Empty, voucher.Reward.PearlReward);
			}
		}
	}

	public virtual void UpdateUserFields(List<FBUser> fbUsers, bool toggleAll = false, bool sort = true)
	{
		// An empty list shows a feedback message and keeps the previous list and scroll content.
		if (fbUsers.IsEmpty())
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.FacebookSendNoFriends);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
		else
		{
			this.fbUsers = fbUsers;

			if (sort)
			{
				// The list passed in is sorted in place, so the caller's list changes order too.
				fbUsers.Sort(SortByInstalled);
			}
			
			if (toggleAll)
			{
				fbUsers.HandleAction(delegate(FBUser u) { u.IsToggled = true; });
			}

			// The scroll list is cleared before AddUserField adds one entry per user. It is
			// refreshed from the top only once the popup is initialized.
			scrollViewList.Reset();
			AddUserField();

			if (initialized)
			{
				scrollViewList.RefreshContent(0);
			}
		}
	}

	protected virtual void UpdateInformation(bool handleLogin)
	{
		// The two parts are opposites: the login panel shows exactly when the friend list's
		// collider is hidden.
		cachedTransforms["LoginInformation"].gameObject.SetActive(handleLogin);
		cachedTransforms["UserFieldsCollider"].gameObject.SetActive(!handleLogin);
	}

	public void Login()
	{
		Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.All, LoginSuccessful, RetrieveFriendsSuccessful);
	}

	public void LoginSuccessful()
	{
		UpdateInformation(false);
	}

	public virtual void RetrieveFriendsSuccessful()
	{

	}
	
	public virtual void AddUserField()
	{
	}

	public virtual void HandleRequest()
	{
		Reset();
	}

	public int SortByInstalled(FBUser a, FBUser b)
	{
		// Users are ordered by Installed in descending order, then by display name in ascending
		// order. For example, two users with the same Installed value are sorted by name.
		int compare = b.Installed.CompareTo(a.Installed);
		
		if (compare != 0)
		{
			return compare;
		}
		else
		{
			return a.DisplayName.CompareTo(b.DisplayName);
		}
	}

	public override void Close ()
	{
		base.Close ();
		Reset();
	}

	public override void Reset ()
	{
		base.Reset ();

		// Clearing the per-user state here drops any toggles left from the last visit.
		fbUsers.HandleAction(delegate(FBUser u) { u.Reset(); });
	}
}
