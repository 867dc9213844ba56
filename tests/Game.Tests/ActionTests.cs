using UnityEngine;
using Xunit;

/// <summary>
/// The player's actions with a tool or on a target (jobs 16, 17, 19-23, 25-30), structure upgrades
/// (job 48) and the rules they rest on, each started through CharacterActions or
/// ItemSystem.StartAction as the player's interaction, tool or quick inventory does, in a TestWorld.
/// </summary>
public class ActionTests : GameTest
{
	public override void Dispose()
	{
		TestWorld.Clear();
		base.Dispose();
	}

	/// <summary>
	/// Uses the equipped tool on the tile, as Player.HandleAction(UsingEquipment) does; instant
	/// skips the animation wait.
	/// </summary>
	private static void UseTool(TestWorld world, int x, int z)
	{
		world.Player.CharacterActions.TargetPosition = new Vector3(x, 0, z);
		world.Player.CharacterActions.StartAction(world.Player.EquipedItem, true);
	}

	[Fact]
	public void Watering_EnoughWaterStartsTheEvolveEvent()
	{
		TestWorld world = TestWorld.Build();
		world.AddPlant("ROSE", PlantData.Categories.Flower, TestWorld.Stage(8, 30), TestWorld.Stage(0, 0));
		Plant rose = world.Game.PlantSystem.CreatePlant("ROSE", 6, 5).GetComponent<Plant>();
		Item can = world.Equip("WATERINGCAN", ItemEquipmentData.Actions.Watering, 1, 20);

		UseTool(world, 6, 5);
		Assert.Equal(5, rose.WaterReceived);
		Assert.Null(rose.GameEvent);
		Assert.Equal(15, can.CurrentStage.StaminaData.Stamina);

		UseTool(world, 6, 5);
		Assert.True(rose.ReceivedWater);
		Assert.Equal(8, rose.WaterReceived);
		TimeEvent evolve = Assert.IsAssignableFrom<TimeEvent>(rose.GameEvent);
		Assert.Equal(TimeEvent.TimeEventTypes.Evolve, evolve.TimeEventType);
		Assert.Equal(12, can.CurrentStage.StaminaData.Stamina);
	}

	[Fact]
	public void Cutting_TreeAtZeroHitPointsBecomesItsStump()
	{
		TestWorld world = TestWorld.Build();
		TestWorld.AddObject("AXETREEHIT", new GameObject("AxeTreeHit"));
		TestWorld.Set(world.AddPlant("OAK", PlantData.Categories.Tree, TestWorld.Stage(0, 0)), "hitPoints", 5);
		world.AddPlant("OAKSTUMP", PlantData.Categories.TreeStump, TestWorld.Stage(0, 0));
		Plant oak = world.Game.PlantSystem.CreatePlant("OAK", 6, 5).GetComponent<Plant>();
		world.Equip("AXE", ItemEquipmentData.Actions.Cutting, 3);

		UseTool(world, 6, 5);
		Assert.Equal(3, oak.DamageTaken);
		Assert.Same(oak, world.Data.ObjectTileDataLayer[6, 5].EntityObject);

		UseTool(world, 6, 5);
		Plant stump = Assert.IsType<Plant>(world.Data.ObjectTileDataLayer[6, 5].EntityObject);
		Assert.Equal("OAKSTUMP", stump.ID);
		Assert.True(stump.RemovedByDigging);
	}

	[Fact]
	public void Damaging_RockIsRemovedOnceItsHitPointsAreSpent()
	{
		TestWorld world = TestWorld.Build();
		world.AddEntity("ROCK", 4);
		Entity rock = world.Game.EntitySystem.CreateEntity("ROCK", 6, 5).GetComponent<Entity>();
		world.Equip("PICKAXE", ItemEquipmentData.Actions.Damaging, 2);

		UseTool(world, 6, 5);
		Assert.Equal(2, rock.DamageTaken);
		Assert.Contains(rock, world.Game.EntitySystem.Objects);

		UseTool(world, 6, 5);
		Assert.DoesNotContain(rock, world.Game.EntitySystem.Objects);
		Assert.Null(world.Data.ObjectTileDataLayer[6, 5]);
	}

	[Fact]
	public void Cleaning_CobwebIsRemovedOnceItsHitPointsAreSpent()
	{
		TestWorld world = TestWorld.Build();
		world.AddEntity("COBWEB", 3);
		Entity cobweb = world.Game.EntitySystem.CreateEntity("COBWEB", 6, 5).GetComponent<Entity>();
		world.Equip("DUSTER", ItemEquipmentData.Actions.Cleaning, 2);

		UseTool(world, 6, 5);
		Assert.Equal(2, cobweb.DamageTaken);
		UseTool(world, 6, 5);
		Assert.DoesNotContain(cobweb, world.Game.EntitySystem.Objects);
		Assert.Null(world.Data.ObjectTileDataLayer[6, 5]);
	}

	[Fact]
	public void Destroying_PullingAWeedRemovesItAndGivesItsHarvestXP()
	{
		TestWorld world = TestWorld.Build();
		PlantStageData stage = TestWorld.Stage(0, 0, Entity.Properties.Destroy);
		TestWorld.Set(stage, "harvestXP", 7);
		world.AddPlant("WEED", PlantData.Categories.Weed, stage);
		Plant weed = world.Game.PlantSystem.CreatePlant("WEED", 6, 5).GetComponent<Plant>();
		int xp = Manager<LevelManager>.Instance.XP;

		world.Player.CharacterActions.StartAction(Character.Actions.Destroying, weed, true);

		Assert.DoesNotContain(weed, world.Game.PlantSystem.Objects);
		Assert.Null(world.Data.ObjectTileDataLayer[6, 5]);
		Assert.Equal(xp + 7, Manager<LevelManager>.Instance.XP);
	}

	[Fact]
	public void Farming_SeedOnPloughedGroundBecomesTheTilesCrop()
	{
		TestWorld world = TestWorld.Build();
		world.AddPlant("WHEAT", PlantData.Categories.Crop, TestWorld.Stage(1, 10), TestWorld.Stage(0, 0));
		world.AddItem("WHEAT_SEED", ItemData.Types.Inventory, ItemInformationData.Categories.Flora).CurrentStage.WorldData.PlantCreatedID = "WHEAT";
		Item seeds = world.Game.ItemSystem.CreateStoredItem("WHEAT_SEED", 2, false, false);
		world.Data.FarmDataLayer[6, 5] = new FarmData(6, 5) { Ploughed = true };

		Assert.True(world.Game.ItemSystem.StartAction(seeds, Character.Actions.Farming, new Vector3(6, 0, 5), true));

		Plant crop = world.Data.FarmDataLayer[6, 5].Crop;
		Assert.Equal("WHEAT", crop.ID);
		Assert.Same(crop, world.Data.ObjectTileDataLayer[6, 5].EntityObject);
		Assert.Equal(1, world.Game.ItemSystem.Inventory.TotalStacks());
	}

	[Fact]
	public void Burying_FruitInAHoleGrowsATreeBearingThatFruit()
	{
		TestWorld world = TestWorld.Build();
		world.AddHoles();
		world.AddPlant("APPLETREE", PlantData.Categories.Tree, TestWorld.Stage(1, 60), TestWorld.Stage(1, 60));
		Item template = world.AddItem("APPLE_FRUIT", ItemData.Types.Inventory, ItemInformationData.Categories.Flora);
		template.CurrentStage.WorldData.CreatesPlant = true;
		template.CurrentStage.WorldData.PlantCreatedID = "APPLETREE";
		Item apple = world.Game.ItemSystem.CreateStoredItem("APPLE_FRUIT", 1, false, false);
		world.Game.HoleSystem.CreateHole("BASIC_HOLE", 6, 5);

		world.Game.ItemSystem.StartAction(apple, Character.Actions.Burying, new Vector3(6, 0, 5), true);

		Plant tree = world.Game.PlantSystem.Objects.Find(p => p.DataPositionX == 6 && p.DataPositionZ == 5);
		Assert.Equal("APPLETREE", tree.ID);
		Assert.Equal("APPLE_FRUIT", tree.FruitTree.FruitType);
		Assert.Equal(0, world.Game.ItemSystem.Inventory.TotalStacks());
	}

	[Fact]
	public void Shaking_FruitTreeDropsItsFruitAndNeedsWaterAgain()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("APPLE", ItemData.Types.Inventory, ItemInformationData.Categories.Flora);
		world.AddPlant("APPLETREE", PlantData.Categories.Tree, TestWorld.Stage(4, 60));
		Plant tree = world.Game.PlantSystem.CreatePlant("APPLETREE", 6, 5).GetComponent<Plant>();
		tree.FruitTree.FruitType = "APPLE";
		tree.WaterReceived = 4;
		tree.ReceivedWater = true;
		tree.SpawnFruit();

		world.Player.CharacterActions.StartAction(Character.Actions.Shaking, tree, true);

		Item fruit = Assert.Single(world.Game.ItemSystem.Objects);
		Assert.Equal("APPLE", fruit.ID);
		Assert.True(System.Math.Abs(fruit.DataPositionX - 6) <= 1 && System.Math.Abs(fruit.DataPositionZ - 5) <= 1);
		Assert.False(tree.FruitTree.HasFruit);
		Assert.Equal(0, tree.WaterReceived);
		Assert.False(tree.ReceivedWater);
		Assert.True(tree.Inactive);
	}

	[Fact]
	public void Dropping_PlacesTheItemAndSwitchesToToolMode()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("CHAIR", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration, false, 1);
		Item chair = world.Game.ItemSystem.CreateStoredItem("CHAIR", 1, false, false);

		Assert.True(world.Game.ItemSystem.StartAction(chair, Character.Actions.Dropping, new Vector3(7, 0, 5), true));

		Assert.Contains(chair, world.Game.ItemSystem.Objects);
		Assert.Same(chair, world.Data.ObjectTileDataLayer[7, 5].EntityObject);
		Assert.DoesNotContain(chair, world.Game.ItemSystem.Inventory.Objects);
		Assert.Equal(InGameMenu.MenuModes.ToolMode, Manager<MenuManager>.Instance.InGameMenu.MenuMode);
		Assert.Same(chair, world.Player.Controls.MovingTarget);
	}

	[Fact]
	public void Deploying_FloorBecomesTheFloorOfTheRoomThePlayerStandsIn()
	{
		TestWorld world = TestWorld.Build();
		GameObject room = StartScene.Child(GameObject.Find("AllInteriors"), "Playerhouse_Terrain/offset/rooms/Bedroom");
		GameObject floorQuad = StartScene.Child(room, "floor");
		floorQuad.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/Environment/Interiors/floor") as Material;
		floorQuad.AddComponent<BoxCollider>().size = new Vector3(6, 1, 6);
		floorQuad.transform.position = new Vector3(5, 0, 5);
		StartScene.Child(room, "walls").AddComponent<MeshRenderer>().sharedMaterial = Resources.Load("Materials/Environment/Interiors/walls") as Material;
		TestWorld.Set(Manager<DataManager>.Instance.PlayerData, "house", new PlayerHouse());
		world.AddItem("FLOOR_OLDWOOD", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration);
		world.AddItem("WALLPAPER_GREENGUNK", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration);
		Manager<DataManager>.Instance.PlayerData.House.NewGame();
		Item template = world.AddItem("FLOOR_OAK", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration);
		TestWorld.Set(template.CurrentStage.DecorationData, "decorationType", ItemDecorationData.DecorationTypes.Floor);
		Item floor = world.Game.ItemSystem.CreateStoredItem("FLOOR_OAK", 1, false, false);

		world.Player.CharacterActions.StartAction(Character.Actions.Deploying, floor, true);

		Assert.Same(floor, Manager<DataManager>.Instance.PlayerData.House.RoomData[0].FloorDeployer);
		Assert.Equal("WALLPAPER_GREENGUNK", Manager<DataManager>.Instance.PlayerData.House.RoomData[0].WallDeployer.ID);
		Assert.False(floor.gameObject.activeSelf);
		Assert.DoesNotContain(floor, world.Game.ItemSystem.Inventory.Objects);
		Assert.Contains(world.Game.ItemSystem.Inventory.Objects, i => i.ID == "FLOOR_OLDWOOD");
	}

	[Fact]
	public void ToolModeRotate_TurnsThePlacedItemAQuarter()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("CHAIR", ItemData.Types.Inventory, ItemInformationData.Categories.Decoration, false, 1);
		Item chair = world.Game.ItemSystem.CreateStoredItem("CHAIR", 1, false, false);
		world.Game.ItemSystem.StartAction(chair, Character.Actions.Dropping, new Vector3(7, 0, 5), true);
		Host.RunSeconds(1f);
		int rotation = chair.Rotation;
		float yaw = chair.CachedTransform.eulerAngles.y;

		Manager<MenuManager>.Instance.InGameMenu.ToolBar.RotateButton.RotateObject();
		Host.RunSeconds(1f);

		Assert.Equal(rotation + 1, chair.Rotation);
		Assert.Equal((yaw + 90f) % 360f, chair.CachedTransform.eulerAngles.y, 1);
		Assert.Null(chair.GetComponent<RotateObject>());
	}

	[Fact]
	public void PickingUp_StoresTheItemAndCountsGarbage()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("CAN", ItemData.Types.Inventory, ItemInformationData.Categories.Garbage);
		Item can = world.Game.ItemSystem.CreateItem("CAN", 6, 5).GetComponent<Item>();

		world.Player.CharacterActions.StartAction(Character.Actions.PickingUp, can, true);
		Host.RunSeconds(3f);

		Item stored = Assert.Single(world.Game.ItemSystem.Inventory.Objects);
		Assert.Equal("CAN", stored.ID);
		Assert.Empty(world.Game.ItemSystem.Objects);
		Assert.Null(world.Data.ObjectTileDataLayer[6, 5]);
		Assert.Equal(1, TestWorld.Get<int>(Manager<AchievementsManager>.Instance, "garbageCollected"));
	}

	[Fact]
	public void Watering_EmptyCanPlaysNoWaterAndShowsTheNoticeOnlyOnce()
	{
		TestWorld world = TestWorld.Build();
		Item can = world.Equip("WATERINGCAN", ItemEquipmentData.Actions.Watering, 1, 5);
		can.CurrentStage.StaminaData.Stamina = 0;
		Message feedback = Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage");

		world.Player.UseEquipment();
		Assert.Same(feedback, Manager<MenuManager>.Instance.Messages.Current);
		Assert.Equal(FeedbackMessage.MessageTypes.FirstTimeNoStamina, TestWorld.Get<FeedbackMessage.MessageTypes>(feedback, "messageType"));
		Assert.Equal("nowater", world.Player.AnimationComponent.Current);

		Manager<MenuManager>.Instance.Set<Message>(null);
		Host.RunSeconds(2f);
		world.Player.UseEquipment();
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
		Assert.Equal("nowater", world.Player.AnimationComponent.Current);
	}

	[Fact]
	public void Harvesting_FullSiloShowsSiloFullAndLeavesTheCrop()
	{
		TestWorld world = TestWorld.Build();
		world.AddItem("WHEAT", ItemData.Types.Resource, ItemInformationData.Categories.Flora, true, 10);
		PlantStageData ripe = TestWorld.Stage(0, 0, Entity.Properties.Harvest);
		TestWorld.Set(ripe, "resourcesID", "WHEAT");
		TestWorld.Set(ripe, "harvestAmount", 2);
		world.AddPlant("WHEATCROP", PlantData.Categories.Crop, ripe);
		Plant crop = world.Game.PlantSystem.CreatePlant("WHEATCROP", 6, 5).GetComponent<Plant>();
		world.Game.ItemSystem.CreateStoredItem("WHEAT", 89, false, false);

		world.Player.CharacterActions.StartAction(Character.Actions.Harvesting, crop, true);

		Message feedback = Manager<MenuManager>.Instance.Messages.Current;
		Assert.IsType<FeedbackMessage>(feedback);
		Assert.Equal(FeedbackMessage.MessageTypes.SiloFull, TestWorld.Get<FeedbackMessage.MessageTypes>(feedback, "messageType"));
		Assert.Equal(89, world.Game.ItemSystem.Silo.TotalStacks());
		Assert.Contains(crop, world.Game.PlantSystem.Objects);
	}

	[Fact]
	public void Burying_OtherItemsAreDroppedIntoTheHoleAndFlaggedBuried()
	{
		TestWorld world = TestWorld.Build();
		world.AddHoles();
		world.AddItem("BOOT", ItemData.Types.Inventory, ItemInformationData.Categories.Garbage, false, 1);
		Item boot = world.Game.ItemSystem.CreateStoredItem("BOOT", 1, false, false);
		Hole hole = world.Game.HoleSystem.CreateHole("BASIC_HOLE", 6, 5);

		world.Game.ItemSystem.StartAction(boot, Character.Actions.Burying, new Vector3(6, 0, 5), true);

		Assert.True(boot.CurrentStage.WorldData.Buried);
		Assert.Same(boot, hole.BuriedItem);
		Assert.Contains(boot, world.Game.ItemSystem.Objects);
		Assert.DoesNotContain(boot, world.Game.ItemSystem.Inventory.Objects);
	}

	[Fact]
	public void StructureUpgrade_TimerRunsOutAndCompletingItRaisesTheStage()
	{
		TestWorld world = TestWorld.Build();
		world.AddStructure("SHED", StructureData.Types.Object, StructureData.States.Upgradable, 2, 0);
		Structure shed = world.Game.StructureSystem.CreateObject("SHED", 8, 8).GetComponent<Structure>();
		Manager<ConnectionManager>.Instance.ConnectionType = ConnectionManager.ConnectionTypes.Connected;

		shed.StartUpgrading();
		TimeEvent upgrade = Assert.IsAssignableFrom<TimeEvent>(shed.GameEvent);
		Assert.Equal(TimeEvent.TimeEventTypes.Upgrade, upgrade.TimeEventType);
		Assert.Equal(0, shed.StageIndex);
		Host.RunSeconds(2f);
		Assert.True(upgrade.Complete);
		Assert.Equal(0, shed.StageIndex);

		((EnhancersProgressBarFloater)shed.FloaterData.Floaters["ENHANCERSPROGRESSBAR"]).CompleteTimer();

		Assert.Equal(1, shed.StageIndex);
		Assert.True(shed.LastStage);
		Assert.Null(shed.GameEvent);
		Assert.False(shed.FloaterData.Floaters.ContainsKey("CLOCK"));
	}

	[Fact]
	public void Fishing_CastingOnOpenWaterPutsTheBobberOut()
	{
		TestWorld world = TestWorld.Build();
		for (int x = 0; x < 20; x++)
		{
			for (int z = 12; z < 20; z++)
			{
				world.Data.GroundLayer[x, z] = WorldData.GroundType.LAND_NONE;
			}
		}
		Item rod = world.Equip("FISHINGROD", ItemEquipmentData.Actions.Fishing);
		Animation rodAnimation = rod.gameObject.AddComponent<Animation>();
		foreach (string clip in new[] { "idletofish", "fishingidle", "fishcancel" })
		{
			rodAnimation.AddClip(new AnimationClip { length = 1f }, clip);
		}
		world.Player.GetComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "fishingidle");
		// The bobber and its water effects (FishSystem.Init loads them from prefabs not in the source).
		Transform bobber = new GameObject("Bobber").transform;
		bobber.gameObject.SetActive(false);
		TestWorld.Set(world.Game.FishSystem, "bobber", bobber);
		TestWorld.Set(world.Game.FishSystem, "ripples", new GameObject("Ripples", typeof(ParticleEmitter)));
		GameObject splash = new GameObject("SmallSplash");
		StartScene.Add<Animation>(splash, "Splash");
		TestWorld.Set(world.Game.FishSystem, "smallSplash", splash);

		world.Player.CharacterActions.TargetPosition = new Vector3(6, 0, 15);
		world.Player.CharacterActions.StartAction(rod);
		RunUntil(() => world.Player.IsFishing, 300);

		Assert.True(bobber.gameObject.activeSelf);
		Assert.Equal(6f, bobber.position.x, 1);
		Assert.Equal(15f, bobber.position.z, 1);
		Assert.True(TestWorld.Get<GameObject>(world.Game.FishSystem, "ripples").GetComponent<ParticleEmitter>().emit);
		Assert.False(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Enabled);
	}
}
