using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part of loading the game's scene: creates the objects that the start-up path looks
/// up by name and gives them the game's own components, with the values the scene would set.
/// </summary>
public static class StartScene
{
	/// <summary>
	/// The managers under "Managers", each on a child named after its class.
	/// </summary>
	public static readonly Type[] Managers =
	{
		typeof(GameManager), typeof(LocalizationManager), typeof(MenuManager), typeof(ConnectionManager),
		typeof(ParseManager), typeof(AchievementsManager), typeof(AdvertisementManager), typeof(AnalyticsManager),
		typeof(AstarManager), typeof(AudioManager), typeof(ChatManager), typeof(DailyRewardManager),
		typeof(DataManager), typeof(DebugManager), typeof(EventManager), typeof(FacebookManager),
		typeof(InAppPurchaseManager), typeof(LeaderboardManager), typeof(LevelManager),
		typeof(NativeSocialManager), typeof(NotificationManager), typeof(QuestManager), typeof(ResourceManager),
		typeof(StartOfGameMessageManager), typeof(StarterPackManager), typeof(StockManager), typeof(StoreManager),
		typeof(SubscriptionManager), typeof(ThemeEventManager), typeof(TutorialArrowManager),
		typeof(TutorialManager), typeof(VoucherManager), typeof(WebManager), typeof(WorldManager)
	};

	/// <summary>
	/// The prefabs the scene's components refer to, kept under an inactive object so that only
	/// their copies run.
	/// </summary>
	private static GameObject prefabs;

	/// <summary>
	/// Builds the scene; the game starts on the next frame, when GameManager.Start runs.
	/// </summary>
	public static void Build()
	{
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		GameObject managerRoot = new GameObject("Managers");
		foreach (Type manager in Managers)
		{
			Child(managerRoot, manager.Name).AddComponent(manager);
		}
		Localization(managerRoot.GetComponentInChildren<LocalizationManager>());
		ResourcePaths(managerRoot.GetComponentInChildren<ResourceManager>());
		WorldMap(managerRoot.GetComponentInChildren<WorldManager>());
		WestMeadow(managerRoot.GetComponentInChildren<ResourceManager>(), managerRoot.GetComponentInChildren<WorldManager>());
		NorthFarmObjects(managerRoot.GetComponentInChildren<ResourceManager>(), managerRoot.GetComponentInChildren<WorldManager>());
		GuideQuests(managerRoot.GetComponentInChildren<QuestManager>());
		Squirrel(managerRoot);
		managerRoot.GetComponentInChildren<ThemeEventManager>().Events.Add(new ThemeEvent(ItemInformationData.Themes.Default));
		Levels(managerRoot.GetComponentInChildren<LevelManager>());
		DailyRewardData gems = new DailyRewardData { ID = "GEMS" };
		gems.Reward.GemReward = 7;
		DailyReward day = new DailyReward { ID = "DAY" };
		day.Rewards.Add(gems);
		managerRoot.GetComponentInChildren<DailyRewardManager>().DailyRewards.Add(day);
		foreach (global::Button.Types type in Enum.GetValues(typeof(global::Button.Types)))
		{
			managerRoot.GetComponentInChildren<MenuManager>().ButtonColors.Add(new ButtonColor
			{
				Type = type, Color = new Color(0.2f, 0.7f, 0.95f), PressedColor = new Color(0.15f, 0.55f, 0.8f), TextColor = Color.white
			});
		}
		new GameObject("SteamManager").AddComponent<SteamManager>();

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		Add<UITexture>(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image");
		InGameMenu(Add<InGameMenu>(ui, "Menus/InGameMenu"));
		DialogMenu(Child(ui, "Menus/DialogMenu"));
		Add<WorldMapButton>(ui, "Menus/WorldMapMenu/Anchor_BottomLeft/WorldMapButton");
		Add<WorldMapMenu>(ui, "Menus/WorldMapMenu");
		Add<Camera>(ui, "Popups/Camera").gameObject.AddComponent<UICamera>();
		InventoryPopup(Add<InventoryPopup>(ui, "Popups/InventoryPopup"));
		SaveGamePopup(Add<SaveGamePopup>(ui, "Popups/SaveGamePopup"));
		Popups(ui);
		StoreTabs(ui);
		Offers(managerRoot, ui);
		CabinetPopup(ui);
		QuestPopup(ui);
		DonatePopup(Add<DonatePopup>(ui, "Popups/DonatePopup"));
		FeedbackMessage(Child(ui, "Messages/FeedbackMessage")).AddComponent<FeedbackMessage>();
		Add<ScreenshotButton>(ui, "BaseObjects/BaseObjects/ScreenshotButton");
		GameObject credits = Child(ui, "BaseObjects/BaseObjects/CreditsButton");
		Add<UILabel>(credits, "Content/Gems/Count");
		Add<UILabel>(credits, "Content/Pearls/Count");
		Child(credits, "Content/Plus");
		Child(credits, "Background");
		credits.AddComponent<CreditsButton>();
		Add<UILabel>(Add<SpeedUpsButton>(ui, "BaseObjects/BaseObjects/SpeedUpsButton").gameObject, "Content/Count");
		Add<BaseObjects>(ui, "BaseObjects/BaseObjects");
		GameObject animations = Child(ui, "Animations/AnimationObjects");
		Add<Camera>(animations, "Camera");
		Add<AnimatedObjects>(animations, "Anchor_Center/AnimatedObjects");
		animations.AddComponent<AnimationObjects>();
		Add<Camera>(ui, "Floaters/FloaterObjects/Camera");
		Child(ui, "Floaters/FloaterObjects/Anchor_Center");
		Add<FloaterObjects>(ui, "Floaters/FloaterObjects");
		Child(ui, "DebugPopups");
		Child(ui, "DebugMessages");

		StartGameTransition transition = Add<StartGameTransition>(ui, "Transitions/StartGameTransition");
		Add<UITexture>(transition.gameObject, "Anchor_Center/Logo/Panel/Background");
		Add<UITexture>(transition.gameObject, "Anchor_Center/Splash/Background").mainTexture = new Texture2D(1, 1) { name = "Splash" };
		Child(transition.gameObject, "Anchor_Center/Splash/ConnectButton");
		Set(transition, "loadingBarButtonPrefab", LoadingBarButton());

		GameObject camera = new GameObject("GameCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>();
		camera.AddComponent<CameraHider>();
		GameObject interiors = new GameObject("AllInteriors");
		PlayerhouseRoom(Child(interiors, "Playerhouse_Terrain/offset/rooms"));
		MeshCollider playerhouseGround = Add<MeshCollider>(interiors, "Playerhouse_Terrain/collisionGround");
		playerhouseGround.gameObject.layer = 9;
		playerhouseGround.sharedMesh = Resources.Load<Mesh>("Models/Worlds/Interiors/Playerhouse/collisionmesh");
		Economy(managerRoot, ui);
		FieldScene(ui);
		Services(ui);
		FarmObjects(managerRoot);
		FarmButtons(ui);
		SettingsSoundsAndSeasons(managerRoot, ui);
		WorldMapAndTools(managerRoot, ui);
		PlayerhouseDoor(managerRoot, ui);
		FacebookRequestPopups(ui);
		SaveButtonLevels(ui);
		ShareStories(Manager<FacebookManager>.Instance.OpenGraph);
		FacebookLoginReward(Manager<FacebookManager>.Instance, Manager<VoucherManager>.Instance);
		Fishing(managerRoot, ui);
		ChatWordFilter(managerRoot.GetComponentInChildren<ChatManager>());
		Moose(managerRoot);
		Blockage(managerRoot, ui);
		LevelUpCurrencies(managerRoot.GetComponentInChildren<LevelManager>());
		ThemeUnlock(managerRoot, ui);
		ResourcePopup(ui);
		UpgradePopup(ui);
		BuyItemMenu(ui);
		ShopOffers(managerRoot, ui);
		VipBeachDoor(managerRoot);
	}

	/// <summary>
	/// A door at the north end of the beach that leads into the player house's interior, and the
	/// circle that closes over the screen while the player goes through. It faces west, so the player
	/// leaves it on the side of the other places and no path between them comes up to it.
	/// </summary>
	private static void PlayerhouseDoor(GameObject managerRoot, GameObject ui)
	{
		AddResourcePath(managerRoot, "Entities", "Prefabs/Objects/Entities/PLAYERHOUSE_DOOR");
		MapObject(managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Entity, "PLAYERHOUSE_DOOR", 74, 66).Rotation = 270;
		Animation fade = Add<Animation>(ui, "Transitions/CircleTransition/Anchor_Center/CircleFadeHolder/CircleFade");
		Set(fade, "m_Animations", new[] { Resources.Load<AnimationClip>("Animations/UI/CircleTransition/close"), Resources.Load<AnimationClip>("Animations/UI/CircleTransition/open") });
		Add<CircleTransition>(ui, "Transitions/CircleTransition");
	}

	/// <summary>
	/// The popups of Facebook requests: asking friends for speed-ups, sending speed-ups to friends
	/// who asked, and the gifts received from friends with their rewards.
	/// </summary>
	private static void FacebookRequestPopups(GameObject ui)
	{
		FacebookGiftPopup(Add<FacebookAskForSpeedUpsPopup>(ui, "Popups/FacebookAskForSpeedUpsPopup"));
		FacebookGiftPopup(Add<FacebookSendSpeedUpsPopup>(ui, "Popups/FacebookSendSpeedUpsPopup"));
		GameObject received = RewardPopup<FacebookReceivedObjectsPopup>(ui, prefabs.transform.Find("RewardBadge").gameObject, "Content/InformationPanel/RewardPanel");
		Add<UITexture>(received, "Content/ProfilePicture");
		Add<UILabel>(received, "Content/Message").gameObject.AddComponent<LocalizedObject>();
	}

	/// <summary>
	/// The level shown on the local and the cloud save's buttons.
	/// </summary>
	private static void SaveButtonLevels(GameObject ui)
	{
		Manager<LocalizationManager>.Instance.AddLocalizationFile(new List<string> { "Popups" }, "ChooseSaveGamePopup");
		foreach (string button in new[] { "LocalSaveButton", "FacebookSaveButton" })
		{
			LocalizedObject level = Add<UILabel>(ui, "Popups/ChooseSaveGamePopup/Anchor_Top/PopupPanel/Content/" + button + "/LevelLabel").GetComponent<LocalizedObject>();
			level.FolderPath = "Popups";
			level.FileName = "ChooseSaveGamePopup";
			level.LocalizedStrings.Add(new LocalizedString { ID = "LEVEL" });
		}
	}

	/// <summary>
	/// The Open Graph objects the share buttons post, by the id each computes: the bugs, the two
	/// fish and the shell caught or found, the second level reached and the Japanese pack unlocked;
	/// and the past tense of those actions.
	/// </summary>
	private static void ShareStories(OpenGraph graph)
	{
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Bug, "Butterfly", "BUTTERFLY", "A butterfly caught with the net", "butterfly.png", "2"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Bug, "Ladybug", "LADYBUG", "A ladybug caught with the net", "ladybug.png", "3"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Fish, "Fish", "FISH", "A fish caught with the rod", "fish.png", "4"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Fish, "Stripe snapper", "STRIPE_SNAPPER", "A stripe snapper caught with bait", "stripe_snapper.png", "8"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Shell, "Shell", "SHELL", "A shell found on the beach", "shell.png", "5"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Level, "Level 2", "2", "The island's second level", "level2.png", "6"));
		graph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Pack, "Japanese pack", "JAPANESE", "The Japanese things unlocked", "japanese.png", "7"));
		graph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Catch) { PastTense = "caught" });
		graph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Find) { PastTense = "found" });
		graph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Reach) { PastTense = "reached" });
		graph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Unlock) { PastTense = "unlocked" });
	}

	/// <summary>
	/// The voucher the first Facebook login gives: pearls.
	/// </summary>
	private static void FacebookLoginReward(FacebookManager facebook, VoucherManager vouchers)
	{
		Voucher reward = new Voucher("FACEBOOK_LOGIN", Voucher.VoucherTypes.Reward);
		reward.Reward.PearlReward = 10;
		vouchers.Vouchers.Add(reward);
		facebook.RegisterRewardVoucherId = reward.ID;
	}

	/// <summary>
	/// Fishing's part: the caught-fish popup, the catalogue's fish food category, which the bait
	/// bar tops itself up from, and the stripe snapper's museum exhibit on the beach.
	/// </summary>
	private static void Fishing(GameObject managerRoot, GameObject ui)
	{
		CollectablePopup(Add<FishCaughtPopup>(ui, "Popups/FishCaughtPopup"));
		CatalogueCategory(managerRoot.GetComponentInChildren<StoreManager>(), "FishFood", new ItemCategoryData { Category = ItemInformationData.Categories.Consumption, ConsumptionType = ItemConsumptionData.ConsumptionTypes.FishFood });
		AddResourcePath(managerRoot, "Entities", "Prefabs/Objects/Exhibits/STRIPE_SNAPPER");
		MapObject(managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Entity, "STRIPE_SNAPPER", 74, 34);
	}

	/// <summary>
	/// The chat's word filter: one whole word it masks and refuses in a username.
	/// </summary>
	private static void ChatWordFilter(ChatManager chat)
	{
		FilteredWord word = new FilteredWord();
		Set(word, "word", "crap");
		Set(chat.WordFilter, "filteredWords", new List<FilteredWord> { word });
	}

	/// <summary>
	/// The moose on the beach east of the museum's squirrel, who gives the farming quest once he has
	/// introduced himself.
	/// </summary>
	private static void Moose(GameObject managerRoot)
	{
		Npc(managerRoot, managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World), NPC.NPCType.Moose, 74, 52);
	}

	/// <summary>
	/// A blockage west of the meadow, cleared once its puzzle's nine pieces are placed, and the
	/// popup they are placed in: the grid of piece buttons, the badge of the piece bought there
	/// (the catalogue badge, whose buy button buys) with the pieces owned, the puzzle and the
	/// continue button.
	/// </summary>
	private static void Blockage(GameObject managerRoot, GameObject ui)
	{
		AddResourcePath(managerRoot, "Structures", "Prefabs/Objects/Buildings/Blockage");
		MapObject(managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Structure, "BLOCKAGE", 54, 36);
		GameObject badge = CatalogueBadge();
		Child(badge, "Content/Item/Front/Active/BuyButton").AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(badge.transform.Find("Content/Item").GetComponent<CatalogueItemBadge>(), "HandleItemPurchase"));
		PuzzlePopup popup = Add<PuzzlePopup>(ui, "Popups/PuzzlePopup");
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		Child(popup.gameObject, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		Add<UIGrid>(content, "Grid");
		Add<UILabel>(content, "Badge/Amount");
		Child(content, "Puzzle/Object");
		Add<UILabel>(content, "ContinueButton/Title").gameObject.AddComponent<LocalizedObject>();
		GameObject button = Prefab("PuzzleButton");
		Child(button, "Piece");
		Set(popup, "puzzleButtonPrefab", button.AddComponent<PuzzleButton>().gameObject);
		Set(popup, "catalogueBadgePrefab", badge);
	}

	/// <summary>
	/// The intro's level-up also pays pearls and speed-ups, which refill a tool, finish a timer or
	/// skip a quest.
	/// </summary>
	private static void LevelUpCurrencies(LevelManager levels)
	{
		levels.data[1].Reward.PearlReward = 5;
		levels.data[1].Reward.SpeedUpReward = 20;
	}

	/// <summary>
	/// A theme a daily reward unlocks: the Japanese pack, locked until then, is every third day's
	/// big reward; the popup that shows it with its items, and the catalogue's and outfits' store
	/// fronts an unlocked theme's set joins.
	/// </summary>
	private static void ThemeUnlock(GameObject managerRoot, GameObject ui)
	{
		ThemeEvent japanese = new ThemeEvent(ItemInformationData.Themes.Japanese) { IsUnlocked = false, IsUnlockable = true, ThemePackPrefab = Prefab("ThemepackJapanese") };
		managerRoot.GetComponentInChildren<ThemeEventManager>().Events.Add(japanese);
		managerRoot.GetComponentInChildren<DailyRewardManager>().BigRewardDayIndex = 3;
		StoreManager stores = managerRoot.GetComponentInChildren<StoreManager>();
		foreach (CatalogueContent content in new[] { stores.Catalogue, stores.Outfits })
		{
			content.Content.Add(new CatalogueContent { Id = "ThemeStorefront", ContentType = CatalogueContent.ContentTypes.StoreFront });
		}
		GameObject panel = RewardPopup<ThemeUnlockedPopup>(ui, prefabs.transform.Find("RewardBadge").gameObject, "Content/InformationPanel/RewardPanel");
		Child(panel, "Content/Themepack");
	}

	/// <summary>
	/// The silo's popup: the sell popup's grids and price, the silo's stage pictures, its fill bar
	/// and the panel offering the next stage with its build button.
	/// </summary>
	private static void ResourcePopup(GameObject ui)
	{
		ResourcePopup popup = Add<ResourcePopup>(ui, "Popups/ResourcePopup");
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		Child(popup.gameObject, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		Child(content, "InformationPanel/Badge");
		Add<UILabel>(content, "InformationPanel/GemPrice/Price");
		Add<UIGrid>(content, "ItemGrid");
		Add<UIGrid>(content, "InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		foreach (string stage in new[] { "Silo/SiloStage0", "Silo/SiloStage1_Preview", "Silo/SiloStage2_Preview", "SiloUpgrade/SiloStage1_Preview", "SiloUpgrade/SiloStage2_Preview" })
		{
			Child(content, "IndicationPanel/" + stage);
		}
		Add<LocalizedObject>(Button<Button>(content, "IndicationPanel/SiloUpgrade/BuildButton").gameObject, "Title");
		GameObject bar = Child(content, "IndicationPanel/ResourceIndicatorBar");
		Add<UISlider>(bar, "Bar");
		Child(bar, "Bar/Pointer");
		Add<UISprite>(bar, "Bar/Fill");
		Add<UILabel>(bar, "Bar/RatioBar/Ratio");
		bar.AddComponent<ResourceIndicatorBar>();
		Set(popup, "itemBadgePrefab", prefabs.transform.Find("SellitemBadgePrefab").gameObject);
		Set(popup, "itemSelectionBadgePrefab", prefabs.transform.Find("SellitemSelectionBadgePrefab").gameObject);
	}

	/// <summary>
	/// The upgrade popup: the next stage's header and message, the stage now and after it with
	/// their short descriptions, and the price in gems or pearls.
	/// </summary>
	private static void UpgradePopup(GameObject ui)
	{
		GameObject panel = Child(Add<UpgradePopup>(ui, "Popups/UpgradePopup").gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Add<UILabel>(panel, "Content/Header").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(panel, "Content/Message");
		foreach (string stage in new[] { "Now", "After" })
		{
			Child(panel, "Content/Preview/" + stage + "/Object");
			Add<UILabel>(panel, "Content/Preview/" + stage + "/ShortDescription");
		}
		foreach (string price in new[] { "GemPrice", "PearlPrice" })
		{
			CenterContent center = Add<CenterContent>(panel, "Content/InformationPanel/Content/" + price);
			center.Label = Add<UILabel>(center.gameObject, "Price");
			Set(center, "icon", Child(center.gameObject, "Icon").transform);
		}
	}

	/// <summary>
	/// The menu a stocked item is bought in: the item with its title and description, its VIP
	/// mark, the gems and pearls buttons with their prices and the inventory button.
	/// </summary>
	private static void BuyItemMenu(GameObject ui)
	{
		GameObject bottom = Child(Add<BuyItemMenu>(ui, "Menus/BuyItemMenu").gameObject, "Anchor_Bottom");
		Child(bottom, "VIP");
		Add<MeshRenderer>(bottom, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(bottom, "GemsButton/PriceTag/Price");
		Add<UILabel>(bottom, "PearlsButton/PriceTag/Price");
		Add<UILabel>(bottom, "DialogPanel/TitleBar/Title/Title");
		Add<UILabel>(bottom, "DialogPanel/Dialog");
		GameObject inventory = Child(ui, "Menus/BuyItemMenu/Anchor_TopLeft/InventoryButton");
		Add<MeshFilter>(inventory, "Inventory/Icon");
		Child(inventory, "Inventory/Pouch");
		inventory.AddComponent<InventoryButton>();
	}

	/// <summary>
	/// The tulip the catalogue's bulb grows and the other flowers, the outfits' clothing, the popup a
	/// paid starter pack is received in, and the part of the store's badges that tells whether a
	/// badge is in view.
	/// </summary>
	private static void ShopOffers(GameObject managerRoot, GameObject ui)
	{
		StoreManager store = managerRoot.GetComponentInChildren<StoreManager>();
		foreach (string flower in new[] { "TULIP", "BUTTERBUR", "DAISY", "ROSE", "LILY", "POPPY", "SUNFLOWER", "ORCHID", "DAFFODIL" })
		{
			AddResourcePath(managerRoot, "Plants", "Prefabs/Objects/Plants/" + flower);
		}
		CatalogueContent clothing = new CatalogueContent { Id = "Clothing", ContentType = CatalogueContent.ContentTypes.Category };
		clothing.Categories.Add(new ItemCategoryData("Outfit,Clothing"));
		store.Outfits.Content.Insert(1, clothing);
		GameObject received = RewardPopup<StarterPackReceivedPopup>(ui, prefabs.transform.Find("RewardBadge").gameObject, "Content/InformationPanel/RewardPanel");
		Add<UILabel>(received, "TitleBar/Title/Title");
		GameObject badge = prefabs.transform.Find("CatalogueBadge").gameObject;
		Set(badge.GetComponent<CatalogueBadge>(), "widgetToCheck", Add<UISprite>(badge, "Background"));
	}

	/// <summary>
	/// A VIP door at the north end of the beach, into the tent, for owners of the Platypus DLC; no
	/// path between the other places, nor from the player house's door, comes up to it.
	/// </summary>
	private static void VipBeachDoor(GameObject managerRoot)
	{
		AddResourcePath(managerRoot, "Entities", "Prefabs/Objects/Entities/VIP_DOOR");
		MapObject(managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Entity, "VIP_DOOR", 70, 74);
	}

	/// <summary>
	/// What the services use: the save slot rows' new and delete marks, the popups asking to delete
	/// a slot, to connect with Facebook, to choose between the local and the cloud save and to share,
	/// the music, Facebook's permissions and its one story (the daily reward, whose gems come every
	/// day), the chat; the quick equipment bar's parts and the caught-bug popup, whose catch goes on
	/// a leaderboard.
	/// </summary>
	private static void Services(GameObject ui)
	{
		Child(prefabs, "SaveFileField/New");
		Child(prefabs, "SaveFileField/DeleteButton");
		Child(Add<DeleteSaveGamePopup>(ui, "Popups/DeleteSaveGamePopup").gameObject, "Anchor_Top/PopupPanel");
		Add<LocalizedObject>(ui, "Popups/FacebookConnectPopup/Anchor_Top/PopupPanel/Content/InformationPanel/Features/LoginReward/Title");
		Add<FacebookConnectPopup>(ui, "Popups/FacebookConnectPopup");
		foreach (string button in new[] { "LocalSaveButton", "FacebookSaveButton" })
		{
			Add<LocalizedObject>(ui, "Popups/ChooseSaveGamePopup/Anchor_Top/PopupPanel/Content/" + button + "/LevelLabel").transform.parent.gameObject.AddComponent<SelectSaveGameButton>();
		}
		Add<ChooseSaveGamePopup>(ui, "Popups/ChooseSaveGamePopup");
		GameObject share = Child(ui, "Popups/ShareMessagePopup/Anchor_Top/PopupPanel");
		Add<UILabel>(share, "TitleBar/Title/Title");
		GameObject content = Child(share, "Content/InformationPanel/MessageContent");
		Add<UILabel>(content, "Title");
		Add<UILabel>(content, "Message");
		Add<UITexture>(content, "Texture");
		Set(content.AddComponent<CenterContent>(), "icon", Child(content, "Icon").transform);
		Add<UIInput>(share, "Content/UserMessage").label = Add<UILabel>(share, "Content/UserMessage/Label");
		share.transform.parent.parent.gameObject.AddComponent<ShareMessagePopup>();

		Manager<AudioManager>.Instance.AudioLoadList.Add(new AudioLoadInfo("Music2") { AudioPath = "Music/Music2", Loop = true, IsSoundEffect = false });
		FacebookManager facebook = Manager<FacebookManager>.Instance;
		Set(facebook, "facebookReadPermission", "public_profile,user_friends");
		Set(facebook, "facebookPostPermission", "publish_actions");
		facebook.OpenGraph.Data.Add(new OpenGraphData(OpenGraph.GraphObject.Item, "Daily reward", "DAILYREWARD", "A gift for coming back", "dailyreward.png", "1"));
		facebook.OpenGraph.GrammarData.Add(new OpenGraphGrammarData(OpenGraph.GraphAction.Receive) { PastTense = "received" });
		Manager<DailyRewardManager>.Instance.DailyRewards[0].Rewards[0].IsRepeatable = true;
		Chat(Manager<ChatManager>.Instance);
		foreach (string part in new[] { "BarOffset/Bar/ExpandButton/Expand", "BarOffset/Bar/ExpandButton/Close", "ArrowHolder" })
		{
			Child(ui, "Menus/InGameMenu/Anchor_BottomRight/EquipmentButton/QuickEquipment/QuickEquipmentPanel/" + part);
		}
		Child(prefabs, "QuickEquipmentButton/Highlight/Unequip");
		Child(prefabs, "QuickEquipmentButton/Highlight/Suggested");
		CollectablePopup(Add<BugCaughtPopup>(ui, "Popups/BugCaughtPopup"));
	}

	/// <summary>
	/// The chat's IRC server (GAME_CHAT_SERVER, such as 127.0.0.1:6667, or the game's placeholder
	/// host), its base channel and one room.
	/// </summary>
	private static void Chat(ChatManager chat)
	{
		string[] server = (Environment.GetEnvironmentVariable("GAME_CHAT_SERVER") ?? "irc.example:6667").Split(':');
		IrcConnection irc = new IrcConnection();
		Set(irc, "server", server[0]);
		Set(irc, "port", int.Parse(server[1]));
		Set(irc, "baseChannel", "#island");
		Set(chat, "irc", irc);
		ChatRoom room = new ChatRoom();
		Set(room, "id", "_en");
		Set(room, "displayName", "English");
		ChatRoomList rooms = new ChatRoomList();
		rooms.List.Add(room);
		Set(chat, "chatRooms", rooms);
	}

	/// <summary>
	/// The scene's part of the field work: the popup of a shell found while digging and the message
	/// a sign shows.
	/// </summary>
	private static void FieldScene(GameObject ui)
	{
		CollectablePopup(Add<ShellFoundPopup>(ui, "Popups/ShellFoundPopup"));
		FeedbackMessage(Child(ui, "Messages/TutorialMessage")).AddComponent<TutorialMessage>();
	}

	/// <summary>
	/// A popup showing a caught or found collectable: its header, its picture, length and ruler,
	/// and the rankings, a list of score rows.
	/// </summary>
	private static void CollectablePopup(CollectableCaughtPopup popup)
	{
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		foreach (string part in new[] { "Header/Record", "ContinueButton", "ShareButton", "FriendRankings/RetrievingScores", "FriendRankings/RankPanel/RankGrid/ShowLeaderboardButton", "InformationPanel/Information/CollectablePanel/Ruler/Pointer" })
		{
			Child(content, part);
		}
		foreach (string label in new[] { "Header/Title", "FriendRankings/Background/Title/Title" })
		{
			Add<UILabel>(content, label).gameObject.AddComponent<LocalizedObject>();
		}
		foreach (string label in new[] { "Species/Label", "Record/Label", "Length/Label", "Description/Label", "CollectablePanel/Ruler/Length_0", "CollectablePanel/Ruler/Length_1", "CollectablePanel/Ruler/Length_2", "CollectablePanel/Ruler/Length_3" })
		{
			Add<UILabel>(content, "InformationPanel/Information/" + label);
		}
		Add<MeshRenderer>(content, "InformationPanel/Information/CollectablePanel/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UIPanel>(content, "FriendRankings/RankPanel").gameObject.AddComponent<UIScrollView>();
		Add<UIGrid>(content, "FriendRankings/RankPanel/RankGrid");

		// The collectable popups share one row prefab, built with the first of them.
		GameObject score = Prefab("LeaderboardScoreField");
		if (score.GetComponent<LeaderboardScoreField>() == null)
		{
			Child(score, "PlayerHighlight");
			foreach (string label in new[] { "Rank", "Name", "Score" })
			{
				Add<UILabel>(score, label);
			}
			score.AddComponent<LeaderboardScoreField>();
		}
		Set(popup, "collectableScorePrefab", score);
	}

	/// <summary>
	/// The level list: level 1 from the start, level 2 after the intro's 20 XP (paying 5 gems), then
	/// 100 XP a level.
	/// </summary>
	private static void Levels(LevelManager levels)
	{
		for (int level = 0; level < 5; level++)
		{
			levels.data.Add(new LevelData());
		}
		Set(levels.data[0], "requiredXP", 0);
		Set(levels.data[1], "requiredXP", 20);
		levels.data[1].Reward.GemReward = 5;
	}

	/// <summary>
	/// The prefabs each object system loads, by the system's path ("Items" loads all of
	/// Prefabs/ItemData).
	/// </summary>
	private static void ResourcePaths(ResourceManager resources)
	{
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Items", ResourcesPaths = new string[0] });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Plants", ResourcesPaths = new[] { "Prefabs/Objects/Plants/Weed" } });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Structures", ResourcesPaths = new[] { "Prefabs/Objects/Buildings/Playerhouse" } });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Entities", ResourcesPaths = new string[0] });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Holes", ResourcesPaths = new string[0] });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Characters/NPCs", ResourcesPaths = new[] { "Prefabs/Characters/NPCs/PigFemale", "Prefabs/Characters/NPCs/Squirrel" } });
	}

	/// <summary>
	/// The quest trees: the guide's intro, met when she has introduced herself, with its tutorial
	/// steps under Data/TutorialManagerData, which ends the tutorial chain; the moose's farming quest,
	/// of planting any seed box.
	/// </summary>
	private static void GuideQuests(QuestManager questManager)
	{
		Quest intro = Quest(questManager, NPC.NPCType.PigFemale, "Intro");
		intro.Tutorial = true;
		intro.ExecuteTutorialSteps = true;
		ObjectiveConversate meet = (ObjectiveConversate)intro.AddObjective(0, "Conversate");
		meet.Target = NPC.NPCType.PigFemale;
		meet.ConversationType = ObjectiveConversate.ConversationTypes.Introduction;
		intro.CompleteEvents.Add(new EventDelegate(questManager.transform.parent.GetComponentInChildren<TutorialManager>(), "TutorialChainCompleted"));
		Quest(questManager, NPC.NPCType.Moose, "Farming").AddObjective(0, "Farm").FilterType = Objective.FilterTypes.Category;
	}

	/// <summary>
	/// A quest giver's tree of one quest, named by its dialog, without dynamic quests or rewards.
	/// </summary>
	private static Quest Quest(QuestManager questManager, NPC.NPCType giver, string id)
	{
		QuestTree tree = new QuestTree(giver);
		tree.DynamicQuestsEnabled = false;
		Quest quest = tree.AddQuest(0);
		quest.Title = id;
		quest.DialogID = id;
		quest.AddDynamicReward = false;
		questManager.QuestTrees.Add(tree);
		return quest;
	}

	/// <summary>
	/// The object map of the main world: where the guide stands and the player's house.
	/// </summary>
	private static void WorldMap(WorldManager worldManager)
	{
		ObjectMapNPCData guide = new ObjectMapNPCData { Type = NPC.NPCType.PigFemale, Rotation = 270 };
		guide.Coordinates[0] = 72;
		guide.Coordinates[1] = 36;
		worldManager.GetObjectMap(World3D.Worlds.World).NPCs.Add(guide);
		ObjectMapDataObject playerHouse = new ObjectMapDataObject { ID = "PLAYERHOUSE" };
		playerHouse.Objects[0].Coordinates[0] = 30;
		playerHouse.Objects[0].Coordinates[1] = 40;
		worldManager.GetObjectMap(World3D.Worlds.World).ObjectMapData[(int)ObjectMapData.Types.Structure].Objects.Add(playerHouse);
	}

	/// <summary>
	/// The north farm corner of the main world (x 62..69, y 26..34, around the farm plots): a shell
	/// lying on the ground and the museum's note sign, with the prefab it loads.
	/// </summary>
	private static void NorthFarmObjects(ResourceManager resources, WorldManager worldManager)
	{
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Entities", ResourcesPaths = new[] { "Prefabs/Objects/Entities/NOTE_SIGN_MUSEUM" } });
		ObjectMap map = worldManager.GetObjectMap(World3D.Worlds.World);
		MapObject(map, ObjectMapData.Types.Item, "SHELL", 67, 32);
		MapObject(map, ObjectMapData.Types.Entity, "NOTE_SIGN_MUSEUM", 66, 34);
	}

	/// <summary>
	/// Places one object of the given type and id on the object map.
	/// </summary>
	private static ObjectMapDataObjectData MapObject(ObjectMap map, ObjectMapData.Types type, string id, int x, int y)
	{
		ObjectMapDataObject mapObject = new ObjectMapDataObject { ID = id };
		mapObject.Objects[0].Coordinates[0] = x;
		mapObject.Objects[0].Coordinates[1] = y;
		map.ObjectMapData[(int)type].Objects.Add(mapObject);
		return mapObject.Objects[0];
	}

	/// <summary>
	/// The squirrel who keeps the museum, north-west of the beach, and her quest: greet the guide,
	/// for gems and a shell to donate.
	/// </summary>
	private static void Squirrel(GameObject managerRoot)
	{
		ObjectMapNPCData squirrel = new ObjectMapNPCData { Type = NPC.NPCType.Squirrel, Rotation = 90 };
		squirrel.Coordinates[0] = 66;
		squirrel.Coordinates[1] = 50;
		managerRoot.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World).NPCs.Add(squirrel);

		Quest greeting = Quest(managerRoot.GetComponentInChildren<QuestManager>(), NPC.NPCType.Squirrel, "Greeting");
		greeting.Reward.GemReward = 3;
		greeting.Reward.RewardedItems.Add(new ItemReward("SHELL", 1));
		((ObjectiveConversate)greeting.AddObjective(0, "Conversate")).Target = NPC.NPCType.PigFemale;
	}

	/// <summary>
	/// The quest popup: a new quest's giver, an active quest's title, description, objective badges
	/// and skip price, a completed quest's title, and the rewards.
	/// </summary>
	private static void QuestPopup(GameObject ui)
	{
		GameObject panel = RewardPopup<QuestPopup>(ui, Prefab("RewardBadge"), "Content/InformationPanel/RewardPanel");
		Add<UILabel>(panel, "Content/New/Description").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(panel, "Content/Active/Title");
		Add<UILabel>(panel, "Content/Active/Description").gameObject.AddComponent<LocalizedObject>();
		Add<UIGrid>(panel, "Content/Active/ObjectiveGrid");
		Child(panel, "Content/Resignable/SkipButton/Price/Content/Pearl");
		Child(panel, "Content/Resignable/SkipButton/Price/Content/Gem");
		Add<UILabel>(panel, "Content/Resignable/SkipButton/Price/Content/Price");
		Child(panel, "Content/NotResignable");
		CenterContent completed = Add<CenterContent>(panel, "Content/Completed/Title");
		completed.Label = Add<UILabel>(completed.gameObject, "Title");
		Set(completed, "icon", Child(completed.gameObject, "Icon").transform);
		Add<UILabel>(panel, "Content/NPCName");

		GameObject badge = Prefab("ObjectiveBadge");
		Add<MeshRenderer>(badge, "Content/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		foreach (string part in new[] { "Content/Incomplete", "Content/Complete", "Content/ViewButton" })
		{
			Child(badge, part);
		}
		Add<UILabel>(badge, "TypeAmount");
		Set(Child(ui, "Popups/QuestPopup").GetComponent<QuestPopup>(), "objectiveBadgePrefab", badge.AddComponent<ObjectiveBadge>().gameObject);
	}

	/// <summary>
	/// The museum's donation popup: the inventory's badges and the selected item's information.
	/// </summary>
	private static void DonatePopup(DonatePopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Child(panel, "Content/InformationPanel/Badge");
		Add<UILabel>(panel, "Content/InformationPanel/Title");
		Add<UILabel>(panel, "Content/InformationPanel/Description");
		Add<UIGrid>(panel, "Content/Grid");
		Set(popup, "itemBadgePrefab", Prefab("ItemBadge"));
	}

	/// <summary>
	/// The farm corner of the main world (x 62..69, y 38..46, around the farm plots): the tools, a
	/// grown maple tree, a ripe artichoke, a rock, a cobweb, a weed and items lying about (seeds, an
	/// apple, an old shoe, a chair and a floor), with the prefabs they load; the catalogue's seed box,
	/// fruit and flower bulb categories, which the quick inventory tops its burying and farming bars
	/// up from.
	/// </summary>
	private static void FarmObjects(GameObject managers)
	{
		ResourceManager resources = managers.GetComponentInChildren<ResourceManager>();
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Plants", ResourcesPaths = new[] { "Prefabs/Objects/Plants/MAPLETREE", "Prefabs/Objects/Plants/MAPLETREESTUMP", "Prefabs/Objects/Plants/ARTICHOKE", "Prefabs/Objects/Plants/CARROT" } });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Entities", ResourcesPaths = new[] { "Prefabs/Objects/Entities/ROCK", "Prefabs/Objects/Entities/COBWEB" } });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Holes", ResourcesPaths = new[] { "Prefabs/Objects/Holes/BASIC_HOLE" } });
		StoreManager stores = managers.GetComponentInChildren<StoreManager>();
		CatalogueCategory(stores, "Seedbox", new ItemCategoryData { Category = ItemInformationData.Categories.Flora, FloraType = ItemFloraData.FloraTypes.Seedbox });
		CatalogueCategory(stores, "Fruit", new ItemCategoryData { Category = ItemInformationData.Categories.Consumption, ConsumptionType = ItemConsumptionData.ConsumptionTypes.Fruit });
		CatalogueCategory(stores, "FlowerBulb", new ItemCategoryData { Category = ItemInformationData.Categories.Flora, FloraType = ItemFloraData.FloraTypes.FlowerBulb });

		ObjectMap map = managers.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World);
		foreach (string tool in new[] { "WATERINGCAN", "AXE", "PICKAXE", "DUSTER", "SHOVEL", "RAKE" })
		{
			MapObject(map, ObjectMapData.Types.Item, tool, 62, 38);
		}
		MapObject(map, ObjectMapData.Types.Plant, "MAPLETREE", 68, 44).StageIndex = 1;
		MapObject(map, ObjectMapData.Types.Plant, "WEED", 62, 44);
		MapObject(map, ObjectMapData.Types.Plant, "ARTICHOKE", 66, 40).StageIndex = 1;
		MapObject(map, ObjectMapData.Types.Entity, "ROCK", 68, 41);
		MapObject(map, ObjectMapData.Types.Entity, "COBWEB", 68, 38);
		MapObject(map, ObjectMapData.Types.Item, "ARTICHOKE_SEEDBOX", 63, 41);
		MapObject(map, ObjectMapData.Types.Item, "APPLE", 63, 44);
		MapObject(map, ObjectMapData.Types.Item, "OLD_SHOE", 65, 38);
		MapObject(map, ObjectMapData.Types.Item, "BASIC_CHAIR_DARK", 65, 45);
		MapObject(map, ObjectMapData.Types.Item, "FLOOR_BLUE_CHECKER", 67, 46);
	}

	/// <summary>
	/// The buttons the farm work shows: the quick equipment
	/// button's highlight, which marks the equipped or suggested tool, and the quick inventory
	/// button's selection mark and its gem or pearl price mark.
	/// </summary>
	private static void FarmButtons(GameObject ui)
	{
		Child(prefabs, "QuickEquipmentButton/Highlight/Unequip");
		Child(prefabs, "QuickEquipmentButton/Highlight/Suggested");
		foreach (string mark in new[] { "Selected", "Gem", "Pearl" })
		{
			Child(prefabs, "QuickInventoryButton/" + mark);
		}
	}

	/// <summary>
	/// The player house's room over its whole floor (x 145..154, z 36..45): the floor and wall quads
	/// the deployed floor and wallpaper show on.
	/// </summary>
	private static void PlayerhouseRoom(GameObject rooms)
	{
		GameObject floor = Child(rooms, "Room/floor");
		floor.transform.position = new Vector3(149.5f, 0f, 40.5f);
		floor.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		floor.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/Environment/Interiors/floor");
		Add<MeshRenderer>(rooms, "Room/walls").sharedMaterial = Resources.Load<Material>("Materials/Environment/Interiors/walls");
	}

	/// <summary>
	/// A catalogue category of the items matching the given category data.
	/// </summary>
	private static void CatalogueCategory(StoreManager stores, string id, ItemCategoryData category)
	{
		CatalogueContent content = new CatalogueContent { Id = id, ContentType = CatalogueContent.ContentTypes.Category };
		content.Categories.Add(category);
		stores.Catalogue.Content.Add(content);
	}

	/// <summary>
	/// The feedback message's panel: its title, text and continue button. The scene holds it
	/// hidden until it is shown.
	/// </summary>
	private static GameObject FeedbackMessage(GameObject message)
	{
		foreach (string path in new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" })
		{
			Add<UILabel>(message, "Anchor_Top/PopupPanel/" + path).gameObject.AddComponent<LocalizedObject>();
		}
		message.SetActive(false);
		return message;
	}

	/// <summary>
	/// The localization files the start shows, and the one language this build offers.
	/// </summary>
	private static void Localization(LocalizationManager localization)
	{
		localization.LocalizationLanguages.Add(new LocalizationLanguage(LocalizationManager.Languages.English_US));
		localization.AddLocalizationFile(new List<string> { "Menus" }, "StartGameTransition");
	}

	/// <summary>
	/// The in-game menu: the start sets up its buttons and bars, and the tutorial keeps its text bar.
	/// </summary>
	private static void InGameMenu(InGameMenu menu)
	{
		GameObject root = menu.gameObject;
		EquipmentButton(Add<EquipmentButton>(root, "Anchor_BottomRight/EquipmentButton").gameObject);
		Add<MeshFilter>(root, "Anchor_TopLeft/InventoryButton/Inventory/Icon");
		foreach (string part in new[] { "Anchor_BottomLeft/WorldMapButton", "Anchor_TopLeft/InventoryButton/Inventory/Pouch", "Anchor_TopLeft/InventoryButton/QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton/Expand", "Anchor_TopLeft/InventoryButton/QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton/Close" })
		{
			Child(root, part);
		}
		foreach (string part in new[] { "PurchaseButton/Background/BackgroundInactive", "PickUpButton/Background/BackgroundInactive", "PickUpButton/Icon", "PickUpButton/IconInactive", "RotateButton/Background/BackgroundInactive" })
		{
			Child(root, "Anchor_BottomRight/ToolBar/Panel/Bar/Buttons/" + part);
		}
		QuickMenu<QuickInventory, QuickInventoryButton>(Add<QuickInventory>(root, "Anchor_TopLeft/InventoryButton/QuickInventory"), "QuickInventoryPanel", "Stacks");
		Add<InventoryButton>(root, "Anchor_TopLeft/InventoryButton");
		Add<LocalizedObject>(root, "Anchor_Top/XPBarPanel/XPBar/Bar/Level");
		Add<UISlider>(root, "Anchor_Top/XPBarPanel/XPBar/Bar/Fill/Foreground");
		Add<UISlider>(root, "Anchor_Top/XPBarPanel/XPBar/Bar/Fill/Forecast");
		Add<XPBar>(root, "Anchor_Top/XPBarPanel/XPBar");
		Add<UILabel>(root, "Anchor_Top/TextBarPanel/TextBar/Text");
		Add<TextBar>(root, "Anchor_Top/TextBarPanel/TextBar");
		ToolBarPurchaseButton(Add<ToolBarPurchaseButton>(root, "Anchor_BottomRight/ToolBar/Panel/Bar/Buttons/PurchaseButton").gameObject);
		Add<ToolBarPickUpButton>(root, "Anchor_BottomRight/ToolBar/Panel/Bar/Buttons/PickUpButton");
		Add<ToolBarRotateButton>(root, "Anchor_BottomRight/ToolBar/Panel/Bar/Buttons/RotateButton");
		Add<ToolBar>(root, "Anchor_BottomRight/ToolBar");
		Child(root, "Anchor_BottomLeft/ChatButton");
		Add<UIGrid>(root, "Anchor_Left/QuestButtonGrid");
		Add<UIGrid>(root, "Anchor_Right/FacebookButtonGrid");

		GameObject questButton = Prefab("QuestButton");
		foreach (string badge in new[] { "New", "Updated", "Complete" })
		{
			Child(questButton, badge);
		}
		Set(menu, "questButtonPrefab", questButton.AddComponent<QuestButton>().gameObject);
		GameObject starterPackButton = Prefab("StarterPackButton");
		Add<LocalizedObject>(starterPackButton, "LimitedOffer/Bar/Text");
		Set(menu, "starterPackButtonPrefab", starterPackButton.AddComponent<StarterPackButton>().gameObject);
		Set(menu, "facebookSendObjectButtonPrefab", FacebookButton<FacebookSendObjectButton>());
		Set(menu, "facebookReceivedObjectButtonPrefab", FacebookButton<FacebookReceivedObjectButton>());
		Set(menu, "facebookInviteFriendsObjectButtonPrefab", FacebookButton<FacebookInviteFriendsObjectButton>());
	}

	/// <summary>
	/// The NPC dialog menu: its title and text labels, the next button and four answer buttons.
	/// </summary>
	private static void DialogMenu(GameObject menu)
	{
		menu.SetActive(false);
		Child(menu, "Anchor_Bottom/NextButton");
		foreach (string answer in new[] { "AnswerBottomLeftButton", "AnswerBottomRightButton", "AnswerTopLeftButton", "AnswerTopRightButton" })
		{
			Add<UILabel>(Add<AnswerButton>(menu, "Anchor_Bottom/" + answer).gameObject, "AnswerText").gameObject.AddComponent<LocalizedObject>();
		}
		Add<UILabel>(menu, "Anchor_Bottom/DialogPanel/TitleBar/Title/Title");
		Add<UILabel>(menu, "Anchor_Bottom/DialogPanel/Dialog").gameObject.AddComponent<LocalizedObject>();
		menu.AddComponent<DialogMenu>();
	}

	/// <summary>
	/// The equipment button: the tool shown, its stamina, the refill price and the quick
	/// equipment bar.
	/// </summary>
	private static void EquipmentButton(GameObject button)
	{
		Add<MeshRenderer>(button, "Equipment/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(button, "Equipment/Stamina");
		Add<UILabel>(button, "RefillButton/Pearls/Amount");
		Child(button, "RefillButton/Gems");
		QuickMenu<QuickEquipment, QuickEquipmentButton>(Add<QuickEquipment>(button, "QuickEquipment"), "QuickEquipmentPanel", "Stamina");
	}

	/// <summary>
	/// A quick bar of the in-game menu: an expandable bar with a scrolling grid of item buttons.
	/// </summary>
	private static void QuickMenu<TMenu, TButton>(TMenu menu, string panel, string amountLabel) where TMenu : UIObject where TButton : QuickButton
	{
		string bar = panel + "/BarOffset/Bar/";
		Add<Camera>(menu.gameObject, bar + "Items/DragCamera");
		Add<UIPanel>(menu.gameObject, bar + "Items/ItemsPanel");
		Add<UIGrid>(menu.gameObject, bar + "Items/ItemsPanel/Grid");

		GameObject button = Prefab(typeof(TButton).Name);
		button.AddComponent<BoxCollider>();
		Add<UISprite>(button, "Collision");
		Add<MeshRenderer>(button, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(button, amountLabel);
		Set(menu, "quickButtonPrefab", button.AddComponent<TButton>().gameObject);
	}

	/// <summary>
	/// The tool bar's purchase button: the item shown, its stack count and its price tags.
	/// </summary>
	private static void ToolBarPurchaseButton(GameObject button)
	{
		Add<MeshRenderer>(button, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(button, "Stacks");
		Add<CurrencyObject>(button, "PurchasePrice/GemPrice");
		Add<CurrencyObject>(button, "PurchasePrice/PearlPrice");
	}

	/// <summary>
	/// A Facebook button of the in-game menu: a bar with a localized text and a profile picture.
	/// </summary>
	private static GameObject FacebookButton<T>() where T : FacebookObjectButton
	{
		GameObject button = Prefab(typeof(T).Name);
		Add<LocalizedObject>(button, "Bar/Text");
		Add<UITexture>(button, "ProfilePicture");
		return button.AddComponent<T>().gameObject;
	}

	/// <summary>
	/// The inventory popup: a title, a grid of tab buttons and the panel of tabs. The start
	/// fills the catalogue and outfit tabs with the store's categories.
	/// </summary>
	private static void InventoryPopup(InventoryPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Add<LocalizedObject>(panel, "TitleBar/Title/Title");
		Add<UIGrid>(panel, "Content/TabButtonGrid");
		GameObject tabButton = Prefab("TabButton");
		Add<UILabel>(tabButton, "Default/Title/Title").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(tabButton, "Selected/Title/Title").gameObject.AddComponent<LocalizedObject>();
		Set(popup, "tabButtonPrefab", tabButton.AddComponent<TabButton>().gameObject);

		GameObject tabs = Child(panel, "Content/TabPanel");
		InventoryTab(Add<InventoryTab>(tabs, "InventoryTab"));
		StoreTab(Add<OutfitTab>(tabs, "OutfitTab"));
		Child(tabs, "OutfitTab/Content/Preview");
		StoreTab(Add<CatalogueTab>(tabs, "CatalogueTab"));
		SubscriptionTab(Add<SubscriptionTab>(tabs, "SubscriptionTab"));
		Add<SettingsContent>(tabs, "SettingsTab/Content/Settings");
		Add<LanguageSelectContent>(tabs, "SettingsTab/Content/LanguageSelect");
		Add<SettingsTab>(tabs, "SettingsTab");
		Add<UIInput>(tabs, "VouchersTab/CodeInput");
		Add<VouchersTab>(tabs, "VouchersTab");
	}

	/// <summary>
	/// The inventory tab: a grid of item badges and the selected item's information panel.
	/// </summary>
	private static void InventoryTab(InventoryTab tab)
	{
		GameObject information = Child(tab.gameObject, "Content/InformationPanel");
		Child(information, "Badge");
		Add<UILabel>(information, "Title");
		Add<UILabel>(information, "Category");
		Add<UILabel>(information, "Theme").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(information, "Description");
		Button<Button>(information, "Anchor_TopRight/CatalogueButton");
		Button<Button>(information, "Anchor_TopRight/DropButton");
		Button<GiftButton>(information, "Anchor_TopRight/GiftButton");
		Add<UIGrid>(tab.gameObject, "Content/Anchor_Center/Grid");

		GameObject badge = Prefab("ItemBadge");
		Add<MeshRenderer>(badge, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Set(tab, "itemBadgePrefab", badge.AddComponent<ItemBadge>().gameObject);
	}

	/// <summary>
	/// A store tab (catalogue or outfits): category tabs, a back button, a gift button and a
	/// scrolling list of badges.
	/// </summary>
	private static void StoreTab<T>(StoreTab<T> tab) where T : UIObject
	{
		GameObject content = Child(tab.gameObject, "Content");
		Add<UIGrid>(content, "TabPanel/Grid");
		Add<MeshRenderer>(content, "Previous/PreviousButton/Active/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Set(Add<CataloguePreviousButton>(content, "Previous/PreviousButton"), "linkedStoreTab", tab);
		Button<GiftButton>(content, "Anchor_TopRight/GiftButton");
		Set(tab, "dragCamera", Add<Camera>(tab.gameObject, "DragCamera").gameObject.AddComponent<UICamera>());

		ScrollViewSettings settings = new ScrollViewSettings();
		Set(settings, "scrollView", Add<UIScrollView>(content, "ScrollView"));
		Set(settings, "parent", Add<UIGrid>(content, "ScrollView/Grid").transform);
		Set(settings, "objectPrefab", CatalogueBadge());
		Set(settings, "uiObject", tab);
		Set(tab, "scrollViewSettings", settings);
	}

	/// <summary>
	/// A badge of the store's list, with one layout per content type: currency, item and store
	/// front.
	/// </summary>
	private static GameObject CatalogueBadge()
	{
		if (prefabs.transform.Find("CatalogueBadge") != null)
		{
			return prefabs.transform.Find("CatalogueBadge").gameObject;
		}
		GameObject badge = Prefab("CatalogueBadge");
		GameObject currency = Child(badge, "Content/Currency");
		Add<UILabel>(currency, "Price");
		Add<CurrencyCatalogueObject>(currency, "Gems");
		Add<MeshFilter>(currency, "Gems/Icon");
		Add<CurrencyCatalogueObject>(currency, "Pearls");
		Add<MeshFilter>(currency, "Pearls/Icon");
		Button<Button>(currency, "BuyButton");
		Add<LocalizedObject>(currency, "BuyButton/Title");
		currency.AddComponent<CatalogueCurrencyBadge>();

		GameObject item = Child(badge, "Content/Item");
		Add<UILabel>(item, "Title");
		Add<MeshRenderer>(item, "Front/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(item, "Front/Active/Clock/Time");
		Add<CurrencyCatalogueObject>(item, "Front/Active/Gems");
		Add<CurrencyCatalogueObject>(item, "Front/Active/Pearls");
		Add<LocalizedObject>(item, "Front/Active/UseButton/Title");
		Add<LocalizedObject>(item, "Front/Inactive/RequiredLevel");
		item.AddComponent<CatalogueItemBadge>();

		GameObject storeFront = Child(badge, "Content/StoreFront");
		foreach (string slot in new[] { "CenterObject", "LeftObject", "RightObject" })
		{
			Add<MeshRenderer>(storeFront, slot + "/Object").gameObject.AddComponent<MeshFilter>();
			Add<MeshRenderer>(storeFront, slot + "/Object/HeadMale");
			Add<MeshRenderer>(storeFront, slot + "/Object/HeadFemale");
		}
		Add<UILabel>(storeFront, "Title");
		Add<UILabel>(storeFront, "TextBannerPanel/Title");
		Add<UILabel>(storeFront, "CategoryTitleBanner/Title");
		Add<MeshFilter>(storeFront, "CategoryTitleBanner/Object");
		Add<UISprite>(storeFront, "InnerBackground/Background");
		Child(storeFront, "PrefabHolder");
		Child(storeFront, "VIP");
		storeFront.AddComponent<CatalogueStoreFrontBadge>();

		return badge.AddComponent<CatalogueBadge>().gameObject;
	}

	/// <summary>
	/// The subscription tab: the offer to subscribe and, for subscribers, their weekly rewards,
	/// each with its reward grid.
	/// </summary>
	private static void SubscriptionTab(SubscriptionTab tab)
	{
		GameObject panel = Child(tab.gameObject, "SubscriptionPanel");
		panel.AddComponent<UIScrollView>();
		Add<UIPanel>(panel, "SubscribePremium/03_InstantReward/RewardPanel");
		Add<UIGrid>(panel, "SubscribePremium/03_InstantReward/RewardPanel/RewardGrid");
		Child(panel, "SubscribePremium/07_Footer");
		Add<LocalizedObject>(panel, "SubscribePremium/01_Header/Text/Reasons");
		Add<UIPanel>(panel, "Subscribed/04_InstantReward/RewardPanel");
		Add<UIGrid>(panel, "Subscribed/04_InstantReward/RewardPanel/RewardGrid");
		Add<UIGrid>(panel, "Subscribed/02_WeeklyReward/RewardPanel/RewardTable");
		Add<LocalizedObject>(panel, "Subscribed/01_Header/Duration/EndDate");
		Child(panel, "Subscribed/01_Header/WeeklyRewardIconHolder");
		Child(panel, "Subscribed/05_Footer");
		Add<Camera>(tab.gameObject, "SubscriptionCamera").gameObject.AddComponent<UICamera>();
		Set(tab, "dragCamera", Add<Camera>(tab.gameObject, "DragCamera").gameObject.AddComponent<UICamera>());

		GameObject icon = Prefab("SubscriptionWeeklyRewardIcon");
		WeeklyRewardHighlights(Child(icon, "Content"));
		Set(tab, "weeklyRewardIconPrefab", icon.AddComponent<SubscriptionWeeklyRewardIcon>().gameObject);
		GameObject badge = Prefab("SubscriptionWeeklyRewardBadge");
		WeeklyRewardHighlights(Child(badge, "Content"));
		Set(tab, "weeklyRewardBadgePrefab", badge.AddComponent<SubscriptionWeeklyRewardBadge>().gameObject);
	}

	/// <summary>
	/// The single and double reward highlights of a weekly reward, each showing a currency or an
	/// item.
	/// </summary>
	private static void WeeklyRewardHighlights(GameObject content)
	{
		foreach (string highlight in new[] { "Single", "Double/Left", "Double/Right" })
		{
			Child(content, highlight + "/Currency");
			Add<MeshRenderer>(content, highlight + "/Item/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		}
	}

	/// <summary>
	/// A button with its background, shadow and label, coloured by MenuManager's button colours.
	/// </summary>
	private static T Button<T>(GameObject parent, string path) where T : Button
	{
		GameObject button = Child(parent, path);
		button.SetActive(false);
		T component = button.AddComponent<T>();
		Set(component, "background", Add<UISprite>(button, "Background"));
		Set(component, "backgroundShadow", Add<UISprite>(button, "Shadow"));
		Set(component, "label", Add<UILabel>(button, "Title"));
		button.SetActive(true);
		return component;
	}

	/// <summary>
	/// The choice of save game, offered at the start when a save exists: three slots in a table.
	/// </summary>
	private static void SaveGamePopup(SaveGamePopup popup)
	{
		Add<UITable>(popup.gameObject, "Anchor_Top/PopupPanel/Content/Table");
		GameObject field = Prefab("SaveFileField");
		Add<UILabel>(field, "Date");
		Set(popup, "saveFileField", field.AddComponent<SaveFileField>().gameObject);
	}

	/// <summary>
	/// The splash's loading-bar button, as its prefab is laid out: a slider with a fill and a
	/// localized label.
	/// </summary>
	private static GameObject LoadingBarButton()
	{
		GameObject button = Prefab("LoadingBarButton");
		button.AddComponent<LoadingBarButton>();
		Add<UISlider>(button, "Bar");
		Add<UISprite>(button, "Bar/Foreground");
		Add<UILabel>(button, "Bar/Play");
		LocalizedObject label = Add<LocalizedObject>(button, "Bar/Play");
		label.FolderPath = "Menus";
		label.FileName = "StartGameTransition";
		return button;
	}

	/// <summary>
	/// A new prefab, outside the running scene.
	/// </summary>
	private static GameObject Prefab(string name)
	{
		return Child(prefabs, name);
	}

	/// <summary>
	/// Adds the component to the object at the path below the parent.
	/// </summary>
	public static T Add<T>(GameObject parent, string path) where T : Component
	{
		return Child(parent, path).AddComponent<T>();
	}

	/// <summary>
	/// Gets the object at the path below the parent, creating each missing part.
	/// </summary>
	public static GameObject Child(GameObject parent, string path)
	{
		Transform current = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = current.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(current, false);
			}
			current = next;
		}
		return current.gameObject;
	}

	/// <summary>
	/// Sets a serialized field, as the scene file would.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				info.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>
	/// The popups the game opens after loading and at the end of the intro: the level-up, daily
	/// reward, Facebook gift and invite, start-of-game message, weekly reward and voucher popups,
	/// with the text colours and currency names their labels read.
	/// </summary>
	private static void Popups(GameObject ui)
	{
		TextColors(Manager<MenuManager>.Instance);
		Manager<LocalizationManager>.Instance.AddLocalizationFile(new List<string> { "UI", "Elements" }, "CurrencyElements");

		GameObject rewardBadge = Prefab("RewardBadge");
		RewardBadge(rewardBadge);
		rewardBadge.AddComponent<RewardBadge>();

		GameObject levelUp = RewardPopup<LevelUpPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
		Child(levelUp, "Content/Preview");
		Add<UILabel>(levelUp, "Content/XPBar/FillBar/LevelText").gameObject.AddComponent<LocalizedObject>();
		DailyRewardPopup(Add<DailyRewardPopup>(ui, "Popups/DailyRewardPopup"));
		FacebookGiftPopup(Add<FacebookSendGiftsPopup>(ui, "Popups/FacebookSendGiftsPopup"));
		FacebookInviteFriendsPopup invite = Add<FacebookInviteFriendsPopup>(ui, "Popups/FacebookInviteFriendsPopup");
		FacebookGiftPopup(invite);
		// Its friends are those without the game, whom the tick-all box ticks too.
		Set(invite, "toggelAllInstalledOnly", false);
		StartOfGameMessagePopup(RewardPopup<StartOfGameMessagePopup>(ui, rewardBadge, "Content/Objects/RewardPanel"));
		RewardPopup<SubscriptionWeeklyRewardPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
		RewardPopup<VoucherRedeemedPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
	}

	/// <summary>
	/// The colour of each type of text, read by the labels that change type or state.
	/// </summary>
	private static void TextColors(MenuManager menus)
	{
		foreach (Label.Types type in Enum.GetValues(typeof(Label.Types)))
		{
			menus.TextColors.Add(new TextColor { Type = type, Color = type == Label.Types.InactiveText ? new Color(0.5f, 0.5f, 0.5f) : Color.white });
		}
	}

	/// <summary>
	/// A popup that lists rewards: its panel with the title and a reward grid in a clipped panel,
	/// filled with copies of the reward badge. Returns the popup's panel.
	/// </summary>
	private static GameObject RewardPopup<T>(GameObject ui, GameObject rewardBadge, string rewardPanel) where T : RewardPopup
	{
		T popup = Add<T>(ui, "Popups/" + typeof(T).Name);
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Add<UIPanel>(panel, rewardPanel);
		Add<UIGrid>(panel, rewardPanel + "/RewardGrid");
		Set(popup, "rewardBadgePrefab", rewardBadge);
		return panel;
	}

	/// <summary>
	/// A reward badge's content: the surprise, an item card with its front and back, an XP amount
	/// and the single and double currency amounts.
	/// </summary>
	private static GameObject RewardBadge(GameObject badge)
	{
		GameObject content = Child(badge, "Content");
		Child(content, "Surprise");
		foreach (string label in new[] { "Item/Title", "Item/Back/Description", "Item/Front/Amount", "XP/Amount" })
		{
			Add<UILabel>(content, label);
		}
		Add<UILabel>(content, "Item/Subtitle").gameObject.AddComponent<LocalizedObject>();
		Add<MeshRenderer>(content, "Item/Front/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Child(content, "Item/Front/ViewButton");
		foreach (string currency in new[] { "Currency/", "DoubleCurrency/" })
		{
			foreach (string type in new[] { "Gems", "Pearls", "SpeedUps" })
			{
				Add<UILabel>(content, currency + type + "/Amount");
			}
		}
		Child(content, "DoubleCurrency/DoubleButton");
		Child(content, "DoubleCurrency/RedeemedButton");
		return content;
	}

	/// <summary>
	/// The daily reward popup: a grid of one badge per visible day, and the icon of today's
	/// reward.
	/// </summary>
	private static void DailyRewardPopup(DailyRewardPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Child(panel, "Content/InformationPanel/RewardPanel/RewardGrid");
		Child(panel, "Content/DailyRewardIconHolder");

		GameObject badge = Prefab("DailyRewardBadge");
		GameObject content = RewardBadge(badge);
		foreach (string part in new[] { "Today", "Selected", "SurpriseIcon", "BigReward", "Themepack" })
		{
			Child(content, part);
		}
		foreach (string label in new[] { "History/Day", "DayBanner/Day", "Theme" })
		{
			Add<UILabel>(content, label).gameObject.AddComponent<LocalizedObject>();
		}
		Set(popup, "dailyRewardBadgePrefab", badge.AddComponent<DailyRewardBadge>().gameObject);

		GameObject icon = Prefab("DailyRewardIcon");
		foreach (string part in new[] { "Content/Currency/Gems", "Content/Currency/Pearls", "Content/Currency/SpeedUps", "Content/XP", "Content/Themepack" })
		{
			Child(icon, part);
		}
		Add<MeshRenderer>(icon, "Content/Item/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(icon, "BannerPanel/Today/Reward").gameObject.AddComponent<LocalizedObject>();
		Set(popup, "dailyRewardIconPrefab", icon.AddComponent<DailyRewardIcon>().gameObject);
	}

	/// <summary>
	/// A Facebook gift popup (send gifts or invite friends): the gift shown, one content per gift
	/// type, the login prompt, the toggle-all box, the send button and the scrolling list of
	/// friends.
	/// </summary>
	private static void FacebookGiftPopup(FacebookToggleUserPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Add<UILabel>(panel, "TitleBar/Title/Title").gameObject.AddComponent<LocalizedObject>();
		GameObject content = Child(panel, "Content");
		foreach (string type in Enum.GetNames(typeof(FBGift.Types)))
		{
			Child(content, type);
		}
		Add<MeshRenderer>(content, "Item/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(content, "Message").gameObject.AddComponent<LocalizedObject>();
		TextLabel(content, "Amount");
		Add<UILabel>(content, "ConnectWithFacebook/Reward/Reward").gameObject.AddComponent<LocalizedObject>();
		Child(content, "UserFields/ScrollCollider");
		Add<UIToggle>(content, "ToggleField/ToggleBox").onChange.Add(new EventDelegate(popup, "UpdateToggle"));
		Child(content, "ToggleField/ToggleBox/Check");
		Child(content, "ToggleField/InactiveToggleBox");
		TextLabel(content, "ToggleField/Title");
		Button<Button>(content, "SendButton");

		// The gift popups share one row prefab, built with the first of them.
		GameObject field = Prefab("FacebookToggleUserField");
		if (field.GetComponent<FacebookToggleUserField>() == null)
		{
			Add<UILabel>(field, "DisplayName");
			Add<UITexture>(field, "ProfilePicture");
			UIToggle toggle = Add<UIToggle>(field, "ToggleBox");
			foreach (string part in new[] { "ToggleBox/Check", "GiftActive", "GiftInactive", "Installed" })
			{
				Child(field, part);
			}
			FacebookToggleUserField user = field.AddComponent<FacebookToggleUserField>();
			Set(user, "widgetToCheck", Add<UISprite>(field, "Background"));
			toggle.onChange.Add(new EventDelegate(user, "UpdateToggle"));
		}

		ScrollViewSettings settings = new ScrollViewSettings();
		Set(settings, "scrollView", Add<UIScrollView>(content, "UserFields/ScrollView"));
		Set(settings, "parent", Add<UIGrid>(content, "UserFields/ScrollView/Grid").transform);
		Set(settings, "objectPrefab", field);
		Set(settings, "uiObject", popup);
		Set(popup, "scrollViewSettings", settings);
	}

	/// <summary>
	/// A label whose colour follows its type and state, kept after its first colouring.
	/// </summary>
	private static void TextLabel(GameObject parent, string path)
	{
		GameObject label = Child(parent, path);
		label.SetActive(false);
		label.AddComponent<UILabel>();
		Set(label.AddComponent<Label>(), "isStatic", false);
		label.SetActive(true);
	}

	/// <summary>
	/// The start-of-game message popup: one page layout per message type with its title and
	/// description, the holder of a message's prefab, the page buttons and the continue button.
	/// </summary>
	private static void StartOfGameMessagePopup(GameObject panel)
	{
		GameObject content = Child(panel, "Content");
		foreach (string type in Enum.GetNames(typeof(StartOfGameMessage.MessageTypes)))
		{
			Add<UILabel>(content, type + "/Title");
			Add<UILabel>(content, type + "/Description");
		}
		Child(content, "Prefab/Object");
		Child(content, "Next/Disabled");
		Child(content, "Previous/Disabled");
		Add<UILabel>(content, "ContinueButton/Title");
	}

	/// <summary>
	/// What the economy's jobs find in the scene: the progress message, the voucher code's label,
	/// the catalogue and its gift popup, the market (the goat, its stall and the sell popup), the
	/// bank (the gecko and its popup), the stock market, the VIP subscriptions and the
	/// start-of-game message that tells of them.
	/// </summary>
	private static void Economy(GameObject managers, GameObject ui)
	{
		FeedbackMessage(Child(ui, "Messages/ProgressMessage")).AddComponent<ProgressMessage>();
		GameObject tabs = ui.transform.Find("Popups/InventoryPopup/Anchor_Top/PopupPanel/Content/TabPanel").gameObject;
		tabs.transform.Find("VouchersTab/CodeInput").GetComponent<UIInput>().label = Add<UILabel>(tabs, "VouchersTab/CodeInput/Label");
		Catalogue(managers.GetComponentInChildren<StoreManager>());
		FacebookSendGiftPopup(Add<FacebookSendGiftPopup>(ui, "Popups/FacebookSendGiftPopup"));
		ObjectMap world = managers.GetComponentInChildren<WorldManager>().GetObjectMap(World3D.Worlds.World);
		Market(managers, world);
		SellItemPopup(Add<SellItemPopup>(ui, "Popups/SellItemPopup"));
		Npc(managers, world, NPC.NPCType.GeckoFemale, 56, 27);
		BankPopup(Add<BankPopup>(ui, "Popups/BankPopup").gameObject);
		Child(ui, "BaseObjects/BaseObjects/CreditsButton/Content/Gems/Icon");
		StockMarket(managers, world);
		StockMarketPopup(Add<StockMarketPopup>(ui, "Popups/StockMarketPopup").gameObject);
		Subscriptions(managers, ui, tabs.transform.Find("SubscriptionTab").gameObject);
		StartOfGameMessage vip = new StartOfGameMessage { ID = "VIP", Title = "Become a VIP", Description = "A gift every week", ButtonText = "Subscribe", ButtonType = StartOfGameMessage.ButtonTypes.SubscriptionTab };
		managers.GetComponentInChildren<StartOfGameMessageManager>().StartOfGameMessages.Add(vip);
	}

	/// <summary>
	/// The catalogue: one category of miscellaneous things, and the back of its item badges.
	/// </summary>
	private static void Catalogue(StoreManager stores)
	{
		CatalogueContent miscellaneous = new CatalogueContent { Id = "Miscellaneous", ContentType = CatalogueContent.ContentTypes.Category };
		miscellaneous.Categories.Add(new ItemCategoryData { Category = ItemInformationData.Categories.Miscellaneous });
		stores.Catalogue.Content.Insert(0, miscellaneous);
		GameObject item = Child(Prefab("CatalogueBadge"), "Content/Item");
		Add<UILabel>(item, "Back/Subtitle").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(item, "Back/Description");
		foreach (string part in new[] { "Preview/Background", "Front/Active/BuyButton", "Front/Active/VIP", "Front/Active/Upgrade" })
		{
			Child(item, part);
		}
	}

	/// <summary>
	/// The popup a gift is sent from: the item, its message, the login prompt and the scrolling
	/// list of friends.
	/// </summary>
	private static void FacebookSendGiftPopup(FacebookSendGiftPopup popup)
	{
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		Child(popup.gameObject, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		Add<MeshRenderer>(content, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(content, "Message").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(content, "ConnectWithFacebook/Reward/Reward").gameObject.AddComponent<LocalizedObject>();
		Child(content, "UserFields/ScrollCollider");
		GameObject field = Prefab("FacebookGiftUserField");
		Add<UILabel>(field, "DisplayName");
		Add<UITexture>(field, "ProfilePicture");
		Child(field, "Installed");
		ScrollViewSettings settings = new ScrollViewSettings();
		Set(settings, "scrollView", Add<UIScrollView>(content, "UserFields/ScrollView"));
		Set(settings, "parent", Add<UIGrid>(content, "UserFields/ScrollView/Grid").transform);
		Set(settings, "objectPrefab", field.AddComponent<FacebookGiftUserField>().gameObject);
		Set(settings, "uiObject", popup);
		Set(popup, "scrollViewSettings", settings);
	}

	/// <summary>
	/// Places an NPC in the exterior, with its prefab among those the NPCs are made from.
	/// </summary>
	private static void Npc(GameObject managers, ObjectMap world, NPC.NPCType type, int x, int y)
	{
		AddResourcePath(managers, "Characters/NPCs", "Prefabs/Characters/NPCs/" + type);
		ObjectMapNPCData npc = new ObjectMapNPCData { Type = type };
		npc.Coordinates[0] = x;
		npc.Coordinates[1] = y;
		world.NPCs.Add(npc);
	}

	/// <summary>
	/// Adds a prefab to those an object system loads.
	/// </summary>
	private static void AddResourcePath(GameObject managers, string system, string path)
	{
		ResourcePathEntry entry = managers.GetComponentInChildren<ResourceManager>().ResourcesPathEntries.Find(e => e.Path == system);
		List<string> paths = new List<string>(entry.ResourcesPaths);
		paths.Add(path);
		entry.ResourcesPaths = paths.ToArray();
	}

	/// <summary>
	/// The market: the goat keeps a stall of miscellaneous things, open every day.
	/// </summary>
	private static void Market(GameObject managers, ObjectMap world)
	{
		Npc(managers, world, NPC.NPCType.Goat, 58, 31);
		Store market = new Store { ID = "Market", NPCType = NPC.NPCType.Goat, World = World3D.Worlds.World };
		market.StoreAvailable.AddRange((DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)));
		StoreCounter stall = new StoreCounter { ID = "MARKETSTALL" };
		stall.Coordinates[0] = 58;
		stall.Coordinates[1] = 29;
		stall.Categories[0].Category = ItemInformationData.Categories.Miscellaneous;
		market.StoreCounters.Add(stall);
		managers.GetComponentInChildren<StoreManager>().Stores.Add(market);
	}

	/// <summary>
	/// The popup an NPC buys things in: the inventory's badges, the selected ones, the gems they
	/// fetch and the NPC.
	/// </summary>
	private static void SellItemPopup(SellItemPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Add<UILabel>(panel, "Content/InformationPanel/GemPrice/Price");
		Add<UILabel>(panel, "Content/NPCName");
		Child(panel, "Content/InformationPanel/Badge");
		Child(panel, "Content/NPC");
		Add<UIGrid>(panel, "Content/ItemGrid");
		Add<UIGrid>(panel, "Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		foreach (string prefab in new[] { "itemBadgePrefab", "itemSelectionBadgePrefab" })
		{
			GameObject badge = Prefab("Sell" + prefab);
			Add<MeshRenderer>(badge, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
			Add<UILabel>(badge, "Stacks");
			Child(badge, "Inactive");
			Child(badge, "Selected");
			Set(popup, prefab, badge.AddComponent<ItemBadge>().gameObject);
		}
	}

	/// <summary>
	/// The bank's popup: a row for each deposit offer, and the vault the deposit is collected
	/// from, with its timer, profit, buttons and the four bags that fly to the gems.
	/// </summary>
	private static void BankPopup(GameObject popup)
	{
		GameObject panel = Child(popup, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		for (int i = 1; i <= 3; i++)
		{
			GameObject option = Child(panel, "Content/DepositContent/BankOption" + i);
			CenterLabel(option, "ProfitInfo/ProfitContent", "ProfitLabel");
			CenterLabel(option, "DealInfo/TimeInfo", "Label");
			Add<UILabel>(option, "DealInfo/PercentageLabel");
			Add<UILabel>(option, "DealInfo/DepositButton/Price");
			option.AddComponent<BankOption>();
		}
		GameObject withdrawal = Child(panel, "Content/WithdrawalContent");
		CenterLabel(withdrawal, "TimeContent", "TimeLabel");
		Child(withdrawal, "TimeContent/Icon");
		CenterLabel(withdrawal, "ProfitInfo/ProfitContent", "Price");
		Button<Button>(withdrawal, "WithdrawButton");
		Child(withdrawal, "WithdrawButton/BackgroundInactive");
		Child(withdrawal, "ContinueButton");
		Add<LocalizedObject>(withdrawal, "Text_Collect");
		Add<Animation>(withdrawal, "Vault/Object");
		Child(withdrawal, "Target");
		for (int i = 1; i <= 4; i++)
		{
			Add<ParticleEmitter>(withdrawal, "BagIcon" + i + "/GUISparkle");
		}
	}

	/// <summary>
	/// A label centred together with its icon (the content itself).
	/// </summary>
	private static void CenterLabel(GameObject parent, string path, string label)
	{
		GameObject content = Child(parent, path);
		CenterContent center = content.AddComponent<CenterContent>();
		Set(center, "icon", content.transform);
		Set(center, "label", Add<UILabel>(content, label));
	}

	/// <summary>
	/// The fish stock market, read on a board beside the market stall; the StockManager starts its
	/// markets when it wakes.
	/// </summary>
	private static void StockMarket(GameObject managers, ObjectMap world)
	{
		StockMarket fish = new StockMarket();
		Set(fish, "id", 1);
		Set(fish, "name", "Fish");
		Set(fish, "minValue", 2);
		Set(fish, "maxValue", 6);
		Set(fish, "minGoalTime", 1);
		Set(fish, "maxGoalTime", 2);
		Set(fish, "historyLength", 6);
		Stock stock = new Stock();
		Set(stock, "maxOwnedStocks", 10);
		Set(fish, "stockInfo", stock);
		// Unity sets a scene's values before its objects wake, and the StockManager starts its
		// markets when it wakes: it is added again, inactive, with its market.
		GameObject stockManager = managers.transform.Find("StockManager").gameObject;
		UnityEngine.Object.DestroyImmediate(stockManager.GetComponent<StockManager>());
		stockManager.SetActive(false);
		stockManager.AddComponent<StockManager>().stockMarkets.Add(fish);
		stockManager.SetActive(true);
		AddResourcePath(managers, "Entities", "Prefabs/Objects/Environment/Outdoor/StockMarketBoard");
		ObjectMapDataObject board = new ObjectMapDataObject { ID = "STOCKMARKETBOARD" };
		board.Objects[0].Coordinates[0] = 60;
		board.Objects[0].Coordinates[1] = 33;
		world.ObjectMapData[(int)ObjectMapData.Types.Entity].Objects.Add(board);
	}

	/// <summary>
	/// The stock market's popup: the market's board with its price graph, and the panels to buy
	/// an amount of stock or to sell what is held.
	/// </summary>
	private static void StockMarketPopup(GameObject popup)
	{
		GameObject panel = Child(popup, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		GameObject board = Child(panel, "Content/PopupBackground");
		Add<LocalizedObject>(board, "Top/Title");
		Child(board, "Top/Icon/Fish");
		foreach (string value in new[] { "AverageValue", "MaxValue", "MinValue" })
		{
			Add<UILabel>(board, "Center/CenterPanel/Values/" + value);
		}
		Child(board, "Center/CenterPanel/StockHistory/pen");
		Add<MeshFilter>(board, "Center/CenterPanel/StockHistory/GraphVisual");
		Add<MeshFilter>(board, "Center/CenterPanel/StockHistory/baseline").sharedMesh = Resources.Load<Mesh>("Models/Objects/StockMarket/Baseline");
		GameObject buy = Child(panel, "Content/BuyStockContent/BuyInfo");
		Add<UILabel>(buy, "Price/Title");
		Add<UILabel>(buy, "BuyAmount/Title");
		Button<Button>(buy, "BuyButton");
		GameObject sell = Child(panel, "Content/SellStockContent/SellInfo");
		CenterLabel(sell, "Price", "Title");
		Add<UILabel>(sell, "SellStats/Prices/Title1");
		Add<UILabel>(sell, "SellStats/Prices/Title2");
		Add<LocalizedObject>(sell, "Background/Body/Title");
		Add<LocalizedObject>(sell, "Background/Title/Title");
	}

	/// <summary>
	/// The VIP subscriptions: a month, and the lifetime one a Steam player gets at level 15 (the
	/// levels go on to it); the first subscriber's gift and its popup, a year of weekly rewards,
	/// and the parts of the subscription tab that show them.
	/// </summary>
	private static void Subscriptions(GameObject managers, GameObject ui, GameObject tab)
	{
		SubscriptionManager subscriptions = managers.GetComponentInChildren<SubscriptionManager>();
		Subscription month = new Subscription();
		Set(month, "id", "VIP_MONTH");
		Set(month, "pearlReward", 50);
		Subscription premium = new Subscription();
		Set(premium, "id", "PREMIUM_LIFETIME");
		Set(premium, "subscriptionType", Subscription.SubscriptionTypes.LifeTime);
		subscriptions.Subscriptions.Add(month);
		subscriptions.Subscriptions.Add(premium);
		subscriptions.InstantReward.FirstReward.PearlReward = 25;
		subscriptions.WeeklyRewards.InitialDate.SetDate(Date.Months.January, 1, 2024);
		for (int week = 0; week < 53; week++)
		{
			subscriptions.WeeklyRewards.AddWeeklyReward(week);
			subscriptions.WeeklyRewards.WeeklyRewards[week].Reward.GemReward = 3;
		}
		LevelManager levels = managers.GetComponentInChildren<LevelManager>();
		while (levels.data.Count <= Constants.STEAM_PREMIUM_VIP_REWARD)
		{
			levels.data.Add(new LevelData());
		}
		RewardPopup<SubscriptionInstantRewardPopup>(ui, Prefab("RewardBadge"), "Content/InformationPanel/RewardPanel");
		Set(tab.GetComponent<SubscriptionTab>(), "rewardBadgePrefab", Prefab("RewardBadge"));
		GameObject subscribe = Child(tab, "SubscriptionPanel/SubscribePremium");
		Add<LocalizedObject>(subscribe, "05_Perks/StoreDiscount/Discount");
		Add<UILabel>(subscribe, "05_Perks/StoreDiscount/Perk/Title");
		Add<LocalizedObject>(subscribe, "04_Information/Description");
		CenterLabel(subscribe, "03_InstantReward/Title", "Label");
		GameObject option = Child(subscribe, "02_Subscriptions/01_SubscriptionOption");
		foreach (string label in new[] { "Duration", "Information/07_PercentageSaved/Label", "Information/02_PearlReward/Label", "Information/03_StoreDiscount/Label" })
		{
			Add<LocalizedObject>(option, label);
		}
		Add<UILabel>(option, "Price/PreviousPrice/Price");
		Add<UILabel>(option, "Price/CurrentPrice/Price");
		option.AddComponent<SubscriptionOption>();
		GameObject subscribed = Child(tab, "SubscriptionPanel/Subscribed");
		CenterLabel(subscribed, "01_Header/Duration", "Label");
		CenterLabel(subscribed, "04_InstantReward/Title", "Label");
		foreach (string part in new[] { "01_Header/Title", "01_Header/RenewSubscriptionButton", "01_Header/VIP", "03_Subscriptions" })
		{
			Child(subscribed, part);
		}
		foreach (string prefab in new[] { "SubscriptionWeeklyRewardIcon", "SubscriptionWeeklyRewardBadge" })
		{
			foreach (string highlight in new[] { "Single", "Double/Left", "Double/Right" })
			{
				foreach (string part in new[] { "Currency/Gems", "Currency/Pearls", "Currency/SpeedUps", "XP" })
				{
					Child(Prefab(prefab), "Content/" + highlight + "/" + part);
				}
			}
		}
		GameObject badge = Child(Prefab("SubscriptionWeeklyRewardBadge"), "Content");
		Add<LocalizedObject>(badge, "WeekBanner/Week");
		foreach (string part in new[] { "ThisWeek", "Selected", "Single/Item/Front/InformationButton/Selected" })
		{
			Child(badge, part);
		}
	}

	/// <summary>
	/// The offers: the outfits' hats, a gem pack listed in the currency category of the catalogue and
	/// the outfits, the starter pack the intro's end starts (tiers 2 and 3, ten gems) with its popup,
	/// and the progress message shown while a purchase is asked for.
	/// </summary>
	private static void Offers(GameObject managerRoot, GameObject ui)
	{
		StoreManager store = managerRoot.GetComponentInChildren<StoreManager>();
		foreach (CatalogueContent content in new[] { store.Catalogue, store.Outfits })
		{
			content.Content.Add(new CatalogueContent { Id = "Currency", ContentType = CatalogueContent.ContentTypes.Currency });
		}
		CatalogueContent hats = new CatalogueContent { Id = "Headgear", ContentType = CatalogueContent.ContentTypes.Category };
		hats.Categories.Add(new ItemCategoryData("Outfit,Headgear"));
		store.Outfits.Content.Insert(0, hats);
		CurrencyPurchase gems = new CurrencyPurchase();
		Set(gems, "id", "GEMS_S");
		Set(gems, "reward", 100);
		managerRoot.GetComponentInChildren<InAppPurchaseManager>().GemPurchases.Purchases.Add(gems);
		StarterPack pack = new StarterPack { ID = "STARTER_PACK" };
		pack.Reward.GemReward = 10;
		managerRoot.GetComponentInChildren<StarterPackManager>().StarterPacks.Add(pack);

		GameObject panel = RewardPopup<StarterPackPopup>(ui, prefabs.transform.Find("RewardBadge").gameObject, "Content/InformationPanel/RewardPanel");
		Add<UILabel>(panel, "TitleBar/Title/Title");
		Add<UILabel>(panel, "Content/Description");
		CenterContent time = Add<CenterContent>(panel, "Content/TimeContent");
		Set(time, "icon", Child(panel, "Content/TimeContent/Icon").transform);
		Set(time, "label", Add<UILabel>(panel, "Content/TimeContent/TimeLabel"));
		Child(panel, "Content/Ad");
		Add<LocalizedObject>(panel, "Content/InformationPanel/Title");
		Add<LocalizedObject>(Button<Button>(panel, "Content/PurchaseButton").gameObject, "Title");
	}

	/// <summary>
	/// What the catalogue and outfit tabs show once the store has categories: a tab button per
	/// category, the back button's inactive look, the gift button's prices and the currency badge's
	/// VIP and ad marks.
	/// </summary>
	private static void StoreTabs(GameObject ui)
	{
		GameObject tabButton = Prefab("CatalogueTabButton");
		Add<MeshFilter>(tabButton, "Default/Object");
		Add<MeshFilter>(tabButton, "Selected/Object");
		tabButton.AddComponent<CatalogueTabButton>();
		foreach (string part in new[] { "Currency/VIP", "Currency/Ad", "Item/Back", "Item/Preview/Background", "Item/Front/Active/BuyButton", "Item/Front/Active/VIP", "Item/Front/Active/Upgrade" })
		{
			Child(prefabs, "CatalogueBadge/Content/" + part);
		}
		foreach (string tab in new[] { "OutfitTab", "CatalogueTab" })
		{
			GameObject storeTab = ui.transform.Find("Popups/InventoryPopup/Anchor_Top/PopupPanel/Content/TabPanel/" + tab).gameObject;
			Set(storeTab.GetComponent<Tab>(), "catalogueTabButtonPrefab", tabButton);
			Child(storeTab, "Content/Previous/PreviousButton/Inactive");
			Add<UILabel>(storeTab, "Content/Anchor_TopRight/GiftButton/GemPrice/GemsLabel");
			Add<UILabel>(storeTab, "Content/Anchor_TopRight/GiftButton/PearlPrice/PearlsLabel");
		}
	}

	/// <summary>
	/// The cabinet popup: the inventory or the cabinet in a grid of item badges, the selection to
	/// transfer, the switch and transfer buttons and the cabinet's page buttons.
	/// </summary>
	private static void CabinetPopup(GameObject ui)
	{
		CabinetPopup popup = Add<CabinetPopup>(ui, "Popups/CabinetPopup");
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		foreach (string label in new[] { "TitleBar/Title/Title", "Content/SwitchButton/Title", "Content/InformationPanel/TransferButton/Title", "Content/Title" })
		{
			Add<UILabel>(panel, label).gameObject.AddComponent<LocalizedObject>();
		}
		foreach (string part in new[] { "Content/Inventory", "Content/Cabinet", "Content/NextButton/BackgroundDisabled", "Content/PreviousButton/BackgroundDisabled", "Content/InformationPanel/Badge" })
		{
			Child(panel, part);
		}
		Add<UIGrid>(panel, "Content/ItemGrid");
		Add<UIGrid>(panel, "Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		GameObject badge = Prefab("CollectionItemBadge");
		Add<MeshRenderer>(badge, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(badge, "Stacks");
		Child(badge, "Inactive");
		Child(badge, "Selected");
		badge.AddComponent<ItemBadge>();
		Set(popup, "itemBadgePrefab", badge);
		Set(popup, "itemSelectionBadgePrefab", badge);
	}

	/// <summary>
	/// The meadow west of the farm (x 55..61, y 38..46): a weed, a VIP barrier and the butterfly's
	/// museum exhibit, with the prefabs they load.
	/// </summary>
	private static void WestMeadow(ResourceManager resources, WorldManager worldManager)
	{
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Structures", ResourcesPaths = new[] { "Prefabs/Objects/Buildings/VIP_BARRIER" } });
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Entities", ResourcesPaths = new[] { "Prefabs/Objects/Exhibits/BUTTERFLY" } });
		ObjectMap map = worldManager.GetObjectMap(World3D.Worlds.World);
		MapObject(map, ObjectMapData.Types.Plant, "WEED", 58, 40);
		MapObject(map, ObjectMapData.Types.Structure, "VIP_BARRIER", 56, 44);
		MapObject(map, ObjectMapData.Types.Entity, "BUTTERFLY", 60, 38);
	}

	/// <summary>
	/// The settings tab's rows and language picker, the progress message, the sounds the start
	/// plays, the German texts, the dated holiday and season, and the trailer's frame capture
	/// (into the data folder).
	/// </summary>
	private static void SettingsSoundsAndSeasons(GameObject managerRoot, GameObject ui)
	{
		GameObject settings = Child(ui, "Popups/InventoryPopup/Anchor_Top/PopupPanel/Content/TabPanel/SettingsTab/Content");
		Add<UITable>(settings, "Settings/SettingsPanel/Table");
		foreach (string row in new[] { "06_LanguageSettings", "07_UsernameSettings", "08_GameCircleSettings", "09_RetrievePurchases", "02_NotificationSettings", "03_TimerSettings", "05_FacebookSettings", "12_DeleteSaveGame", "13_PremiumSettings", "14_Controls", "15_Achievements" })
		{
			Child(settings, "Settings/SettingsPanel/Table/" + row);
		}
		foreach (string button in new[] { "01_SoundSettings/Music/MusicButton", "01_SoundSettings/Sound/SoundButton", "02_NotificationSettings/GameNotifications/GameNotificationsButton", "02_NotificationSettings/FeatureNotifications/FeatureNotificationsButton", "05_FacebookSettings/FacebookConnect/FacebookConnectButton", "05_FacebookSettings/Share/ShareButton", "03_TimerSettings/AdTimers/AdTimersButton", "08_GameCircleSettings/GameCircle/GameCircleButton", "14_Controls/Movement/MovementButton", "14_Controls/Timers/TimerButton" })
		{
			Button<Button>(settings, "Settings/SettingsPanel/Table/" + button).transform.Find("Title").gameObject.AddComponent<LocalizedObject>();
		}
		Button<Button>(settings, "Settings/SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton");
		Add<UILabel>(settings, "Settings/SettingsPanel/Table/08_GameCircleSettings/GameCircle/Title").gameObject.AddComponent<LocalizedObject>();
		Add<UITable>(settings, "LanguageSelect/LanguagePanel/Table");
		foreach (LocalizationManager.Languages language in new[] { LocalizationManager.Languages.English_US, LocalizationManager.Languages.German })
		{
			string row = "LanguageSelect/LanguagePanel/Table/" + ((int)language).ToString("00") + "_" + language;
			Child(settings, row + "/Selected");
			Set(Button<LanguageButton>(settings, row), "language", language);
		}
		managerRoot.GetComponentInChildren<LocalizationManager>().LocalizationLanguages.Add(new LocalizationLanguage(LocalizationManager.Languages.German));

		AudioManager audio = managerRoot.GetComponentInChildren<AudioManager>();
		audio.AudioLoadList.Add(new AudioLoadInfo("button") { AudioPath = "Sounds/UI/button" });
		foreach (string sound in new[] { "aftrekken-gems", "aftrekken-pearls", "beet-hebben-vis", "binnen-gaan-huis", "binnen-gaan-store", "binnen-gaan-tent", "crop-harvest", "crop-seed",
			"destroy-weed", "dobber-plons", "draaien-van-object", "duster-stage-1", "duster-stage-2", "hengel-zwaaien", "levelup", "optellen-gems", "optellen-pearls", "purchase",
			"quest-complete", "quest-new", "quest-update", "quick-menu-inschuiven", "quick-menu-uitschuiven", "shovel-gat-dicht", "shovel-gat-maken", "shovel-gat-stump",
			"timer-bijna-afgelopen", "tutorial-message-in", "upgrade-structure-stage-1", "upgrade-structure-stage-2", "vis-falen", "xp", "xp-item-purchase-burst" })
		{
			audio.AudioLoadList.Add(new AudioLoadInfo(sound) { AudioPath = "Sounds/" + sound });
		}

		ThemeEvent christmas = new ThemeEvent(ItemInformationData.Themes.Christmas) { Type = ThemeEvent.Types.Holiday };
		christmas.StartDate.SetDate(Date.Months.December, 20, 2014);
		christmas.EndDate.SetDate(Date.Months.December, 31, 2014);
		managerRoot.GetComponentInChildren<ThemeEventManager>().Events.Add(christmas);
		SeasonEvent winter = new SeasonEvent(SeasonEvent.Seasons.Winter);
		winter.StartDate.SetDate(Date.Months.December, 21, 2014);
		winter.EndDate.SetDate(Date.Months.March, 20, 2015);
		managerRoot.GetComponentInChildren<ThemeEventManager>().Seasons.Add(winter);

		Set(GameObject.Find("GameCamera").AddComponent<CaptureSequence>(), "folder", System.IO.Path.Combine(Application.persistentDataPath, "Trailer"));
	}

	/// <summary>
	/// The HUD's world map button and the map's camera, which looks down on the outdoor or indoor
	/// world; the tools and trade of the exterior's grass (x 62..69, y 17..25): the net and the rod
	/// the new game gives, the bakery to build and the note sign it is read through, the silo, a ripe
	/// pumpkin, a shell and the llama who buys; the silo's HUD indicator, the build popup and the
	/// catalogue's plants.
	/// </summary>
	private static void WorldMapAndTools(GameObject managerRoot, GameObject ui)
	{
		Add<WorldMapButton>(ui, "Menus/InGameMenu/Anchor_BottomLeft/WorldMapButton");
		GameObject camera = Prefab("WorldMapCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<DragCamera>();
		WorldMapCamera worldMapCamera = camera.AddComponent<WorldMapCamera>();
		Set(worldMapCamera, "outdoorCamera", new WorldMapCameraOption());
		Set(worldMapCamera, "indoorCamera", new WorldMapCameraOption());
		Set(ui.GetComponentInChildren<WorldMapMenu>(true), "worldMapCameraPrefab", camera);

		WorldManager worlds = managerRoot.GetComponentInChildren<WorldManager>();
		ResourceManager resources = managerRoot.GetComponentInChildren<ResourceManager>();
		ResourcePathEntry structures = resources.ResourcesPathEntries.Find(e => e.Path == "Structures");
		structures.ResourcesPaths = new List<string>(structures.ResourcesPaths) { "Prefabs/Objects/Buildings/Bakery", "Prefabs/Objects/Buildings/Silo" }.ToArray();
		AddResourcePath(managerRoot, "Entities", "Prefabs/Objects/Entities/NOTE_SIGN_RED");
		ResourcePathEntry plants = resources.ResourcesPathEntries.Find(e => e.Path == "Plants");
		plants.ResourcesPaths = new List<string>(plants.ResourcesPaths) { "Prefabs/Objects/Plants/Pumpkin" }.ToArray();
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Item, "NET", 69, 25);
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Item, "FISHINGROD", 69, 24);
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Structure, "BAKERY", 65, 21);
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Structure, "SILO", 62, 24);
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Plant, "PUMPKIN", 68, 18);
		MapObject(worlds.GetObjectMap(World3D.Worlds.World), ObjectMapData.Types.Item, "SHELL", 69, 21);
		Seller(managerRoot, worlds);

		GameObject silo = Child(ui, "Menus/InGameMenu/Anchor_TopLeft/ResourceIndicatorButton");
		foreach (string stage in new[] { "SiloStage0", "SiloStage1_Preview", "SiloStage2_Preview" })
		{
			Child(silo, "Silo/" + stage);
		}
		Add<UISlider>(silo, "ResourceIndicatorBar/Bar");
		Child(silo, "ResourceIndicatorBar/Bar/Pointer");
		Add<UISprite>(silo, "ResourceIndicatorBar/Bar/Fill");
		Add<UILabel>(silo, "ResourceIndicatorBar/Bar/RatioBar/Ratio");
		Add<ResourceIndicatorBar>(silo, "ResourceIndicatorBar");
		silo.AddComponent<ResourceIndicatorButton>();
		BuildPopup(Add<BuildPopup>(ui, "Popups/BuildPopup"));
		PlantsCategory(managerRoot.GetComponentInChildren<StoreManager>());
	}

	/// <summary>
	/// The build popup: the structure's header, message and preview, and its price in gems or
	/// pearls.
	/// </summary>
	private static void BuildPopup(BuildPopup popup)
	{
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		Child(popup.gameObject, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		Add<UILabel>(content, "Header").gameObject.AddComponent<LocalizedObject>();
		Add<UILabel>(content, "Message");
		Child(content, "Preview/Object");
		Add<UILabel>(content, "Preview/ShortDescription");
		foreach (string price in new[] { "GemPrice", "PearlPrice" })
		{
			CenterContent center = Add<CenterContent>(content, "InformationPanel/Content/" + price);
			center.Label = Add<UILabel>(center.gameObject, "Price");
			Set(center, "icon", Child(center.gameObject, "Icon").transform);
		}
	}

	/// <summary>
	/// The llama in the grass, who buys what the player sells from a store with no counters.
	/// </summary>
	private static void Seller(GameObject managerRoot, WorldManager worlds)
	{
		ResourcePathEntry npcs = managerRoot.GetComponentInChildren<ResourceManager>().ResourcesPathEntries.Find(e => e.Path == "Characters/NPCs");
		npcs.ResourcesPaths = new List<string>(npcs.ResourcesPaths) { "Prefabs/Characters/NPCs/Llama" }.ToArray();
		ObjectMapNPCData llama = new ObjectMapNPCData { Type = NPC.NPCType.Llama, Rotation = 180 };
		llama.Coordinates[0] = 66;
		llama.Coordinates[1] = 24;
		worlds.GetObjectMap(World3D.Worlds.World).NPCs.Add(llama);
		Store store = new Store();
		Set(store, "id", "LLAMA");
		Set(store, "npcType", NPC.NPCType.Llama);
		Set(store, "world", World3D.Worlds.World);
		Set(store, "storeAvailable", new List<DayOfWeek>((DayOfWeek[])Enum.GetValues(typeof(DayOfWeek))));
		managerRoot.GetComponentInChildren<StoreManager>().Stores.Add(store);
	}

	/// <summary>
	/// The catalogue's plants category, of potted plant decorations.
	/// </summary>
	private static void PlantsCategory(StoreManager store)
	{
		CatalogueContent plants = new CatalogueContent { Id = "Plants" };
		Set(plants, "contentType", CatalogueContent.ContentTypes.Category);
		ItemCategoryData decorations = new ItemCategoryData { Category = ItemInformationData.Categories.Decoration };
		Set(decorations, "decorationType", ItemDecorationData.DecorationTypes.Plant);
		plants.Categories.Add(decorations);
		store.Catalogue.Content.Add(plants);
		Child(Prefab("CatalogueBadge"), "Content/Item/Front/Inactive");
	}
}
