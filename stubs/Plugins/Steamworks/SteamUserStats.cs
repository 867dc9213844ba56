// Stand-in for Steamworks.NET's SteamUserStats: stats, achievements and leaderboards, kept in
// memory while Steam runs so that a test can read back what the game wrote.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// The user's stats and achievements for this game, and its leaderboards. Every call fails
	/// while Steam is not running.
	/// </summary>
	public static class SteamUserStats
	{
		/// <summary>
		/// A leaderboard: its name and each user's score.
		/// </summary>
		internal sealed class Leaderboard
		{
			public string Name;
			public readonly Dictionary<CSteamID, int> Scores = new Dictionary<CSteamID, int>();
		}

		internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		internal static readonly List<string> achieved = new List<string>();
		internal static readonly Dictionary<string, KeyValuePair<uint, uint>> achievementProgress = new Dictionary<string, KeyValuePair<uint, uint>>();
		internal static readonly List<Leaderboard> leaderboards = new List<Leaderboard>();
		private static readonly List<string> unlockedSinceStore = new List<string>();
		private static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

		private static ulong GameId
		{
			get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
		}

		/// <summary>
		/// Asks for the user's stats and achievements; UserStatsReceived_t follows.
		/// </summary>
		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.running)
			{
				return false;
			}

			SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>
		/// Reads an integer stat; a stat never set reads 0.
		/// </summary>
		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!SteamAPI.running)
			{
				return false;
			}

			stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!SteamAPI.running)
			{
				return false;
			}

			stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = SteamAPI.running && achieved.Contains(pchName);
			return SteamAPI.running;
		}

		/// <summary>
		/// Unlocks an achievement; Steam announces it on the next StoreStats.
		/// </summary>
		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.running)
			{
				return false;
			}

			if (!achieved.Contains(pchName))
			{
				achieved.Add(pchName);
				unlockedSinceStore.Add(pchName);
			}
			return true;
		}

		/// <summary>
		/// Sends the stats and achievements set since the last store: UserStatsStored_t follows,
		/// and UserAchievementStored_t for each newly unlocked achievement.
		/// </summary>
		public static bool StoreStats()
		{
			if (!SteamAPI.running)
			{
				return false;
			}

			SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
			foreach (string name in unlockedSinceStore)
			{
				SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = name });
			}
			unlockedSinceStore.Clear();
			return true;
		}

		/// <summary>
		/// Shows progress towards a locked achievement; UserAchievementStored_t follows.
		/// </summary>
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			if (!SteamAPI.running || achieved.Contains(pchName))
			{
				return false;
			}

			achievementProgress[pchName] = new KeyValuePair<uint, uint>(nCurProgress, nMaxProgress);
			SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = pchName, m_nCurProgress = nCurProgress, m_nMaxProgress = nMaxProgress });
			return true;
		}

		/// <summary>
		/// Finds the leaderboard by name, creating it if needed; LeaderboardFindResult_t follows.
		/// </summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			if (!SteamAPI.running)
			{
				return new SteamAPICall_t(0);
			}

			int index = leaderboards.FindIndex(l => l.Name == pchLeaderboardName);
			if (index < 0)
			{
				leaderboards.Add(new Leaderboard { Name = pchLeaderboardName });
				index = leaderboards.Count - 1;
			}
			return SteamAPI.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1) });
		}

		/// <summary>
		/// Replaces the user's score on a leaderboard; LeaderboardScoreUploaded_t follows.
		/// </summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Leaderboard leaderboard = Find(hSteamLeaderboard);
			if (leaderboard == null)
			{
				return new SteamAPICall_t(0);
			}

			leaderboard.Scores[SteamUser.GetSteamID()] = nScore;
			return SteamAPI.Call(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore });
		}

		/// <summary>
		/// Downloads the rows ranked nRangeStart to nRangeEnd (ranks start at 1, highest score
		/// first); LeaderboardScoresDownloaded_t follows.
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			Leaderboard leaderboard = Find(hSteamLeaderboard);
			if (leaderboard == null)
			{
				return new SteamAPICall_t(0);
			}

			List<KeyValuePair<CSteamID, int>> ranked = new List<KeyValuePair<CSteamID, int>>(leaderboard.Scores);
			ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
			List<LeaderboardEntry_t> rows = new List<LeaderboardEntry_t>();
			for (int rank = 1; rank <= ranked.Count; rank++)
			{
				if (rank >= nRangeStart && rank <= nRangeEnd)
				{
					rows.Add(new LeaderboardEntry_t { m_steamIDUser = ranked[rank - 1].Key, m_nGlobalRank = rank, m_nScore = ranked[rank - 1].Value });
				}
			}

			downloads.Add(rows.ToArray());
			return SteamAPI.Call(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)downloads.Count), m_cEntryCount = rows.Count });
		}

		/// <summary>
		/// Reads row index of a download.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = default(LeaderboardEntry_t);
			int download = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
			if (!SteamAPI.running || download < 0 || download >= downloads.Count || index < 0 || index >= downloads[download].Length)
			{
				return false;
			}

			pLeaderboardEntry = downloads[download][index];
			return true;
		}

		private static Leaderboard Find(SteamLeaderboard_t handle)
		{
			int index = (int)handle.m_SteamLeaderboard - 1;
			if (!SteamAPI.running || index < 0 || index >= leaderboards.Count)
			{
				return null;
			}
			return leaderboards[index];
		}

		/// <summary>
		/// Forgets every stat, achievement, leaderboard and download.
		/// </summary>
		internal static void Reset()
		{
			stats.Clear();
			achieved.Clear();
			achievementProgress.Clear();
			leaderboards.Clear();
			unlockedSinceStore.Clear();
			downloads.Clear();
		}
	}
}
