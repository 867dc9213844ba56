// Stand-in for the Facebook SDK for Unity's FB class. Facebook is not reachable here: Init
// completes, nobody is logged in, a login answers cancelled, and Graph API calls and app requests
// answer with Facebook's error for a missing access token. Only a test's own FacebookTestHooks call
// gives an account that logs in; the Graph API then answers "me" with it, "me/permissions" with
// the scopes granted at login, "me/friends" and "me/invitable_friends" with the account's friends
// who have and have not installed the game, and "me/apprequests" with the requests sent to the
// player, which a DELETE of their id removes. App requests and POSTs then get an id, and a GET of a
// posted photo's id answers with its image; an app request whose dialog the player closes without
// sending (a test's own FacebookTestHooks call) answers cancelled. A GET of an object's picture,
// which needs no login, answers with a blank placeholder image. Every request is recorded in
// Requests.
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// The Facebook SDK's entry point. Answers are given at once, to the callback passed in.
/// </summary>
public static class FB
{
	private const string NoSessionError = "400 Bad Request";
	private const string NoSessionText = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";

	private static bool isInitialized;
	private static readonly List<string> requests = new List<string>();
	internal static string user;
	internal static readonly List<string> granted = new List<string>();
	internal static readonly List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
	internal static readonly List<Dictionary<string, object>> appRequests = new List<Dictionary<string, object>>();
	internal static readonly List<string> photos = new List<string>();
	internal static int lastRequestId;
	internal static bool cancelAppRequests;

	/// <summary>
	/// Whether Init has completed.
	/// </summary>
	public static bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// Whether a user is logged in: once the test's account has logged in, until Logout.
	/// </summary>
	public static bool IsLoggedIn
	{
		get { return granted.Count > 0; }
	}

	/// <summary>
	/// Every request made, in order, one line each: "Init", "Login &lt;scope&gt;", "Logout",
	/// "API &lt;method&gt; &lt;query&gt;" (a POST followed by " &lt;field&gt;=&lt;value&gt;" for each field posted,
	/// a file as its file name, and " id=&lt;id&gt;" when it was posted),
	/// "AppRequest &lt;message&gt; to=&lt;ids&gt; data=&lt;data&gt; title=&lt;title&gt;" (followed by
	/// " request=&lt;id&gt;" when the request was sent, or " cancelled" when its dialog was closed).
	/// </summary>
	public static IList<string> Requests
	{
		get { return requests.AsReadOnly(); }
	}

	public static void Init(InitDelegate onInitComplete)
	{
		requests.Add("Init");
		isInitialized = true;
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	/// <summary>
	/// Asks the user to log in with the permissions in scope (comma separated). Without the test's
	/// account the login dialog cannot be shown, so the answer is a cancelled login; with it the
	/// permissions are granted.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback = null)
	{
		requests.Add("Login " + scope);
		if (user != null)
		{
			granted.AddRange(scope.Split(','));
		}
		if (callback != null)
		{
			callback(new FBResult("{\"is_logged_in\":" + (user != null ? "true" : "false,\"cancelled\":true") + "}"));
		}
	}

	public static void Logout()
	{
		requests.Add("Logout");
		granted.Clear();
	}

	/// <summary>
	/// Calls the Graph API; formData is a WWWForm or a Dictionary&lt;string, string&gt; of fields.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, object formData = null)
	{
		string line = "API " + method + " " + query;
		string path = query.TrimStart('/').Replace("v2.4/", string.Empty).Split('?')[0].TrimEnd('/');
		string posted = null;
		if (method == HttpMethod.POST)
		{
			IEnumerable<KeyValuePair<string, string>> fields = formData is WWWForm ? ((WWWForm)formData).Posted : formData as Dictionary<string, string>;
			foreach (KeyValuePair<string, string> field in fields ?? new Dictionary<string, string>())
			{
				line += " " + field.Key + "=" + field.Value;
			}
			if (IsLoggedIn)
			{
				posted = (++lastRequestId).ToString();
				line += " id=" + posted;
				if (path == "me/photos")
				{
					photos.Add(posted);
				}
			}
		}
		requests.Add(line);
		bool deleted = IsLoggedIn && method == HttpMethod.DELETE && appRequests.RemoveAll(r => (string)r["id"] == path) > 0;
		if (callback == null)
		{
			return;
		}
		if (posted != null)
		{
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "id", posted } })));
		}
		else if (IsLoggedIn && method == HttpMethod.GET && photos.Contains(path))
		{
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "id", path }, { "images", new List<object> { new Dictionary<string, object> { { "source", "https://graph.facebook.com/" + path + "/picture" } } } } })));
		}
		else if (method == HttpMethod.GET && path.EndsWith("/picture"))
		{
			callback(new FBResult(string.Empty, null, new Texture2D(8, 8) { name = "https://graph.facebook.com/" + path }));
		}
		else if (IsLoggedIn && method == HttpMethod.GET && path == "me")
		{
			callback(new FBResult(user));
		}
		else if (IsLoggedIn && method == HttpMethod.GET && path == "me/permissions")
		{
			callback(new FBResult("{\"data\":[" + string.Join(",", granted.ConvertAll(p => "{\"permission\":\"" + p + "\",\"status\":\"granted\"}")) + "]}"));
		}
		else if (IsLoggedIn && method == HttpMethod.GET && (path == "me/friends" || path == "me/invitable_friends"))
		{
			callback(new FBResult(Data(friends.FindAll(f => (bool)f["installed"] == (path == "me/friends")))));
		}
		else if (IsLoggedIn && method == HttpMethod.GET && path == "me/apprequests")
		{
			callback(new FBResult(Data(appRequests)));
		}
		else if (deleted)
		{
			callback(new FBResult("{\"success\":true}"));
		}
		else
		{
			callback(new FBResult(NoSessionText, NoSessionError));
		}
	}

	/// <summary>
	/// Opens the app request dialog to send message (and data) to the users in to.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		string line = "AppRequest " + message + " to=" + (to != null ? string.Join(",", to) : string.Empty) + " data=" + data + " title=" + title;
		if (!IsLoggedIn)
		{
			requests.Add(line);
			if (callback != null)
			{
				callback(new FBResult(NoSessionText, NoSessionError));
			}
			return;
		}
		if (cancelAppRequests)
		{
			requests.Add(line + " cancelled");
			if (callback != null)
			{
				callback(new FBResult("{\"cancelled\":true}"));
			}
			return;
		}
		string id = (++lastRequestId).ToString();
		requests.Add(line + " request=" + id);
		if (callback != null)
		{
			callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "request", id }, { "to", to ?? new string[0] } })));
		}
	}

	/// <summary>
	/// A Graph API list: the entries under "data".
	/// </summary>
	private static string Data(List<Dictionary<string, object>> entries)
	{
		return Json.Serialize(new Dictionary<string, object> { { "data", entries } });
	}
}
