// Test hooks of the Steamworks stand-in: the only way to start the Steam client, make the game or
// a DLC owned, or send a callback, and the read-back of what the game wrote to Steam. Nothing in
// the game, the example or a setting calls these.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// For tests only. By default Steam is not running and nothing is owned.
	/// </summary>
	public static class SteamTestHooks
	{
		/// <summary>
		/// Starts or stops the Steam client. While it is stopped no call succeeds and no callback
		/// is delivered.
		/// </summary>
		public static void SetRunning(bool running)
		{
			SteamAPI.running = running;
		}

		/// <summary>
		/// The id of the app Steam reports as running (SteamUtils.GetAppID).
		/// </summary>
		public static void SetAppId(uint appId)
		{
			SteamAPI.appId = new AppId_t(appId);
		}

		/// <summary>
		/// The signed-in account (SteamUser.GetSteamID) and its persona name.
		/// </summary>
		public static void SetUser(ulong steamId, string personaName)
		{
			SteamUser.steamId = new CSteamID(steamId);
			SteamFriends.personaName = personaName;
		}

		/// <summary>
		/// Whether the user owns the game (SteamApps.BIsSubscribed).
		/// </summary>
		public static void SetOwned(bool owned)
		{
			SteamApps.subscribed = owned;
		}

		/// <summary>
		/// Makes appId one of the game's DLC and sets whether the user owns it (installed with it).
		/// A DLC becoming owned while Steam runs sends DlcInstalled_t.
		/// </summary>
		public static void SetDlcOwned(uint appId, bool owned)
		{
			AppId_t dlc = new AppId_t(appId);
			if (!SteamApps.dlc.Contains(dlc))
			{
				SteamApps.dlc.Add(dlc);
			}

			if (!owned)
			{
				SteamApps.ownedDlc.Remove(dlc);
			}
			else if (!SteamApps.ownedDlc.Contains(dlc))
			{
				SteamApps.ownedDlc.Add(dlc);
				SteamAPI.Post(new DlcInstalled_t { m_nAppID = dlc });
			}
		}

		/// <summary>
		/// Sends a callback as the Steam client would (for instance the user's answer to a
		/// micro-transaction, or the overlay closing); it is delivered by SteamAPI.RunCallbacks, and
		/// lost when Steam is not running.
		/// </summary>
		public static void Post<T>(T callback) where T : struct
		{
			SteamAPI.Post(callback);
		}

		/// <summary>
		/// Back to the start: Steam stopped, nothing owned, no stats, files, leaderboards,
		/// screenshots or requests, no registered callbacks.
		/// </summary>
		public static void Reset()
		{
			SteamAPI.Reset();
			SteamUser.steamId = new CSteamID(SteamUser.DefaultSteamId);
			SteamFriends.personaName = string.Empty;
			SteamApps.subscribed = false;
			SteamApps.dlc.Clear();
			SteamApps.ownedDlc.Clear();
			SteamApps.installRequests.Clear();
			SteamUserStats.Reset();
			SteamRemoteStorage.files.Clear();
			SteamScreenshots.screenshots.Clear();
			SteamFriends.overlayRequests.Clear();
		}

		/// <summary>
		/// Integer stats by name.
		/// </summary>
		public static IDictionary<string, int> Stats
		{
			get { return new Dictionary<string, int>(SteamUserStats.stats); }
		}

		/// <summary>
		/// Names of the unlocked achievements, in unlock order.
		/// </summary>
		public static IList<string> Achievements
		{
			get { return SteamUserStats.achieved.AsReadOnly(); }
		}

		/// <summary>
		/// The last progress shown per achievement: current and maximum.
		/// </summary>
		public static IDictionary<string, KeyValuePair<uint, uint>> AchievementProgress
		{
			get { return new Dictionary<string, KeyValuePair<uint, uint>>(SteamUserStats.achievementProgress); }
		}

		/// <summary>
		/// The signed-in user's score on each leaderboard that has one, by leaderboard name.
		/// </summary>
		public static IDictionary<string, int> LeaderboardScores
		{
			get
			{
				Dictionary<string, int> scores = new Dictionary<string, int>();
				foreach (SteamUserStats.Leaderboard leaderboard in SteamUserStats.leaderboards)
				{
					int score;
					if (leaderboard.Scores.TryGetValue(SteamUser.steamId, out score))
					{
						scores[leaderboard.Name] = score;
					}
				}
				return scores;
			}
		}

		/// <summary>
		/// Names of every leaderboard found or created.
		/// </summary>
		public static IList<string> Leaderboards
		{
			get { return SteamUserStats.leaderboards.ConvertAll(l => l.Name).AsReadOnly(); }
		}

		/// <summary>
		/// Steam Cloud files by name, with their content.
		/// </summary>
		public static IDictionary<string, byte[]> Files
		{
			get { return new Dictionary<string, byte[]>(SteamRemoteStorage.files); }
		}

		/// <summary>
		/// RGB bytes of each screenshot written, in order.
		/// </summary>
		public static IList<byte[]> Screenshots
		{
			get { return SteamScreenshots.screenshots.ConvertAll(s => s.Rgb).AsReadOnly(); }
		}

		/// <summary>
		/// Users tagged in the screenshot at index.
		/// </summary>
		public static IList<CSteamID> ScreenshotTags(int index)
		{
			return SteamScreenshots.screenshots[index].TaggedUsers.AsReadOnly();
		}

		/// <summary>
		/// Every overlay the game asked to open: dialog names and web page URLs, in order.
		/// </summary>
		public static IList<string> OverlayRequests
		{
			get { return SteamFriends.overlayRequests.AsReadOnly(); }
		}

		/// <summary>
		/// App ids of every DLC install the game asked for.
		/// </summary>
		public static IList<uint> DlcInstallRequests
		{
			get { return SteamApps.installRequests.ConvertAll(a => a.m_AppId).AsReadOnly(); }
		}
	}
}
