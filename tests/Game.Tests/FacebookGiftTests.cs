/*
 * Tests gifts and requests by reading FB.Requests, a record of each Facebook call as a string that
 * the asserts match by prefix and content. Without a login, the send-gifts popup only offers to
 * connect, and a cancelled login sends nothing and fetches no requests. With an account set
 * through FacebookTestHooks, the first login redeems a voucher; then catalogue gifts, received
 * gems, speed-up asks, invites and answered requests each leave their own recorded call.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook gifts and requests and the first login's voucher, with nobody logged in to
/// Facebook or with an account of the test's own (the Facebook stand-in's hooks).
/// </summary>
public class FacebookGiftTests : EconomyTest
{
	/// <summary>
	/// Counts the recorded fetches of the player's app requests. Comparing the count before and
	/// after shows whether a fetch happened.
	/// </summary>
	private static int AppRequestFetches
	{
		get { return FB.Requests.Count(r => r.EndsWith("/me/apprequests")); }
	}

	[Fact]
	public void SendGifts_TheSessionsGiftWaitsForALoginThatFacebookCancels()
	{
		StartOwned();
		Play();
		PlayIntro();
		int fetches = AppRequestFetches;
		Continue();
		FacebookSendGiftsPopup popup = Until<FacebookSendGiftsPopup>();
		Transform content = popup.transform.Find("Anchor_Top/PopupPanel/Content");
		// With nobody logged in, the popup shows its connect panel, and its amount label reads "x"
		// followed by the target amount.
		Assert.True(content.Find("ConnectWithFacebook").gameObject.activeSelf);
		Assert.Equal("x " + Manager<FacebookManager>.Instance.SendGifts.TargetAmount, content.Find("Amount").GetComponent<UILabel>().text);
		// Without a login, sending leaves the same popup open.
		popup.HandleRequest();
		Assert.Same(popup, CurrentPopup);
		// The login call is recorded, yet nobody is logged in afterwards.
		popup.Login();
		Assert.StartsWith("Login", FB.Requests.Last());
		Assert.False(Manager<FacebookManager>.Instance.IsLoggedIn);
		popup.Close();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		Host.Run(100);

		Assert.False(Manager<FacebookManager>.Instance.SendGifts.IsSent);
		// The gift stays unsent, and the count matching the earlier one shows that no requests
		// were fetched.
		Assert.Equal(fetches, AppRequestFetches);
	}

	[Fact]
	public void GiftButton_TheCataloguesItemWaitsForALoginThenGoesToAFriend_WhoseGiftPaysWhoIsAskedForSpeedUpsAndWhoseAskIsAnswered()
	{
		StartOwned();
		Play();
		PlayIntro();
		Transform catalogue = OpenTab(InventoryPopup.TabPaths.CatalogueTab).SelectedTab.transform;
		Host.Run(3);
		GiftButton giftButton = catalogue.Find("Content/Anchor_TopRight/GiftButton").GetComponent<GiftButton>();
		giftButton.HandleRequest();
		FacebookSendGiftPopup popup = (FacebookSendGiftPopup)CurrentPopup;
		Assert.True(popup.transform.Find("Anchor_Top/PopupPanel/Content/ConnectWithFacebook").gameObject.activeSelf);
		popup.HandleRequest();
		popup.Close();

		Assert.IsType<InventoryPopup>(CurrentPopup);
		// Without a login, the gift popup only offers to connect; closing it leads back to the
		// inventory with the gems untouched at 12.
		Assert.Equal(12, Gems.Amount);

		// An account of its own (no other test's cloud save is found for it) whose friend has the
		// game and has sent the player five gems, and two friends without it.
		FacebookTestHooks.SetUser(System.Guid.NewGuid().ToString("N"), "Ann Example", "ann@example.com");
		// The third argument says whether the friend has the game; only friend 2 has it, and
		// friend 2's request carries 5 gems.
		FacebookTestHooks.AddFriend("2", "Bob Example", true);
		FacebookTestHooks.AddFriend("3", "Cy Example", false);
		FacebookTestHooks.AddFriend("4", "Dee Example", false);
		FacebookTestHooks.AddRequest("2", "{\"requestType\":\"1\",\"requestObjectType\":\"4\",\"amount\":\"5\"}");
		int pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount;
		giftButton.HandleRequest();
		popup.Login();
		RunUntil(() => CurrentPopup is VoucherRedeemedPopup);
		// The first login redeems the voucher for 10 pearls.
		Assert.Equal(pearls + 10, Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
		CurrentPopup.Close();
		// Only the friend who has the game is offered as a gift recipient.
		FacebookGiftUserField friend = popup.GetComponentInChildren<FacebookGiftUserField>();
		Assert.Equal("Bob Example", friend.transform.Find("DisplayName").GetComponent<UILabel>().text);
		friend.HandleRequest();
		RunUntil(() => FB.Requests.Last().StartsWith("AppRequest "));
		// The gift goes to friend 2 as the catalogue's item, and 10 gems are spent on it, from 12
		// down to 2.
		Assert.Contains(" to=2 data={\"requestType\":\"1\",\"requestObjectType\":\"1\",\"item\":\"PILLOW_JAPANESE_RED\"", FB.Requests.Last());
		Assert.Equal(2, Gems.Amount);
		RunThrough(() => CurrentPopup == null);

		Menus.InGameMenu.GetComponentInChildren<FacebookReceivedObjectButton>().HandleRequest();
		((FacebookReceivedObjectsPopup)CurrentPopup).Close();
		// Opening the received gift pays its 5 gems, from 2 up to 7, and deletes request 1.
		Assert.Equal(7, Gems.Amount);
		Assert.Contains("API DELETE 1", FB.Requests);
		GameObject.Find("UI").GetComponentInChildren<SpeedUpsButton>().GetSpeedUps();
		((FacebookAskForSpeedUpsPopup)CurrentPopup).HandleRequest();
		RunUntil(() => FB.Requests.Last().StartsWith("AppRequest Help me out by sending me a speed up to=2 "));

		// Each friend to invite in one row; the tick-all box clears them and one is ticked.
		InterfaceTests.OpenSettings().GetComponentInChildren<SettingsContent>().InviteFriends();
		FacebookInviteFriendsPopup invite = (FacebookInviteFriendsPopup)CurrentPopup;
		// One step lets the popup build its rows before they are read.
		Host.Step();
		FacebookToggleUserField[] rows = invite.GetComponentsInChildren<FacebookToggleUserField>();
		Assert.Equal(new[] { "Cy Example", "Dee Example" }, rows.Select(r => r.transform.Find("DisplayName").GetComponent<UILabel>().text));
		// The tick-all box clears every row, and then the second row is ticked, so the invite goes
		// to friend 4 only.
		invite.transform.Find("Anchor_Top/PopupPanel/Content/ToggleField/ToggleBox").SendMessage("OnClick");
		rows[1].transform.Find("ToggleBox").SendMessage("OnClick");
		invite.HandleRequest();
		RunUntil(() => FB.Requests.Any(r => r.StartsWith("AppRequest Like ")));
		Assert.Contains(" to=4 ", FB.Requests.Single(r => r.StartsWith("AppRequest Like ")));

		// Bob asks for a speed-up. Closing the dialog that answers him sends nothing and keeps his
		// ask; once the Facebook session has ended, sending logs in again and answers it.
		FacebookTestHooks.AddRequest("2", "{\"requestType\":\"0\",\"requestObjectType\":\"0\",\"amount\":\"1\"}");
		// Waiting one request interval lets the new ask be fetched and shown on the send button.
		Host.RunSeconds(Constants.FACEBOOK_REQUEST_INTERVAL);
		FacebookSendObjectButton answer = Menus.InGameMenu.GetComponentInChildren<FacebookSendObjectButton>();
		int deletes = FB.Requests.Count(r => r.StartsWith("API DELETE"));
		// While app requests are cancelled, answering makes no DELETE call, and the ask stays.
		FacebookTestHooks.CancelAppRequests(true);
		answer.HandleRequest();
		((FacebookSendSpeedUpsPopup)CurrentPopup).HandleRequest();
		RunUntil(() => FB.Requests.Any(r => r.EndsWith(" cancelled")));
		Assert.Equal(deletes, FB.Requests.Count(r => r.StartsWith("API DELETE")));
		FacebookTestHooks.CancelAppRequests(false);
		Host.RunSeconds(Constants.FACEBOOK_REQUEST_INTERVAL);
		// After logging out, answering logs in again and deletes the answered request.
		FB.Logout();
		answer.HandleRequest();
		((FacebookSendSpeedUpsPopup)CurrentPopup).HandleRequest();
		RunUntil(() => FB.Requests.Count(r => r.StartsWith("API DELETE")) > deletes);
		Assert.True(Manager<FacebookManager>.Instance.IsLoggedIn);
	}
}
