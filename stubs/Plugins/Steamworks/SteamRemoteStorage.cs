// Stand-in for Steamworks.NET's SteamRemoteStorage: Steam Cloud files, kept in memory while Steam
// runs.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// The user's cloud files for this game. Cloud storage is on for the account and the app
	/// whenever Steam runs; without Steam every call fails.
	/// </summary>
	public static class SteamRemoteStorage
	{
		internal static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public static bool IsCloudEnabledForAccount()
		{
			return SteamAPI.running;
		}

		public static bool IsCloudEnabledForApp()
		{
			return SteamAPI.running;
		}

		/// <summary>
		/// Writes the first cubData bytes of pvData as the file's whole content.
		/// </summary>
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			if (!SteamAPI.running || cubData < 0 || cubData > pvData.Length)
			{
				return false;
			}

			byte[] content = new byte[cubData];
			Array.Copy(pvData, content, cubData);
			files[pchFile] = content;
			return true;
		}

		/// <summary>
		/// Copies at most cubDataToRead bytes of the file into pvData and returns how many were
		/// copied; 0 when there is no such file.
		/// </summary>
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			byte[] content;
			if (!SteamAPI.running || !files.TryGetValue(pchFile, out content))
			{
				return 0;
			}

			int count = Math.Min(content.Length, Math.Min(cubDataToRead, pvData.Length));
			Array.Copy(content, pvData, count);
			return count;
		}

		public static bool FileExists(string pchFile)
		{
			return SteamAPI.running && files.ContainsKey(pchFile);
		}

		public static bool FileDelete(string pchFile)
		{
			return SteamAPI.running && files.Remove(pchFile);
		}
	}
}
