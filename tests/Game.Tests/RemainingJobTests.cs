using UnityEngine;
using Xunit;

/// <summary>
/// From the program's start and the end of the intro: the world map (job 12).
/// </summary>
public class RemainingJobTests : GameTest
{
	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	private static Player Player
	{
		get { return Manager<GameManager>.Instance.Player; }
	}

	/// <summary>
	/// The scene's caught-bug popup (for the museum test, which reads an exhibit with it).
	/// </summary>
	internal static BugCaughtPopup BugCaughtPopup()
	{
		return (BugCaughtPopup)Menus.Get<Popup>("BugCaughtPopup");
	}

	/// <summary>
	/// Starts a new game and plays the intro through.
	/// </summary>
	private static void StartPlaying()
	{
		StartOwned();
		Play();
		PlayIntro();
	}

	[Fact]
	public void WorldMapButtonShowsTheMapOverThePlayerAndEscapeLeavesIt()
	{
		StartPlaying();

		Menus.InGameMenu.transform.Find("Anchor_BottomLeft/WorldMapButton").GetComponent<WorldMapButton>().ZoomIn();

		Assert.Same(Menus.WorldMapMenu, Menus.Menus.Current);
		Assert.False(Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.activeSelf);
		Transform camera = Menus.WorldMapMenu.WorldMapCamera.transform;
		float distance;
		Ray view = new Ray(camera.position, camera.forward);
		new Plane(Vector3.up, Vector3.zero).Raycast(view, out distance);
		Assert.Equal(Player.CachedTransform.position.x, view.GetPoint(distance).x, 2);
		Assert.Equal(Player.CachedTransform.position.z, view.GetPoint(distance).z, 2);
		Assert.True(Player.FloaterData.Floaters["Player"].transform.Find("BannerHolder/You").gameObject.activeSelf);

		Input.SetKey(KeyCode.Escape, true);
		Host.Step();
		Input.SetKey(KeyCode.Escape, false);
		Host.Step();

		Assert.Same(Menus.InGameMenu, Menus.Menus.Current);
		Assert.True(Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.activeSelf);
		Assert.False(camera.gameObject.activeSelf);
	}

	/// <summary>
	/// The player's tool (the new game's object map gives it).
	/// </summary>
	private static Item Tool(string id)
	{
		return Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(i => i.ID == id);
	}

	/// <summary>
	/// A short click on the ground at the world point.
	/// </summary>
	private static void Tap(Vector3 point)
	{
		Camera camera = Manager<GameManager>.Instance.CameraSystem.GameCamera;
		Input.SetMousePosition(camera.WorldToScreenPoint(point));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
	}

	[Fact]
	public void QuickEquipmentEquipsTheNetAndItsRefillIsPaidInPearls()
	{
		StartPlaying();
		Item net = Tool("NET");
		EquipmentButton button = Menus.InGameMenu.EquipmentButton;

		Menus.QuickEquipment.ToggleQuickMenu();
		Menus.QuickEquipment.FindButton(ItemEquipmentData.Actions.Catching).UpdateEquipment();
		RunUntil(() => !button.Updating);

		Assert.Same(net, Player.EquipedItem);
		Assert.Same(net, button.Item);
		Assert.False(Menus.QuickEquipment.Open);
		Assert.True(button.transform.Find("RefillButton").gameObject.activeSelf);
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;
		pearls.Add(3);
		button.Refill();
		Assert.Equal(2, pearls.Amount);
		Assert.False(button.transform.Find("RefillButton").gameObject.activeSelf);
	}

	[Fact]
	public void NetSwungAtTheButterflyOnTheDaisyCatchesIt()
	{
		StartPlaying();
		Input.SetKey(KeyCode.Alpha6, true);
		Host.Step();
		Input.SetKey(KeyCode.Alpha6, false);
		RunUntil(() => Player.EquipedItem != null && !Menus.InGameMenu.EquipmentButton.Updating);
		Player.InteractWithEntity(Manager<GameManager>.Instance.PlantSystem.Objects.Find(p => p.ID == "DAISY"));
		Insect bug = Manager<GameManager>.Instance.InsectSystem.ActiveInsects.Find(i => i.DestinationPlant != null);
		RunUntil(() =>
		{
			if (Player.Mode == Character.Modes.Idle && !Player.IsInactive)
			{
				Tap(bug.CachedTransform.position);
			}
			return Manager<GameManager>.Instance.InsectSystem.WithinCatchZone(Player.CachedTransform.position) != Vector3.zero;
		}, 3000);
		int xp = Manager<LevelManager>.Instance.XP;

		Menus.FloaterObjects.InteractionButtons["Equipment"].Interact();
		RunUntil(() => Menus.Popups.Current is BugCaughtPopup);

		Assert.Contains(Manager<GameManager>.Instance.ItemSystem.Inventory.Objects, i => i.ID == "BUTTERFLY");
		Assert.Equal(xp + 5 + 1, Manager<LevelManager>.Instance.XP);
		Assert.DoesNotContain(bug, Manager<GameManager>.Instance.InsectSystem.ActiveInsects);
		Assert.InRange(Manager<LeaderboardManager>.Instance.GetLocalRecord("Bug_BUTTERFLY"), 2f, 5f);
	}
}
