// Test hooks of the Facebook stand-in: the only way to give the player a Facebook account that logs
// in. Nothing in the game, the example or a setting calls these.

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
	/// Back to the start: no account, nobody logged in.
	/// </summary>
	public static void Reset()
	{
		FB.user = null;
		FB.granted.Clear();
	}
}
