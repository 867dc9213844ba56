// Stand-in for Steamworks.NET's SteamFriends: users' persona names and opening the Steam overlay.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// Users' names, and the Steam overlay. Every overlay request is recorded; the overlay only
	/// opens (and GameOverlayActivated_t follows) while Steam runs, and its user closes it once
	/// the page or dialog is shown (a second GameOverlayActivated_t, after the first).
	/// </summary>
	public static class SteamFriends
	{
		internal static readonly List<string> overlayRequests = new List<string>();

		/// <summary>
		/// The signed-in user's persona name.
		/// </summary>
		internal static string personaName = string.Empty;

		/// <summary>
		/// A user's persona name: the signed-in user's own, "[unknown]" for a user Steam has not
		/// told about, and empty while Steam is not running.
		/// </summary>
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			if (!SteamAPI.running)
			{
				return string.Empty;
			}
			return steamIDFriend == SteamUser.steamId ? personaName : "[unknown]";
		}

		/// <summary>
		/// Opens an overlay dialog such as "Achievements".
		/// </summary>
		public static void ActivateGameOverlay(string pchDialog)
		{
			Open(pchDialog);
		}

		/// <summary>
		/// Opens the overlay's web browser at a URL.
		/// </summary>
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			Open(pchURL);
		}

		private static void Open(string request)
		{
			overlayRequests.Add(request);
			SteamAPI.Post(new GameOverlayActivated_t { m_bActive = 1 });
			SteamAPI.Post(new GameOverlayActivated_t { m_bActive = 0 });
		}
	}
}
