using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The branches the other files leave out: viewing a museum exhibit with its Steam leaderboard
/// (job 41), a VIP barrier or a subscription stage sending the player to the subscription tab
/// (job 48), the splash's Facebook connect button (job 1) and accepting a friend's gift (job 53).
/// </summary>
public class LastGapTests : GameTest
{
	private const ulong SteamId = 76561197960287930UL;

	public override void Dispose()
	{
		TestWorld.Clear();
		base.Dispose();
	}

	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	[Fact]
	public void MuseumExhibit_ReadShowsTheRecordAndTheDownloadedLeaderboard()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetAppId(480);
		SteamTestHooks.SetUser(SteamId, "Player");
		TestWorld world = TestWorld.Build();
		BugCaughtPopup popup = RemainingJobTests.BugCaughtPopup();
		Item template = world.AddItem("BUTTERFLY", ItemData.Types.Inventory, ItemInformationData.Categories.Collectable);
		ItemCollectableData collectable = new ItemCollectableData();
		collectable.CollectableType = ItemCollectableData.CollectableTypes.Bug;
		TestWorld.Set(template.CurrentStage.InformationData, "collectableData", collectable);
		// The player's record, uploaded when the bug was caught.
		Manager<LeaderboardManager>.Instance.SetLocalRecord("BUTTERFLY", 2.5f, ItemCollectableData.CollectableTypes.Bug);
		RunUntil(() => SteamTestHooks.LeaderboardScores.ContainsKey("Bug_BUTTERFLY"), 30);
		// The exhibit in the museum: its case holds the bug's model.
		GameObject exhibitObject = new GameObject("ButterflyExhibit");
		exhibitObject.SetActive(false);
		Collectable exhibit = exhibitObject.AddComponent<Collectable>();
		TestWorld.Set(exhibit, "id", "BUTTERFLY");
		TestWorld.Set(exhibit, "collectableObject", StartScene.Child(exhibitObject, "Case"));
		exhibitObject.SetActive(true);

		exhibit.Read();

		Assert.Same(popup, Menus.Popups.Current);
		Transform information = popup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/Information");
		Assert.Equal("2.50", information.Find("Record/Label").GetComponent<UILabel>().text);
		Assert.Equal("2.50", information.Find("Length/Label").GetComponent<UILabel>().text);
		Transform retrieving = popup.transform.Find("Anchor_Top/PopupPanel/Content/FriendRankings/RetrievingScores");
		RunUntil(() => !retrieving.gameObject.activeSelf, 30);
		LeaderboardScoreField row = popup.GetComponentsInChildren<LeaderboardScoreField>(true).Single(r => r.PlayerId != string.Empty);
		Assert.True(row.IsPlayerScore);
		Assert.Equal("1", row.transform.Find("Rank").GetComponent<UILabel>().text);
		Assert.Equal("2.50", row.transform.Find("Score").GetComponent<UILabel>().text);
		Assert.Equal("Player", row.transform.Find("Name").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// What the subscription offer shows beyond the start scene's tab: the perks, the information
	/// text, the welcome gift's title, and one subscription to describe.
	/// </summary>
	private static void SubscriptionOffer()
	{
		Tab tab = HudScene.InventoryPopup.Tabs[InventoryPopup.TabPaths.SubscriptionTab];
		GameObject offer = tab.transform.Find("SubscriptionPanel/SubscribePremium").gameObject;
		StartScene.Add<LocalizedObject>(offer, "05_Perks/StoreDiscount/Discount");
		StartScene.Add<UILabel>(offer, "05_Perks/StoreDiscount/Perk/Title").text = "[storeDiscount] off";
		StartScene.Add<LocalizedObject>(offer, "04_Information/Description");
		CenterContent gift = StartScene.Add<CenterContent>(offer, "03_InstantReward/Title");
		gift.Label = StartScene.Add<UILabel>(gift.gameObject, "Label");
		StartScene.Set(gift, "icon", StartScene.Child(gift.gameObject, "Icon").transform);
		tab.CachedTransforms["WelcomeGift"] = gift.transform;
		Manager<SubscriptionManager>.Instance.Subscriptions.Add(new Subscription());
	}

	[Fact]
	public void VipBarrierAndSubscriptionStage_ReadOpensTheSubscriptionTabForNonSubscribers()
	{
		TestWorld world = TestWorld.Build();
		world.AddStructure("VIP_BARRIER", StructureData.Types.VipBarrier, StructureData.States.Unlockable, 1, 0);
		world.AddStructure("VIP_HOUSE", StructureData.Types.Object, StructureData.States.Upgradable, 2, 0).Data.Stages[1].SubscriptionRequired = true;
		Structure barrier = world.Game.StructureSystem.CreateObject("VIP_BARRIER", 8, 8).GetComponent<Structure>();
		Structure house = world.Game.StructureSystem.CreateObject("VIP_HOUSE", 12, 8).GetComponent<Structure>();
		InventoryPopup inventory = HudScene.InventoryPopup;
		SubscriptionOffer();
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		barrier.Read();

		Assert.Same(inventory, Menus.Popups.Current);
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		Assert.True(inventory.Tabs[InventoryPopup.TabPaths.SubscriptionTab].Enabled);
		Assert.Contains("design:Store:VIPPopupSeen", GameAnalyticsSDK.GameAnalytics.Events.Skip(events));

		Manager<TutorialManager>.Instance.IntroTutorial = false;
		inventory.CloseInventory();
		Assert.Null(Menus.Popups.Current);
		house.Read();

		Assert.Same(inventory, Menus.Popups.Current);
		Assert.Equal(InventoryPopup.TabPaths.SubscriptionTab, inventory.SelectedPath);
		Assert.Equal(0, house.StageIndex);
	}

	[Fact]
	public void SplashConnectButton_CancelledFacebookLoginLeavesTheStartAsWithoutFacebook()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetOwned(true);
		StartScene.Build();
		// The scene file's read permissions (not in the source).
		StartScene.Set(Manager<FacebookManager>.Instance, "facebookReadPermission", "public_profile,user_friends");
		StartGameTransition transition = null;
		RunUntil(() => Menus.Initialized && (transition = Menus.Get<Transition>("StartGameTransition") as StartGameTransition) != null && transition.CachedTransforms.ContainsKey("FacebookButton"), 3000);
		GameObject connect = transition.CachedTransforms["FacebookButton"].gameObject;
		connect.SetActive(false);
		RunUntil(() => connect.activeSelf, 3000);
		int requests = FB.Requests.Count;

		transition.Login();

		Assert.Contains("Login public_profile,user_friends", FB.Requests.Skip(requests));
		Assert.False(Manager<FacebookManager>.Instance.IsLoggedIn);
		Assert.True(connect.activeSelf);
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.LOADING, 3000);
		LocalizedObject label = transition.GetComponentInChildren<LoadingBarButton>().GetComponentInChildren<LocalizedObject>(true);
		RunUntil(() => label.GetComponent<UILabel>().text == label.LocalizationFile.Objects["START"], 3000);

		Assert.True(transition.StartGame());
	}

	[Fact]
	public void ReceivedObjects_AcceptingAFriendsGiftGrantsItAndDeletesTheRequest()
	{
		HudScene.Build();
		FacebookReceivedObjectsPopup popup = HudScene.RewardPopup<FacebookReceivedObjectsPopup>(GameObject.Find("UI"), "FacebookReceivedObjectsPopup", p =>
		{
			StartScene.Add<UITexture>(p, "Anchor_Top/PopupPanel/Content/ProfilePicture");
			StartScene.Add<LocalizedObject>(p, "Anchor_Top/PopupPanel/Content/Message").gameObject.AddComponent<UILabel>();
		});
		Menus.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		Manager<TutorialManager>.Instance.IntroTutorial = false;
		Manager<GameManager>.Instance.GameIsReady = true;
		// A friend's gift as the Facebook answers (which the stand-in never gives, nobody being
		// logged in) would have put it among the friends' requests.
		FBUser friend = new FBUser("Friend", "1001", true);
		friend.AddRequest(new FBRequest { ID = "req_1", FromID = "1001", RequestType = FBRequest.RequestTypes.Send, ObjectType = FBRequest.ObjectTypes.Gems, Amount = 5 });
		Manager<FacebookManager>.Instance.FriendList.Add(friend);
		int gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		int requests = FB.Requests.Count;

		Manager<FacebookManager>.Instance.UpdateSocialInterface();
		FacebookReceivedObjectButton button = Menus.InGameMenu.GetComponentInChildren<FacebookReceivedObjectButton>(true);
		Assert.True(button.Enabled);
		button.HandleRequest();

		Assert.Same(popup, Menus.Popups.Current);
		Assert.Empty(friend.PendingRequests);
		Assert.Contains("API DELETE req_1", FB.Requests.Skip(requests));
		// The world is not in the source, so the save after the reward is left out as HudScene leaves
		// it out.
		Manager<TutorialManager>.Instance.IntroTutorial = true;
		popup.Close();
		Assert.Equal(gems + 5, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
	}
}
