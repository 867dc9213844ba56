/*
 * Runs three checks of objects that hand off to outside services, each reached through the game's
 * menus: the splash's Facebook button, the VIP barrier, and a butterfly's record with its
 * leaderboard. Each check compares request or event lists against a count taken just before the
 * action.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The splash's Facebook connect button, a VIP barrier sending the player to the subscription tab
/// and a museum exhibit showing its Steam leaderboard.
/// </summary>
public class SplashBarrierAndExhibitTests : GameTest
{
	[Fact]
	public void SplashConnectButtonAsksFacebookAndACancelledLoginLeavesTheGameToStart()
	{
		StartOwned();
		StartGameTransition transition = (StartGameTransition)Menus.Get<Transition>("StartGameTransition");
		// Found by name among the transition's cached transforms.
		GameObject connect = transition.CachedTransforms["FacebookButton"].gameObject;
		Assert.True(connect.activeSelf);
		int requests = FB.Requests.Count;

		transition.Login();

		// Exactly one Facebook request is made and it starts with "Login"; the manager reports no
		// login, so the button stays up and Play still reaches the in-game menu.
		Assert.StartsWith("Login ", Assert.Single(FB.Requests.Skip(requests)));
		Assert.False(Manager<FacebookManager>.Instance.IsLoggedIn);
		Assert.True(connect.activeSelf);
		Play();
		Assert.Same(Menus.InGameMenu, Menus.Menus.Current);
	}

	[Fact]
	public void VipBarrierOpensTheSubscriptionTabForNonSubscribers()
	{
		StartOwned();
		Play();
		PlayIntro();
		InventoryPopup inventory = Menus.Get<InventoryPopup>("InventoryPopup");
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		// The barrier is found by its structure ID; interacting with it as a non-subscriber opens
		// the inventory on the subscription tab and sends the VIPPopupSeen design event.
		Manager<GameManager>.Instance.Player.InteractWithEntity(Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == "VIP_BARRIER"));
		RunUntil(() => Menus.Popups.Current == inventory);

		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		Assert.True(inventory.Tabs[InventoryPopup.TabPaths.SubscriptionTab].Enabled);
		Assert.Contains("design:Store:VIPPopupSeen", GameAnalyticsSDK.GameAnalytics.Events.Skip(events));
	}

	[Fact]
	public void MuseumExhibitShowsTheRecordAndTheDownloadedLeaderboard()
	{
		// Sets the Steam user's ID and name before the start, so the downloaded row can be checked
		// against the name "Player".
		SteamTestHooks.SetUser(76561197960287930UL, "Player");
		StartOwned();
		Play();
		PlayIntro();
		// The record of a butterfly the player caught, uploaded as the catch is stored.
		Manager<LeaderboardManager>.Instance.SetLocalRecord("BUTTERFLY", 2.5f, ItemCollectableData.CollectableTypes.Bug);
		// The score reaches the Steam board only after frames run; the board's key joins the
		// collectable type and the item ID with an underscore.
		RunUntil(() => SteamTestHooks.LeaderboardScores.ContainsKey("Bug_BUTTERFLY"));

		Manager<GameManager>.Instance.Player.InteractWithEntity(Manager<GameManager>.Instance.EntitySystem.Objects.Find(e => e.ID == "BUTTERFLY"));
		RunUntil(() => Menus.Popups.Current is BugCaughtPopup);

		Transform content = Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content");
		// The record of 2.5 is shown with two decimals, as 2.50.
		Assert.Equal("2.50", content.Find("InformationPanel/Information/Record/Label").GetComponent<UILabel>().text);
		// The rankings are read only after the RetrievingScores marker is hidden; exactly one row
		// has a player ID, the others keep an empty one.
		RunUntil(() => !content.Find("FriendRankings/RetrievingScores").gameObject.activeSelf);
		LeaderboardScoreField row = content.GetComponentsInChildren<LeaderboardScoreField>(true).Single(r => r.PlayerId != string.Empty);
		// That row is the player's own, ranked 1 with the record and the name set above.
		Assert.True(row.IsPlayerScore);
		Assert.Equal("1", row.transform.Find("Rank").GetComponent<UILabel>().text);
		Assert.Equal("2.50", row.transform.Find("Score").GetComponent<UILabel>().text);
		Assert.Equal("Player", row.transform.Find("Name").GetComponent<UILabel>().text);
	}
}
