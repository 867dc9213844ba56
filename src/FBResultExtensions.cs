using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the Graph API answers the game asks Facebook for (the player, friends, app requests,
/// payments) from a result's JSON text.
/// </summary>
public static class FBResultExtensions
{
	/// <summary>
	/// Reads the user of "/me?fields=id,name,email,birthday,gender,locale,picture".
	/// </summary>
	/// <returns>
	///		The user; null when the text holds none.
	/// </returns>
	public static FBUser ReadUser(this FBResult result)
	{
		Hashtable user = Decode(result.Text);
		return user.ContainsKey("id") ? ToUser(user) : null;
	}

	/// <summary>
	/// Reads the users in the "data" list of "/me/friends" or "/me/invitable_friends", in their
	/// order, at most maxFriends of them.
	/// </summary>
	public static List<FBUser> ReadFriends(this FBResult result, int maxFriends = int.MaxValue)
	{
		List<FBUser> friends = new List<FBUser>();

		foreach (object entry in Decode(result.Text).GetArrayList("data"))
		{
			if (friends.Count >= maxFriends)
				break;

			Hashtable friend = entry.ToHashtable();
			if (friend.ContainsKey("id"))
				friends.Add(ToUser(friend));
		}

		return friends;
	}

	/// <summary>
	/// Reads the requests of "/me/apprequests" and hands each to its sender among the friends
	/// (one the game sent, without a sender, to the refunds user). The type, object type, item,
	/// voucher and amount come from the JSON the sender put in the request's data.
	/// </summary>
	/// <returns>
	///		The requests handed to a user; one from someone not among the friends is left for a
	///		later read.
	/// </returns>
	public static List<FBRequest> ReadRequests(this FBResult result)
	{
		List<FBRequest> requests = new List<FBRequest>();

		foreach (object entry in Decode(result.Text).GetArrayList("data"))
		{
			Hashtable data = entry.ToHashtable();
			Hashtable application = data.GetHashtable("application");
			Hashtable from = data.GetHashtable("from");
			Hashtable requestData = Decode(data.Get("data"));

			FBRequest request = new FBRequest();
			request.ID = data.Get("id");
			request.ApplicationName = application.Get("name");
			request.ApplicationNamespace = application.Get("namespace");
			request.ApplicationID = application.Get("id");
			request.FromName = from.Get("name");
			request.FromID = from.Get("id");
			request.Message = data.Get("message");
			request.CreatedTime = data.Get("created_time");
			request.Data = data.Get("data");
			request.RequestType = (FBRequest.RequestTypes)HandleData.StringToInt(0, requestData.Get("requestType"));
			request.ObjectType = (FBRequest.ObjectTypes)HandleData.StringToInt(0, requestData.Get("requestObjectType"));
			request.Item = requestData.Get("item");
			request.Voucher = requestData.Get("voucher");
			request.Amount = HandleData.StringToInt(0, requestData.Get("amount"));
			request.IsInvite = request.RequestType == FBRequest.RequestTypes.Invite;

			FBUser sender = string.IsNullOrEmpty(request.FromID) ? Manager<FacebookManager>.Instance.RefundsUser : Manager<FacebookManager>.Instance.FriendList.Find(u => u.ProfileID == request.FromID);
			if (sender != null)
			{
				sender.AddRequest(request);
				requests.Add(request);
			}
		}

		return requests;
	}

	/// <summary>
	/// Reads the ID a Facebook payment was requested with (its "request_id"): the product ID
	/// without the store prefix.
	/// </summary>
	/// <returns>
	///		The ID; null when the answer has none.
	/// </returns>
	public static string GetPurchaseId(this FBResult result)
	{
		return Decode(result.Text).Get("request_id");
	}

	private static Hashtable Decode(string text)
	{
		return string.IsNullOrEmpty(text) ? new Hashtable() : Facebook.MiniJSON.Json.Deserialize(text).ToHashtable();
	}

	/// <summary>
	/// Makes a user of a Graph user object: the country is taken from the locale ("en_US" gives
	/// "US") and the age from the birthday ("MM/DD/YYYY").
	/// </summary>
	private static FBUser ToUser(Hashtable user)
	{
		string locale = user.Get("locale") ?? string.Empty;
		string country = locale.Contains("_") ? locale.Substring(locale.IndexOf('_') + 1) : string.Empty;
		string pictureUrl = user.GetHashtable("picture").GetHashtable("data").Get("url");

		return new FBUser(user.Get("name") ?? string.Empty, user.Get("id"), user.Get("email") ?? string.Empty, country, GetAge(user.Get("birthday")), user.Get("gender") == "male", HandleData.StringToBool(false, user.Get("installed")), pictureUrl);
	}

	private static int GetAge(string birthday)
	{
		DateTime date;
		if (!DateTime.TryParseExact(birthday, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			return 0;

		int age = DateTime.Today.Year - date.Year;
		return DateTime.Today < date.AddYears(age) ? age - 1 : age;
	}
}
