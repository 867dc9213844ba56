using System;
using System.Collections;
using UnityEngine;
using System.Text;
using Steamworks;

/// <summary>
/// Contains all methods for saving and loading game data.
/// </summary>
public static class HandleData
	{
	/// <summary>
	/// ID for saving snapshot 1.
	/// </summary>
	public const string SAVE_ID = "SaveData";
	/// <summary>
	/// ID for saving snapshot 2.
	/// </summary>
	public const string SAVE_ID_2 = "SaveData2";
	/// <summary>
	/// ID for saving snapshot 3.
	/// </summary>
	public const string SAVE_ID_3 = "SaveData3";
	/// <summary>
	/// ID for saving language option.
	/// </summary>
	public const string LANGUAGE_ID = "Language";
	/// <summary>
	/// ID for storing operation so the game is only synced once with Parse.
	/// </summary>
	public const string SYNCED_ONCE_ID = "SyncedOnce";
	/// <summary>
	/// ID for storing operation if the game needs a manual sync with Parse next session.
	/// </summary>
	public const string NEEDS_MANUAL_SYNC_ID = "NeedsManualSync";
	/// <summary>
	/// The ID of the active save state.
	/// </summary>
	public static string ActiveSaveId = SAVE_ID;
	/// <summary>
	/// The hashtable containing the save data.
	/// </summary>
	private static Hashtable saveData = new Hashtable();
	/// <summary>
	/// The amount of game sessions.
	/// </summary>
	private static int numberOfSessions = 0;
	/// <summary>
	/// The date when data was last loaded.
	/// </summary>
	private static string lastLoadDate = string.Empty;
	/// <summary>
	/// The date when data was last saved.
	/// </summary>
	private static string lastSaveDate = string.Empty;
	/// <summary>
	/// If this is the first session played.
	/// </summary>
	private static bool firstSession = false;
	/// <summary>
	/// Broken save data.
	/// </summary>
	private static string brokenSaveData = string.Empty;

	/// <summary>
	/// Gets if any saved data is available.
	/// </summary>	
	/// <value>
	///		True if there is save data; false if not.
	/// </value>
	public static bool HasSaveData
		{
		// Any of the three slots counts, though LoadGame only reads ActiveSaveId.
		get { return HasKey(SAVE_ID) || HasKey(SAVE_ID_2) || HasKey(SAVE_ID_3); }
		}

	/// <summary>
	/// Gets the amount of game sessions.
	/// </summary>	
	/// <value>
	///		The amount of game sessions.
	/// </value>
	public static int NumberOfSessions
		{
		get { return numberOfSessions; }
		}

	/// <summary>
	/// Gets the date when data was last loaded.
	/// </summary>	
	/// <value>
	///		The date when data last loaded.
	/// </value>
	public static string LastLoadDate
		{
		get { return lastLoadDate; }
		}

	/// <summary>
	/// Gets the date when data was last saved.
	/// </summary>	
	/// <value>
	///		The date when data last saved..
	/// </value>
	public static string LastSaveDate
		{
		get { return lastSaveDate; }
		}

	/// <summary>
	/// Gets if this is the first session played.
	/// </summary>	
	/// <value>
	///		True if first session; false if not.
	/// </value>
	public static bool FirstSession
		{
		// With no save data in any slot this reports true even when the firstSession flag was
		// never set.
		get { return !HasSaveData || firstSession; }
		}

	/// <summary>
	/// Gets the broken save data.
	/// </summary>	
	/// <value>
	///		The broken save data.
	/// </value>
	public static string BrokenSaveData
		{
		get { return brokenSaveData; }
		}

	/// <summary>
	/// Gets if there is broken save data.
	/// </summary>	
	/// <value>
	///		True if broken save data; false if not.
	/// </value>
	public static bool BrokenSaveGame
		{
		get { return !string.IsNullOrEmpty(brokenSaveData); }
		}

	/// <summary>
	/// Initializes the load and save feature.
	/// </summary>
	public static void Initialize()
		{
		// Do not allow Prime31 to access the real JsonFX library
		Prime31.Json.useSimpleJson = true;

		// Load game if possible, otherwise start a new game
		if (!(BuildProfile.Instance.HandleData || BuildProfile.Instance.LoadLastData) || !LoadGame())
			{
			// A new game is also started when the build profile allows neither handling nor
			// loading data, or when the active slot has no data.
			NewGame();
			}

		// If successful load, update values
		if (!BrokenSaveGame)
			{
			// Date of last load
			lastLoadDate = TimeData.DateAndTime;

			// Sessions
			if (Manager<TutorialManager>.Instance.TutorialChainActive)
				numberOfSessions = 1;
			else
				numberOfSessions++;

			// Immediately save the game to double check things work image or not
			SaveGame();
			}
		}

	/// <summary>
	/// Gets the game data.
	/// </summary>
	private static string GetData()
		{
		// Date of saving and sessions
		lastSaveDate = TimeData.DateAndTime;
		// These keys are read back by name in SetData, so renaming one here means renaming it
		// there too.
		saveData.Set("Date", lastSaveDate);
		saveData.Set("LoadDate", lastLoadDate);
		saveData.Set("Sessions", numberOfSessions);

		// Get data from managers held in DontDestroyOnLoad
		Manager<DataManager>.Instance.GetData(saveData);
		// Each manager writes its own entry into the shared table, and SetData reads the same
		// entries back by class name. A manager added here needs a matching SetData line.
		Manager<LevelManager>.Instance.GetData(saveData);
		Manager<StoreManager>.Instance.GetData(saveData);
		Manager<LeaderboardManager>.Instance.GetData(saveData);
		Manager<NotificationManager>.Instance.GetData(saveData);
		Manager<AnalyticsManager>.Instance.GetData(saveData);
		Manager<StockManager>.Instance.GetData(saveData);
		Manager<StarterPackManager>.Instance.GetData(saveData);
		Manager<ThemeEventManager>.Instance.GetData(saveData);
		Manager<StartOfGameMessageManager>.Instance.GetData(saveData);
		Manager<SubscriptionManager>.Instance.GetData(saveData);
		Manager<FacebookManager>.Instance.GetData(saveData);
		Manager<InAppPurchaseManager>.Instance.GetData(saveData);
		Manager<ChatManager>.Instance.GetData(saveData);
		Manager<ParseManager>.Instance.GetData(saveData);
		Manager<VoucherManager>.Instance.GetData(saveData);
		
		// Get data from managers held in scene
		Manager<GameManager>.Instance.FishSystem.GetData(saveData);
		Manager<GameManager>.Instance.InsectSystem.GetData(saveData);
		Manager<GameManager>.Instance.BankSystem.GetData(saveData);
		Manager<GameManager>.Instance.MuseumSystem.GetList(saveData);
		Manager<GameManager>.Instance.EntitySystem.GetData(saveData);
		Manager<GameManager>.Instance.PlantSystem.GetData(saveData);
		Manager<GameManager>.Instance.StructureSystem.GetData(saveData);
		Manager<GameManager>.Instance.ItemSystem.GetData(saveData);
		Manager<GameManager>.Instance.HoleSystem.GetData(saveData);
		// Item collections are stored at the top level under their own ID, not under ItemSystem.
		foreach (ItemCollection itemCollection in (Manager<GameManager>.Instance.ItemSystem.Collections.Values))
			itemCollection.GetData(saveData);
		Manager<EventManager>.Instance.GetData(saveData);

		// Get data from tutorial manager
		Manager<TutorialManager>.Instance.GetData(saveData);

		// Get data from quest manager
		Manager<QuestManager>.Instance.GetData(saveData);

		// Get data from daily reward manager
		Manager<DailyRewardManager>.Instance.GetData(saveData);

		// Get data from achievements manager
		Manager<AchievementsManager>.Instance.GetData(saveData);

		// Return data in a string
		return Prime31.JsonExtensions.toJson(saveData);
		}

	/// <summary>
	/// Sets data from a string.
	/// </summary>
	/// <param name="data">
	///		The data.
	/// </param>
	private static void SetData(string data)
		{
		// Show data
		if (BuildProfile.Instance.HandleDebugging)
			Debug.Log(data);

		// Fix broken save games
		data = FixCorruptSaveGame(data);
		
		// Set hashtable
		saveData = Prime31.Json.decode(data).ToHashtable();
		// A record that decodes to nothing is kept raw and loading stops. Initialize then skips
		// its immediate save, so the broken record is not overwritten.
		if (saveData.IsEmpty())
			{
			// BrokenSaveGame becomes true from here on.
			brokenSaveData = data;
			return;
			}

		// Set date of saving
		lastSaveDate = saveData.Get("Date");
		// Records without dates fall back to the current time, so both dates are never empty after
		// a load.
		lastLoadDate = saveData.Get("LoadDate");
		if (string.IsNullOrEmpty(lastSaveDate))
			lastSaveDate = TimeData.DateAndTime;
		if (string.IsNullOrEmpty(lastLoadDate))
			lastLoadDate = TimeData.DateAndTime;

		// Set sessions
		numberOfSessions = StringToInt(0, saveData.Get("Sessions"));

		// Set data from managers held in DontDestroyOnLoad
		Manager<DataManager>.Instance.SetData(saveData.GetHashtable("DataManager"));
		Manager<LevelManager>.Instance.SetData(saveData.GetHashtable("LevelManager"));
		Manager<StoreManager>.Instance.SetData(saveData.GetHashtable("StoreManager"));
		Manager<LeaderboardManager>.Instance.SetData(saveData.GetHashtable("LeaderboardManager"));
		Manager<NotificationManager>.Instance.SetData(saveData.GetHashtable("NotificationManager"));
		Manager<AnalyticsManager>.Instance.SetData(saveData.GetHashtable("AnalyticsManager"));
		Manager<StockManager>.Instance.SetData(saveData.GetHashtable("StockManager"));
		Manager<StarterPackManager>.Instance.SetData(saveData.GetHashtable("StarterPackManager"));
		Manager<ThemeEventManager>.Instance.SetData(saveData.GetHashtable("ThemeEventManager"));
		Manager<StartOfGameMessageManager>.Instance.SetData(saveData.GetHashtable("StartOfGameMessageManager"));
		Manager<SubscriptionManager>.Instance.SetData(saveData.GetHashtable("SubscriptionManager"));
		Manager<FacebookManager>.Instance.SetData(saveData.GetHashtable("FacebookManager"));
		Manager<InAppPurchaseManager>.Instance.SetData(saveData.GetHashtable("InAppPurchaseManager"));
		Manager<ChatManager>.Instance.SetData(saveData.GetHashtable("ChatManager"));
		Manager<ParseManager>.Instance.SetData(saveData.GetHashtable("ParseManager"));
		Manager<VoucherManager>.Instance.SetData(saveData.GetHashtable("VoucherManager"));

		// Set data from managers held in scene
		Manager<GameManager>.Instance.FishSystem.SetData(saveData.GetHashtable("FishSystem"));
		Manager<GameManager>.Instance.InsectSystem.SetData(saveData.GetHashtable("InsectSystem"));
		Manager<GameManager>.Instance.BankSystem.SetData(saveData.GetHashtable("BankSystem"));
		Manager<GameManager>.Instance.MuseumSystem.SetList(saveData.GetArrayList("MuseumSystem"));
		Manager<GameManager>.Instance.EntitySystem.SetData(saveData.GetHashtable("EntitySystem"));
		Manager<GameManager>.Instance.PlantSystem.SetData(saveData.GetHashtable("PlantSystem"));
		Manager<GameManager>.Instance.StructureSystem.SetData(saveData.GetHashtable("StructureSystem"));
		Manager<GameManager>.Instance.ItemSystem.SetData(saveData.GetHashtable("ItemSystem"));
		Manager<GameManager>.Instance.HoleSystem.SetData(saveData.GetHashtable("HoleSystem"));
		// Each collection reads the list stored under its ID. A missing ID passes on whatever
		// GetArrayList returns for an absent key.
		foreach (ItemCollection itemCollection in (Manager<GameManager>.Instance.ItemSystem.Collections.Values))
			itemCollection.SetList(saveData.GetArrayList(itemCollection.ID));
		Manager<EventManager>.Instance.SetData(saveData.GetHashtable("EventManager"));

		// Set data from tutorial manager
		Manager<TutorialManager>.Instance.SetData(saveData.GetHashtable("TutorialManager"));

		// Set data from quest manager
		Manager<QuestManager>.Instance.SetData(saveData.GetHashtable("QuestManager"));

		// Set data from daily reward manager
		Manager<DailyRewardManager>.Instance.SetData(saveData.GetHashtable("DailyRewardManager"));

		// Set data from achievements manager
		Manager<AchievementsManager>.Instance.SetData(saveData.GetHashtable("AchievementsManager"));

		// Perform some updates
		Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(s => !s.HasBeenUpdated).ForEach(s => s.InitializeObject());
        // These follow every SetData call so structures, entities, plants and items all work from
        // fully loaded state.
        Manager<GameManager>.Instance.StructureSystem.PlayerHouse.UpdateInterior();
        Manager<GameManager>.Instance.EntitySystem.HandleInactivity();
		Manager<GameManager>.Instance.PlantSystem.HandleInactivity();
		Manager<GameManager>.Instance.ItemSystem.HandleInactivity();
		Manager<DataManager>.Instance.PlayerData.House.HandleInactivity();
		Manager<StarterPackManager>.Instance.UpdateStarterPacks();
		Manager<GameManager>.Instance.ItemSystem.ValidateQuestItems();
		// Players who finished the Farming quest of the Moose quest tree get a MOVE_TOOL if their
		// equipment has none, so loading always leaves them with one.
		if (Manager<QuestManager>.Instance.QuestTrees.Find(t => t.QuestGiver == NPC.NPCType.Moose).Quests.Find(q => q.DialogID == "Farming").Complete)
			{
			if (Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(o => o.ID == "MOVE_TOOL") == null)
				Manager<GameManager>.Instance.ItemSystem.CreateStoredItem("MOVE_TOOL", 1, false);
			}

		// Update achievements
		Manager<AchievementsManager>.Instance.UpdateData();

		// Clear hashtable
		saveData.Clear();
		}

	/// <summary>
	/// Tries to fix a corrupt save game which contains old data formats.
	/// </summary>
	/// <param name="data">
	///		The data.
	/// </param>
	/// <returns>
	///		The fixed data.
	/// </returns>
	private static string FixCorruptSaveGame(string data)
		{
		// Loops until no "QuestActions" text remains, removing one entry per pass.
		while (data.Contains("QuestActions"))
			{
			// Find first occurrance
			int indexOfFirstOccurance = data.IndexOf("\"QuestActions\":{");
			
			// Find end of occurance
			// Cuts from the key up to the matching closing brace. A trailing comma, or else a
			// leading one, is removed too, so the JSON stays well formed.
			int i = data.IndexOf('{', indexOfFirstOccurance);
			int depth = 0;
			do
				{
				if (data[i] == '{')
					depth++;
				else if (data[i] == '}')
					depth--;
				i++;
				}
			while (depth > 0);

			// Remove occurance
			if (i < data.Length && data[i] == ',')
				i++;
			else if (indexOfFirstOccurance > 0 && data[indexOfFirstOccurance - 1] == ',')
				indexOfFirstOccurance--;
			data = data.Remove(indexOfFirstOccurance, i - indexOfFirstOccurance);
			}

		// Return fixed data
		return data;
		}

	/// <summary>
	/// Starts a new game.
	/// </summary>
	public static void NewGame()
		{
		// World
		Manager<WorldManager>.Instance.NewGame();

		// Tutorials
		Manager<TutorialManager>.Instance.NewGame();

		// Manager
		Manager<DataManager>.Instance.NewGame();

		// Entities
		Manager<GameManager>.Instance.EntitySystem.NewGame();

		// Plants
		Manager<GameManager>.Instance.PlantSystem.NewGame();

		// Structures
		Manager<GameManager>.Instance.StructureSystem.NewGame();

		// Items
		Manager<GameManager>.Instance.ItemSystem.NewGame();

		// Notifications
		Manager<NotificationManager>.Instance.NewGame();

		// Stocks
		Manager<StockManager>.Instance.NewGame();

		// Start of game message
		Manager<StartOfGameMessageManager>.Instance.NewGame();

		// Daily reward manager
		Manager<DailyRewardManager>.Instance.NewGame();

		// First session
		firstSession = true;
		}

	/// <summary>
	/// Loads the games.
	/// </summary>
	/// <returns>
	///		True if saved data was available; false if not.
	/// </returns>
	public static bool LoadGame()
		{
		// Attempt to load data
		if (HasKey(ActiveSaveId))
			{
			// Reads through GetString, which may return the cloud copy instead of the local one.
			SetData(GetString(ActiveSaveId));
			return true;
			}

		// False
		return false;
		}

	/// <summary>
	/// Saves the game.
	/// </summary>
	public static void SaveGame()
		{
		// Don't save in-between games
		if (BuildProfile.Instance.HandleData && !Manager<TutorialManager>.Instance.IntroTutorial)
			{
			// Save data
			SetString(ActiveSaveId, GetData());

			// Tell parse the data has changed
			Manager<ParseManager>.Instance.DataChanged = true;

			// Update cloud
			Synchronize();
			}
		}

	/// <summary>
	/// Synchronizes specified saved ID.
	/// </summary>
	/// <param name="saveId">
	///		The save ID.
	/// </param>
	public static void Synchronize(string saveId = null)
		{
		// If save ID is null, use active save ID
		if (string.IsNullOrEmpty(saveId))
			saveId = ActiveSaveId;

		// Save data
		PlayerPrefs.Save();

		// Steam cloud
		if (SteamManager.Initialized && SteamRemoteStorage.IsCloudEnabledForAccount() && SteamRemoteStorage.IsCloudEnabledForApp() && PlayerPrefs.HasKey(saveId))
			{
			// Get the save data
			byte[] saveData = Encoding.Default.GetBytes(PlayerPrefs.GetString(saveId));

			// Save to cloud
			SteamRemoteStorage.FileWrite(string.Concat(saveId.ToLower(), ".dat"), saveData, saveData.Length);
			}
		}

	/// <summary>
	/// Gets an integer from key.
	/// </summary>
	/// <param name="key">
	///		The key.
	/// </param>
	/// <returns>
	///		The value of the key.
	/// </returns> 
	public static int GetInt(string key)
		{
		// RETURN
		return PlayerPrefs.GetInt(key);
		}

	/// <summary>
	/// Gets a string from key.
	/// </summary>
	/// <param name="key">
	///		The key.
	/// </param>
	/// <returns>
	///		The value of the key.
	/// </returns> 
	public static string GetString(string key)
		{
		// Steam cloud
		if (SteamManager.Initialized && SteamRemoteStorage.IsCloudEnabledForAccount() && SteamRemoteStorage.IsCloudEnabledForApp() && key == ActiveSaveId)
			{
			// Get save data from cloud
			byte[] data = new byte[256000];
			// FileRead fills at most 256000 bytes, and only the first size bytes are decoded.
			int size = SteamRemoteStorage.FileRead(string.Concat(key.ToLower(), ".dat"), data, data.Length);
			string saveDataFromCloud = Encoding.UTF8.GetString(data, 0, size);

			// Get date from cloud
			DateTime dateFromCloud = DateTime.MinValue;
			if (!string.IsNullOrEmpty(saveDataFromCloud))
				{
				Hashtable h = Prime31.Json.decode(saveDataFromCloud).ToHashtable();
				// Only the "Date" field is used to decide which copy is newer.
				dateFromCloud = Convert.ToDateTime(h["Date"]);
				}

			// Get local date
			DateTime dateFromLocal = DateTime.MinValue;
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString(key)))
				{
				Hashtable h = Prime31.Json.decode(PlayerPrefs.GetString(key)).ToHashtable();
				dateFromLocal = Convert.ToDateTime(h["Date"]);
				}

			// Compare dates
			if (dateFromCloud >= dateFromLocal && dateFromCloud != DateTime.MinValue)
				{
				return saveDataFromCloud;
				}
			}

		// Get save data locally
		return PlayerPrefs.GetString(key);
		}

	/// <summary>
	/// Sets an integer with key.
	/// </summary>
	/// <param name="key">
	///		The key.
	/// </param>
	/// <param name="value">
	///		The value to set.
	/// </param>
	public static void SetInt(string key, int value)
		{
		// Perform operation
		PlayerPrefs.SetInt(key, value);
		}

	/// <summary>
	/// Sets a string with key.
	/// </summary>
	/// <param name="key">
	///		The key.
	/// </param>
	/// <param name="value">
	///		The value to set.
	/// </param>
	public static void SetString(string key, string value)
		{
		// Perform operation
		PlayerPrefs.SetString(key, value);
		}

	/// <summary>
	/// Deletes the specified key.
	/// </summary>
	/// <param name="key">
	///		The key to delete.
	/// </param>
	public static void DeleteKey(string key)
		{
		// Perform operation
		PlayerPrefs.DeleteKey(key);

		// Delete key from cloud
		if (SteamManager.Initialized && SteamRemoteStorage.IsCloudEnabledForAccount() && SteamRemoteStorage.IsCloudEnabledForApp())
			{
			// Uses the same lower-case "<key>.dat" file name that Synchronize writes.
			SteamRemoteStorage.FileDelete(string.Concat(key.ToLower(), ".dat"));
			}
		}

	/// <summary>
	/// Converts a string to a vector.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as a vector3.
	/// </returns>
	public static Vector3 StringToVector(Vector3 original, string data)
		{
		// Null or empty input returns the fallback unchanged.
		if (string.IsNullOrEmpty(data))
			return original;
		string[] tokens = data.Split(',');
		// Anything other than exactly three comma-separated parts returns the fallback, e.g. "1,2"
		// gives original.
		return tokens.Length == 3 ? new Vector3(float.Parse(tokens[0]), float.Parse(tokens[1]), float.Parse(tokens[2])) : original;
		}

	/// <summary>
	/// Converts a string to a vector.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as a vector2.
	/// </returns>
	public static Vector2 StringToVector(Vector2 original, string data)
		{
		if (string.IsNullOrEmpty(data))
			return original;
		string[] tokens = data.Split(',');
		// Needs exactly two parts. "1,2,3" returns original.
		return tokens.Length == 2 ? new Vector2(float.Parse(tokens[0]), float.Parse(tokens[1])) : original;
		}

	/// <summary>
	/// Converts a string to an integer.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as an integer.
	/// </returns>
	public static int StringToInt(int original, string data)
		{
		// Parsed as a float and then rounded, so "3.7" gives 4 rather than throwing.
		return string.IsNullOrEmpty(data) ? original : Mathf.RoundToInt(float.Parse(data));
		}

	/// <summary>
	/// Converts a string to a float.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as a float.
	/// </returns>
	public static float StringToFloat(float original, string data)
		{
		return string.IsNullOrEmpty(data) ? original : float.Parse(data);
		}

	/// <summary>
	/// Converts a string to a double.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as a double.
	/// </returns>
	public static double StringToDouble(double original, string data)
		{
		return string.IsNullOrEmpty(data) ? original : double.Parse(data);
		}

	/// <summary>
	/// Converts a string to a boolean.
	/// </summary>
	/// <param name="original">
	///		The original value if string doesn't exist.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as an boolean.
	/// </returns>
	public static bool StringToBool(bool original, string data)
		{
		// Case-insensitive. "True" and "TRUE" give true, and any other non-empty text gives false.
		return string.IsNullOrEmpty(data) ? original : data.ToUpper() == "TRUE";
		}

	/// <summary>
	/// Converts a string to an enum.
	/// </summary>
	/// <param name="original">
	///		The original enum value.
	/// </param>
	/// <param name="data">
	///		The string to convert.
	/// </param>
	/// <returns>
	///		The value as an enum.
	/// </returns>
	public static T StringToEnum<T>(T original, string data)
		{
		// Only defined names are accepted, checked case-sensitively. Unknown names keep the
		// original value instead of throwing.
		return string.IsNullOrEmpty(data) || !System.Enum.IsDefined(typeof(T), data) ? original : (T)System.Enum.Parse(typeof(T), data);
		}

	/// <summary>
	/// Gets if a save ID Exists.
	/// </summary>
	/// <param name="key">
	///		The save ID.
	/// </param>
	/// <returns>
	///		True if it exists; otherwise false.
	/// </returns>
	public static bool HasKey(string key)
		{
		// Don't have key if we're never loading data
		if (!(BuildProfile.Instance.HandleData || BuildProfile.Instance.LoadLastData))
			return false;

		// Has cloud data
		if (SteamManager.Initialized && SteamRemoteStorage.IsCloudEnabledForAccount() && SteamRemoteStorage.IsCloudEnabledForApp() && SteamRemoteStorage.FileExists(string.Concat(key.ToLower(), ".dat")))
			{
			// A cloud file alone is enough, even when PlayerPrefs has no such key.
			return true;
			}

		// Has local data
		return PlayerPrefs.HasKey(key);
		}

	/// <summary>
	/// Deletes all data!
	/// </summary>
	public static void DeleteAllData()
		{
		// Perform operation
		PlayerPrefs.DeleteAll();
		DeleteKey(SAVE_ID);
		DeleteKey(SAVE_ID_2);
		DeleteKey(SAVE_ID_3);
		}
	}
