/*
 * Offers a gift for inviting Facebook friends and sends the invites. Show displays the gift type
 * picked by the invite gifts, with its amount and message. UpdateInviteInformation saves, reports
 * the view to analytics and, when the player is logged in, asks for invitable friends. The
 * callback drops friends who already appear in a stored invite, pre-toggles the rest and lists
 * them. It closes instead when nobody is left. HandleRequest builds a feedback message from the
 * toggled names, sends the invites and closes only when every listed friend was chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookInviteFriendsPopup : FacebookToggleUserPopup
{
	#region Properties
	#endregion
	
	#region Methods

	/// <summary>
	/// When true, an empty friend list closes the popup without showing the no-friends feedback
	/// message.
	/// </summary>
	private bool isOnBoot = false;
	[SerializeField] private int numberOfSelectedUsers = 50;

	public override void Show ()
	{
		base.Show ();
		string activeObjectName = Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString();
		string[] objectNames = System.Enum.GetNames(typeof(FBGift.Types));
		
		// Only the Content child named after the active gift type stays visible. Every
		// FBGift.Types name needs a matching child, or FindChild finds nothing for it.
		foreach(string name in objectNames)
		{
			if (activeObjectName == name)
			{
				cachedTransforms["PopupPanel"].FindChild("Content/" + name).gameObject.SetActive(true);
			}
			else
			{
				cachedTransforms["PopupPanel"].FindChild("Content/" + name).gameObject.SetActive(false);
			}
		}

		cachedTransforms["PopupPanel"].FindChild("Content/Amount").GetComponent<UILabel>().text = "x " + Manager<FacebookManager>.Instance.InviteGifts.TargetAmount; 
		cachedTransforms["PopupPanel"].FindChild("Content/Amount").GetComponent<Label>().UpdateType(HandleData.StringToEnum<Label.Types>(Label.Types.SpeedUpsText, activeObjectName + "Text"));
		LocalizedObject local = cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>();
		// The key picks the singular or plural currency word. For example, Gems with a target
		// amount of 5 looks up GEMS_PLURAL.
		string amountKey = Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "CurrencyElements", activeObjectName.ToUpper() + "_" + (Manager<FacebookManager>.Instance.InviteGifts.TargetAmount == 1 ? "SINGULAR" : "PLURAL"));

		switch(Manager<FacebookManager>.Instance.InviteGifts.RandomType)
		{
			case FBGift.Types.Gems:
			case FBGift.Types.Pearls:
			case FBGift.Types.SpeedUps:
				local.UpdateLabel("MESSAGE", Manager<FacebookManager>.Instance.InviteGifts.TargetAmount + " " + amountKey.ToLower());
				break;
			// Item gifts skip the currency word and build their message from the item's own names
			// in UpdateItem.
			case FBGift.Types.Item:
				UpdateItem(activeObjectName, Manager<FacebookManager>.Instance.InviteGifts.RandomItem);
				break;
		}
	}

	private void UpdateItem(string objectType, Item item)
	{
		// With no item, the item preview and the message are left as they were.
		if (item == null)
		{
			return;
		}

		Transform _transform = cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object");
		_transform.SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
		item.UpdateMesh(cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object").GetComponent<MeshFilter>());
		item.UpdateMaterials(cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object").GetComponent<Renderer>(), false);
		// This uses InviteGifts.TargetAmount for the count and the plural form.
		string message = Manager<FacebookManager>.Instance.InviteGifts.TargetAmount.ToWord() + " " + (Manager<FacebookManager>.Instance.InviteGifts.TargetAmount == 1 ? item.LocalizedDisplayName : item.LocalizedDisplayNamePlural);
		cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>().UpdateLabel("MESSAGE", message);
	}

	public void UpdateInviteInformation(bool isOnBoot = false)
	{
		this.isOnBoot = isOnBoot;
		// The login panel is shown while logged out, and the friend list is shown otherwise.
		UpdateInformation(!Manager<FacebookManager>.Instance.IsLoggedIn);
		HandleData.SaveGame();
		Manager<AnalyticsManager>.Instance.SeesInviteFriends(Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString(), Manager<FacebookManager>.Instance.InviteGifts.AnalyticsId);
		
		if (Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			UpdateFriends();
		}
	}

	public override void RetrieveFriendsSuccessful ()
	{
		UpdateFriends();
	}

	public void UpdateFriends()
	{
		Manager<FacebookManager>.Instance.GetInvitableFriends(GetInvitableFriendsCallback);
	}

	public void GetInvitableFriendsCallback(FBResult result)
	{
		// On an error, the list and the toggle box are left untouched.
		if (result.Error != null) 
		{
			Debug.LogError("[GetInvitableFriendsCallback] " + result.Error);
			return;
		}
		
		// At most fifty friends are read from the result.
		int maxFriends = 50;
		if (cachedTransforms.ContainsKey("ToggleBox"))
		{
			cachedTransforms["Check"].gameObject.SetActive(true);
			cachedTransforms["ToggleBox"].GetComponent<UIToggle>().value = true;
		}
		List<FBUser> fbUsers = result.ReadFriends(maxFriends);
		string[] invitedIds = new string[fbUsers.Count];
		fbUsers.HandleAction(delegate(FBUser u) { invitedIds.Add(u.PictureUrl); });
		
		List<FBInvite> fbInvites = new List<FBInvite>(Manager<FacebookManager>.Instance.Invites.Values);
		
		// A friend is dropped when any stored invite reports them as invited.
		List<FBUser> invitedFriends = fbUsers.FindAll(delegate(FBUser u) { return fbInvites.Find(delegate(FBInvite i) { return i.IsInvited(u); }) != null; });
		invitedFriends.HandleAction(delegate(FBUser i) { fbUsers.SafelyRemove(i); });
		
		if (fbUsers.IsEmpty())
		{
			if (!isOnBoot)
			{
				(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.InviteFriendsNoFriends);
				Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			}
			
			Close();
		}
		else
		{
			
			// The friends toggled here come first in the list, because the list is passed on below
			// without sorting.
			for (int i = 0; i < numberOfSelectedUsers.Max(fbUsers.Count); i++)
			{
				fbUsers[i].IsToggled = true;
			}
			
			// Sorting and toggle-all are turned off so the read order and the toggles set just
			// above are kept.
			UpdateUserFields(fbUsers, false, false);
		}
	}

	public override void HandleRequest()
	{
		if (HandleLogin)
		{
			return;
		}

		List<FBUser> fbUsers = ToggledUsers;

		// With nothing toggled, no message, analytics or invites are produced.
		if (fbUsers.IsEmpty())
		{
			return;
		}

		FeedbackMessage feedbackMessage = Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage;

		// Name formatting depends on NumberOfNamesShown. For example, with that limit at 3, three
		// users give two joined names plus the last name, and five users give three names plus the
		// remaining count of 2.
		if (fbUsers.Count == 1)
		{
			feedbackMessage.UpdateMessage(FeedbackMessage.MessageTypes.InviteFriendsSingle, fbUsers.First().DisplayName);
		}
		else if (fbUsers.Count <= Manager<FacebookManager>.Instance.NumberOfNamesShown)
		{
			string[] displayNames = GetDisplayNames(fbUsers, fbUsers.Count - 1);
			feedbackMessage.UpdateMessage(FeedbackMessage.MessageTypes.InviteFriendsMultiple, string.Join(", ", displayNames), fbUsers.Last().DisplayName);
		}
		else if (fbUsers.Count > Manager<FacebookManager>.Instance.NumberOfNamesShown)
		{
			string[] displayNames = GetDisplayNames(fbUsers, Manager<FacebookManager>.Instance.NumberOfNamesShown);
			feedbackMessage.UpdateMessage(FeedbackMessage.MessageTypes.InviteFriendsMultiple, string.Join(", ", displayNames), fbUsers.Count - Manager<FacebookManager>.Instance.NumberOfNamesShown);
		}
		
		Manager<AnalyticsManager>.Instance.ShareInviteFriends(Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString(), fbUsers.Count, Manager<FacebookManager>.Instance.InviteGifts.AnalyticsId);
		Manager<FacebookManager>.Instance.HandleInviteFriendsRequest(fbUsers);

		// The popup closes only when the toggled list is as long as the whole list, meaning every
		// listed friend was chosen.
		if (fbUsers.Count == this.fbUsers.Count)
		{
			Close();
		}
	}

	private string[] GetDisplayNames(List<FBUser> fbUsers, int numberOfUsers)
	{
		// This copies the display names of the first numberOfUsers users, so the count must not
		// exceed the list size.
		string[] displayNames = new string[numberOfUsers];
		
		for (int i = 0; i < displayNames.Length; i++)
		{
			displayNames[i] = fbUsers[i].DisplayName;
		}
		
		return displayNames;
	}

	#endregion
}
