using UnityEngine;
using Xunit;

/// <summary>
/// The player's actions on the farm corner of a new game (and harvesting into a
/// full silo): after the intro the player walks there, equips a tool or picks an item up and
/// uses it as the keys, buttons and floaters do, on the objects the object map placed.
/// </summary>
public class ActionTests : GameTest
{
	/// <summary>
	/// A new game played through the intro.
	/// </summary>
	private static void StartPlaying()
	{
		StartOwned();
		Play();
		PlayIntro();
	}

	/// <summary>
	/// Frames until the player has stood idle for a while, with nothing being equipped.
	/// </summary>
	internal static void RunUntilIdle()
	{
		int idle = 0;
		RunUntil(() => (idle = Player.Mode == Character.Modes.Idle && Player.CharacterState == Character.CharacterStates.Idle && !Menus.InGameMenu.EquipmentButton.Updating ? idle + 1 : 0) > 10);
	}

	/// <summary>
	/// A click on the ground at x, z.
	/// </summary>
	private static void Tap(float x, float z)
	{
		Input.SetMousePosition(Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(x, Player.CachedTransform.position.y, z)));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
	}

	/// <summary>
	/// A tap on the ground at x, z; the player walks there.
	/// </summary>
	internal static void WalkTo(float x, float z)
	{
		Tap(x, z);
		RunUntil(() => Player.Mode == Character.Modes.Navigating);
		RunUntilIdle();
	}

	/// <summary>
	/// Presses and releases the key; unless told not to wait, the player does what it asks.
	/// </summary>
	internal static void Press(KeyCode key, bool wait = true)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Run(2);
		if (wait)
		{
			RunUntilIdle();
		}
	}

	/// <summary>
	/// Interacts with the entity, as its floater does, and waits until the player has done it.
	/// </summary>
	internal static void Interact(Entity entity)
	{
		Player.InteractWithEntity(entity);
		RunUntilIdle();
	}

	/// <summary>
	/// Opens the inventory, selects the item, presses Drop and closes the popup; the player places
	/// the item.
	/// </summary>
	private static void DropFromInventory(Item item)
	{
		Menus.InGameMenu.InventoryButton.OpenInventory();
		Popup popup = Menus.Popups.Current;
		InventoryTab tab = popup.GetComponentInChildren<InventoryTab>();
		System.Array.Find(tab.GetComponentsInChildren<ItemBadge>(), b => b.Item == item).Select();
		tab.Drop();
		popup.Close();
		RunUntilIdle();
	}

	/// <summary>
	/// The first of the objects with the given id.
	/// </summary>
	private static T Find<T>(System.Collections.Generic.List<T> objects, string id) where T : Entity
	{
		return objects.Find(o => o.ID == id);
	}

	[Fact]
	public void Watering_TheTreeStartsBearingFruitAndTheEmptyCanPlaysNoWaterOnceThenRefills()
	{
		StartPlaying();
		Plant tree = Find(Game.PlantSystem.Objects, "MAPLETREE");
		WalkTo(68f, 44f);

		Press(KeyCode.E);
		Item can = Player.EquipedItem;
		Assert.Equal("WATERINGCAN", can.ID);
		Assert.True(tree.ReceivedWater);
		Assert.Equal(TimeEvent.TimeEventTypes.SpawnFruit, ((TimeEvent)tree.GameEvent).TimeEventType);
		Assert.Equal(0, can.CurrentStage.StaminaData.Stamina);

		Press(KeyCode.Space, false);
		Assert.Equal("nowater", Player.AnimationComponent.Current);
		Assert.IsType<FeedbackMessage>(Menus.Messages.Current);
		Menus.Messages.Current.Continue();
		Press(KeyCode.Space);
		Assert.Null(Menus.Messages.Current);
		Host.RunSeconds(can.CurrentStage.RegenerationData.Interval);
		RunUntil(() => can.CurrentStage.StaminaData.IsFull, 60);
	}

	[Fact]
	public void Cutting_TheTreeBecomesItsStump()
	{
		StartPlaying();
		CutTheMapleTree();
	}

	/// <summary>
	/// Walks to the maple tree, where the axe's button takes the axe and cuts the tree down to its
	/// stump.
	/// </summary>
	private static void CutTheMapleTree()
	{
		WalkTo(68f, 44f);

		Menus.QuickEquipment.FindButton(ItemEquipmentData.Actions.Cutting).UpdateEquipment();
		RunUntilIdle();

		Plant stump = Assert.IsType<Plant>(Game.ExteriorWorldData.ObjectTileDataLayer[68, 44].EntityObject);
		Assert.Equal("MAPLETREESTUMP", stump.ID);
		Assert.Null(Find(Game.PlantSystem.Objects, "MAPLETREE"));
	}

	[Fact]
	public void Damaging_TheRockIsRemovedAtItsSecondHit()
	{
		StartPlaying();
		RemovedAtTheSecondHit("ROCK", 68, 41, "PICKAXE", KeyCode.E);
	}

	[Fact]
	public void Cleaning_TheCobwebIsRemovedAtItsSecondDustingThenThePickaxeBreaksTheRockAndTheAxeCutsTheTree()
	{
		StartPlaying();
		// Tapped, the cobweb joins the player's interaction, and again when he comes back to it.
		WalkTo(68f, 38f);
		WalkTo(66f, 38f);
		RemovedAtTheSecondHit("COBWEB", 68, 38, "DUSTER", KeyCode.E);

		RemovedAtTheSecondHit("ROCK", 68, 41, "PICKAXE", KeyCode.Alpha8);
		CutTheMapleTree();
	}

	/// <summary>
	/// Walks to the entity's tile, where the key takes the tool and hits once, and Space hits
	/// again, which removes the entity from the world and from the player's interaction.
	/// </summary>
	private static void RemovedAtTheSecondHit(string id, int x, int z, string tool, KeyCode key)
	{
		Entity entity = Find(Game.EntitySystem.Objects, id);
		WalkTo(x, z);

		Press(key);
		Assert.Equal(tool, Player.EquipedItem.ID);
		Assert.Equal(1, entity.DamageTaken);
		Press(KeyCode.Space);

		Assert.DoesNotContain(entity, Game.EntitySystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[x, z]);
		Assert.DoesNotContain(entity, Player.CollidingEntities);
	}

	[Fact]
	public void Shaking_TheWateredTreeDropsItsFruitAndNeedsWaterAgain()
	{
		StartPlaying();
		Plant tree = Find(Game.PlantSystem.Objects, "MAPLETREE");
		WalkTo(68f, 44f);
		Press(KeyCode.E);
		// The fruit takes a minute to grow: the timer's end.
		((TimeEvent)tree.GameEvent).Duration = 0;
		RunUntil(() => tree.FruitTree.HasFruit);

		Interact(tree);

		Assert.Equal(2, Game.ItemSystem.Objects.FindAll(i => i.ID == "APPLE").Count);
		Assert.False(tree.FruitTree.HasFruit);
		Assert.False(tree.ReceivedWater);
		Assert.True(tree.Inactive);
		// A later timer still runs out: the bakery's build.
		TimeEvent build = (TimeEvent)ExteriorTests.BuildBakery().GameEvent;
		Host.RunSeconds(60f);
		RunUntil(() => build.Complete);
	}

	[Fact]
	public void Destroying_PullingTheWeedRemovesItAndCountsIt()
	{
		StartPlaying();
		Plant weed = Game.PlantSystem.Objects.Find(p => p.DataPositionX == 62 && p.DataPositionZ == 44);
		int xp = Manager<LevelManager>.Instance.XP;

		Interact(weed);

		Assert.DoesNotContain(weed, Game.PlantSystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[62, 44]);
		Assert.Equal(xp + 1, Manager<LevelManager>.Instance.XP);
		int removed;
		Steamworks.SteamUserStats.GetStat("WEEDS_REMOVED", out removed);
		Assert.Equal(1, removed);
	}

	[Fact]
	public void PickingUp_TheOldShoeIsStoredAndCountedAsGarbage()
	{
		StartPlaying();
		Item shoe = Find(Game.ItemSystem.Objects, "OLD_SHOE");

		Interact(shoe);

		Assert.Same(shoe, Assert.Single(Game.ItemSystem.Inventory.Objects));
		Assert.DoesNotContain(shoe, Game.ItemSystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[65, 38]);
		int collected;
		Steamworks.SteamUserStats.GetStat("GARBAGE_COLLECTED", out collected);
		Assert.Equal(1, collected);
	}

	[Fact]
	public void Dropping_TheChairFromTheInventoryIsPlacedAndHeldInToolMode()
	{
		StartPlaying();
		Item chair = Find(Game.ItemSystem.Objects, "BASIC_CHAIR_DARK");
		Interact(chair);

		DropFromInventory(chair);

		Assert.Contains(chair, Game.ItemSystem.Objects);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.Same(chair, Game.ExteriorWorldData.ObjectTileDataLayer[chair.DataPositionX, chair.DataPositionZ].EntityObject);
		Assert.Equal(InGameMenu.MenuModes.ToolMode, Menus.InGameMenu.MenuMode);
		Assert.Same(chair, Player.Controls.MovingTarget);
	}

	[Fact]
	public void ToolMode_TheDoubleTappedChairTurnsAQuarterAndItsMoveFloaterDragsItToAnotherTile()
	{
		StartPlaying();
		Item chair = Find(Game.ItemSystem.Objects, "BASIC_CHAIR_DARK");
		float yaw = chair.CachedTransform.eulerAngles.y;
		WalkTo(65f, 43f);

		Tap(65f, 45f);
		Tap(65f, 45f);
		RunUntil(() => Menus.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode);
		Menus.InGameMenu.ToolBar.RotateButton.RotateObject();
		Host.RunSeconds(1f);

		Assert.Equal(1, chair.Rotation);
		Assert.Equal((yaw + 90f) % 360f, chair.CachedTransform.eulerAngles.y, 1);

		ButtonFloater move = Player.AreaIndicators.MoveIndicator.Floaters["MOVE"];
		Vector3 from = Game.CameraSystem.GameCamera.WorldToScreenPoint(move.WorldPosition);
		Vector3 to = Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(67f, Player.CachedTransform.position.y, 43f));
		UICamera.hoveredObject = move.gameObject;
		Input.SetMousePosition(from);
		Input.SetMouseButton(0, true);
		move.SendMessage("OnPress", true);
		for (int i = 1; i <= 20; i++)
		{
			Input.SetMousePosition(Vector3.Lerp(from, to, i / 20f));
			Host.Step();
		}
		Input.SetMouseButton(0, false);
		move.SendMessage("OnPress", false);
		UICamera.hoveredObject = null;
		Host.RunSeconds(1f);

		Assert.Same(chair, Game.ExteriorWorldData.ObjectTileDataLayer[67, 43].EntityObject);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[65, 45]);
	}

	[Fact]
	public void Farming_TheSeedsSownForTheMoosesQuestBecomeCropsWhichGrowWhenWateredAndMoreAreBoughtFromTheDropFloater()
	{
		StartPlaying();
		NPC moose = Game.NPCs[NPC.NPCType.Moose];
		QuestTree tree = Manager<QuestManager>.Instance.GetTree(moose);
		Talk(moose);
		RunUntil(() => Manager<QuestManager>.Instance.ActiveQuestTrees.Contains(tree), 1200);
		Talk(moose);
		Objective farm = tree.ActiveQuest.Objectives[0];
		Assert.True(farm.Active);
		Interact(Find(Game.ItemSystem.Objects, "ARTICHOKE_SEEDBOX"));
		WalkTo(65f, 41f);
		Press(KeyCode.E);
		Assert.Equal("RAKE", Player.EquipedItem.ID);
		Assert.True(Game.ExteriorWorldData.FarmDataLayer[65, 41].Ploughed);

		RunUntil(() => Menus.QuickInventory.SelectedItem != null);
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		RunUntilIdle();

		Plant crop = Game.ExteriorWorldData.FarmDataLayer[65, 41].Crop;
		Assert.Equal("ARTICHOKE", crop.ID);
		Assert.Same(crop, Game.ExteriorWorldData.ObjectTileDataLayer[65, 41].EntityObject);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.Equal(1, farm.CurrentAmount);
		Assert.True(tree.ActiveQuest.ObjectiveComplete);

		// The rake ploughs the free plot next to the player, who came from the moose's side, from
		// where he stands; tapped, the plot shows the bar's floater, which offers the seeds again at
		// their price.
		Press(KeyCode.Space);
		Tap(66f, 41f);
		RunUntilIdle();
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		RunUntilIdle();
		Assert.Equal(paid - 1, gems.Amount);
		Assert.Equal("ARTICHOKE", Game.ExteriorWorldData.FarmDataLayer[66, 41].Crop.ID);

		// Watered, the new crop grows; the grow animation ends with the crop back in its place.
		crop = Game.ExteriorWorldData.FarmDataLayer[66, 41].Crop;
		Transform holder = crop.CachedTransform.parent;
		Press(KeyCode.E);
		Assert.Equal("WATERINGCAN", Player.EquipedItem.ID);
		Assert.Equal(1, crop.GrowthIndex);
		RunUntil(() => crop.CachedTransform.parent == holder);

		// The bar is still on the seeds for sale, so the HUD's inventory button opens the catalogue
		// on them; Escape goes back to its first category, then closes it, as its close button
		// does, and a tap walks the player again.
		InventoryPopup inventory = Menus.Get<InventoryPopup>("InventoryPopup");
		Menus.InGameMenu.InventoryButton.OpenInventory();
		Assert.Equal("Seedbox", ((CatalogueTab)inventory.SelectedTab).SelectedCategory.ID);
		Press(KeyCode.Escape, false);
		Press(KeyCode.Escape, false);
		Assert.Null(Menus.Popups.Current);
		Menus.InGameMenu.InventoryButton.OpenInventory();
		inventory.CloseInventory();
		Assert.Null(Menus.Popups.Current);
		WalkTo(62f, 41f);
	}

	/// <summary>
	/// Picks the item up, digs a hole with the shovel (key 1) where it lay and buries it there from
	/// the quick inventory's burying bar, through the drop floater.
	/// </summary>
	private static Hole DigAndBury(string id)
	{
		Item item = Find(Game.ItemSystem.Objects, id);
		int x = item.DataPositionX;
		int z = item.DataPositionZ;
		Interact(item);
		Tap(x, z);
		Press(KeyCode.Alpha1);
		Hole hole = Game.ExteriorWorldData.ObjectTileDataLayer[x, z].HoleObject;
		RunUntil(() => Menus.QuickInventory.FilterType == QuickInventory.FilterTypes.Burying);
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		RunUntilIdle();
		return hole;
	}

	[Fact]
	public void Burying_TheAppleGrowsATreeBearingApplesAndABoughtTulipBulbATulip()
	{
		StartPlaying();

		DigAndBury("APPLE");

		Plant tree = Assert.IsType<Plant>(Game.ExteriorWorldData.ObjectTileDataLayer[63, 44].EntityObject);
		Assert.Equal("MAPLETREE", tree.ID);
		Assert.Equal("APPLE", tree.FruitTree.FruitType);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);

		// A tulip bulb bought in the catalogue is listed in the burying bar and, buried, grows a tulip.
		InventoryPopup inventory = EconomyTest.OpenTab(InventoryPopup.TabPaths.CatalogueTab);
		CatalogueTab tab = (CatalogueTab)inventory.SelectedTab;
		tab.CatalogueTabButtons.Find(b => b.Category != null && b.Category.ID == "FlowerBulb").SelectTab();
		Host.Run(3);
		tab.GetBadge("TULIP_BULB").ItemBadge.HandleItemPurchase();
		Host.Run(100);
		Menus.Messages.Current.Continue();
		inventory.CloseInventory();
		// The player skips the first frame after a popup closes.
		Host.Step();
		WalkTo(61f, 44f);
		Press(KeyCode.Space);
		RunUntil(() => Menus.QuickInventory.FilterType == QuickInventory.FilterTypes.Burying);
		Assert.Equal("TULIP_BULB", Menus.QuickInventory.SelectedItem.ID);
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		RunUntilIdle();
		Assert.Equal("TULIP", Assert.IsType<Plant>(Game.ExteriorWorldData.ObjectTileDataLayer[61, 44].EntityObject).ID);
	}

	[Fact]
	public void Burying_TheOldShoeLiesFlaggedBuriedInTheClosedHole()
	{
		StartPlaying();

		Hole hole = DigAndBury("OLD_SHOE");

		Item shoe = hole.BuriedItem;
		Assert.Equal("OLD_SHOE", shoe.ID);
		Assert.True(shoe.CurrentStage.WorldData.Buried);
		Assert.True(hole.Closed);
		Assert.Contains(shoe, Game.ItemSystem.Objects);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
	}

	[Fact]
	public void Deploying_TheFloorBecomesTheFloorOfTheRoomThePlayerStandsIn()
	{
		StartPlaying();
		Interact(Find(Game.ItemSystem.Objects, "FLOOR_BLUE_CHECKER"));
		Host.Reset();
		BuildScene();
		RunUntil(() => Menus.Initialized && Menus.Popups.Current is SaveGamePopup, 3000);
		Menus.Popups.Current.GetComponentInChildren<SaveFileField>().Select();
		RunUntil(() => Game.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
		Menus.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		RunThrough(() => Game.GameIsReady);
		Item floor = Find(Game.ItemSystem.Inventory.Objects, "FLOOR_BLUE_CHECKER");

		DropFromInventory(floor);

		RoomData room = Manager<DataManager>.Instance.PlayerData.House.GetRoomData(Player.CachedTransform.position);
		Assert.Same(floor, room.FloorDeployer);
		Assert.Equal("WALLPAPER_GREENGUNK", room.WallDeployer.ID);
		Assert.Equal("FLOOR_OLDWOOD", Assert.Single(Game.ItemSystem.Inventory.Objects).ID);
	}

	[Fact]
	public void Harvesting_AFullSiloShowsSiloFullAndLeavesTheCropUntilTheSiloPopupSellsItsStock()
	{
		StartPlaying();
		Plant crop = Find(Game.PlantSystem.Objects, "ARTICHOKE");
		// The silo long harvesting has filled.
		int limit = Game.ItemSystem.Silo.MaxStacks;
		Game.ItemSystem.CreateStoredItem("ARTICHOKE", limit, false, false);

		Player.InteractWithEntity(crop);
		RunUntil(() => Menus.Messages.Current != null);

		Assert.Contains(Menus.Messages.Current.GetComponentsInChildren<LocalizedObject>(), l => l.FileName == "SiloFull");
		Assert.Equal(limit, Game.ItemSystem.Silo.TotalStacks());
		Assert.Contains(crop, Game.PlantSystem.Objects);

		Menus.Messages.Current.Continue();
		ResourcePopup silo = Assert.IsType<ResourcePopup>(Menus.Popups.Current);
		Currency gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int paid = gems.Amount;
		silo.transform.Find("Anchor_Top/PopupPanel/Content/ItemGrid").GetComponentInChildren<ItemBadge>().Select();
		silo.Sell();
		Assert.Equal(paid + 2 * limit, gems.Amount);
		Assert.Equal(0, Game.ItemSystem.Silo.TotalStacks());

		// With room in the silo the artichoke is harvested, for its XP.
		silo.Close();
		int xp = Manager<LevelManager>.Instance.XP;
		RunUntil(() => !Player.IsInactive);
		Player.InteractWithEntity(crop);
		RunUntil(() => Game.ItemSystem.Silo.TotalStacks() == 1);
		Assert.Equal(xp + 3, Manager<LevelManager>.Instance.XP);
	}
}
