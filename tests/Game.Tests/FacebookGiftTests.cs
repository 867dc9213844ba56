using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook gifts, invites and requests (job 53), with nobody logged in to Facebook.
/// </summary>
public class FacebookGiftTests : GameTest
{
	private static readonly FieldInfo lastLoadDate = typeof(HandleData).GetField("lastLoadDate", BindingFlags.Static | BindingFlags.NonPublic);
	private readonly object previousLoadDate = lastLoadDate.GetValue(null);

	public override void Dispose()
	{
		lastLoadDate.SetValue(null, previousLoadDate);
		base.Dispose();
	}

	private static FacebookManager Facebook
	{
		get { return Manager<FacebookManager>.Instance; }
	}

	private static void Build(List<FBGift.Types> giftTypes, params string[] itemIds)
	{
		EconomyScene.Build(root =>
		{
			FacebookManager facebook = root.transform.Find("FacebookManager").GetComponent<FacebookManager>();
			FBGift gift = new FBGift();
			StartScene.Set(gift, "types", giftTypes);
			StartScene.Set(gift, "amounts", new[] { 5, 6, 7, 8 });
			StartScene.Set(gift, "itemIds", new List<string>(itemIds));
			StartScene.Set(facebook, "sendGifts", gift);
		});
		Facebook.Initialize();
		// The save is loaded today.
		lastLoadDate.SetValue(null, TimeData.DateAndTime);
	}

	private static int AppRequestFetches
	{
		get { return FB.Requests.Count(r => r == "API GET /v2.4/me/apprequests"); }
	}

	[Fact]
	public void GiftRollsOnlyTypesItCanHold()
	{
		Build(new List<FBGift.Types> { FBGift.Types.Item, FBGift.Types.SpeedUps });

		Assert.Equal(FBGift.Types.SpeedUps, Facebook.SendGifts.RandomType);
		Assert.Equal(7, Facebook.SendGifts.TargetAmount);
		Assert.Equal(FBRequest.ObjectTypes.SpeedUp, Facebook.SendGifts.TargetObjectType);
		Assert.False(Facebook.SendGifts.IsSent);

		StartScene.Set(Facebook.SendGifts, "types", new List<FBGift.Types> { FBGift.Types.Item });
		StartScene.Set(Facebook.SendGifts, "itemIds", new List<string> { "Shell" });
		Facebook.SendGifts.Initialize();

		Assert.Equal(FBRequest.ObjectTypes.Item, Facebook.SendGifts.TargetObjectType);
		Assert.Equal(8, Facebook.SendGifts.TargetAmount);
		Assert.Equal("Shell", Facebook.SendGifts.AnalyticsId);
	}

	[Fact]
	public void UnsentGiftAndInvitesComeBackFromTheSave()
	{
		Build(new List<FBGift.Types> { FBGift.Types.Pearls });
		Facebook.Invites["friend"] = new FBInvite("friend", FBRequest.ObjectTypes.Gems, 3, null, "http://pictures.example/friend.jpg");
		Hashtable data = new Hashtable();
		Facebook.GetData(data);
		string json = Prime31.Json.jsonEncode(data);

		Facebook.Invites.Clear();
		StartScene.Set(Facebook.SendGifts, "types", new List<FBGift.Types> { FBGift.Types.Gems });
		Facebook.SendGifts.Initialize();
		Facebook.SetData(Prime31.Json.decode(json).ToHashtable().GetHashtable("FacebookManager"));

		Assert.Equal(FBGift.Types.Pearls, Facebook.SendGifts.RandomType);
		Assert.Equal(6, Facebook.SendGifts.TargetAmount);
		FBInvite invite = Facebook.Invites["friend"];
		Assert.True(invite.IsInvited(new FBUser("Friend", "other-id", false, "http://pictures.example/friend.jpg")));
		FBRequest request = invite.CreateRequest(new FBUser("Friend", "friend"));
		Assert.Equal(FBRequest.ObjectTypes.Gems, request.ObjectType);
		Assert.Equal(3, request.Amount);
	}

	[Fact]
	public void SentGiftIsNotOfferedAgainToday()
	{
		Build(new List<FBGift.Types> { FBGift.Types.Gems });
		Facebook.HandleStartOfGameRequest(new List<FBUser>());
		Hashtable data = new Hashtable();
		Facebook.GetData(data);

		Facebook.SendGifts.Initialize();
		Facebook.SetData(Prime31.Json.decode(Prime31.Json.jsonEncode(data)).ToHashtable().GetHashtable("FacebookManager"));

		Assert.True(Facebook.SendGifts.IsSent);
	}

	[Fact]
	public void RequestsAreNotFetchedWhileLoggedOut()
	{
		Build(new List<FBGift.Types>());
		int fetches = AppRequestFetches;

		// Each session start asks for the request loop.
		Facebook.GetRequests();
		Facebook.GetRequests();
		Host.Run(3);

		Assert.Equal(fetches, AppRequestFetches);

		// A one-off fetch is answered with Facebook's error; the game only logs it.
		Facebook.GetRequests(false);

		Assert.Equal(fetches + 1, AppRequestFetches);
	}
}
