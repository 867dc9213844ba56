using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The field work after the intro: digging with the shovel and its daily finds, interacting with
/// an item and a sign, walking (a tap along the A* path, the keyboard, the zoom) and the debug step
/// of the start. Ploughing is tested with farming in ActionTests.
/// </summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// A new game played through the intro: the player stands on the beach, the shovel and the rake
	/// in the equipment.
	/// </summary>
	private static void PlayToTheBeach()
	{
		StartOwned();
		Play();
		PlayIntro();
	}

	/// <summary>
	/// Presses the key, then runs frames until the player has equipped and used the tool and is
	/// idle again, closing any popup.
	/// </summary>
	private static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
		RunThrough(() => !Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Updating && Player.Mode == Character.Modes.Idle && !Player.IsInactive);
	}

	/// <summary>
	/// Played to the beach, the player taps a beach tile and walks there, so the shovel digs near
	/// him rather than at the last tile clicked in the intro (the guide's, left when she wanders),
	/// then presses the shovel's key.
	/// </summary>
	private static void DigOnTheBeach()
	{
		PlayToTheBeach();
		Tap(new Vector3(74f, 0f, 46f));
		Press(KeyCode.Alpha1);
	}

	[Fact]
	public void DiggingWithTheShovelOpensAHoleAndDiggingAgainFillsItIn()
	{
		DigOnTheBeach();
		Hole hole = Assert.Single(Game.HoleSystem.Objects);
		Vector3 spot = hole.CachedTransform.position;
		Assert.Equal("SHOVEL", Player.EquipedItem.ID);
		Assert.Same(hole, Game.ExteriorWorldData.ObjectTileDataLayer[(int)spot.x, (int)spot.z].HoleObject);

		Press(KeyCode.Space);
		Assert.Empty(Game.HoleSystem.Objects);
		Assert.Null(Game.ExteriorWorldData.ObjectTileDataLayer[(int)spot.x, (int)spot.z]);
	}

	[Fact]
	public void DiggingFindsNoMoreThanTwoBugsOrShellsADay()
	{
		DigOnTheBeach();
		for (int digs = 0; Manager<DataManager>.Instance.DiggingEvents < Constants.MAX_DIGGING_EVENTS; digs++)
		{
			Assert.True(digs < 400);
			Press(KeyCode.Space);
		}
		int shells = Game.ItemSystem.Inventory.TotalStacks();

		for (int digs = 0; digs < 30; digs++)
		{
			Press(KeyCode.Space);
		}
		Assert.Equal(Constants.MAX_DIGGING_EVENTS, Manager<DataManager>.Instance.DiggingEvents);
		Assert.Equal(shells, Game.ItemSystem.Inventory.TotalStacks());
	}

	[Fact]
	public void InteractingWithAShellWalksToItAndPicksItUp()
	{
		PlayToTheBeach();
		Item shell = Game.ItemSystem.Objects.Find(i => i.ID == "SHELL");

		Player.InteractWithEntity(shell);
		RunUntil(() => Player.Mode == Character.Modes.HandlingAction);
		Assert.Equal(Character.Actions.PickingUp, Player.Action);
		RunUntil(() => Game.ItemSystem.Inventory.Objects.Contains(shell));
	}

	[Fact]
	public void ReadingTheNoteSignOpensItsMessageAndWalkingAwayLeavesItsFloaterForTheShells()
	{
		PlayToTheBeach();
		Tap(new Vector3(66f, Player.CachedTransform.position.y, 34f));
		RunUntil(() => Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey("READ"));
		Player.AreaIndicators.InteractionIndicator.Floaters["READ"].Interact();

		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is TutorialMessage);
		Assert.Equal(Character.Modes.Interacting, Player.Mode);
		Assert.Equal("NoteMuseum", Manager<MenuManager>.Instance.Messages.Current.GetComponentInChildren<LocalizedObject>().FileName);

		// The player takes no input in the frame after a message closes.
		Manager<MenuManager>.Instance.Messages.Current.Continue();
		Host.Step();
		Tap(new Vector3(74f, Player.CachedTransform.position.y, 34f));
		Assert.Equal(Character.Modes.Idle, Player.Mode);
		Assert.DoesNotContain(Player.CollidingEntities, e => e.ID == "NOTE_SIGN_MUSEUM");
		Assert.False(Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey("READ"));

		Item shell = Game.ItemSystem.Objects.Find(i => i.ID == "SHELL");
		Tap(new Vector3(67f, Player.CachedTransform.position.y, 32f));
		RunUntil(() => Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey("PICKUP"));
		Assert.False(Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey("READ"));
		Assert.Same(shell, Player.AreaIndicators.InteractionIndicator.Floaters["PICKUP"].Entity);
		Player.AreaIndicators.InteractionIndicator.Floaters["PICKUP"].Interact();
		RunUntil(() => Game.ItemSystem.Inventory.Objects.Contains(shell));
	}

	[Fact]
	public void TapsWalkAlongTheAstarPathAroundTheSignAndUpBesideIt()
	{
		PlayToTheBeach();
		Tap(new Vector3(70f, 0f, 34f));
		Bounds sign = Game.EntitySystem.Objects.Find(e => e.ID == "NOTE_SIGN_MUSEUM").CollisionData.Collider.bounds;

		Tap(new Vector3(63f, 0f, 34f));
		Assert.DoesNotContain(Player.HandlePath.PathNodes, p => Inside(sign, p));
		Assert.True(Player.CachedTransform.position.x < sign.min.x - 2f);

		Tap(new Vector3(66f, 0f, 34f));
		Assert.False(Inside(sign, Player.CachedTransform.position));
		Assert.True(Flat(Player.CachedTransform.position - sign.center).magnitude < 1.5f);
	}

	[Fact]
	public void KeyboardWalksAndShiftRuns()
	{
		PlayToTheBeach();
		Vector3 start = Player.CachedTransform.position;
		Input.SetKey(KeyCode.W, true);
		Host.Run(30);
		Vector3 walked = Player.CachedTransform.position - start;
		Assert.Equal(Character.CharacterStates.Walking, Player.CharacterState);

		Input.SetKey(KeyCode.LeftShift, true);
		start = Player.CachedTransform.position;
		Host.Run(30);
		Vector3 ran = Player.CachedTransform.position - start;
		Assert.Equal(Character.CharacterStates.Running, Player.CharacterState);

		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);
		Host.Run(30);
		Assert.Equal(Character.CharacterStates.Idle, Player.CharacterState);
		Assert.True(walked.x < 0f && walked.z > 0f);
		Assert.True(ran.magnitude > walked.magnitude * 1.5f);
	}

	[Fact]
	public void MouseWheelZoomStaysWithinTheProfileBounds()
	{
		PlayToTheBeach();
		BuildProfile profile = BuildProfile.Instance;
		float distance = CameraDistance();

		Input.SetAxis("Mouse ScrollWheel", -5f);
		Host.Step();
		Assert.Equal(profile.Zooming.x, profile.TargetZooming);
		Host.Run(30);
		Assert.True(CameraDistance() > distance);

		Input.SetAxis("Mouse ScrollWheel", 5f);
		Host.Step();
		Assert.Equal(profile.Zooming.y, profile.TargetZooming);
		Host.Run(60);
		Assert.True(CameraDistance() < distance);
	}

	[Fact]
	public void TheShippedSteamBuildStartsWithoutTheDebugStep()
	{
		PlayToTheBeach();

		Assert.False(BuildProfile.Instance.HandleDebugging);
		Assert.Equal(0, Game.StructureSystem.PlayerHouse.StageIndex);
	}

	private static bool Inside(Bounds bounds, Vector3 point)
	{
		return point.x > bounds.min.x && point.x < bounds.max.x && point.z > bounds.min.z && point.z < bounds.max.z;
	}

	private static Vector3 Flat(Vector3 vector)
	{
		return new Vector3(vector.x, 0f, vector.z);
	}

	private static float CameraDistance()
	{
		return Vector3.Distance(Game.CameraSystem.GameCameraTransform.position, Player.CachedTransform.position);
	}
}
