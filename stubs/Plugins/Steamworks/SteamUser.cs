// Stand-in for Steamworks.NET's SteamUser: the signed-in Steam account.
namespace Steamworks
{
	/// <summary>
	/// The Steam account running the game.
	/// </summary>
	public static class SteamUser
	{
		/// <summary>
		/// The first individual account of the public universe, signed in by default.
		/// </summary>
		internal const ulong DefaultSteamId = 76561197960265729UL;

		/// <summary>
		/// The account signed in to the Steam client; SteamTestHooks.SetUser changes it.
		/// </summary>
		internal static CSteamID steamId = new CSteamID(DefaultSteamId);

		/// <summary>
		/// The user's Steam id; 0 while Steam is not running.
		/// </summary>
		public static CSteamID GetSteamID()
		{
			return SteamAPI.running ? steamId : new CSteamID(0);
		}
	}
}
