// Stand-in for Steamworks.NET's SteamUtils: the running app's id and whether the overlay can show.
namespace Steamworks
{
	/// <summary>
	/// Information about the running app.
	/// </summary>
	public static class SteamUtils
	{
		/// <summary>
		/// The id of the running app; 0 while Steam is not running.
		/// </summary>
		public static AppId_t GetAppID()
		{
			return SteamAPI.running ? SteamAPI.appId : new AppId_t(0);
		}

		/// <summary>
		/// The overlay is there whenever the Steam client runs.
		/// </summary>
		public static bool IsOverlayEnabled()
		{
			return SteamAPI.running;
		}
	}
}
