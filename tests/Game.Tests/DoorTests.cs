/*
 * Walks the player into the player house through its door and back out, checks that a tap then
 * moves him, and checks that the VIP door shows a DLC message instead of letting him in. Each
 * RunThrough waits for the world change, an active player, the end of the camera transition and an
 * empty transition menu, because the positions are only final once all four hold.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Buildings: the player walks in through the player house's door and out again, and a tap then
/// walks him on; the VIP door asks for the Platypus DLC.
/// </summary>
public class DoorTests : GameTest
{
	[Fact]
	public void ThePlayerWalksIntoThePlayerhouseAndOutAgainAndOnAndTheVipDoorAsksForTheDlc()
	{
		StartOwned();
		Play();
		PlayIntro();

		Tap(Game.EntitySystem.Objects.Find(e => e.ID == "PLAYERHOUSE_DOOR").CachedTransform.position);
		RunThrough(() => Player.World3D.World == World3D.Worlds.Playerhouse && !Player.IsInactive && !Game.CameraSystem.IsTransitioning && Menus.Transitions.Current == null);
		Assert.InRange(Player.CachedTransform.position.x, 145f, 154f);
		Assert.InRange(Player.CachedTransform.position.z, 36f, 45f);

		// Holding S walks the player back out through the door until the outside world is loaded.
		Input.SetKey(KeyCode.S, true);
		RunThrough(() => Player.World3D.World == World3D.Worlds.World && !Player.IsInactive && !Game.CameraSystem.IsTransitioning && Menus.Transitions.Current == null);
		Input.SetKey(KeyCode.S, false);
		Assert.InRange(Player.CachedTransform.position.x, 71f, 73f);
		Assert.InRange(Player.CachedTransform.position.z, 65f, 67f);

		// The player should end within one unit of the tapped point (68, 64), with the camera
		// following him again.
		Tap(new Vector3(68f, 0f, 64f));
		Assert.Equal(World3D.Worlds.World, Player.World3D.World);
		Assert.True(Game.CameraSystem.GameCameraFollow.enabled);
		Assert.InRange(Player.CachedTransform.position.x, 67f, 69f);
		Assert.InRange(Player.CachedTransform.position.z, 63f, 65f);

		Assert.Null(Menus.Messages.Current);
		Tap(Game.EntitySystem.Objects.Find(e => e.ID == "VIP_DOOR").CachedTransform.position);
		Assert.Equal("DownloadPlatypusDLC", Assert.IsType<FeedbackMessage>(Menus.Messages.Current).GetComponentInChildren<LocalizedObject>().FileName);
		Assert.Equal(World3D.Worlds.World, Player.World3D.World);
	}
}
