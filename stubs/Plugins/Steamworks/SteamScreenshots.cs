// Stand-in for Steamworks.NET's SteamScreenshots: screenshots added to the Steam library, kept in
// memory while Steam runs.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// The Steam screenshot library.
	/// </summary>
	public static class SteamScreenshots
	{
		/// <summary>
		/// A written screenshot: its RGB bytes and the users tagged in it.
		/// </summary>
		internal sealed class Screenshot
		{
			public byte[] Rgb;
			public readonly List<CSteamID> TaggedUsers = new List<CSteamID>();
		}

		internal static readonly List<Screenshot> screenshots = new List<Screenshot>();

		/// <summary>
		/// Adds an RGB image of nWidth by nHeight to the library; the invalid handle 0 when Steam
		/// is not running.
		/// </summary>
		public static ScreenshotHandle WriteScreenshot(byte[] pubRGB, uint cubRGB, int nWidth, int nHeight)
		{
			if (!SteamAPI.running || cubRGB > pubRGB.Length)
			{
				return new ScreenshotHandle(0);
			}

			Screenshot screenshot = new Screenshot { Rgb = new byte[cubRGB] };
			Array.Copy(pubRGB, screenshot.Rgb, cubRGB);
			screenshots.Add(screenshot);
			return new ScreenshotHandle((uint)screenshots.Count);
		}

		/// <summary>
		/// Tags a user in a written screenshot.
		/// </summary>
		public static bool TagUser(ScreenshotHandle hScreenshot, CSteamID steamID)
		{
			int index = (int)hScreenshot.m_ScreenshotHandle - 1;
			if (!SteamAPI.running || index < 0 || index >= screenshots.Count)
			{
				return false;
			}

			screenshots[index].TaggedUsers.Add(steamID);
			return true;
		}
	}
}
