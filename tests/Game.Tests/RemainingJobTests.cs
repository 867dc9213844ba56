using UnityEngine;
using Xunit;

/// <summary>
/// The jobs the other test files leave out: the world map (12), equipping tools and refilling
/// stamina (13), catching bugs (18), harvesting (24), the quick inventory (32), the catalogue
/// (35), selling to an NPC (37) and speeding up time events (42), each in a TestWorld.
/// </summary>
public class RemainingJobTests : GameTest
{
	public override void Dispose()
	{
		GameResources.Categories.Remove("Furniture");
		TestWorld.Clear();
		base.Dispose();
	}

	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	/// <summary>
	/// The world map camera prefab (not in the source): a camera that can be dragged, with the
	/// outdoor and indoor settings.
	/// </summary>
	private static void WorldMapCamera(WorldMapMenu map)
	{
		GameObject prefab = HudScene.Prefab("WorldMapCamera");
		prefab.AddComponent<Camera>();
		prefab.AddComponent<DragCamera>();
		WorldMapCamera camera = prefab.AddComponent<WorldMapCamera>();
		TestWorld.Set(camera, "outdoorCamera", new WorldMapCameraOption());
		TestWorld.Set(camera, "indoorCamera", new WorldMapCameraOption());
		TestWorld.Set(map, "worldMapCameraPrefab", prefab);

		// Nor is the map's marker: a head holder and the quest banners, with the player's head.
		GameObject marker = HudScene.Prefab("WorldMapButtonFloater");
		StartScene.Child(marker, "CharacterHolder");
		foreach (string banner in new[] { "You", "New", "Quest", "Updated", "Complete" })
		{
			StartScene.Child(marker, "BannerHolder/" + banner);
		}
		GameObject head = HudScene.Prefab("PlayerHeadPreview");
		StartScene.Child(head, "HeadMale");
		StartScene.Child(head, "HeadFemale");
		TestWorld.Set(marker.AddComponent<WorldMapButtonFloater>(), "playerHeadPrefab", head.AddComponent<PlayerHeadPreview>().gameObject);
		TestWorld.Get<System.Collections.Generic.Dictionary<FloaterObjects.FloaterTypes, GameObject>>(Menus.FloaterObjects, "prefabs")[FloaterObjects.FloaterTypes.WorldMapButtonFloater] = marker;
	}

	/// <summary>
	/// Adds parts a UI object of the start scene lacks, cached under their names as its
	/// InitializeBase would have.
	/// </summary>
	private static void AddParts(UIObject uiObject, params string[] paths)
	{
		System.Collections.Generic.Dictionary<string, Transform> parts = TestWorld.Get<System.Collections.Generic.Dictionary<string, Transform>>(uiObject, "cachedTransforms");
		foreach (string path in paths)
		{
			parts[path.Substring(path.LastIndexOf('/') + 1)] = StartScene.Child(uiObject.gameObject, path).transform;
		}
	}

	[Fact]
	public void WorldMap_ZoomInShowsTheMapOverThePlayerAndZoomOutReturnsToTheGame()
	{
		TestWorld world = TestWorld.Build();
		WorldMapButton hudButton = GameObject.Find("UI").transform.Find("Menus/InGameMenu/Anchor_BottomLeft/WorldMapButton").gameObject.AddComponent<WorldMapButton>();
		WorldMapMenu map = (WorldMapMenu)Menus.Get<Menu>("WorldMapMenu");
		WorldMapCamera(map);
		Menus.Set<Menu>("InGameMenu");

		hudButton.ZoomIn();

		Assert.Same(map, Menus.Menus.Current);
		Assert.False(world.Game.CameraSystem.GameCamera.gameObject.activeSelf);
		Transform camera = map.WorldMapCamera.transform;
		Assert.True(camera.gameObject.activeSelf);
		Ray view = new Ray(camera.position, camera.forward);
		float distance;
		new Plane(Vector3.up, Vector3.zero).Raycast(view, out distance);
		Assert.Equal(world.Player.CachedTransform.position.x, view.GetPoint(distance).x, 2);
		Assert.Equal(world.Player.CachedTransform.position.z, view.GetPoint(distance).z, 2);
		WorldMapButtonFloater you = Assert.IsType<WorldMapButtonFloater>(world.Player.FloaterData.Floaters["Player"]);
		Assert.True(you.transform.Find("BannerHolder/You").gameObject.activeSelf);

		map.WorldMapButton.ZoomOut();

		Assert.Same(Menus.InGameMenu, Menus.Menus.Current);
		Assert.True(world.Game.CameraSystem.GameCamera.gameObject.activeSelf);
		Assert.False(camera.gameObject.activeSelf);
	}

	/// <summary>
	/// A tool of the given action with a full can of stamina, owned but not in the hand.
	/// </summary>
	private static Item Tool(TestWorld world, string id, ItemEquipmentData.Actions action, int stamina)
	{
		Item template = world.AddItem(id, ItemData.Types.Equipment, ItemInformationData.Categories.Equipment, false, 1);
		ItemEquipmentData equipment = new ItemEquipmentData();
		TestWorld.Set(equipment, "action", action);
		TestWorld.Set(equipment, "stamina", stamina > 0);
		TestWorld.Set(equipment.StaminaData, "count", stamina);
		TestWorld.Set(equipment.StaminaData, "refillCost", 2);
		TestWorld.Set(template.CurrentStage.InformationData, "equipmentData", equipment);
		Item tool = world.Game.ItemSystem.CreateStoredItem(id, 1, false, false);
		tool.CurrentStage.StaminaData.Stamina = stamina;
		return tool;
	}

	/// <summary>
	/// The currency the build prices refills in: pearls, or gems where pearls are off.
	/// </summary>
	private static Currency RefillCurrency
	{
		get { return BuildProfile.Instance.PearlsActive ? Manager<DataManager>.Instance.PlayerData.Currency.Pearls : Manager<DataManager>.Instance.PlayerData.Currency.Gems; }
	}

	[Fact]
	public void QuickEquipment_ButtonEquipsTheToolAndRefillPaysForAFullCan()
	{
		TestWorld world = TestWorld.Build();
		Item can = Tool(world, "WATERINGCAN", ItemEquipmentData.Actions.Watering, 20);
		EquipmentButton equipmentButton = Menus.InGameMenu.EquipmentButton;
		// The start scene's quick equipment buttons lack the highlight marks.
		foreach (QuickEquipmentButton quickButton in TestWorld.Get<System.Collections.Generic.List<QuickEquipmentButton>>(Menus.QuickEquipment, "buttons"))
		{
			AddParts(quickButton, "Highlight", "Highlight/Unequip", "Highlight/Suggested");
		}

		// The player's equip animations (the character prefab is not in the source).
		foreach (string clip in new[] { "equipsmallitem", "unequipsmallitem", "switchequipsmallitem", "switchunequipsmallitem" })
		{
			world.Player.GetComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, clip);
		}
		Menus.Set<Menu>("InGameMenu");

		Menus.QuickEquipment.FindButton(ItemEquipmentData.Actions.Watering).UpdateEquipment();
		RunUntil(() => !equipmentButton.Updating, 600);

		Assert.Same(can, world.Player.EquipedItem);
		Assert.True(can.CurrentStage.EquipmentData.Equiped);
		Assert.Same(can, equipmentButton.Item);

		can.CurrentStage.StaminaData.Stamina = 0;
		equipmentButton.UpdateStamina(can);
		Assert.True(equipmentButton.transform.Find("RefillButton").gameObject.activeSelf);
		Currency paid = RefillCurrency;
		paid.Add(can.CurrentStage.StaminaData.RefillCostFormatted + 3);

		equipmentButton.Refill();

		Assert.Equal(20, can.CurrentStage.StaminaData.Stamina);
		Assert.Equal(3, paid.Amount);
		Assert.False(equipmentButton.transform.Find("RefillButton").gameObject.activeSelf);
	}

	[Fact]
	public void Refill_WithoutEnoughCurrencyLeavesTheToolEmpty()
	{
		TestWorld world = TestWorld.Build();
		Item can = world.Equip("WATERINGCAN", ItemEquipmentData.Actions.Watering, 1, 20);
		can.CurrentStage.StaminaData.Stamina = 0;
		Currency paid = RefillCurrency;
		paid.Add(can.CurrentStage.StaminaData.RefillCostFormatted - 1);

		Menus.InGameMenu.EquipmentButton.Refill();

		Assert.Equal(0, can.CurrentStage.StaminaData.Stamina);
		Assert.Equal(can.CurrentStage.StaminaData.RefillCostFormatted - 1, paid.Amount);
	}

	/// <summary>
	/// A started quest of the given NPC whose one step asks for ten of the item with the given
	/// objective, as a quest tree on QuestManager holds it.
	/// </summary>
	private static Objective StartQuest(string objectiveType, string id)
	{
		// The start scene's quest buttons lack their new, updated and complete badges.
		foreach (QuestButton button in TestWorld.Get<System.Collections.Generic.List<QuestButton>>(Menus.InGameMenu, "questButtons"))
		{
			AddParts(button, "New", "Updated", "Complete");
		}
		QuestScene.AddNPC(NPC.NPCType.Goat);
		QuestTree tree = new QuestTree(NPC.NPCType.Goat);
		Quest quest = tree.AddQuest(0);
		quest.DialogID = "GoatTask";
		quest.AddDynamicReward = false;
		Objective objective = quest.AddObjective(0, objectiveType);
		objective.ID = id;
		objective.Amount = 10;
		Manager<QuestManager>.Instance.QuestTrees.Add(tree);
		Manager<QuestManager>.Instance.LastRequestedTree = tree;
		Manager<QuestManager>.Instance.LastRequestedQuest = quest;
		Manager<QuestManager>.Instance.StartQuest(false, false);
		return objective;
	}

	/// <summary>
	/// Registers a popup laid out after UI/Popups was read, as the scene's popups are.
	/// </summary>
	private static T AddPopup<T>(string name, params string[] labels) where T : Popup
	{
		GameObject popup = StartScene.Child(GameObject.Find("UI"), "Popups/" + name);
		foreach (string label in labels)
		{
			StartScene.Add<UILabel>(popup, "Anchor_Top/PopupPanel/" + label);
		}
		return popup.AddComponent<T>();
	}

	/// <summary>
	/// The caught-bug popup (not in the start scene): header, the bug's information and ruler, and
	/// the friends' rankings with their score rows.
	/// </summary>
	internal static BugCaughtPopup BugCaughtPopup()
	{
		const string information = "Content/InformationPanel/Information/";
		BugCaughtPopup popup = AddPopup<BugCaughtPopup>("BugCaughtPopup", "Content/Header/Record", information + "Species/Label", information + "Record/Label", information + "Length/Label", information + "Description/Label", information + "CollectablePanel/Ruler/Length_0", information + "CollectablePanel/Ruler/Length_1", information + "CollectablePanel/Ruler/Length_2", information + "CollectablePanel/Ruler/Length_3");
		GameObject panel = popup.transform.Find("Anchor_Top/PopupPanel").gameObject;
		StartScene.Add<UILabel>(panel, "Content/Header/Title").gameObject.AddComponent<LocalizedObject>();
		StartScene.Add<LocalizedObject>(panel, "Content/FriendRankings/Background/Title/Title").gameObject.AddComponent<UILabel>();
		StartScene.Add<MeshRenderer>(panel, information + "CollectablePanel/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		foreach (string part in new[] { information + "CollectablePanel/Ruler/Pointer", "Content/ContinueButton", "Content/ShareButton", "Content/FriendRankings/RetrievingScores" })
		{
			StartScene.Child(panel, part);
		}
		StartScene.Add<UIPanel>(panel, "Content/FriendRankings/RankPanel").gameObject.AddComponent<UIScrollView>();
		StartScene.Add<UIGrid>(panel, "Content/FriendRankings/RankPanel/RankGrid");
		StartScene.Child(panel, "Content/FriendRankings/RankPanel/RankGrid/ShowLeaderboardButton");
		GameObject score = HudScene.Prefab("LeaderboardScoreField");
		foreach (string label in new[] { "Rank", "Name", "Score" })
		{
			StartScene.Add<UILabel>(score, label);
		}
		StartScene.Child(score, "PlayerHighlight");
		TestWorld.Set(popup, "collectableScorePrefab", score.AddComponent<LeaderboardScoreField>().gameObject);
		Menus.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		return popup;
	}

	[Fact]
	public void Catching_BugInFrontOfThePlayerIsStoredRecordedAndShown()
	{
		TestWorld world = TestWorld.Build();
		BugCaughtPopup popup = BugCaughtPopup();
		Item template = world.AddItem("BUTTERFLY", ItemData.Types.Inventory, ItemInformationData.Categories.Collectable);
		ItemCollectableData collectable = new ItemCollectableData();
		collectable.CollectableType = ItemCollectableData.CollectableTypes.Bug;
		TestWorld.Set(collectable, "sizeRange", new Vector2(2f, 3f));
		TestWorld.Set(collectable, "xp", 6);
		TestWorld.Set(template.CurrentStage.InformationData, "collectableData", collectable);
		Objective catchObjective = StartQuest("Catch", "BUTTERFLY");
		Insect bug = new GameObject("Butterfly").AddComponent<Insect>();
		TestWorld.Set(bug, "insectName", "BUTTERFLY");
		TestWorld.Set(bug, "insectType", Insect.InsectTypes.FLYING);
		bug.transform.position = world.Player.CachedTransform.position + new Vector3(0f, 0.5f, 0.8f);
		bug.Init();
		world.Game.InsectSystem.ActiveInsects.Add(bug);
		int xp = Manager<LevelManager>.Instance.XP;

		Item net = world.Equip("NET", ItemEquipmentData.Actions.Catching);

		world.Player.CharacterActions.TargetPosition = bug.transform.position;
		world.Player.CharacterActions.StartAction(world.Player.EquipedItem, true);

		Item caught = Assert.Single(world.Game.ItemSystem.Inventory.Objects, i => i.ID == "BUTTERFLY");
		Assert.Equal(xp + 6 + net.CurrentStage.EquipmentData.ActionXP, Manager<LevelManager>.Instance.XP);
		Assert.Equal(1, catchObjective.CurrentAmount);
		Assert.DoesNotContain(bug, world.Game.InsectSystem.ActiveInsects);
		float record = Manager<LeaderboardManager>.Instance.GetLocalRecord("Bug_BUTTERFLY");
		Assert.InRange(record, 2f, 3f);
		Assert.Same(popup, Menus.Popups.Current);
		Assert.Equal(record.ToString("F"), popup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/Information/Length/Label").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// The HUD's silo indicator (not in the start scene) with the silo it reads, and the
	/// animation that flies a harvest into it.
	/// </summary>
	private static UISlider ResourceIndicator(TestWorld world)
	{
		world.AddStructure("SILO", StructureData.Types.Silo, StructureData.States.Upgradable, 3, 0);
		world.Game.StructureSystem.CreateObject("SILO", 12, 12);
		GameObject button = StartScene.Child(Menus.InGameMenu.gameObject, "Anchor_TopLeft/ResourceIndicatorButton");
		foreach (string stage in new[] { "SiloStage0", "SiloStage1_Preview", "SiloStage2_Preview" })
		{
			StartScene.Child(button, "Silo/" + stage);
		}
		GameObject bar = StartScene.Child(button, "ResourceIndicatorBar");
		UISlider slider = StartScene.Add<UISlider>(bar, "Bar");
		StartScene.Child(bar, "Bar/Pointer").transform.localPosition = new Vector3(0f, 10f, 0f);
		StartScene.Add<UISprite>(bar, "Bar/Fill");
		StartScene.Add<UILabel>(bar, "Bar/RatioBar/Ratio");
		bar.AddComponent<ResourceIndicatorBar>();
		button.AddComponent<ResourceIndicatorButton>();

		GameObject prefab = HudScene.Prefab("ResourceIndicatorAnimation");
		ResourceIndicatorAnimation flight = prefab.AddComponent<ResourceIndicatorAnimation>();
		TestWorld.Set(flight, "targetObjectType", UIObject.ObjectTypes.Menu);
		TestWorld.Set(flight, "targetObject", "InGameMenu");
		TestWorld.Set(flight, "targetPath", "Anchor_TopLeft/ResourceIndicatorButton");
		TestWorld.Set(flight, "targetPositionPath", "Anchor_TopLeft/ResourceIndicatorButton");
		TestWorld.Set(flight, "resourceIndicatorButtonPath", "Anchor_TopLeft/ResourceIndicatorButton");
		TestWorld.Get<System.Collections.Generic.Dictionary<AnimationObjects.AnimationTypes, GameObject>>(Menus.AnimationObjects, "prefabs")[AnimationObjects.AnimationTypes.ResourceIndicatorAnimation] = prefab;
		return slider;
	}

	[Fact]
	public void Harvesting_RipeCropFillsTheSiloAndCountsEverywhere()
	{
		TestWorld world = TestWorld.Build();
		UISlider siloBar = ResourceIndicator(world);
		world.AddItem("WHEAT", ItemData.Types.Resource, ItemInformationData.Categories.Flora, true, 10);
		PlantStageData ripe = TestWorld.Stage(0, 0, Entity.Properties.Harvest);
		TestWorld.Set(ripe, "resourcesID", "WHEAT");
		TestWorld.Set(ripe, "harvestAmount", 3);
		TestWorld.Set(ripe, "harvestXP", 4);
		world.AddPlant("WHEATCROP", PlantData.Categories.Crop, ripe);
		Plant crop = world.Game.PlantSystem.CreatePlant("WHEATCROP", 6, 5).GetComponent<Plant>();
		Objective harvest = StartQuest("Harvest", "WHEATCROP");
		int xp = Manager<LevelManager>.Instance.XP;

		world.Player.CharacterActions.StartAction(Character.Actions.Harvesting, crop, true);

		Assert.Equal(3, world.Game.ItemSystem.Silo.TotalStacks());
		Assert.Equal(xp + 4, Manager<LevelManager>.Instance.XP);
		Assert.Equal(1, harvest.CurrentAmount);
		Assert.Equal(1, TestWorld.Get<int>(Manager<AchievementsManager>.Instance, "cropsHarvested"));
		Host.RunSeconds(2f);
		Assert.DoesNotContain(crop, world.Game.PlantSystem.Objects);
		Assert.Equal(3f / world.Game.ItemSystem.Silo.MaxStacks, siloBar.value, 3);
	}

	/// <summary>
	/// A shed upgrading for an hour whose speed-up costs the given speed-ups or pearls, with its
	/// progress bar.
	/// </summary>
	private static EnhancersProgressBarFloater Upgrading(TestWorld world, int speedUps, int pearls, out TimeEvent upgrade)
	{
		Structure template = world.AddStructure("SHED", StructureData.Types.Object, StructureData.States.Upgradable, 2, 60);
		template.Data.Stages[0].SpeedUpsRequired = speedUps;
		template.Data.Stages[0].PearlsRequired = pearls;
		Structure shed = world.Game.StructureSystem.CreateObject("SHED", 8, 8).GetComponent<Structure>();
		Manager<ConnectionManager>.Instance.ConnectionType = ConnectionManager.ConnectionTypes.Connected;
		shed.StartUpgrading();
		upgrade = (TimeEvent)shed.GameEvent;
		return (EnhancersProgressBarFloater)shed.FloaterData.Floaters["ENHANCERSPROGRESSBAR"];
	}

	[Fact]
	public void SpeedUps_PayForTheTimeLeftAndFinishTheUpgrade()
	{
		TestWorld world = TestWorld.Build();
		TimeEvent upgrade;
		EnhancersProgressBarFloater bar = Upgrading(world, 20, 3, out upgrade);
		Currency speedUps = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps;
		speedUps.Add(25);

		bar.EnhanceWithSpeedUps();
		Host.RunSeconds(1.5f);

		Assert.True(upgrade.Complete);
		Assert.Equal(5, speedUps.Amount);
	}

	[Fact]
	public void SpeedUps_CheapSpeedUpOffersNoAdWithoutRewardedVideoAndSpendsWhatThePlayerHas()
	{
		TestWorld world = TestWorld.Build();
		TimeEvent upgrade;
		EnhancersProgressBarFloater bar = Upgrading(world, 8, 3, out upgrade);
		Host.RunSeconds(1.5f);
		Assert.False(bar.transform.Find("Active/Payment/SpeedUpsButton/AdvertisementIcon").gameObject.activeSelf);
		Assert.Equal("8", bar.transform.Find("Active/Payment/SpeedUpsButton/Count").GetComponent<UILabel>().text);
		Currency speedUps = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps;
		speedUps.Add(2);
		int timeLeft = upgrade.TimeLeft;

		bar.EnhanceWithSpeedUps();
		Host.RunSeconds(1.5f);

		Assert.Equal(0, speedUps.Amount);
		Assert.False(upgrade.Complete);
		Assert.InRange(upgrade.TimeLeft, timeLeft * 3 / 4 - 3, timeLeft * 3 / 4);
	}

	[Fact]
	public void PearlButton_PaysTheFullPriceOrLeavesTheTimerRunning()
	{
		TestWorld world = TestWorld.Build();
		TimeEvent upgrade;
		EnhancersProgressBarFloater bar = Upgrading(world, 20, 3, out upgrade);
		bool pearls = BuildProfile.Instance.PearlsActive;
		Currency paid = pearls ? Manager<DataManager>.Instance.PlayerData.Currency.Pearls : Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int price = pearls ? upgrade.PearlsRequired(true) : upgrade.GemsRequired(true);
		paid.Add(price - 1);

		bar.EnhanceWithPearls();
		Host.RunSeconds(1.5f);
		Assert.False(upgrade.Complete);
		Assert.Equal(price - 1, paid.Amount);

		paid.Add(1);
		bar.EnhanceWithPearls();
		Host.RunSeconds(1.5f);
		Assert.True(upgrade.Complete);
		Assert.Equal(0, paid.Amount);
	}

	/// <summary>
	/// The NPC's sell popup (not in the start scene): the inventory grid, the selection grid, the
	/// gem total and the NPC's place.
	/// </summary>
	private static SellItemPopup SellItemPopup()
	{
		SellItemPopup popup = AddPopup<SellItemPopup>("SellItemPopup", "Content/InformationPanel/GemPrice/Price", "Content/NPCName");
		GameObject panel = popup.transform.Find("Anchor_Top/PopupPanel").gameObject;
		StartScene.Child(panel, "Content/InformationPanel/Badge");
		StartScene.Child(panel, "Content/NPC");
		StartScene.Add<UIGrid>(panel, "Content/ItemGrid");
		StartScene.Add<UIGrid>(panel, "Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid");
		TestWorld.Set(popup, "itemBadgePrefab", HudScene.ItemBadge("ItemBadge"));
		TestWorld.Set(popup, "itemSelectionBadgePrefab", HudScene.ItemBadge("ItemSelectionBadge"));
		Menus.Popups.Add("UI/Popups", UIObject.ObjectTypes.Popup);
		return popup;
	}

	[Fact]
	public void Selling_SelectedStacksAreRemovedAndPaidInGems()
	{
		TestWorld world = TestWorld.Build();
		SellItemPopup popup = SellItemPopup();
		Item template = world.AddItem("SHELL", ItemData.Types.Inventory, ItemInformationData.Categories.Collectable);
		template.CurrentStage.Salable = true;
		template.CurrentStage.StoreData.StoreSalePrice = 7;
		world.Game.ItemSystem.CreateStoredItem("SHELL", 3, false, false);
		Objective sell = StartQuest("Sell", "SHELL");
		NPC goat = Manager<GameManager>.Instance.NPCs[NPC.NPCType.Goat];
		TestWorld.Set(goat, "popupPrefab", HudScene.Prefab("GoatPopupObject"));
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;

		// As DialogMenu.SetDialog opens it for the Sell answer.
		popup.NPC = goat;
		Menus.Set<Popup>("SellItemPopup");
		ItemBadge shells = TestWorld.Get<System.Collections.Generic.List<ItemBadge>>(popup, "itemBadges").Find(b => b.Item != null && b.Item.ID == "SHELL");
		shells.Select();
		shells.Select();
		Assert.Equal("14", popup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/GemPrice/Price").GetComponent<UILabel>().text);

		popup.Sell();

		Assert.Equal(14, gems.Amount);
		Assert.Equal(1, world.Game.ItemSystem.Inventory.TotalStacks());
		Assert.Equal(2, sell.CurrentAmount);
		Assert.Equal("0", popup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/GemPrice/Price").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// The quick inventory bar with the parts the start scene leaves out: its expand and close
	/// icons and each button's selection and price marks.
	/// </summary>
	private static QuickInventory QuickInventory()
	{
		QuickInventory quick = Menus.QuickInventory;
		System.Collections.Generic.Dictionary<string, Transform> parts = TestWorld.Get<System.Collections.Generic.Dictionary<string, Transform>>(quick, "cachedTransforms");
		parts["ExpandIcon"] = StartScene.Child(quick.gameObject, "QuickInventoryPanel/BarOffset/Bar/ExpandButton/Expand").transform;
		parts["CloseIcon"] = StartScene.Child(quick.gameObject, "QuickInventoryPanel/BarOffset/Bar/ExpandButton/Close").transform;
		foreach (QuickInventoryButton button in TestWorld.Get<System.Collections.Generic.List<QuickInventoryButton>>(quick, "buttons"))
		{
			AddParts(button, "Selected", "Gem", "Pearl");
		}
		AddParts(Menus.InGameMenu.InventoryButton, "Inventory/Pouch");
		// The catalogue categories the farming bar is topped up from, empty (StoreManager's
		// serialized catalogue is not in the source).
		CatalogueContent catalogue = new CatalogueContent();
		catalogue.Content.Add(new CatalogueContent { Id = ItemConsumptionData.ConsumptionTypes.Fruit.ToString() });
		catalogue.Content.Add(new CatalogueContent { Id = ItemFloraData.FloraTypes.FlowerBulb.ToString() });
		((CatalogueTab)HudScene.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).InitializeCategories(catalogue);
		return quick;
	}

	/// <summary>
	/// Seeds of a crop: a plantable seed box that grows the given plant.
	/// </summary>
	private static Item Seeds(TestWorld world, string id, string plant)
	{
		Item template = world.AddItem(id, ItemData.Types.Inventory, ItemInformationData.Categories.Flora);
		ItemFloraData flora = new ItemFloraData();
		flora.FloraType = ItemFloraData.FloraTypes.Seedbox;
		TestWorld.Set(template.CurrentStage.InformationData, "floraData", flora);
		template.CurrentStage.WorldData.PlantCreatedID = plant;
		return template;
	}

	[Fact]
	public void QuickInventory_FilterFollowsTheTileAndTheSelectionIsPlanted()
	{
		TestWorld world = TestWorld.Build();
		QuickInventory quick = QuickInventory();
		world.AddItem("CHAIR", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration, false, 1);
		world.Game.ItemSystem.CreateStoredItem("CHAIR", 1, false, false);
		world.AddPlant("WHEAT", PlantData.Categories.Crop, TestWorld.Stage(1, 10), TestWorld.Stage(0, 0));
		Seeds(world, "WHEAT_SEED", "WHEAT");
		world.Game.ItemSystem.CreateStoredItem("WHEAT_SEED", 2, false, false);

		quick.ToggleQuickMenu();
		Assert.True(quick.Open);
		Assert.Equal(global::QuickInventory.FilterTypes.Dropping, quick.FilterType);
		Assert.Equal("CHAIR", quick.SelectedItem.ID);
		quick.ToggleQuickMenu();

		world.Data.GroundLayer[5, 5] = WorldData.GroundType.FARM;
		world.Data.FarmDataLayer[6, 5] = new FarmData(6, 5) { Ploughed = true };
		quick.ToggleQuickMenu();
		Assert.Equal(global::QuickInventory.FilterTypes.Farming, quick.FilterType);
		Assert.Equal("WHEAT_SEED", quick.SelectedItem.ID);
		Assert.Null(quick.FindButton("CHAIR"));

		// A seed picked up while the bar is open takes the next free button.
		Seeds(world, "CORN_SEED", "WHEAT");
		quick.AddItem(world.Game.ItemSystem.CreateStoredItem("CORN_SEED", 1, false, false));
		Assert.NotNull(quick.FindButton("CORN_SEED"));

		// The drop indicator's target (its prefab is not in the source) is the tile in front.
		TestWorld.Set(world.Player.AreaIndicators.DropIndicator, "targetArea", new Vector3(6, 0, 5));
		quick.UseSelection();
		Host.RunSeconds(3f);

		Assert.Equal("WHEAT", world.Data.FarmDataLayer[6, 5].Crop.ID);
		Assert.Equal(1, world.Game.ItemSystem.Inventory.Objects.Find(i => i.ID == "WHEAT_SEED").CurrentStage.InventoryData.Stacks);
	}

	/// <summary>
	/// A catalogue (StoreManager's serialized content is not in the source) with one furniture
	/// category of decorations, holding a chair priced in gems.
	/// </summary>
	private static CatalogueTab Catalogue(TestWorld world, out Item chair)
	{
		chair = world.AddItem("CHAIR", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration, false, 1);
		chair.CurrentStage.Purchasable = true;
		chair.CurrentStage.StoreData.CatalogueGemPrice = 40;
		// Of an unlocked theme set, so it is on sale.
		ThemeEvent set = new ThemeEvent();
		TestWorld.Set(set, "type", ThemeEvent.Types.Set);
		TestWorld.Set(set, "theme", ItemInformationData.Themes.Eco);
		TestWorld.Set(set, "isUnlocked", true);
		Manager<ThemeEventManager>.Instance.Events.Add(set);
		chair.CurrentStage.InformationData.Theme = ItemInformationData.Themes.Eco;
		CatalogueContent furniture = new CatalogueContent { Id = "Furniture" };
		TestWorld.Set(furniture, "contentType", CatalogueContent.ContentTypes.Category);
		furniture.Categories.Add(new ItemCategoryData { Category = ItemInformationData.Categories.Decoration });
		CatalogueContent catalogue = new CatalogueContent();
		catalogue.Content.Add(furniture);
		CatalogueTab tab = (CatalogueTab)HudScene.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab];
		tab.InitializeCategories(catalogue);
		tab.AddItem(chair);
		// The category tab button prefab is not in the start scene either.
		GameObject tabButton = HudScene.Prefab("CatalogueTabButton");
		StartScene.Add<MeshFilter>(tabButton, "Default/Object");
		StartScene.Add<MeshFilter>(tabButton, "Selected/Object");
		TestWorld.Set(tab, "catalogueTabButtonPrefab", tabButton.AddComponent<CatalogueTabButton>().gameObject);
		tab.InitializeObjects();
		// Its icon comes from the category meshes GameResources loads.
		GameResources.Categories["Furniture"] = new Mesh();
		GameResources.Categories["Currency"] = new Mesh();
		AddParts(tab.PreviousButton, "Inactive");
		// The bought item flies from its badge into the inventory button.
		GameObject prefab = HudScene.Prefab("CatalogueAnimation");
		PurchaseAnimation flight = prefab.AddComponent<PurchaseAnimation>();
		TestWorld.Set(flight, "targetObjectType", UIObject.ObjectTypes.Menu);
		TestWorld.Set(flight, "targetObject", "InGameMenu");
		TestWorld.Set(flight, "targetPath", "Anchor_TopLeft/InventoryButton");
		TestWorld.Set(flight, "targetPositionPath", "Anchor_TopLeft/InventoryButton");
		TestWorld.Get<System.Collections.Generic.Dictionary<AnimationObjects.AnimationTypes, GameObject>>(Menus.AnimationObjects, "prefabs")[AnimationObjects.AnimationTypes.CatalogueAnimation] = prefab;
		GiftButton gift = tab.transform.Find("Content/Anchor_TopRight/GiftButton").GetComponent<GiftButton>();
		AddParts(gift, "GemPrice", "PearlPrice");
		TestWorld.Set(gift, "gemsLabel", StartScene.Add<UILabel>(gift.gameObject, "GemPrice/GemsLabel"));
		TestWorld.Set(gift, "pearlsLabel", StartScene.Add<UILabel>(gift.gameObject, "PearlPrice/PearlsLabel"));
		return tab;
	}

	[Fact]
	public void Catalogue_FocusedItemIsBoughtWithGems()
	{
		TestWorld world = TestWorld.Build();
		Item chair;
		CatalogueTab tab = Catalogue(world, out chair);
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		gems.Add(50);

		HudScene.InventoryPopup.FocusInCatalogueTab(chair);
		Assert.Equal("Furniture", tab.SelectedCategory.ID);
		// The badges fill in as the scroll view shows them.
		Host.Run(3);
		tab.GetBadge("CHAIR").ItemBadge.HandleItemPurchase();

		Assert.Equal(10, gems.Amount);
		Assert.Single(world.Game.ItemSystem.Inventory.Objects, i => i.ID == "CHAIR");
	}

	[Fact]
	public void Catalogue_RefusedPurchaseKeepsTheGemsAndTheBackButtonRemembersTheItem()
	{
		TestWorld world = TestWorld.Build();
		Item chair;
		CatalogueTab tab = Catalogue(world, out chair);
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		gems.Add(39);
		HudScene.InventoryPopup.FocusInCatalogueTab(chair);
		Host.Run(3);

		try
		{
			tab.GetBadge("CHAIR").ItemBadge.HandleItemPurchase();

			Assert.Equal(39, gems.Amount);
			Assert.Empty(world.Game.ItemSystem.Inventory.Objects);
			Assert.IsType<FeedbackMessage>(Menus.Messages.Current);
			Assert.Same(chair, CataloguePreviousButton.FocusedItem);
			Assert.Same(tab.SelectedCategory, CataloguePreviousButton.FocusedCategory);
		}
		finally
		{
			CataloguePreviousButton.ResetPrevious();
		}
	}
}
