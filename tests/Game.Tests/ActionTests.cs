using UnityEngine;
using Xunit;

/// <summary>
/// The player's actions on the farm corner of a new game (jobs 16, 19-23 and 25-30): after the
/// intro the player walks there, equips a tool or picks an item and uses it as the keys, buttons and
/// floaters do, on the objects the object map placed.
/// </summary>
public class ActionTests : GameTest
{
	private static GameManager Game
	{
		get { return Manager<GameManager>.Instance; }
	}

	private static Player Player
	{
		get { return Game.Player; }
	}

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
	private static void RunUntilIdle()
	{
		int idle = 0;
		RunUntil(() => (idle = Player.Mode == Character.Modes.Idle && Player.CharacterState == Character.CharacterStates.Idle && !Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Updating ? idle + 1 : 0) > 10);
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
	private static void WalkTo(float x, float z)
	{
		Tap(x, z);
		RunUntil(() => Player.Mode == Character.Modes.Navigating);
		RunUntilIdle();
	}

	/// <summary>
	/// Presses and releases the key; unless told not to wait, the player does what it asks.
	/// </summary>
	private static void Press(KeyCode key, bool wait = true)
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

	private static T Find<T>(System.Collections.Generic.List<T> objects, string id) where T : Entity
	{
		return objects.Find(o => o.ID == id);
	}

	[Fact]
	public void Watering_TheTreeStartsBearingFruitAndTheEmptyCanPlaysNoWaterOnce()
	{
		StartPlaying();
		Plant tree = Find(Game.PlantSystem.Objects, "MAPLETREE");
		WalkTo(68f, 44f);

		string before = "pos " + Player.CachedTransform.position + " mode " + Player.Mode + " st " + Player.CharacterState + " sugg " + Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem + " last " + Player.Controls.LastClickedTile;
		Press(KeyCode.E);
		Assert.True(tree.ReceivedWater, before + " / after pos " + Player.CachedTransform.position + " mode " + Player.Mode + " st " + Player.CharacterState + " sugg " + Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem + " anim " + Player.AnimationComponent.Current + " stam " + Player.EquipedItem.CurrentStage.StaminaData.Stamina + " target " + Player.CharacterActions.TargetPosition + " msg " + Manager<MenuManager>.Instance.Messages.Current);
		Item can = Player.EquipedItem;
		Assert.Equal("WATERINGCAN", can.ID);
		Assert.True(tree.ReceivedWater);
		Assert.Equal(TimeEvent.TimeEventTypes.SpawnFruit, ((TimeEvent)tree.GameEvent).TimeEventType);
		Assert.Equal(0, can.CurrentStage.StaminaData.Stamina);

		Press(KeyCode.Space, false);
		Assert.Equal("nowater", Player.AnimationComponent.Current);
		Assert.IsType<FeedbackMessage>(Manager<MenuManager>.Instance.Messages.Current);
		Manager<MenuManager>.Instance.Messages.Current.Continue();
		Press(KeyCode.Space);
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
	}

	[Fact]
	public void Cutting_TheTreeBecomesItsStump()
	{
		StartPlaying();
		WalkTo(68f, 44f);

		Manager<MenuManager>.Instance.QuickEquipment.FindButton(ItemEquipmentData.Actions.Cutting).UpdateEquipment();
		RunUntilIdle();

		Plant stump = Assert.IsType<Plant>(Game.ExteriorWorldData.ObjectTileDataLayer[68, 44].EntityObject);
		Assert.Equal("MAPLETREESTUMP", stump.ID);
		Assert.Null(Find(Game.PlantSystem.Objects, "MAPLETREE"));
	}

	[Fact]
	public void Damaging_TheRockIsRemovedAtItsSecondHit()
	{
		StartPlaying();
		Entity rock = Find(Game.EntitySystem.Objects, "ROCK");
		WalkTo(68f, 41f);

		Press(KeyCode.E);
		Assert.Equal("PICKAXE", Player.EquipedItem.ID);
		Assert.Equal(1, rock.DamageTaken);
		Press(KeyCode.Space);

		Assert.DoesNotContain(rock, Game.EntitySystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[68, 41]);
	}

	[Fact]
	public void Cleaning_TheCobwebIsRemovedAtItsSecondDusting()
	{
		StartPlaying();
		Entity cobweb = Find(Game.EntitySystem.Objects, "COBWEB");
		WalkTo(68f, 38f);

		Press(KeyCode.E);
		Assert.Equal("DUSTER", Player.EquipedItem.ID);
		Assert.Equal(1, cobweb.DamageTaken);
		Press(KeyCode.Space);

		Assert.DoesNotContain(cobweb, Game.EntitySystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[68, 38]);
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

		Player.InteractWithEntity(tree);
		RunUntilIdle();

		Assert.Equal(2, Game.ItemSystem.Objects.FindAll(i => i.ID == "APPLE").Count);
		Assert.False(tree.FruitTree.HasFruit);
		Assert.False(tree.ReceivedWater);
		Assert.True(tree.Inactive);
	}

	[Fact]
	public void Destroying_PullingTheWeedRemovesItAndCountsIt()
	{
		StartPlaying();
		Plant weed = Game.PlantSystem.Objects.Find(p => p.DataPositionX == 62 && p.DataPositionZ == 44);
		int xp = Manager<LevelManager>.Instance.XP;

		Player.InteractWithEntity(weed);
		RunUntilIdle();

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

		Player.InteractWithEntity(shoe);
		RunUntilIdle();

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
		Player.InteractWithEntity(chair);
		RunUntilIdle();

		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		Popup popup = Manager<MenuManager>.Instance.Popups.Current;
		InventoryTab tab = popup.GetComponentInChildren<InventoryTab>();
		System.Array.Find(tab.GetComponentsInChildren<ItemBadge>(), b => b.Item == chair).Select();
		tab.Drop();
		popup.Close();
		RunUntilIdle();

		Assert.Contains(chair, Game.ItemSystem.Objects);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.Same(chair, Game.ExteriorWorldData.ObjectTileDataLayer[chair.DataPositionX, chair.DataPositionZ].EntityObject);
		Assert.Equal(InGameMenu.MenuModes.ToolMode, Manager<MenuManager>.Instance.InGameMenu.MenuMode);
		Assert.Same(chair, Player.Controls.MovingTarget);
	}

	[Fact]
	public void ToolModeRotate_TheDoubleTappedChairTurnsAQuarter()
	{
		StartPlaying();
		Item chair = Find(Game.ItemSystem.Objects, "BASIC_CHAIR_DARK");
		float yaw = chair.CachedTransform.eulerAngles.y;
		WalkTo(65f, 43f);

		Tap(65f, 45f);
		Tap(65f, 45f);
		RunUntil(() => Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode);
		Manager<MenuManager>.Instance.InGameMenu.ToolBar.RotateButton.RotateObject();
		Host.RunSeconds(1f);

		Assert.Equal(1, chair.Rotation);
		Assert.Equal((yaw + 90f) % 360f, chair.CachedTransform.eulerAngles.y, 1);
	}

	[Fact]
	public void Farming_TheSeedsSownOnThePloughedPlotBecomeItsCrop()
	{
		StartPlaying();
		Player.InteractWithEntity(Find(Game.ItemSystem.Objects, "ARTICHOKE_SEEDBOX"));
		RunUntilIdle();
		WalkTo(65f, 41f);
		Press(KeyCode.E);
		Assert.Equal("RAKE", Player.EquipedItem.ID);
		Assert.True(Game.ExteriorWorldData.FarmDataLayer[65, 41].Ploughed);

		RunUntil(() => Manager<MenuManager>.Instance.QuickInventory.SelectedItem != null);
		Player.AreaIndicators.DropIndicator.Floater.Interact();
		RunUntilIdle();

		Plant crop = Game.ExteriorWorldData.FarmDataLayer[65, 41].Crop;
		Assert.Equal("ARTICHOKE", crop.ID);
		Assert.Same(crop, Game.ExteriorWorldData.ObjectTileDataLayer[65, 41].EntityObject);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
	}
}
