/*
 * Runs the game against SteamTestHooks and reads back what it wrote: stats and achievements, a
 * leaderboard score, a screenshot and a DLC check. Tests steer the player through Input keys and
 * the ActionTests helpers, and SaveDataTests.Continue reloads the saved game where a test needs a
 * second run.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, leaderboards, screenshots and DLC against the Steam stand-in.
/// </summary>
public class SteamServicesTests : GameTest
{
	[Fact]
	public void TheIntroCountsItsQuestAndKeepsAHigherStatFromAnotherComputer()
	{
		SteamTestHooks.SetRunning(true);
		// The stat is set to 40 before the start and is still 40 after the intro, while the quest
		// count is 1 for the intro's quest.
		SteamUserStats.SetStat("WEEDS_REMOVED", 40);
		StartOwned();
		Play();

		PlayIntro();

		Assert.Equal(1, SteamTestHooks.Stats["QUESTS_COMPLETED"]);
		Assert.Equal(40, SteamTestHooks.Stats["WEEDS_REMOVED"]);

		// A continued game has grown no crop nor flower. Out of the house, the seeds picked up and
		// sown (the farm is two taps from the door) and watered grow the first crop type, all the
		// crop achievement asks for (every type but two).
		SaveDataTests.Continue();
		Assert.DoesNotContain("GROW_EVERY_TYPE_OF_CROP", SteamTestHooks.Achievements);
		Assert.DoesNotContain("GROW_EVERY_TYPE_OF_FLOWER", SteamTestHooks.Achievements);
		RunThrough(() => Menus.Transitions.Current == null);
		// Taps the door, found among all the scene's doors, whose linked world is the outside
		// world.
		Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<Door>(), d => d.LinkedWorld == World3D.Worlds.World).CachedTransform.position);
		RunThrough(() => Player.World3D.World == World3D.Worlds.World && !Player.IsInactive && Menus.Transitions.Current == null);
		// Picks up the artichoke seeds and walks to (65, 41); E then opens item use until the
		// quick inventory has a selection.
		ActionTests.Interact(Game.ItemSystem.Objects.Find(i => i.ID == "ARTICHOKE_SEEDBOX"));
		ActionTests.WalkTo(65f, 41f);
		ActionTests.WalkTo(65f, 41f);
		ActionTests.Press(KeyCode.E);
		RunUntil(() => Menus.QuickInventory.SelectedItem != null);
		// The drop indicator places the seeds, and the second E, once the player is idle, leads to
		// the crop that unlocks the achievement.
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		ActionTests.RunUntilIdle();
		ActionTests.Press(KeyCode.E);
		RunUntil(() => SteamTestHooks.Achievements.Contains("GROW_EVERY_TYPE_OF_CROP"));
	}

	[Fact]
	public void ACaughtBugGoesOnItsSteamLeaderboardAndThePopupShowsItsTopScore()
	{
		StartOwned();
		Play();
		PlayIntro();
		GameManager game = Manager<GameManager>.Instance;
		MenuManager menus = Manager<MenuManager>.Instance;
		// Key 6 is held for a single frame to equip the item in that slot, then frames run until
		// the item is equipped and the button has finished updating.
		Input.SetKey(KeyCode.Alpha6, true);
		Host.Step();
		Input.SetKey(KeyCode.Alpha6, false);
		RunUntil(() => game.Player.EquipedItem != null && !menus.InGameMenu.EquipmentButton.Updating);
		// One pearl is added before the refill so the equipment can be used.
		Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Add(1);
		menus.InGameMenu.EquipmentButton.Refill();
		// Chooses the bug nearest the player by squared distance.
		Insect bug = game.InsectSystem.ActiveInsects.OrderBy(i => (i.CachedTransform.position - game.Player.CachedTransform.position).sqrMagnitude).First();
		KeyCode[] keys = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D };
		RunUntil(() =>
		{
			// Any open message is closed on each frame, and every key is released before one is
			// chosen.
			menus.Messages.Current?.Close();
			Vector3 way = bug.CachedTransform.position - game.Player.CachedTransform.position;
			foreach (KeyCode key in keys)
			{
				Input.SetKey(key, false);
			}
			// The key comes from the signs of the x and z offsets: x>0 and z>0 gives D, x>0 and
			// z<=0 gives S, x<=0 and z>0 gives W, and otherwise A; an offset of (2, 0, -1) holds
			// S. The key is held only while the ground distance exceeds 0.5.
			Input.SetKey(keys[way.x > 0f ? (way.z > 0f ? 3 : 2) : (way.z > 0f ? 0 : 1)], new Vector2(way.x, way.z).magnitude > 0.5f);
			// Stops once the player is within 0.8 on the ground plane and no longer moving.
			return new Vector2(way.x, way.z).magnitude < 0.8f && !game.Player.IsMoving;
		}, 3000);

		menus.InGameMenu.EquipmentButton.UseEquipment();
		RunUntil(() => menus.Popups.Current is BugCaughtPopup);

		string board = "Bug_" + bug.InsectName;
		RunUntil(() => menus.Popups.Current.GetComponentInChildren<LeaderboardScoreField>() != null, 30);
		int score = SteamTestHooks.LeaderboardScores[board];
		// The board stores the local record times 100, rounded, so a record of 2.5 is stored as
		// 250.
		Assert.Equal((int)Math.Round(Manager<LeaderboardManager>.Instance.GetLocalRecord(board) * 100), score);
		// One downloaded entry, one row shown.
		Transform top = Assert.Single(menus.Popups.Current.GetComponentsInChildren<LeaderboardScoreField>()).transform;
		Assert.Equal("1", top.Find("Rank").GetComponent<UILabel>().text);
		// The row shows the score divided back by 100 with two decimals, so 250 reads 2.50; the
		// highlight marks it as the player's row.
		Assert.Equal((score / 100f).ToString("F"), top.Find("Score").GetComponent<UILabel>().text);
		Assert.True(top.Find("PlayerHighlight").gameObject.activeSelf);
	}

	[Fact]
	public void AfterTheTutorialTheScreenshotButtonWritesATaggedSteamScreenshot()
	{
		StartOwned();
		Play();
		PlayIntro();
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		GameObject.Find("UI").GetComponentInChildren<ScreenshotButton>().MakeScreenshot();
		// Waits at most 10 frames for the screenshot.
		RunUntil(() => SteamTestHooks.Screenshots.Count == 1, 10);

		// The image holds three bytes per pixel for the whole screen, and its only tag is the
		// user's Steam ID; the share design event is the only event sent.
		Assert.Equal(Screen.width * Screen.height * 3, SteamTestHooks.Screenshots[0].Length);
		Assert.Equal(new[] { SteamUser.GetSteamID() }, SteamTestHooks.ScreenshotTags(0));
		Assert.Equal(new[] { "design:Share:Shared:ShareScreenshot" }, GameAnalyticsSDK.GameAnalytics.Events.Skip(events));
	}

	[Fact]
	public void ADlcBoughtWhilePlayingIsCheckedWithTheServer()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		// The first ownership request comes with the start; owning the DLC while playing leads to
		// a second one.
		RunUntil(() => server.Requests.Contains("steam_ownership"));

		SteamTestHooks.SetDlcOwned(388780, true);
		RunUntil(() => server.Requests.Count(r => r == "steam_ownership") == 2);

		// After that check the purchase manager doesn't count the DLC, and no install is
		// requested.
		Assert.False(Manager<InAppPurchaseManager>.Instance.ContainsDLC(388780));
		Assert.Empty(SteamTestHooks.DlcInstallRequests);
	}
}
