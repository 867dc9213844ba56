// Stand-in for UnityEngine.PlayerPrefs: int and string preferences kept in one JSON file,
// PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Preferences stored between sessions.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// The stored values: int or string per key.
		/// </summary>
		private sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store store;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Store Data
		{
			get
			{
				if (store == null)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value ?? string.Empty;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}

		/// <summary>
		/// Writes the preferences to their file.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		/// <summary>
		/// Forgets the values in memory; the next read loads the file again (for Host.Reset).
		/// </summary>
		internal static void Reload()
		{
			store = null;
		}

		private static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}
	}
}
