// Stand-in for the Steamworks.NET enums the game uses (EResult and the leaderboard options).
namespace Steamworks
{
	/// <summary>
	/// Result codes of Steam calls and callbacks.
	/// </summary>
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	/// <summary>
	/// Which rows DownloadLeaderboardEntries asks for.
	/// </summary>
	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal = 0
	}

	/// <summary>
	/// How a leaderboard ranks its scores.
	/// </summary>
	public enum ELeaderboardSortMethod
	{
		k_ELeaderboardSortMethodDescending = 2
	}

	/// <summary>
	/// How Steam shows a leaderboard's scores.
	/// </summary>
	public enum ELeaderboardDisplayType
	{
		k_ELeaderboardDisplayTypeNumeric = 1
	}

	/// <summary>
	/// Whether an upload keeps the user's best score or replaces it.
	/// </summary>
	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodForceUpdate = 2
	}
}
