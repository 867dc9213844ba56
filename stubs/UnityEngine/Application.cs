// Stand-in for UnityEngine.Application, Screen, SystemInfo, Debug and Random: the player's
// environment as a Windows desktop build would report it, the console log and a seedable generator.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The platforms a player can run on.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		FlashPlayer = 15
	}

	/// <summary>
	/// The running player. Quit and OpenURL are recorded for the host instead of acted on.
	/// </summary>
	public static class Application
	{
		private static string persistentPath;

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		/// <summary>
		/// True once the game asked to quit (the process keeps running).
		/// </summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>
		/// Every URL the game asked to open, in order.
		/// </summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>
		/// Every screenshot file the game asked for, in order.
		/// </summary>
		public static readonly List<string> Screenshots = new List<string>();

		/// <summary>
		/// Every call the game made to the web page's script, in order: the function's name and its arguments.
		/// </summary>
		public static readonly List<KeyValuePair<string, object[]>> ExternalCalls = new List<KeyValuePair<string, object[]>>();

		/// <summary>
		/// The folder for saved data: $GAME_DATA_PATH if set, else a "Game" folder in the user's local data.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(path))
					{
						string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
						path = Path.Combine(string.IsNullOrEmpty(local) ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) : local, "Game");
					}
					Directory.CreateDirectory(path);
					persistentPath = path;
				}
				return persistentPath;
			}
		}

		/// <summary>
		/// Records the request and sends OnApplicationQuit to the active behaviours; the process is not ended.
		/// </summary>
		public static void Quit()
		{
			if (!QuitRequested)
			{
				QuitRequested = true;
				Host.SendToAll("OnApplicationQuit", null);
			}
		}

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
		}

		/// <summary>
		/// Records the screenshot's file name; nothing is rendered here, so the size factor has no effect.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			Screenshots.Add(filename);
		}

		/// <summary>
		/// Records a call to a function of the page around a web player; there is no page here.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			ExternalCalls.Add(new KeyValuePair<string, object[]>(functionName, args));
		}

		internal static void Reset()
		{
			QuitRequested = false;
			OpenedUrls.Clear();
			Screenshots.Clear();
			ExternalCalls.Clear();
			persistentPath = null;
			targetFrameRate = -1;
			runInBackground = false;
		}
	}

	/// <summary>
	/// The screen: a fixed size that the host may change.
	/// </summary>
	public static class Screen
	{
		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static float dpi { get; private set; } = 96f;

		/// <summary>
		/// Sets the screen size and dpi the game reads.
		/// </summary>
		public static void SetScreen(int width, int height, float dpi = 96f)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		internal static void Reset()
		{
			SetScreen(1280, 720);
		}
	}

	/// <summary>
	/// The device's description.
	/// </summary>
	public static class SystemInfo
	{
		/// <summary>
		/// A stable identifier of this machine and user.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel
		{
			get { return "PC"; }
		}
	}

	/// <summary>
	/// The log, written to the console (warnings and errors to standard error).
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}

		/// <summary>
		/// Draws a line in the editor's scene view; there is none here.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
		{
		}
	}

	/// <summary>
	/// Unity's random generator (xorshift128), seedable so runs repeat.
	/// </summary>
	public static class Random
	{
		private static uint x, y, z, w;

		static Random()
		{
			InitState(0);
		}

		public static void InitState(int seed)
		{
			x = (uint)seed;
			y = x * 1812433253u + 1u;
			z = y * 1812433253u + 1u;
			w = z * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
		}

		/// <summary>
		/// A float in [0, 1], both ends included.
		/// </summary>
		public static float value
		{
			get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; }
		}

		/// <summary>
		/// A point inside the circle of radius 1, evenly spread.
		/// </summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * Mathf.PI;
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		/// <summary>
		/// A float in [min, max], both ends included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>
		/// An int in [min, max), max excluded; min when they are equal.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			long span = (long)max - min;
			long offset = (long)(Next() % (ulong)Math.Abs(span));
			return (int)(span > 0 ? min + offset : min - offset);
		}
	}
}
