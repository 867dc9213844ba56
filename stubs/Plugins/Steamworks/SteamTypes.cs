// Stand-in for Steamworks.NET's id and handle types (CSteamID, CGameID, AppId_t, SteamAPICall_t,
// ScreenshotHandle, SteamLeaderboard_t, SteamLeaderboardEntries_t).
using System;

namespace Steamworks
{
	/// <summary>
	/// A Steam account id.
	/// </summary>
	public struct CSteamID : IEquatable<CSteamID>
	{
		public ulong m_SteamID;

		public CSteamID(ulong steamId)
		{
			this.m_SteamID = steamId;
		}

		public bool Equals(CSteamID other)
		{
			return this.m_SteamID == other.m_SteamID;
		}

		public override bool Equals(object other)
		{
			return other is CSteamID && this.Equals((CSteamID)other);
		}

		public override int GetHashCode()
		{
			return this.m_SteamID.GetHashCode();
		}

		/// <summary>
		/// The 64-bit id in decimal, as Steamworks.NET prints it.
		/// </summary>
		public override string ToString()
		{
			return this.m_SteamID.ToString();
		}

		public static bool operator ==(CSteamID a, CSteamID b)
		{
			return a.m_SteamID == b.m_SteamID;
		}

		public static bool operator !=(CSteamID a, CSteamID b)
		{
			return a.m_SteamID != b.m_SteamID;
		}
	}

	/// <summary>
	/// A game id; for a plain Steam app its 64-bit value is the app id.
	/// </summary>
	public struct CGameID
	{
		private ulong m_GameID;

		public CGameID(AppId_t appId)
		{
			this.m_GameID = appId.m_AppId;
		}

		public static explicit operator ulong(CGameID gameId)
		{
			return gameId.m_GameID;
		}
	}

	/// <summary>
	/// A Steam app id (the game or one of its DLC).
	/// </summary>
	public struct AppId_t : IEquatable<AppId_t>
	{
		public uint m_AppId;

		public AppId_t(uint appId)
		{
			this.m_AppId = appId;
		}

		public bool Equals(AppId_t other)
		{
			return this.m_AppId == other.m_AppId;
		}

		public override bool Equals(object other)
		{
			return other is AppId_t && this.Equals((AppId_t)other);
		}

		public override int GetHashCode()
		{
			return this.m_AppId.GetHashCode();
		}

		public override string ToString()
		{
			return this.m_AppId.ToString();
		}
	}

	/// <summary>
	/// Handle of an asynchronous Steam call; 0 is the invalid handle that never completes.
	/// </summary>
	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong handle)
		{
			this.m_SteamAPICall = handle;
		}
	}

	/// <summary>
	/// Handle of a screenshot written to the Steam library; 0 is invalid.
	/// </summary>
	public struct ScreenshotHandle
	{
		public uint m_ScreenshotHandle;

		public ScreenshotHandle(uint handle)
		{
			this.m_ScreenshotHandle = handle;
		}
	}

	/// <summary>
	/// Handle of a leaderboard.
	/// </summary>
	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public SteamLeaderboard_t(ulong handle)
		{
			this.m_SteamLeaderboard = handle;
		}
	}

	/// <summary>
	/// Handle of a set of downloaded leaderboard entries.
	/// </summary>
	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;

		public SteamLeaderboardEntries_t(ulong handle)
		{
			this.m_SteamLeaderboardEntries = handle;
		}
	}
}
