/*
 * Drives saving and loading through the program's own menus. A test plays the intro, which leaves
 * a record in PlayerPrefs and in the Steam cloud file. Restart then rebuilds the scene and waits
 * for the slot popup, and Pick selects a slot and waits for the splash. Continue chains Restart,
 * Pick(0) and the splash's start button, and other test classes use it to reload a saved game.
 * PlayerPrefs and the Steam files outlast Host.Reset, so a test can edit or delete the record
 * between the two runs.
 */
using System.Collections;
using System.Text;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The save slots, saving and loading, deleting a slot, quitting.
/// </summary>
public class SaveDataTests : GameTest
{
	/// <summary>
	/// Returns the row at this index among the save popup's SaveFileField children, inactive ones
	/// included, in hierarchy order; index 0 is the first slot, and an index past the last row
	/// throws from the array access.
	/// </summary>
	private static SaveFileField Row(int index)
	{
		return Menus.Get<Popup>("SaveGamePopup").GetComponentsInChildren<SaveFileField>(true)[index];
	}

	/// <summary>
	/// Starts the program again and runs frames until it offers the save slots.
	/// </summary>
	internal static void Restart()
	{
		Host.Reset();
		BuildScene();
		// Waits up to 3000 frames until the menus report they are initialized and the slot popup
		// is the current one.
		RunUntil(() => Menus.Initialized && Menus.Popups.Current is SaveGamePopup, 3000);
	}

	/// <summary>
	/// Picks the slot and runs frames until the splash offers to play it.
	/// </summary>
	internal static void Pick(int slot)
	{
		Row(slot).Select();
		// Being in game is not enough: the loading bar reads "Loading" until the slot is read,
		// then shows "Start" for an empty slot or "Continue" for a saved one, as the tests assert
		// next.
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
	}

	/// <summary>
	/// Starts the program again and continues the first slot through the post-load popups.
	/// </summary>
	internal static void Continue()
	{
		Restart();
		Pick(0);
		// The button is looked up with inactive children included; after StartGame, frames run on
		// past the post-load popups until the game reports ready.
		Menus.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
	}

	[Fact]
	public void SavingWritesEveryManagerIntoTheSlotAndSteamCloud()
	{
		StartOwned();
		Play();
		PlayIntro();

		string record = PlayerPrefs.GetString(HandleData.SAVE_ID);
		Hashtable table = Prime31.Json.decode(record).ToHashtable();
		// The record is a JSON object keyed by manager and system name; each key listed here must
		// be present, and the key is passed as the failure message.
		foreach (string key in new[] { "DataManager", "LevelManager", "QuestManager", "NotificationManager", "AchievementsManager", "PlantSystem", "FishSystem" })
		{
			Assert.True(table.ContainsKey(key), key);
		}
		// The Steam cloud file savedata.dat holds the same text as PlayerPrefs, compared after
		// decoding its bytes with the default encoding.
		Assert.Equal(record, Encoding.Default.GetString(SteamTestHooks.Files["savedata.dat"]));
	}

	[Fact]
	public void ANewComputerContinuesTheSteamCloudSave()
	{
		StartOwned();
		Play();
		PlayIntro();
		// With PlayerPrefs cleared only the Steam cloud file is left, so a slot that continues at
		// level 2 can only have come from there.
		PlayerPrefs.DeleteAll();

		Restart();
		Pick(0);

		Assert.Equal("Continue", LoadingBar.text);
		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.Equal(2, Manager<LevelManager>.Instance.Level);
	}

	[Fact]
	public void ASaveHoldingTheOldQuestActionsFormatStillLoads()
	{
		StartOwned();
		Play();
		PlayIntro();
		string record = PlayerPrefs.GetString(HandleData.SAVE_ID);
		// Strips the record's outer braces and wraps its body between two QuestActions entries, a
		// flat map first and a nested one last, so the key appears twice; for a record {"A":1}
		// this gives {"QuestActions":{...},"A":1,"QuestActions":{...}}.
		string legacy = "{\"QuestActions\":{\"1\":1,\"2\":1}," + record.Substring(1, record.Length - 2) + ",\"QuestActions\":{\"3\":{\"4\":1}}}";
		PlayerPrefs.SetString(HandleData.SAVE_ID, legacy);
		byte[] bytes = Encoding.Default.GetBytes(legacy);
		// The same text goes to the Steam file, so whichever source the loader reads holds the old
		// format.
		SteamRemoteStorage.FileWrite("savedata.dat", bytes, bytes.Length);

		Restart();
		Pick(0);

		Assert.False(HandleData.BrokenSaveGame);
		Assert.Equal("Continue", LoadingBar.text);
		Assert.Equal(2, Manager<LevelManager>.Instance.Level);
	}

	[Fact]
	public void AnEmptySlotStartsANewGameSavedInThatSlot()
	{
		StartOwned();
		Play();
		PlayIntro();
		string first = PlayerPrefs.GetString(HandleData.SAVE_ID);
		Restart();

		// Slot 0's Date label shows the Date field of the record as it was stored, while slot 1
		// has no record and shows its New marker.
		Assert.Equal(Prime31.Json.decode(first).ToHashtable().Get("Date"), Row(0).transform.Find("Date").GetComponent<UILabel>().text);
		Assert.False(Row(0).transform.Find("New").gameObject.activeSelf);
		Assert.True(Row(1).transform.Find("New").gameObject.activeSelf);
		Pick(1);
		Assert.Equal("Start", LoadingBar.text);
		Play();
		PlayIntro();

		// Playing the second slot writes under SAVE_ID_2 and leaves the first slot's record
		// unchanged.
		Assert.True(PlayerPrefs.HasKey(HandleData.SAVE_ID_2));
		Assert.Equal(first, PlayerPrefs.GetString(HandleData.SAVE_ID));
	}

	[Fact]
	public void DeletingASlotRemovesItHereAndInSteamCloudAndReturnsToTheSlots()
	{
		StartOwned();
		Play();
		PlayIntro();
		Restart();

		// Delete on the row opens a confirmation popup, and that popup's Delete removes the slot.
		Row(0).Delete();
		((DeleteSaveGamePopup)Menus.Popups.Current).Delete();

		// The record is gone from PlayerPrefs, every Steam file is removed, and the slot popup is
		// current again with slot 0 offered as new.
		Assert.False(PlayerPrefs.HasKey(HandleData.SAVE_ID));
		Assert.Empty(SteamTestHooks.Files);
		Assert.IsType<SaveGamePopup>(Menus.Popups.Current);
		Assert.True(Row(0).transform.Find("New").gameObject.activeSelf);
		Pick(0);
		Assert.Equal("Start", LoadingBar.text);
	}

	[Fact]
	public void QuitSavesThenQuitsAfterOneSecond()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		// The date is read a second before quitting, so the save that QuitGame makes carries a
		// different date, which is also the Date stored in the record.
		string saved = HandleData.LastSaveDate;
		Host.RunSeconds(1f);
		Menus.InGameMenu.GetComponentInChildren<InventoryButton>().OpenInventory();

		((InventoryPopup)Menus.Popups.Current).QuitGame();

		Assert.NotEqual(saved, HandleData.LastSaveDate);
		Assert.Equal(HandleData.LastSaveDate, Prime31.Json.decode(PlayerPrefs.GetString(HandleData.SAVE_ID)).ToHashtable().Get("Date"));
		// The quit is requested between 0.9 and 1.1 seconds after QuitGame: not yet at the first
		// check, but by the second.
		Host.RunSeconds(0.9f);
		Assert.False(Application.QuitRequested);
		Host.RunSeconds(0.2f);
		Assert.True(Application.QuitRequested);
	}
}
