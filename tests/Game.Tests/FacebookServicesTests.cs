using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook login and sharing (jobs 52, 54) against the Facebook stand-in, which never logs
/// anyone in.
/// </summary>
public class FacebookServicesTests : GameTest
{
	/// <summary>
	/// FacebookManager with the permissions and login reward the scene gives it.
	/// </summary>
	private static FacebookManager Facebook()
	{
		FacebookManager facebook = ServiceScene.AddManager<FacebookManager>();
		StartScene.Set(facebook, "facebookReadPermission", "public_profile,user_friends");
		StartScene.Set(facebook, "facebookPostPermission", "publish_actions");
		StartScene.Set(facebook, "registerRewardVoucherId", "FACEBOOK_LOGIN");
		return facebook;
	}

	[Fact]
	public void Facebook_LoginCancelledLeavesPlayerLoggedOutWithoutReward()
	{
		ServiceScene.Ui().Initialize();
		ServiceScene.AddManager<AnalyticsManager>().Initialize();
		FacebookManager facebook = Facebook();
		FacebookConnectPopup popup = new GameObject("FacebookConnectPopup").AddComponent<FacebookConnectPopup>();
		int start = FB.Requests.Count;
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;
		bool loggedIn = false;

		facebook.Initialize();
		facebook.Login(FacebookManager.RequestPermissionType.Read, () => loggedIn = true);
		popup.Connect();
		Host.RunSeconds(2f);

		Assert.Equal(new[] { "Init", "Login public_profile,user_friends", "Login public_profile,user_friends" }, FB.Requests.Skip(start).ToArray());
		Assert.True(FB.IsInitialized);
		Assert.False(facebook.IsLoggedIn);
		Assert.False(loggedIn);
		Assert.False(facebook.RewardReceived);
		Assert.Equal(new[] { "design:Facebook:Connect:Connected" }, GameAnalyticsSDK.GameAnalytics.Events.Skip(events).ToArray());
	}

	/// <summary>
	/// ShareMessagePopup under "UI/Popups", laid out as its prefab is.
	/// </summary>
	private static ShareMessagePopup SharePopup()
	{
		GameObject popup = StartScene.Child(GameObject.Find("UI"), "Popups/ShareMessagePopup");
		GameObject panel = StartScene.Child(popup, "Anchor_Top/PopupPanel");
		StartScene.Child(panel, "TitleBar/Title/Title").AddComponent<UILabel>();
		GameObject content = StartScene.Child(panel, "Content/InformationPanel/MessageContent");
		StartScene.Child(content, "Title").AddComponent<UILabel>();
		StartScene.Child(content, "Message").AddComponent<UILabel>();
		StartScene.Child(content, "Texture").AddComponent<UITexture>();
		StartScene.Set(content.AddComponent<CenterContent>(), "icon", StartScene.Child(content, "Icon").transform);
		UIInput input = StartScene.Child(panel, "Content/UserMessage").AddComponent<UIInput>();
		input.label = StartScene.Child(input.gameObject, "Label").AddComponent<UILabel>();
		return popup.AddComponent<ShareMessagePopup>();
	}

	/// <summary>
	/// The parts of the HUD and world a popup touches when it opens and closes: the in-game
	/// menu's quick menus and XP bar, the (closed) world map and the game camera system.
	/// </summary>
	private static void Hud(MenuManager menus)
	{
		GameObject hud = new GameObject("InGameMenu");
		InGameMenu inGameMenu = hud.AddComponent<InGameMenu>();
		InventoryButton inventory = StartScene.Child(hud, "InventoryButton").AddComponent<InventoryButton>();
		StartScene.Set(inventory, "quickInventory", StartScene.Child(inventory.gameObject, "QuickInventory").AddComponent<QuickInventory>());
		EquipmentButton equipment = StartScene.Child(hud, "EquipmentButton").AddComponent<EquipmentButton>();
		StartScene.Set(equipment, "quickEquipment", StartScene.Child(equipment.gameObject, "QuickEquipment").AddComponent<QuickEquipment>());
		StartScene.Set(inGameMenu, "inventoryButton", inventory);
		StartScene.Set(inGameMenu, "equipmentButton", equipment);
		StartScene.Set(inGameMenu, "xpBar", StartScene.Child(hud, "XPBar").AddComponent<XPBar>());
		StartScene.Set(menus, "inGameMenu", inGameMenu);

		GameObject map = new GameObject("WorldMapMenu");
		StartScene.Set(menus, "worldMapMenu", map.AddComponent<WorldMapMenu>());
		map.SetActive(false);

		// GameManager is only the holder of the camera system here; its start-up is not run.
		GameManager game = ServiceScene.AddManager<GameManager>();
		game.enabled = false;
		StartScene.Set(game, "cameraSystem", game.gameObject.AddComponent<CameraSystem>());
	}

	[Fact]
	public void Share_LoggedOutGoesToSteamScreenshot()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetUser(76561197960287930UL, "Player");
		Screen.SetScreen(4, 2);
		MenuManager menus = ServiceScene.Ui();
		ShareMessagePopup popup = SharePopup();
		menus.Initialize();
		Hud(menus);
		ServiceScene.AddManager<TutorialManager>();
		ServiceScene.AddManager<ParseManager>();
		ServiceScene.AddManager<AnalyticsManager>().Initialize();
		ServiceScene.AddManager<NativeSocialManager>().Initialize();
		FacebookManager facebook = Facebook();
		facebook.Initialize();
		facebook.OpenGraph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Level, "Level 5", "5", "Reached level 5", "level5.png", "1005"));
		facebook.OpenGraph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Reach) { PastTense = "reached" });
		int requests = FB.Requests.Count;
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;

		facebook.StartCoroutine(facebook.ShowSharePopup(OpenGraph.GraphAction.Reach, "5", FacebookManager.ScreenshotType.TakeScreenshot, null));
		RunUntil(() => popup.Enabled, 10);
		popup.Publish();
		Host.Run(15);

		Assert.Null(menus.Popups.Current);
		Assert.Equal(4 * 2 * 3, Assert.Single(SteamTestHooks.Screenshots).Length);
		Assert.Equal(new[] { new CSteamID(76561197960287930UL) }, SteamTestHooks.ScreenshotTags(0));
		Assert.Empty(FB.Requests.Skip(requests));
		Assert.Equal(new[] { "design:Share:Seen:ReachLevel", "design:Share:Shared:ReachLevel" }, GameAnalyticsSDK.GameAnalytics.Events.Skip(events).ToArray());
	}
}
