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
}
