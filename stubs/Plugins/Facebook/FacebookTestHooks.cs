// Test hooks of the Facebook stand-in: the only way to give the player a Facebook account that logs
// in, its friends and the requests they sent. Nothing in the game, the example or a setting calls
// these.
using System.Collections.Generic;

/// <summary>
/// For tests only. By default there is no account, so nobody logs in.
/// </summary>
public static class FacebookTestHooks
{
	/// <summary>
	/// The account the player logs in with; the Graph API answers "me" with its id, name and email.
	/// </summary>
	public static void SetUser(string id, string name, string email)
	{
		FB.user = "{\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"email\":\"" + email + "\"}";
	}

	/// <summary>
	/// A friend of the account, who has installed the game or not.
	/// </summary>
	public static void AddFriend(string id, string name, bool installed)
	{
		FB.friends.Add(new Dictionary<string, object> { { "id", id }, { "name", name }, { "installed", installed } });
	}

	/// <summary>
	/// A request the friend sent to the player, with the data (JSON) the friend's game put in it.
	/// </summary>
	public static void AddRequest(string friendId, string data)
	{
		Dictionary<string, object> friend = FB.friends.Find(f => (string)f["id"] == friendId);
		FB.appRequests.Add(new Dictionary<string, object> { { "id", (++FB.lastRequestId).ToString() }, { "from", new Dictionary<string, object> { { "id", friendId }, { "name", friend["name"] } } }, { "data", data } });
	}

	/// <summary>
	/// Whether the player closes the app request dialogs that follow without sending them.
	/// </summary>
	public static void CancelAppRequests(bool cancel)
	{
		FB.cancelAppRequests = cancel;
	}

	/// <summary>
	/// Back to the start: no account, nobody logged in.
	/// </summary>
	public static void Reset()
	{
		FB.user = null;
		FB.granted.Clear();
		FB.friends.Clear();
		FB.appRequests.Clear();
		FB.photos.Clear();
		FB.lastRequestId = 0;
		FB.cancelAppRequests = false;
	}
}
