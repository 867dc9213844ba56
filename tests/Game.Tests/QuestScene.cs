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
			Child(managerRoot, manager.Name).AddComponent(manager);
		}

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		InGameMenu(Child(ui, "Menus/InGameMenu"));
		DialogMenu(Child(ui, "Menus/DialogMenu"));
		Child(ui, "Popups");
		Child(ui, "Messages");
		Child(ui, "Transitions");
		Child(ui, "DebugPopups");
		Child(ui, "DebugMessages");

		Manager<GameManager>.Instance.enabled = false;
		Manager<GameManager>.Instance.Initialize();
		Manager<MenuManager>.Instance.Initialize();
		Manager<QuestManager>.Instance.Initialize();

		// What PlayerData.Initialize and WorldSystem.Generate build from the player and map art,
		// which are not in the source; every save writes them.
		Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");
		Set(Manager<DataManager>.Instance.PlayerData, "currency", new PlayerCurrency());
		Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());
		Set(Manager<GameManager>.Instance.WorldSystem, "exteriorWorldData", new WorldData());
	}

	/// <summary>
	/// Registers a quest giver as the scene's NPC of that type: an inactive NPC with its dialog and
	/// its quest-button head, as the NPC prefabs carry one.
	/// </summary>
	public static NPC AddNPC(NPC.NPCType npcType)
	{
		GameObject npcObject = new GameObject(npcType.ToString());
		npcObject.SetActive(false);
		NPC npc = npcObject.AddComponent<NPC>();
		npc.npcType = npcType;
		Set(npc, "questHeadPrefab", Prefab(npcType + "Head"));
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
		Child(menu, "Anchor_TopRight/SpeedUpsButton");
		Child(menu, "Anchor_BottomLeft/WorldMapButton");
		Child(menu, "Anchor_BottomLeft/ChatButton");
		Child(menu, "Anchor_Left/QuestButtonGrid").AddComponent<UIGrid>();
		Child(menu, "Anchor_Right/FacebookButtonGrid").AddComponent<UIGrid>();

		GameObject equipment = Child(menu, "Anchor_BottomRight/EquipmentButton");
		equipment.AddComponent<EquipmentButton>();
		Child(equipment, "Equipment/ObjectHolder/Object");
		Child(equipment, "Equipment/Stamina").AddComponent<UILabel>();
		Child(equipment, "RefillButton/Pearls/Amount").AddComponent<UILabel>();
		Child(equipment, "RefillButton/Gems/Amount").AddComponent<UILabel>();
		GameObject quickEquipment = Child(equipment, "QuickEquipment");
		QuickEquipment quick = quickEquipment.AddComponent<QuickEquipment>();
		Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/ExpandButton/Expand");
		Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/ExpandButton/Close");
		Child(quickEquipment, "QuickEquipmentPanel/ArrowHolder");
		Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/DragCamera").AddComponent<Camera>();
		Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/ItemsPanel").AddComponent<UIPanel>();
		Child(quickEquipment, "QuickEquipmentPanel/BarOffset/Bar/Items/ItemsPanel/Grid").AddComponent<UIGrid>();
		GameObject quickButton = Prefab("QuickEquipmentButton");
		quickButton.AddComponent<QuickEquipmentButton>();
		quickButton.AddComponent<BoxCollider>();
		Child(quickButton, "ObjectHolder/Object");
		Child(quickButton, "Highlight/Unequip");
		Child(quickButton, "Highlight/Suggested");
		Child(quickButton, "Stamina").AddComponent<UILabel>();
		Child(quickButton, "Collision").AddComponent<UISprite>();
		Set(quick, "quickButtonPrefab", quickButton);

		GameObject toolBar = Child(menu, "Anchor_BottomRight/ToolBar");
		toolBar.AddComponent<ToolBar>();
		Child(toolBar, "CloseButton");
		GameObject purchase = Child(toolBar, "Panel/Bar/Buttons/PurchaseButton");
		purchase.AddComponent<ToolBarPurchaseButton>();
		Child(purchase, "ObjectHolder/Object");
		Child(purchase, "PurchasePrice/GemPrice").AddComponent<CurrencyObject>();
		Child(purchase, "PurchasePrice/PearlPrice").AddComponent<CurrencyObject>();
		Child(purchase, "Stacks").AddComponent<UILabel>();
		Child(purchase, "Background/BackgroundInactive");
		GameObject pickUp = Child(toolBar, "Panel/Bar/Buttons/PickUpButton");
		pickUp.AddComponent<ToolBarPickUpButton>();
		Child(pickUp, "Background/BackgroundInactive");
		Child(pickUp, "Icon");
		Child(pickUp, "IconInactive");
		GameObject rotate = Child(toolBar, "Panel/Bar/Buttons/RotateButton");
		rotate.AddComponent<ToolBarRotateButton>();
		Child(rotate, "Background/BackgroundInactive");

		GameObject inventory = Child(menu, "Anchor_TopLeft/InventoryButton");
		inventory.AddComponent<InventoryButton>();
		Child(inventory, "Inventory/Icon");
		Child(inventory, "Inventory/Pouch");

		GameObject xpBar = Child(menu, "Anchor_Top/XPBarPanel/XPBar");
		xpBar.AddComponent<XPBar>();
		Child(xpBar, "Bar/Level").AddComponent<LocalizedObject>();
		Child(xpBar, "Bar/Fill/Foreground").AddComponent<UISlider>();
		Child(xpBar, "Bar/Fill/Forecast").AddComponent<UISlider>();

		GameObject textBar = Child(menu, "Anchor_Top/TextBarPanel/TextBar");
		textBar.AddComponent<TextBar>();
		Child(textBar, "Text").AddComponent<UILabel>();

		GameObject questButton = Prefab("QuestButton");
		questButton.AddComponent<QuestButton>();
		Child(questButton, "New");
		Child(questButton, "Updated");
		Child(questButton, "Complete");
		Set(inGameMenu, "questButtonPrefab", questButton);

		GameObject starterPackButton = Prefab("StarterPackButton");
		starterPackButton.AddComponent<StarterPackButton>();
		Child(starterPackButton, "LimitedOffer/Bar/Text").AddComponent<LocalizedObject>();
		Set(inGameMenu, "starterPackButtonPrefab", starterPackButton);

		Set(inGameMenu, "facebookSendObjectButtonPrefab", FacebookButton("FacebookSendObjectButton", typeof(FacebookSendObjectButton)));
		Set(inGameMenu, "facebookReceivedObjectButtonPrefab", FacebookButton("FacebookReceivedObjectButton", typeof(FacebookReceivedObjectButton)));
		Set(inGameMenu, "facebookInviteFriendsObjectButtonPrefab", FacebookButton("FacebookInviteFriendsObjectButton", typeof(FacebookInviteFriendsObjectButton)));
	}

	private static GameObject FacebookButton(string name, Type component)
	{
		GameObject button = Prefab(name, component);
		Child(button, "Bar/Text").AddComponent<LocalizedObject>();
		Child(button, "ProfilePicture").AddComponent<UITexture>();
		return button;
	}

	/// <summary>
	/// The NPC dialog menu: its title and text labels, the next button and four answer buttons.
	/// </summary>
	private static void DialogMenu(GameObject menu)
	{
		menu.AddComponent<DialogMenu>();
		Child(menu, "Anchor_Bottom/NextButton");
		foreach (string answer in new[] { "AnswerBottomLeftButton", "AnswerBottomRightButton", "AnswerTopLeftButton", "AnswerTopRightButton" })
		{
			GameObject button = Child(menu, "Anchor_Bottom/" + answer);
			button.AddComponent<AnswerButton>();
			GameObject text = Child(button, "AnswerText");
			text.AddComponent<UILabel>();
			text.AddComponent<LocalizedObject>();
		}
		Child(menu, "Anchor_Bottom/DialogPanel/TitleBar/Title/Title").AddComponent<UILabel>();
		GameObject dialogText = Child(menu, "Anchor_Bottom/DialogPanel/Dialog");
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
	/// Sets a serialized field, as the scene or asset file would.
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
}
