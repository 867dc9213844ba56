using UnityEngine;

/// <summary>
/// Something the tutorial's interface arrow points at: an entity (an NPC, an object) or a position
/// in one of the worlds.
/// </summary>
public class TutorialInterfaceArrowTarget
{
	public enum TargetTypes
	{
		Entity,
		Position
	}

	private TargetTypes targetType;
	private Entity targetEntity;
	private Vector3 targetPosition;
	private World3D.Worlds targetWorld;

	public TutorialInterfaceArrowTarget(Entity entity)
	{
		targetType = TargetTypes.Entity;
		targetEntity = entity;
	}

	public TutorialInterfaceArrowTarget(Vector3 position, World3D.Worlds world)
	{
		targetType = TargetTypes.Position;
		targetPosition = position;
		targetWorld = world;
	}

	public TargetTypes TargetType
	{
		get { return targetType; }
	}

	public Entity TargetEntity
	{
		get { return targetEntity; }
	}

	public Vector3 TargetPosition
	{
		get { return targetPosition; }
	}

	/// <summary>
	/// Euler angles that turn the arrow's up axis from the player towards the target on screen.
	/// A position in another world than the player's, or a removed entity, leaves the arrow
	/// pointing up.
	/// </summary>
	public Vector3 ReturnRotation()
	{
		Player player = Manager<GameManager>.Instance.Player;
		Vector3 target;

		if (targetType == TargetTypes.Entity)
		{
			if (targetEntity == null)
			{
				return Vector3.zero;
			}

			target = targetEntity.CenterPosition;
		}
		else
		{
			if (player.World3D != null && player.World3D.World != targetWorld)
			{
				return Vector3.zero;
			}

			target = targetPosition;
		}

		Camera camera = Manager<GameManager>.Instance.CameraSystem.GameCamera;
		Vector3 direction = camera.WorldToScreenPoint(target) - camera.WorldToScreenPoint(player.CenterPosition);

		return new Vector3(0f, 0f, Mathf.Atan2(-direction.x, direction.y) * Mathf.Rad2Deg);
	}
}
