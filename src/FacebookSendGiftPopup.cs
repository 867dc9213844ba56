/*
 * Lets the player send one item as a Facebook gift to friends. UpdateInformation stores the item
 * and its source, shows the item's mesh, materials and name, and lists all friends once the player
 * is logged in. HandleRequest remembers the targets, sends the request and shows a progress
 * message. RemoveItem then notifies the targets and takes the cost: a currency charge for store
 * items, or removal of the inventory object. Closing returns to a recorded previous popup when
 * there is one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookSendGiftPopup : FacebookListPopup<FacebookGiftUserField>
{
	#region Properties
	#endregion

	#region Fields

	private Item item;
	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;
	private GiftButton.Sources source;
	/// <summary>
	/// Set by HandleRequest and read by RemoveItem to choose who is notified.
	/// </summary>
	private FBUser[] targetUsers;

	#endregion

	#region Methods

	public override void InitializeBase ()
	{
		base.InitializeBase ();
		cachedTransforms.Add("Object", cachedTransforms["PopupPanel"].FindChild("Content/ObjectHolder/Object"));
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		InitializeHeads(false);
	}

	public void UpdateInformation(Item item, GiftButton.Sources source)
	{
		this.item = item;
		this.source = source;
		cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, item.LocalizedDisplayName);
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer, false);
		UpdateHeads(item);
		// The login panel shows while logged out, and the friend list is loaded only when logged
		// in.
		UpdateInformation(!Manager<FacebookManager>.Instance.IsLoggedIn);

		if (Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All));
		}
	}

	public override void RetrieveFriendsSuccessful ()
	{
		UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All));
	}

	public override void AddUserField()
	{
		fbUsers.HandleAction(delegate(FBUser u) 
		{ 
			// Each entry gets two callbacks: one fills the user's details, and the other loads the
			// user's picture.
			scrollViewList.Add(delegate(ScrollViewObject<FacebookGiftUserField> f){ ((FacebookGiftUserField)f).UpdateInformation(u); }, delegate(ScrollViewObject<FacebookGiftUserField> f){ ((FacebookGiftUserField)f).UpdatePicture(); });
		});
	}

	public void HandleRequest(params FBUser[] fbUsers)
	{
		// While logged out, nothing is sent and targetUsers keeps its previous value.
		if (HandleLogin)
		{
			return;
		}

		targetUsers = fbUsers;
		Manager<FacebookManager>.Instance.HandleSendItemRequest(new List<FBUser>(fbUsers), item.ID);
		(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).UpdateMessage(ProgressMessage.MessageTypes.SendingGift);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	public override void Close ()
	{
		if (Manager<MenuManager>.Instance.Popups.Previous != null)
		{
			// When returning to a previous popup, only the list state is reset, and the normal
			// close is skipped.
			base.Reset();
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show, false);
			Manager<MenuManager>.Instance.Popups.Previous = null;
		}
		else
		{
			base.Close();
		}
	}

	public void RemoveItem()
	{
		if (item != null)
		{
			List<FBUser> users = new List<FBUser>();
			users.AddMultiple(targetUsers);

			if (targetUsers.IsFilled())
			{
				// The notification is published only when there are targets. The cost below is
				// taken either way.
				Manager<NotificationManager>.Instance.PublishNotification(users, Manager<FacebookManager>.Instance.LoggedInUser.DisplayName + " has sent you a gift", string.Empty);
			}

			switch(source)
			{
				case GiftButton.Sources.Store:
					Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(item.SelectedCurrency, item.SelectedAmount, false);
					break;
				case GiftButton.Sources.Inventory:
					// Marking the collection changed makes inventory views, such as the donate
					// popup, rebuild their badges on their next refresh.
					item.Data.Collection.Changed = true;
					item.RemoveObject(false);
					break;
			}

			HandleData.SaveGame();
		}
	}

	#endregion
}
