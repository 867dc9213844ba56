/*
 * Collects pending Facebook gifts from the given friends, plus any pending refund requests, into
 * one reward. It then shows that reward with a message naming the senders. UpdateRewards returns
 * false, and hands any vouchers to the refund handler, when nothing rewardable was gathered. Every
 * gift read is deleted as a request once it is added. Closing pays out the reward, hands its
 * vouchers to the refund handler and saves the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookReceivedObjectsPopup : RewardPopup
{
	#region Properties
	#endregion

	#region Fields

	private UITexture profileImage;
	private LocalizedObject messageLocalizedObject;
	private Reward reward = new Reward();

	#endregion

	#region Methods

	public override void InitializeBase ()
	{
		base.InitializeBase ();
		profileImage = cachedTransforms["PopupPanel"].FindChild("Content/ProfilePicture").GetComponent<UITexture>();
		messageLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>();
	}

	public bool UpdateRewards(List<FBUser> fbUsers)
	{
		// The shared reward is emptied so gifts from a previous showing are not counted again.
		reward.Clear();

		for (int i = 0; i < fbUsers.Count; i++)
		{
			AddRewards(fbUsers[i]);
		}

		// Refund requests are consumed as well: they are added, then the list is cleared and the
		// social interface refreshed.
		if (Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.IsFilled())
		{
			for (int i = 0; i < Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Count; i++)
			{
				AddReward(Manager<FacebookManager>.Instance.RefundsUser.PendingRequests[i]);
			}
			
			Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Clear();
			Manager<FacebookManager>.Instance.UpdateSocialInterface();
		}

		// When nothing rewardable was gathered, only the vouchers are passed on, and the false
		// result tells the caller there is nothing to show.
		if (!reward.HasReward)
		{			
			Manager<VoucherManager>.Instance.HandleRefund(reward.VoucherIds);
			return false;
		}

		// Only the first sender's picture is shown, and only when there is a sender; refunds alone
		// can reach this line with no users.
		if (fbUsers.Count > 0)
		{
			Manager<FacebookManager>.Instance.StartCoroutine(fbUsers.First().SetProfilePicture(profileImage, FBUser.PictureTypes.Popup));
		}

		// Message choice depends on NumberOfNamesShown. For example, with that limit at 3, four
		// senders give three names and an overflow count of 1.
		if (fbUsers.Count == 1)
		{
			messageLocalizedObject.UpdateLabel("MESSAGE_SINGLE", fbUsers.First().DisplayName);
		}
		else if (fbUsers.Count > 1 && fbUsers.Count <= Manager<FacebookManager>.Instance.NumberOfNamesShown)
		{
			string[] displayNames = GetDisplayNames(fbUsers, fbUsers.Count - 1);
			messageLocalizedObject.UpdateLabel("MESSAGE_MULTIPLE", string.Join(", ", displayNames), fbUsers.Last().DisplayName);
		}
		else if (fbUsers.Count > Manager<FacebookManager>.Instance.NumberOfNamesShown)
		{
			string[] displayNames = GetDisplayNames(fbUsers, Manager<FacebookManager>.Instance.NumberOfNamesShown);
			messageLocalizedObject.UpdateLabel("MESSAGE_OVERFLOW", string.Join(", ", displayNames), fbUsers.Count - Manager<FacebookManager>.Instance.NumberOfNamesShown);
		}
	
		// The badges are sized to the reward's BadgeCount before the base popup fills them.
		this.InitializeObjects(rewardBadges, reward.BadgeCount, rewardBadgePrefab, cachedTransforms["RewardGrid"]);
		UpdateRewards(reward, true);

		return true;
	}

	private string[] GetDisplayNames(List<FBUser> fbUsers, int numberOfUsers)
	{
		// This copies the first numberOfUsers display names and needs numberOfUsers to be no
		// larger than the list.
		string[] displayNames = new string[numberOfUsers];

		for (int i = 0; i < displayNames.Length; i++)
		{
			displayNames[i] = fbUsers[i].DisplayName;
		}

		return displayNames;
	}

	public void AddRewards(FBUser fbUser)
	{
		List<FBRequest> gifts = fbUser.GetPendingGifts();

		foreach (FBRequest gift in gifts)
		{
			AddReward(gift);
			// The gift is taken out of the user's pending requests so it is not paid out twice.
			fbUser.PendingRequests.Remove(gift);
		}

		Manager<FacebookManager>.Instance.UpdateSocialInterface();
	}

	private void AddReward(FBRequest gift)
	{
		switch(gift.ObjectType)
		{
			case FBRequest.ObjectTypes.Item:
				reward.AddItem(gift.Item, gift.Amount);
				break;
			case FBRequest.ObjectTypes.Gems:
				reward.GemReward += gift.Amount;
				break;
			case FBRequest.ObjectTypes.Pearls:
				// Pearl and speed-up gifts count only when the build profile enables them.
				// Otherwise the amount is dropped, although the request is still deleted below.
				if (BuildProfile.Instance.PearlsActive)
				{
					reward.PearlReward += gift.Amount;
				}
				break;
			case FBRequest.ObjectTypes.SpeedUp:
				if (BuildProfile.Instance.SpeedupsActive)
				{
					reward.SpeedUpReward += gift.Amount;
				}
				break;
			case FBRequest.ObjectTypes.Voucher:
				// The voucher list is replaced with a new one whenever it is empty before the
				// first voucher is added.
				if (reward.VoucherIds.IsEmpty())
				{
					reward.VoucherIds = new List<string>();
				}

				reward.VoucherIds.Add(gift.Voucher);
				break;
		}

		// Every gift request is deleted whatever its type.
		Manager<FacebookManager>.Instance.DeleteRequest(gift, false);
	}

	public override void Close ()
	{
		base.Close();
		reward.HandleReward();
		Manager<VoucherManager>.Instance.HandleRefund(reward.VoucherIds);
		HandleData.SaveGame();
	}

	#endregion
}
