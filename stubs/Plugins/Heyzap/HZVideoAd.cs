// Stand-in for the Heyzap SDK's HZVideoAd (interstitial video). No ad network is reachable here:
// no video is ever available, and showing one does nothing. Fetches and shows are recorded.
using System.Collections.Generic;

/// <summary>
/// Interstitial video ads, by tag.
/// </summary>
public static class HZVideoAd
{
	private static readonly List<string> requests = new List<string>();

	/// <summary>
	/// Every fetch and show asked for, in order: "fetch &lt;tag&gt;" or "show &lt;tag&gt;".
	/// </summary>
	public static IList<string> Requests
	{
		get { return requests.AsReadOnly(); }
	}

	public static void fetch(string tag)
	{
		requests.Add("fetch " + tag);
	}

	/// <summary>
	/// Whether a fetched video is ready to show; none ever is.
	/// </summary>
	public static bool isAvailable(string tag)
	{
		return false;
	}

	public static void show(string tag)
	{
		requests.Add("show " + tag);
	}
}
