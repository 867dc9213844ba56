using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// A small scene for the save jobs: "Managers" with a child per manager (GameManager with its
/// systems), the player's currency and house and the exterior world's data as the world would
/// leave them, and the UI folders MenuManager reads. GameManager is disabled so that its Start
/// does not run the whole start-up; the test sets up what the job needs. HandleData's chosen slot
/// and broken record (and the JSON mode HandleData.Initialize switches) are put back after each
/// test, since they live on for the whole process.
/// </summary>
public abstract class SaveDataTest : GameTest
{
	private static readonly Type[] managers =
	{
		typeof(GameManager), typeof(MenuManager), typeof(ConnectionManager), typeof(ParseManager),
		typeof(AchievementsManager), typeof(AnalyticsManager), typeof(AudioManager),
		typeof(ChatManager), typeof(DailyRewardManager), typeof(DataManager), typeof(EventManager),
		typeof(FacebookManager), typeof(InAppPurchaseManager), typeof(LeaderboardManager), typeof(LevelManager),
		typeof(NotificationManager), typeof(QuestManager), typeof(StartOfGameMessageManager),
		typeof(StarterPackManager), typeof(StockManager), typeof(StoreManager), typeof(SubscriptionManager),
		typeof(ThemeEventManager), typeof(TutorialManager), typeof(VoucherManager)
	};

	protected GameObject ui;
	private readonly bool useSimpleJson = Prime31.Json.useSimpleJson;

	/// <summary>
	/// Builds the scene; addPopups puts the popups the test needs under "UI/Popups" before
	/// MenuManager registers them.
	/// </summary>
	protected SaveDataTest(Action<GameObject> addPopups = null)
	{
		GameObject root = new GameObject("Managers");
		foreach (Type manager in managers)
		{
			StartScene.Child(root, manager.Name).AddComponent(manager);
		}
		Manager<GameManager>.Instance.enabled = false;
		Manager<GameManager>.Instance.Initialize();

		// What PlayerData.Initialize and WorldSystem.Generate build from the player and map art.
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");
		StartScene.Set(Manager<DataManager>.Instance.PlayerData, "currency", new PlayerCurrency());
		StartScene.Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());
		StartScene.Set(Manager<GameManager>.Instance.WorldSystem, "exteriorWorldData", new WorldData());

		ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		StartScene.Child(ui, "Popups");
		StartScene.Child(ui, "Messages");
		StartScene.Child(ui, "Transitions");
		StartScene.Child(ui, "DebugPopups");
		StartScene.Child(ui, "DebugMessages");
		ServiceScene.Message<ProgressMessage>();
		if (addPopups != null)
		{
			addPopups(ui);
		}
		Manager<MenuManager>.Instance.Initialize();
	}

	public override void Dispose()
	{
		HandleData.ActiveSaveId = HandleData.SAVE_ID;
		typeof(HandleData).GetField("brokenSaveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
		Prime31.Json.useSimpleJson = useSimpleJson;
		base.Dispose();
	}

	/// <summary>
	/// The game state as InitializeGame leaves it once loading is done.
	/// </summary>
	protected static void EnterGame()
	{
		StartScene.Set(Manager<GameManager>.Instance, "currentGameState", GameManager.GameState.INGAME);
	}

	/// <summary>
	/// The save slot's record as a table.
	/// </summary>
	protected static Hashtable Slot(string saveId)
	{
		return Prime31.Json.decode(PlayerPrefs.GetString(saveId)).ToHashtable();
	}
}

/// <summary>
/// Jobs 2, 3, 4 and 7: choosing a save slot, saving and loading, deleting a slot, quitting.
/// </summary>
public class SaveDataTests : SaveDataTest
{
	private readonly SaveGamePopup saveGamePopup;
	private readonly DeleteSaveGamePopup deleteSaveGamePopup;

	public SaveDataTests() : base(AddSavePopups)
	{
		saveGamePopup = (SaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("SaveGamePopup");
		deleteSaveGamePopup = (DeleteSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("DeleteSaveGamePopup");
	}

	/// <summary>
	/// SaveGamePopup and DeleteSaveGamePopup as the scene lays them out; each slot row has the
	/// "New", "DeleteButton" and "Date" children.
	/// </summary>
	private static void AddSavePopups(GameObject ui)
	{
		GameObject row = new GameObject("SaveFileField");
		row.AddComponent<SaveFileField>();
		StartScene.Child(row, "New");
		StartScene.Child(row, "DeleteButton");
		StartScene.Child(row, "Date").AddComponent<UILabel>();

		GameObject popup = StartScene.Child(ui, "Popups/SaveGamePopup");
		popup.AddComponent<SaveGamePopup>();
		StartScene.Child(popup, "Anchor_Top/PopupPanel/Content/Table").AddComponent<UITable>();
		StartScene.Set(popup.GetComponent<SaveGamePopup>(), "saveFileField", row);

		GameObject delete = StartScene.Child(ui, "Popups/DeleteSaveGamePopup");
		delete.AddComponent<DeleteSaveGamePopup>();
		StartScene.Child(delete, "Anchor_Top/PopupPanel");
	}

	private SaveFileField Row(int index)
	{
		return saveGamePopup.GetComponentsInChildren<SaveFileField>(true)[index];
	}

	[Fact]
	public void SaveGameWritesEveryManagerIntoTheActiveSlotAndSteamCloud()
	{
		SteamTestHooks.SetRunning(true);
		HandleData.ActiveSaveId = HandleData.SAVE_ID_3;

		HandleData.SaveGame();

		Hashtable record = Slot(HandleData.SAVE_ID_3);
		Assert.Equal(HandleData.LastSaveDate, record.Get("Date"));
		foreach (string key in new[] { "DataManager", "LevelManager", "QuestManager", "EventManager", "AchievementsManager", "PlantSystem", "FishSystem" })
		{
			Assert.True(record.ContainsKey(key), key);
		}
		Assert.False(PlayerPrefs.HasKey(HandleData.SAVE_ID));
		Assert.True(Manager<ParseManager>.Instance.DataChanged);
		Assert.Equal(PlayerPrefs.GetString(HandleData.SAVE_ID_3), Encoding.Default.GetString(SteamTestHooks.Files["savedata3.dat"]));
	}

	[Fact]
	public void SteamCloudCopyCountsAsSaveAndIsLoadedWhenNewer()
	{
		SteamTestHooks.SetRunning(true);
		HandleData.SaveGame();
		string local = PlayerPrefs.GetString(HandleData.SAVE_ID);
		Hashtable cloudRecord = Slot(HandleData.SAVE_ID);
		cloudRecord["Date"] = DateTime.Parse(HandleData.LastSaveDate).AddDays(1).ToString();
		byte[] cloud = Encoding.UTF8.GetBytes(Prime31.JsonExtensions.toJson(cloudRecord));

		SteamRemoteStorage.FileWrite("savedata.dat", cloud, cloud.Length);
		Assert.Equal(Encoding.UTF8.GetString(cloud), HandleData.GetString(HandleData.SAVE_ID));

		cloudRecord["Date"] = DateTime.Parse(HandleData.LastSaveDate).AddDays(-1).ToString();
		cloud = Encoding.UTF8.GetBytes(Prime31.JsonExtensions.toJson(cloudRecord));
		SteamRemoteStorage.FileWrite("savedata.dat", cloud, cloud.Length);
		Assert.Equal(local, HandleData.GetString(HandleData.SAVE_ID));

		PlayerPrefs.DeleteKey(HandleData.SAVE_ID);
		Assert.True(HandleData.HasSaveData);
		Assert.Equal(Encoding.UTF8.GetString(cloud), HandleData.GetString(HandleData.SAVE_ID));
	}

	[Fact]
	public void CorruptSaveIsStrippedOfQuestActionsAndKeptUnsaved()
	{
		string record = "{\"QuestManager\":{\"Trees\":[{\"QuestActions\":{\"Farming\":1},\"ID\":\"Moose\"},{\"QuestActions\":{\"Fishing\":2},\"ID\":\"Pig\"}]},\"Date\":\"";
		PlayerPrefs.SetString(HandleData.SAVE_ID, record);

		HandleData.Initialize();

		Assert.True(HandleData.BrokenSaveGame);
		Assert.Equal("{\"QuestManager\":{\"Trees\":[{\"ID\":\"Moose\"},{\"ID\":\"Pig\"}]},\"Date\":\"", HandleData.BrokenSaveData);
		Assert.Equal(record, PlayerPrefs.GetString(HandleData.SAVE_ID));
		Assert.False(Manager<ParseManager>.Instance.DataChanged);
	}

	[Fact]
	public void SaveGamePopupRowsShowTheSlotsAndSelectPicksTheActiveSaveId()
	{
		HandleData.ActiveSaveId = HandleData.SAVE_ID_2;
		HandleData.SaveGame();
		HandleData.ActiveSaveId = HandleData.SAVE_ID;

		Assert.True(HandleData.HasSaveData);
		saveGamePopup.Show();

		Assert.True(Row(0).transform.Find("New").gameObject.activeSelf);
		Assert.False(Row(0).transform.Find("DeleteButton").gameObject.activeSelf);
		Assert.Equal(string.Empty, Row(0).transform.Find("Date").GetComponent<UILabel>().text);
		Assert.False(Row(1).transform.Find("New").gameObject.activeSelf);
		Assert.True(Row(1).transform.Find("DeleteButton").gameObject.activeSelf);
		Assert.Equal(HandleData.LastSaveDate, Row(1).transform.Find("Date").GetComponent<UILabel>().text);

		Row(1).Select();
		Assert.Equal(HandleData.SAVE_ID_2, HandleData.ActiveSaveId);
		HandleData.SaveGame();
		Assert.False(PlayerPrefs.HasKey(HandleData.SAVE_ID));
	}

	[Fact]
	public void DeleteRemovesTheSlotLocallyAndFromSteamCloudAndReturnsToTheSlots()
	{
		SteamTestHooks.SetRunning(true);
		HandleData.ActiveSaveId = HandleData.SAVE_ID_2;
		HandleData.SaveGame();
		HandleData.ActiveSaveId = HandleData.SAVE_ID_3;
		HandleData.SaveGame();
		Manager<MenuManager>.Instance.Set<Popup>("SaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
		Manager<MenuManager>.Instance.Popups.Current = deleteSaveGamePopup;
		deleteSaveGamePopup.SaveId = HandleData.SAVE_ID_2;

		deleteSaveGamePopup.Delete();

		Assert.False(PlayerPrefs.HasKey(HandleData.SAVE_ID_2));
		Assert.False(SteamTestHooks.Files.ContainsKey("savedata2.dat"));
		Assert.True(PlayerPrefs.HasKey(HandleData.SAVE_ID_3));
		Assert.True(SteamTestHooks.Files.ContainsKey("savedata3.dat"));
		Assert.Same(saveGamePopup, Manager<MenuManager>.Instance.Popups.Current);
		Assert.Null(Manager<MenuManager>.Instance.Popups.Previous);
		Assert.True(Row(1).transform.Find("New").gameObject.activeSelf);
		Assert.False(Row(2).transform.Find("New").gameObject.activeSelf);
	}

	[Fact]
	public void QuitGameSavesThenQuitsAfterOneSecond()
	{
		InventoryPopup inventory = new GameObject("InventoryPopup").AddComponent<InventoryPopup>();

		inventory.QuitGame();

		Assert.True(PlayerPrefs.HasKey(HandleData.SAVE_ID));
		Host.RunSeconds(0.9f);
		Assert.False(Application.QuitRequested);
		Host.RunSeconds(0.2f);
		Assert.True(Application.QuitRequested);
	}
}
