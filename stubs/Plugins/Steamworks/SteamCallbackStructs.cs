// Stand-in for the Steamworks.NET callback and call-result structs the game handles, with the
// fields it reads.
namespace Steamworks
{
	/// <summary>
	/// Sent after RequestCurrentStats: the user's stats and achievements can be read.
	/// </summary>
	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	/// <summary>
	/// Sent after StoreStats.
	/// </summary>
	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	/// <summary>
	/// Sent when an achievement is unlocked (max progress 0) or its progress is shown.
	/// </summary>
	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	/// <summary>
	/// Sent when the Steam overlay opens (m_bActive 1) or closes (0).
	/// </summary>
	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}

	/// <summary>
	/// The user's answer to a micro-transaction shown in the overlay; 1 when authorized.
	/// </summary>
	public struct MicroTxnAuthorizationResponse_t
	{
		public byte m_bAuthorized;
	}

	/// <summary>
	/// Sent when a DLC has been installed.
	/// </summary>
	public struct DlcInstalled_t
	{
		public const int k_iCallback = 1005;
		public AppId_t m_nAppID;
	}

	/// <summary>
	/// Answer to registering a product activation code.
	/// </summary>
	public struct RegisterActivationCodeResponse_t
	{
		public const int k_iCallback = 1008;
		public EResult m_eResult;
		public uint m_unPackageRegistered;
	}

	/// <summary>
	/// Answer to a request for an app's proof-of-purchase key.
	/// </summary>
	public struct AppProofOfPurchaseKeyResponse_t
	{
		public const int k_iCallback = 1021;
		public EResult m_eResult;
		public uint m_nAppID;
		public string m_rgchKey;
	}

	/// <summary>
	/// Result of FindOrCreateLeaderboard.
	/// </summary>
	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
	}

	/// <summary>
	/// Result of UploadLeaderboardScore.
	/// </summary>
	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public int m_nScore;
	}

	/// <summary>
	/// Result of DownloadLeaderboardEntries; the rows are read with GetDownloadedLeaderboardEntry.
	/// </summary>
	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	/// <summary>
	/// One downloaded leaderboard row.
	/// </summary>
	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}
}
