using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A small scene for the quest, tutorial, dialog and museum tests: the managers the save and the quest
/// flow reach, the UI root with the in-game menu laid out as its prefab is (quest buttons and the
/// bars it looks up), and quest givers registered as the scene's NPCs would be.
/// </summary>
public static class QuestScene
{
	/// <summary>
	/// The managers HandleData.SaveGame and the quest flow look up.
	/// </summary>
	private static readonly Type[] managers =
	{
		typeof(GameManager), typeof(MenuManager), typeof(QuestManager), typeof(TutorialManager), typeof(TutorialArrowManager),
		typeof(AudioManager), typeof(NotificationManager), typeof(AnalyticsManager), typeof(AchievementsManager),
		typeof(DataManager), typeof(LevelManager), typeof(StoreManager), typeof(LeaderboardManager), typeof(StockManager),
		typeof(StarterPackManager), typeof(ThemeEventManager), typeof(StartOfGameMessageManager), typeof(SubscriptionManager),
		typeof(FacebookManager), typeof(InAppPurchaseManager), typeof(ChatManager), typeof(ParseManager), typeof(VoucherManager),
		typeof(EventManager), typeof(DailyRewardManager), typeof(LocalizationManager), typeof(ConnectionManager),
		typeof(ResourceManager)
	};

	/// <summary>
	/// Builds the scene and initializes GameManager (its systems), MenuManager and QuestManager.
	/// </summary>
	public static void Build()
	{
		GameObject managerRoot = new GameObject("Managers");
		foreach (Type manager in managers)
		{
			StartScene.Child(managerRoot, manager.Name).AddComponent(manager);
		}

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		InGameMenu(StartScene.Child(ui, "Menus/InGameMenu"));
		DialogMenu(StartScene.Child(ui, "Menus/DialogMenu"));
		StartScene.Child(ui, "Popups");
		StartScene.Child(ui, "Messages");
		StartScene.Child(ui, "Transitions");
		StartScene.Child(ui, "DebugPopups");
		StartScene.Child(ui, "DebugMessages");

		Manager<GameManager>.Instance.enabled = false;
		Manager<GameManager>.Instance.Initialize();
		Manager<MenuManager>.Instance.Initialize();
		Manager<QuestManager>.Instance.Initialize();

		// What PlayerData.Initialize and WorldSystem.Generate build from the player and map art,
		// which are not in the source; every save writes them.
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");
		StartScene.Set(Manager<DataManager>.Instance.PlayerData, "currency", new PlayerCurrency());
		StartScene.Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());
		StartScene.Set(Manager<GameManager>.Instance.WorldSystem, "exteriorWorldData", new WorldData());
	}

	/// <summary>
	/// Registers a quest giver as the scene's NPC of that type: an inactive NPC with its dialog, its
	/// quest-button head and its quest popup model, as the NPC prefabs carry them.
	/// </summary>
	public static NPC AddNPC(NPC.NPCType npcType)
	{
		GameObject npcObject = new GameObject(npcType.ToString());
		npcObject.SetActive(false);
		NPC npc = npcObject.AddComponent<NPC>();
		npc.npcType = npcType;
		StartScene.Set(npc, "questHeadPrefab", Prefab(npcType + "Head"));
		StartScene.Set(npc, "popupPrefab", Prefab(npcType + "Popup"));
		// The part of NPC.Awake the quests reach; the rest needs the character rig and world.
		npc.InitializeDialog();
		Manager<GameManager>.Instance.NPCs[npcType] = npc;
		return npc;
	}

	/// <summary>
	/// The in-game menu as its prefab lays it out, with the button prefabs it instantiates.
	/// </summary>
	private static void InGameMenu(GameObject menu)
	{
		InGameMenu inGameMenu = menu.AddComponent<InGameMenu>();
		StartScene.Child(menu, "Anchor_TopRight/SpeedUpsButton");
		StartScene.Child(menu, "Anchor_BottomLeft/WorldMapButton");
		StartScene.Child(menu, "Anchor_BottomLeft/ChatButton");
		StartScene.Child(menu, "Anchor_Left/QuestButtonGrid").AddComponent<UIGrid>();
		StartScene.Child(menu, "Anchor_Right/FacebookButtonGrid").AddComponent<UIGrid>();

		GameObject equipment = StartScene.Child(menu, "Anchor_BottomRight/EquipmentButton");
		equipment.AddComponent<EquipmentButton>();
		StartScene.Child(equipment, "Equipment/ObjectHolder/Object");
		StartScene.Child(equipment, "Equipment/Stamina").AddComponent<UILabel>();
		StartScene.Child(equipment, "RefillButton/Pearls/Amount").AddComponent<UILabel>();
		StartScene.Child(equipment, "RefillButton/Gems/Amount").AddComponent<UILabel>();
		GameObject quickEquipment = StartScene.Child(equipment, "QuickEquipment");
		QuickEquipment quick = quickEquipment.AddComponent<QuickEquipment>();
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/ExpandButton/Expand");
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/ExpandButton/Close");
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/ArrowHolder");
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/DragCamera").AddComponent<Camera>();
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/ItemsPanel").AddComponent<UIPanel>();
		StartScene.Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/ItemsPanel/Grid").AddComponent<UIGrid>();
		GameObject quickButton = Prefab("QuickEquipmentButton");
		quickButton.AddComponent<QuickEquipmentButton>();
		quickButton.AddComponent<BoxCollider>();
		StartScene.Child(quickButton, "ObjectHolder/Object");
		StartScene.Child(quickButton, "Highlight/Unequip");
		StartScene.Child(quickButton, "Highlight/Suggested");
		StartScene.Child(quickButton, "Stamina").AddComponent<UILabel>();
		StartScene.Child(quickButton, "Collision").AddComponent<UISprite>();
		StartScene.Set(quick, "quickButtonPrefab", quickButton);

		GameObject toolBar = StartScene.Child(menu, "Anchor_BottomRight/ToolBar");
		toolBar.AddComponent<ToolBar>();
		StartScene.Child(toolBar, "CloseButton");
		GameObject purchase = StartScene.Child(toolBar, "Panel/Bar/Buttons/PurchaseButton");
		purchase.AddComponent<ToolBarPurchaseButton>();
		StartScene.Child(purchase, "ObjectHolder/Object");
		StartScene.Child(purchase, "PurchasePrice/GemPrice").AddComponent<CurrencyObject>();
		StartScene.Child(purchase, "PurchasePrice/PearlPrice").AddComponent<CurrencyObject>();
		StartScene.Child(purchase, "Stacks").AddComponent<UILabel>();
		StartScene.Child(purchase, "Background/BackgroundInactive");
		GameObject pickUp = StartScene.Child(toolBar, "Panel/Bar/Buttons/PickUpButton");
		pickUp.AddComponent<ToolBarPickUpButton>();
		StartScene.Child(pickUp, "Background/BackgroundInactive");
		StartScene.Child(pickUp, "Icon");
		StartScene.Child(pickUp, "IconInactive");
		GameObject rotate = StartScene.Child(toolBar, "Panel/Bar/Buttons/RotateButton");
		rotate.AddComponent<ToolBarRotateButton>();
		StartScene.Child(rotate, "Background/BackgroundInactive");

		GameObject inventory = StartScene.Child(menu, "Anchor_TopLeft/InventoryButton");
		inventory.AddComponent<InventoryButton>();
		StartScene.Child(inventory, "Inventory/Icon");
		StartScene.Child(inventory, "Inventory/Pouch");

		GameObject xpBar = StartScene.Child(menu, "Anchor_Top/XPBarPanel/XPBar");
		xpBar.AddComponent<XPBar>();
		StartScene.Child(xpBar, "Bar/Level").AddComponent<LocalizedObject>();
		StartScene.Child(xpBar, "Bar/Fill/Foreground").AddComponent<UISlider>();
		StartScene.Child(xpBar, "Bar/Fill/Forecast").AddComponent<UISlider>();

		GameObject textBar = StartScene.Child(menu, "Anchor_Top/TextBarPanel/TextBar");
		textBar.AddComponent<TextBar>();
		StartScene.Child(textBar, "Text").AddComponent<UILabel>();

		GameObject questButton = Prefab("QuestButton");
		questButton.AddComponent<QuestButton>();
		StartScene.Child(questButton, "New");
		StartScene.Child(questButton, "Updated");
		StartScene.Child(questButton, "Complete");
		StartScene.Set(inGameMenu, "questButtonPrefab", questButton);

		GameObject starterPackButton = Prefab("StarterPackButton");
		starterPackButton.AddComponent<StarterPackButton>();
		StartScene.Child(starterPackButton, "LimitedOffer/Bar/Text").AddComponent<LocalizedObject>();
		StartScene.Set(inGameMenu, "starterPackButtonPrefab", starterPackButton);

		StartScene.Set(inGameMenu, "facebookSendObjectButtonPrefab", FacebookButton("FacebookSendObjectButton", typeof(FacebookSendObjectButton)));
		StartScene.Set(inGameMenu, "facebookReceivedObjectButtonPrefab", FacebookButton("FacebookReceivedObjectButton", typeof(FacebookReceivedObjectButton)));
		StartScene.Set(inGameMenu, "facebookInviteFriendsObjectButtonPrefab", FacebookButton("FacebookInviteFriendsObjectButton", typeof(FacebookInviteFriendsObjectButton)));
	}

	private static GameObject FacebookButton(string name, Type component)
	{
		GameObject button = Prefab(name, component);
		StartScene.Child(button, "Bar/Text").AddComponent<LocalizedObject>();
		StartScene.Child(button, "ProfilePicture").AddComponent<UITexture>();
		return button;
	}

	/// <summary>
	/// The NPC dialog menu: its title and text labels, the next button and four answer buttons.
	/// </summary>
	private static void DialogMenu(GameObject menu)
	{
		menu.AddComponent<DialogMenu>();
		StartScene.Child(menu, "Anchor_Bottom/NextButton");
		foreach (string answer in new[] { "AnswerBottomLeftButton", "AnswerBottomRightButton", "AnswerTopLeftButton", "AnswerTopRightButton" })
		{
			GameObject button = StartScene.Child(menu, "Anchor_Bottom/" + answer);
			button.AddComponent<AnswerButton>();
			GameObject text = StartScene.Child(button, "AnswerText");
			text.AddComponent<UILabel>();
			text.AddComponent<LocalizedObject>();
		}
		StartScene.Child(menu, "Anchor_Bottom/DialogPanel/TitleBar/Title/Title").AddComponent<UILabel>();
		GameObject dialogText = StartScene.Child(menu, "Anchor_Bottom/DialogPanel/Dialog");
		dialogText.AddComponent<UILabel>();
		dialogText.AddComponent<LocalizedObject>();
		menu.SetActive(false);
	}

	/// <summary>
	/// An inactive template outside the running scene, as a loaded prefab is.
	/// </summary>
	private static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		foreach (Type component in components)
		{
			prefab.AddComponent(component);
		}
		return prefab;
	}
}
