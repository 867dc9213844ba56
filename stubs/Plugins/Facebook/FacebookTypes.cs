// Stand-in for the Facebook SDK for Unity's Facebook namespace: the Graph API's HTTP methods and the
// SDK's callback delegates.
namespace Facebook
{
	/// <summary>
	/// HTTP method of a Graph API request.
	/// </summary>
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	/// <summary>
	/// Called when FB.Init has finished.
	/// </summary>
	public delegate void InitDelegate();

	/// <summary>
	/// Called with the answer to a login, Graph API call or app request.
	/// </summary>
	public delegate void FacebookDelegate(FBResult result);
}
