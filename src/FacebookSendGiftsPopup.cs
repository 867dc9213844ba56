/*
 * Runs the popup that lets a logged-in player send a randomly chosen gift to Facebook friends.
 * Show reads the gift type and amount from FacebookManager.SendGifts and sets up the content,
 * title and message for that type. Item gifts also get a 3D preview through UpdateItem.
 * UpdateInformation saves the game, reports the view to analytics and fills the friend list when
 * logged in. HandleRequest sends the request to the toggled friends, pushes a notification and
 * closes.
 */
using System;
using BestHTTP;
using UnityEngine;

public class FacebookSendGiftsPopup : FacebookToggleUserPopup
{
	public override void Show()
	{
		base.Show();

		string objectType = Manager<FacebookManager>.Instance.SendGifts.RandomType.ToString();

		// Each gift type needs a child under Content with exactly its enum name, because every
		// name is looked up. Only the child matching the chosen type stays active.
		foreach(string targetType in Enum.GetNames(typeof(FBGift.Types)))
		{
			if(objectType == targetType)
				cachedTransforms["PopupPanel"].FindChild(string.Format("Content/{0}", targetType)).gameObject.SetActive(true);
			else
				cachedTransforms["PopupPanel"].FindChild(string.Format("Content/{0}", targetType)).gameObject.SetActive(false);
		}

		cachedTransforms["PopupPanel"].FindChild("Content/Amount").GetComponent<UILabel>().text = string.Format("x {0}", Manager<FacebookManager>.Instance.SendGifts.TargetAmount);
		// The label type name is the gift type plus "Text", so Item becomes "ItemText", with
		// SpeedUpsText passed as the first argument.
		cachedTransforms["PopupPanel"].FindChild("Content/Amount").GetComponent<Label>().UpdateType(HandleData.StringToEnum<Label.Types>(Label.Types.SpeedUpsText, string.Format("{0}Text", objectType)));
		// The title key is the upper-cased type, so Item gives TITLE_ITEM.
		cachedTransforms["PopupPanel"].FindChild("TitleBar/Title/Title").GetComponent<LocalizedObject>().UpdateLabel(string.Format("TITLE_{0}", objectType.ToUpper()));

		// Only Item gifts pass an amount text to the message. Other types use the bare MESSAGE_
		// key.
		if(Manager<FacebookManager>.Instance.SendGifts.RandomType == FBGift.Types.Item)
		{
			UpdateItem(objectType, Manager<FacebookManager>.Instance.SendGifts.RandomItem);
		}
		else
		{
			cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>().UpdateLabel(string.Format("MESSAGE_{0}", objectType.ToUpper()));
		}
	}

	/// <summary>
	/// A null item returns before anything is touched, so the message label keeps whatever it
	/// showed before.
	/// </summary>
	void UpdateItem(string objectType, Item item)
	{
		if(item == null)
			return;

		Transform objectTransform = cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object");
		objectTransform.SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);

		item.UpdateMesh(cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object").GetComponent<MeshFilter>());
		item.UpdateMaterials(cachedTransforms["PopupPanel"].FindChild("Content/Item/ObjectHolder/Object").GetComponent<Renderer>());

		// The amount is spelled as a word and followed by the singular name for exactly 1 and the
		// plural name otherwise. For example, 3 gives the word for 3 and the plural name.
		string amountText = string.Format("{0} {1}", Manager<FacebookManager>.Instance.SendGifts.TargetAmount.ToWord(), Manager<FacebookManager>.Instance.SendGifts.TargetAmount == 1? item.LocalizedDisplayName : item.LocalizedDisplayNamePlural);
		cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>().UpdateLabel(string.Format("MESSAGE_{0}", objectType.ToUpper()), amountText);
	}

	public void UpdateInformation()
	{
		// A logged-out player gets the login state, because handleLogin is the negation of
		// IsLoggedIn.
		UpdateInformation(!Manager<FacebookManager>.Instance.IsLoggedIn);

		HandleData.SaveGame();

		Manager<AnalyticsManager>.Instance.SeesSendGifts(Manager<FacebookManager>.Instance.SendGifts.RandomType.ToString(), Manager<FacebookManager>.Instance.SendGifts.AnalyticsId);

		if(Manager<FacebookManager>.Instance.IsLoggedIn)
			UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All), false);
	}

	public override void RetrieveFriendsSuccessful()
	{
		UpdateUserFields(Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All), false);
	}

	public override void HandleRequest()
	{
		// While HandleLogin is true, nothing is sent and the popup stays open.
		if(HandleLogin == true)
			return;

		// Analytics records the number of toggled users before the request is handed to
		// FacebookManager.
		Manager<AnalyticsManager>.Instance.ShareSendGifts(Manager<FacebookManager>.Instance.SendGifts.RandomType.ToString(), ToggledUsers.Count, Manager<FacebookManager>.Instance.SendGifts.AnalyticsId);
		Manager<FacebookManager>.Instance.HandleStartOfGameRequest(ToggledUsers);

		Manager<NotificationManager>.Instance.PublishNotification(ToggledUsers, string.Format("{0} has sent you a gift!", Manager<FacebookManager>.Instance.LoggedInUser.DisplayName), string.Empty);

		Close();
	}
}
