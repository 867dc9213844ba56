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
		GuideQuests(managerRoot.GetComponentInChildren<QuestManager>());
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
		Child(interiors, "Playerhouse_Terrain/offset/rooms");
		MeshCollider playerhouseGround = Add<MeshCollider>(interiors, "Playerhouse_Terrain/_collisionGround");
		playerhouseGround.gameObject.layer = 9;
		playerhouseGround.sharedMesh = Resources.Load<Mesh>("Models/Worlds/Interiors/Playerhouse/collisionmesh");
		SettingsSoundsAndSeasons(managerRoot, ui);
		WorldMapAndTools(managerRoot, ui);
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
		resources.ResourcesPathEntries.Add(new ResourcePathEntry { Path = "Characters/NPCs", ResourcesPaths = new[] { "Prefabs/Characters/NPCs/PigFemale" } });
	}

	/// <summary>
	/// The quest trees: the guide's intro, met when she has introduced herself, with its tutorial
	/// steps under Data/TutorialManagerData; the moose's farming quest.
	/// </summary>
	private static void GuideQuests(QuestManager questManager)
	{
		QuestTree guide = new QuestTree(NPC.NPCType.PigFemale);
		guide.DynamicQuestsEnabled = false;
		Quest intro = guide.AddQuest(0);
		intro.Title = "Intro";
		intro.DialogID = "Intro";
		intro.Tutorial = true;
		intro.ExecuteTutorialSteps = true;
		intro.AddDynamicReward = false;
		ObjectiveConversate meet = (ObjectiveConversate)intro.AddObjective(0, "Conversate");
		meet.Target = NPC.NPCType.PigFemale;
		meet.ConversationType = ObjectiveConversate.ConversationTypes.Introduction;
		questManager.QuestTrees.Add(guide);

		QuestTree moose = new QuestTree(NPC.NPCType.Moose);
		moose.DynamicQuestsEnabled = false;
		Quest farming = moose.AddQuest(0);
		farming.Title = "Farming";
		farming.DialogID = "Farming";
		farming.AddDynamicReward = false;
		farming.AddObjective(0, "Farm");
		questManager.QuestTrees.Add(moose);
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
	/// The feedback message's panel: its title, text and continue button.
	/// </summary>
	private static GameObject FeedbackMessage(GameObject message)
	{
		foreach (string path in new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" })
		{
			Add<UILabel>(message, "Anchor_Top/PopupPanel/" + path).gameObject.AddComponent<LocalizedObject>();
		}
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
		Add<CataloguePreviousButton>(content, "Previous/PreviousButton");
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
		FacebookGiftPopup(Add<FacebookInviteFriendsPopup>(ui, "Popups/FacebookInviteFriendsPopup"));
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
		Add<UIToggle>(content, "ToggleField/ToggleBox");
		Child(content, "ToggleField/ToggleBox/Check");
		Child(content, "ToggleField/InactiveToggleBox");
		TextLabel(content, "ToggleField/Title");
		Button<Button>(content, "SendButton");

		GameObject field = Prefab("FacebookToggleUserField");
		Add<UILabel>(field, "DisplayName");
		Add<UITexture>(field, "ProfilePicture");
		Add<UIToggle>(field, "ToggleBox");
		foreach (string part in new[] { "ToggleBox/Check", "GiftActive", "GiftInactive", "Installed" })
		{
			Child(field, part);
		}
		Set(field.AddComponent<FacebookToggleUserField>(), "widgetToCheck", Add<UISprite>(field, "Background"));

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
		FeedbackMessage(Child(ui, "Messages/ProgressMessage")).AddComponent<ProgressMessage>();

		AudioManager audio = managerRoot.GetComponentInChildren<AudioManager>();
		audio.AudioLoadList.Add(new AudioLoadInfo("Music2") { AudioPath = "Music/Music2", Loop = true, IsSoundEffect = false });
		audio.AudioLoadList.Add(new AudioLoadInfo("button") { AudioPath = "Sounds/UI/button" });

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
	/// the new game gives, the bakery to build, the silo, a ripe pumpkin, a shell and the llama who
	/// buys; the quick bars' marks, the silo's HUD indicator, and the caught-bug, build and sell
	/// popups and the catalogue.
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
		ResourcePathEntry plants = resources.ResourcesPathEntries.Find(e => e.Path == "Plants");
		plants.ResourcesPaths = new List<string>(plants.ResourcesPaths) { "Prefabs/Objects/Plants/Pumpkin" }.ToArray();
		Place(worlds, ObjectMapData.Types.Item, "NET", 69, 25);
		Place(worlds, ObjectMapData.Types.Item, "FISHINGROD", 69, 24);
		Place(worlds, ObjectMapData.Types.Structure, "BAKERY", 65, 21);
		Place(worlds, ObjectMapData.Types.Structure, "SILO", 62, 24);
		Place(worlds, ObjectMapData.Types.Plant, "PUMPKIN", 68, 18);
		Place(worlds, ObjectMapData.Types.Item, "SHELL", 69, 21);
		Seller(managerRoot, worlds, ui);

		foreach (string part in new[] { "BarOffset/Bar/ExpandButton/Expand", "BarOffset/Bar/ExpandButton/Close", "ArrowHolder" })
		{
			Child(ui, "Menus/InGameMenu/Anchor_BottomRight/EquipmentButton/QuickEquipment/QuickEquipmentPanel/" + part);
		}
		Child(Prefab("QuickEquipmentButton"), "Highlight/Unequip");
		Child(Prefab("QuickEquipmentButton"), "Highlight/Suggested");
		foreach (string part in new[] { "Selected", "Gem", "Pearl" })
		{
			Child(Prefab("QuickInventoryButton"), part);
		}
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
		BugCaughtPopup(Add<BugCaughtPopup>(ui, "Popups/BugCaughtPopup"));
		BuildPopup(Add<BuildPopup>(ui, "Popups/BuildPopup"));
		Catalogue(managerRoot.GetComponentInChildren<StoreManager>(), ui.GetComponentInChildren<CatalogueTab>(true));
	}

	/// <summary>
	/// Places an object of the exterior's object map at the cell, at the given stage.
	/// </summary>
	private static void Place(WorldManager worlds, ObjectMapData.Types type, string id, int x, int y, int stage = 0)
	{
		ObjectMapDataObject entry = new ObjectMapDataObject { ID = id };
		entry.Objects[0].Coordinates[0] = x;
		entry.Objects[0].Coordinates[1] = y;
		entry.Objects[0].StageIndex = stage;
		worlds.GetObjectMap(World3D.Worlds.World).ObjectMapData[(int)type].Objects.Add(entry);
	}

	/// <summary>
	/// The caught-bug popup: the header, the bug's information and ruler, and the friends'
	/// rankings with their score rows.
	/// </summary>
	private static void BugCaughtPopup(BugCaughtPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		const string information = "Content/InformationPanel/Information/";
		foreach (string label in new[] { "Content/Header/Record", information + "Species/Label", information + "Record/Label", information + "Length/Label", information + "Description/Label", information + "CollectablePanel/Ruler/Length_0", information + "CollectablePanel/Ruler/Length_1", information + "CollectablePanel/Ruler/Length_2", information + "CollectablePanel/Ruler/Length_3" })
		{
			Add<UILabel>(panel, label);
		}
		Add<UILabel>(panel, "Content/Header/Title").gameObject.AddComponent<LocalizedObject>();
		Add<LocalizedObject>(panel, "Content/FriendRankings/Background/Title/Title").gameObject.AddComponent<UILabel>();
		Add<MeshRenderer>(panel, information + "CollectablePanel/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		foreach (string part in new[] { information + "CollectablePanel/Ruler/Pointer", "Content/ContinueButton", "Content/ShareButton", "Content/FriendRankings/RetrievingScores", "Content/FriendRankings/RankPanel/RankGrid/ShowLeaderboardButton" })
		{
			Child(panel, part);
		}
		Add<UIPanel>(panel, "Content/FriendRankings/RankPanel").gameObject.AddComponent<UIScrollView>();
		Add<UIGrid>(panel, "Content/FriendRankings/RankPanel/RankGrid");
		GameObject score = Prefab("LeaderboardScoreField");
		foreach (string label in new[] { "Rank", "Name", "Score" })
		{
			Add<UILabel>(score, label);
		}
		Child(score, "PlayerHighlight");
		Set(popup, "collectableScorePrefab", score.AddComponent<LeaderboardScoreField>().gameObject);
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
	/// The llama in the grass, who buys what the player sells from a store with no counters, and
	/// the sell popup: the inventory's badges, the selected ones, their price and the NPC.
	/// </summary>
	private static void Seller(GameObject managerRoot, WorldManager worlds, GameObject ui)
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

		SellItemPopup popup = Add<SellItemPopup>(ui, "Popups/SellItemPopup");
		GameObject content = Child(popup.gameObject, "Anchor_Top/PopupPanel/Content");
		Child(popup.gameObject, "Anchor_Top/PopupPanel/TitleBar/Title/Title");
		Add<UILabel>(content, "InformationPanel/GemPrice/Price");
		Add<UILabel>(content, "NPCName");
		Child(content, "InformationPanel/Badge");
		Child(content, "NPC");
		Add<UIGrid>(content, "ItemGrid");
		Add<UIGrid>(content, "InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		GameObject badge = Prefab("ItemBadge");
		Add<UILabel>(badge, "Stacks");
		Child(badge, "Inactive");
		Child(badge, "Selected");
		Set(popup, "itemBadgePrefab", badge);
		Set(popup, "itemSelectionBadgePrefab", badge);
	}

	/// <summary>
	/// The catalogue's plants category, of potted plant decorations; the item badges' back and
	/// marks, the category tab button with its default and selected icons, the back button's
	/// inactive look and the gift button's prices.
	/// </summary>
	private static void Catalogue(StoreManager store, CatalogueTab tab)
	{
		CatalogueContent plants = new CatalogueContent { Id = "Plants" };
		Set(plants, "contentType", CatalogueContent.ContentTypes.Category);
		ItemCategoryData decorations = new ItemCategoryData { Category = ItemInformationData.Categories.Decoration };
		Set(decorations, "decorationType", ItemDecorationData.DecorationTypes.Plant);
		plants.Categories.Add(decorations);
		store.Catalogue.Content.Add(plants);
		Add<UILabel>(Prefab("CatalogueBadge"), "Content/Item/Back/Subtitle");
		foreach (string part in new[] { "Front/Active/VIP", "Front/Active/Upgrade", "Front/Active/BuyButton", "Front/Inactive", "Preview/Background" })
		{
			Child(Prefab("CatalogueBadge"), "Content/Item/" + part);
		}
		Child(tab.gameObject, "Content/Previous/PreviousButton/Inactive");
		Add<UILabel>(tab.gameObject, "Content/Anchor_TopRight/GiftButton/GemPrice/GemsLabel");
		Add<UILabel>(tab.gameObject, "Content/Anchor_TopRight/GiftButton/PearlPrice/PearlsLabel");
		GameObject button = Prefab("CatalogueTabButton");
		Add<MeshFilter>(button, "Default/Object");
		Add<MeshFilter>(button, "Selected/Object");
		Set(tab, "catalogueTabButtonPrefab", button.AddComponent<CatalogueTabButton>().gameObject);
	}
}
