/*
 * Follows the program's start from a freshly built scene. Without Steam owning the game, the
 * splash stops on a connection error; StartOwned instead goes on to the splash's Start. The tests
 * then load a new game into the intro, finish the intro and save, and start a second time to
 * continue that save through its popups and out of the player's house. A GameServer runs for each
 * test and is disposed with it.
 */
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the example's scene and the game's server stand-in run up to the game's Steam ownership
/// check, and past it only when a test makes Steam report the game as owned.
/// </summary>
public class StartTests : GameTest
{
	private readonly GameServer server = GameServer.Start();

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	private static StartGameTransition Transition
	{
		get { return Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition; }
	}

	private static ConnectionManager.ConnectionTypes ConnectionType
	{
		get { return Manager<ConnectionManager>.Instance.ConnectionType; }
	}

	[Fact]
	public void WithoutSteamTheStartEndsAtTheOwnershipCheck()
	{
		StartScene.Build();

		// The connection type turns to Error first, and the label then shows the localized
		// CONNECTION_ERROR text, read from the same file so that the wait matches what it holds.
		RunUntil(() => ConnectionType == ConnectionManager.ConnectionTypes.Error);
		LocalizedObject label = Transition.GetComponentInChildren<LocalizedObject>(true);
		string error = label.LocalizationFile.Objects["CONNECTION_ERROR"];
		RunUntil(() => label.GetComponent<UILabel>().text == error);

		Assert.Equal("Connection error", error);
		// The static value read through serverTime equals the server's Unix time converted to a
		// date, so the server's time was fetched even though the start stops; the game is not in
		// LOADING at this point.
		Assert.Equal(TimeData.UnixTimeStampToDateTime(this.server.UnixTime), serverTime.GetValue(null));
		Assert.NotEqual(GameManager.GameState.LOADING, Manager<GameManager>.Instance.CurrentGameState);
	}

	[Fact]
	public void NewGameLoadsIntoTheIntroWithThePlayerOnTheSearamp()
	{
		StartOwned();
		// A start with no save shows Start on the loading bar.
		Assert.Equal("Start", LoadingBar.text);

		Play();

		GameManager game = Manager<GameManager>.Instance;
		Assert.Same(Manager<MenuManager>.Instance.InGameMenu, Manager<MenuManager>.Instance.Menus.Current);
		Assert.Same(game.WorldSystem.FindWorld3D(World3D.Worlds.World), game.Player.World3D);
		// A new game puts the player at (77, -0.3, 36) in the outside world, with the intro
		// tutorial on and the guide's quest tree first; nothing is saved yet.
		Assert.Equal(new Vector3(77f, -0.3f, 36f), game.Player.CachedTransform.position);
		Assert.True(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.Equal(NPC.NPCType.PigFemale, Manager<QuestManager>.Instance.ActiveQuestTrees[0].QuestGiver);
		Assert.False(HandleData.HasKey(HandleData.ActiveSaveId));
	}

	[Fact]
	public void IntroEndsOnceTheGuideHasIntroducedHerselfAndTheGameIsSaved()
	{
		StartOwned();
		Play();

		// The intro answered with index 1 leaves a female player, no active quest trees and a
		// saved record.
		PlayIntro(1);

		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.Empty(Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Equal(PlayerData.Genders.Female, Manager<DataManager>.Instance.PlayerData.Gender);
		Assert.True(HandleData.HasKey(HandleData.ActiveSaveId));
	}

	[Fact]
	public void ASecondStartContinuesTheSaveThroughThePostLoadPopups()
	{
		StartOwned();
		Play();
		PlayIntro(1);
		// XP and gems are read before the reset and compared after the load, so both must come
		// back from the save.
		int xp = Manager<LevelManager>.Instance.XP;
		int gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		Host.Reset();
		BuildScene();

		// Same steps as SaveDataTests.Restart and Pick, written out here.
		RunUntil(() => Manager<MenuManager>.Instance.Initialized && Manager<MenuManager>.Instance.Popups.Current is SaveGamePopup, 3000);
		Manager<MenuManager>.Instance.Popups.Current.GetComponentInChildren<SaveFileField>().Select();
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
		Assert.Equal("Continue", LoadingBar.text);
		Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		// The Facebook gift popup is one of the post-load popups; frames then run past the rest
		// until the game is ready.
		RunUntil(() => Manager<MenuManager>.Instance.Popups.Current is FacebookSendGiftsPopup);
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);

		Assert.Same(Manager<MenuManager>.Instance.InGameMenu, Manager<MenuManager>.Instance.Menus.Current);
		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.Equal(PlayerData.Genders.Female, Manager<DataManager>.Instance.PlayerData.Gender);
		Assert.Equal(xp, Manager<LevelManager>.Instance.XP);
		Assert.Equal(2, Manager<LevelManager>.Instance.Level);
		Assert.Equal(gems, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Assert.True(Manager<QuestManager>.Instance.QuestTrees[0].Quests[0].Complete);

		// A continued game opens in the player's house; taps at (151, 0, 38.5) and then (150, 0,
		// 36) walk the player out, and frames run until the outside world is entered and every
		// transition has ended.
		Assert.Equal(World3D.Worlds.Playerhouse, Player.World3D.World);
		RunThrough(() => !Menus.PopupActive);
		Tap(new Vector3(151f, 0f, 38.5f));
		Tap(new Vector3(150f, 0f, 36f));
		RunThrough(() => Player.World3D.World == World3D.Worlds.World && !Player.IsInactive && !Game.CameraSystem.IsTransitioning && Menus.Transitions.Current == null);
	}
}
