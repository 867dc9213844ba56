using UnityEngine;
using Xunit;

/// <summary>
/// Buildings: the player goes in through the player house's door and out again.
/// </summary>
public class DoorTests : GameTest
{
	[Fact]
	public void ThePlayerEntersThePlayerhouseThroughItsDoorAndLeavesAgain()
	{
		StartOwned();
		Play();
		PlayIntro();
		Player player = Manager<GameManager>.Instance.Player;
		Door door = (Door)Manager<GameManager>.Instance.EntitySystem.Objects.Find(e => e.ID == "PLAYERHOUSE_DOOR");

		player.InteractWithEntity(door);
		RunUntil(() => player.World3D.World == World3D.Worlds.Playerhouse && !player.IsInactive && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning && Manager<MenuManager>.Instance.Transitions.Current == null, 3000);

		Vector3 inside = player.CachedTransform.position;
		Assert.InRange(inside.x, 145f, 154f);
		Assert.InRange(inside.z, 36f, 45f);

		Door partner = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(World3D.Worlds.Playerhouse).ObjectHolder.GetComponentInChildren<Door>();
		player.InteractWithEntity(partner);
		RunUntil(() => player.World3D.World == World3D.Worlds.World && Manager<MenuManager>.Instance.Transitions.Current == null, 3000);

		Assert.InRange(player.CachedTransform.position.x, 71f, 73f);
		Assert.InRange(player.CachedTransform.position.z, 41f, 43f);
	}
}
