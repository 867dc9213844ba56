// Stand-in for Steamworks.NET's SteamApps: licence and DLC ownership. Nothing is owned unless a
// test says so (SteamTestHooks), and nothing is known while Steam is not running.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// Ownership of the game and its DLC.
	/// </summary>
	public static class SteamApps
	{
		internal static bool subscribed;
		internal static readonly List<AppId_t> dlc = new List<AppId_t>();
		internal static readonly List<AppId_t> ownedDlc = new List<AppId_t>();
		internal static readonly List<AppId_t> installRequests = new List<AppId_t>();

		/// <summary>
		/// Whether the user owns the running game.
		/// </summary>
		public static bool BIsSubscribed()
		{
			return SteamAPI.running && subscribed;
		}

		/// <summary>
		/// Number of DLC the game has.
		/// </summary>
		public static int GetDLCCount()
		{
			return SteamAPI.running ? dlc.Count : 0;
		}

		/// <summary>
		/// The app id of the DLC at iDLC. Names are not kept here, so the name is empty.
		/// </summary>
		public static bool BGetDLCDataByIndex(int iDLC, out AppId_t pAppID, out bool pbAvailable, out string pchName, int cchNameBufferSize)
		{
			pchName = string.Empty;
			if (!SteamAPI.running || iDLC < 0 || iDLC >= dlc.Count)
			{
				pAppID = new AppId_t(0);
				pbAvailable = false;
				return false;
			}

			pAppID = dlc[iDLC];
			pbAvailable = true;
			return true;
		}

		/// <summary>
		/// Whether the user owns the DLC and it is installed.
		/// </summary>
		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return SteamAPI.running && ownedDlc.Contains(appID);
		}

		/// <summary>
		/// Asks Steam to install a DLC. The request is recorded; an owned DLC is already installed
		/// here, so nothing else happens.
		/// </summary>
		public static void InstallDLC(AppId_t nAppID)
		{
			installRequests.Add(nAppID);
		}
	}
}
