/// <summary>
/// A door variant whose Start applies the layer offset to DestPosition and checks it, but spawns no
/// partner. Its own TransitionAndTeleport always lands the player at DestPosition, using camera
/// transitions 16 then 1, with no equipment handling, door animation or audio. Its trigger ignores
/// LinkedWorld.
/// </summary>
public class DoorInside : Door
{
	private void Start()
	{
		// Here the layer is set before the offset and the position check.
		base.gameObject.layer = 11;
		DestPosition += Constants.WORLD_OFFSET_VECTOR * Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).Layer;
		if (DestPosition == UnityEngine.Vector3.zero || (DestPosition.x < 1f && DestPosition.z < 1f))
		{
			UnityEngine.Debug.LogError(string.Format("[Door Name={0}, Parent={1}, LinkedWorld={2}] No position assigned", base.gameObject.name, (base.transform.parent != null) ? base.transform.parent.name : "NULL", LinkedWorld));
		}
	}

	protected override void OnTriggerEnter(UnityEngine.Collider otherCollider)
	{
		// Unlike Door, this starts for any LinkedWorld value and never calls base.OnTriggerEnter.
		if (otherCollider.gameObject.layer == 10 && !Manager<GameManager>.Instance.Player.IsInactive && otherCollider.gameObject.GetComponent<Teleportable>().Ready)
		{
			StartCoroutine(TransitionAndTeleport());
		}
	}

	protected override void EnterBuilding(UnityEngine.GameObject origin = null)
	{
		if (origin != null && origin.layer == 10 && origin.GetComponent<Teleportable>().Ready)
		{
			StartCoroutine(TransitionAndTeleport());
		}
		// This is Door.EnterBuilding with a null origin, so it starts no second transition and
		// only passes on to its own base.
		base.EnterBuilding();
	}

	/// <summary>
	/// Follows the same order as Door's version but has no entering branch, teleports only to
	/// DestPosition and restores no stashed equipment.
	/// </summary>
	private System.Collections.IEnumerator TransitionAndTeleport()
	{
		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
		Manager<GameManager>.Instance.Player.Speed = 0f;
		Manager<GameManager>.Instance.Player.SetWalking();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;
		Manager<GameManager>.Instance.Player.StartLinearWalk(3f);
		((CircleTransition)Manager<MenuManager>.Instance.Get<Transition>("CircleTransition")).TargetWorld = LinkedWorld;
		Manager<MenuManager>.Instance.Set<Transition>("CircleTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[16], Manager<GameManager>.Instance.Player.CachedTransform.position);
		yield return new UnityEngine.WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		Manager<GameManager>.Instance.Player.gameObject.GetComponent<Teleportable>().Teleport(DestPosition, DestEulerAngles);
		Manager<GameManager>.Instance.Player.UpdateSpeed();
		Manager<GameManager>.Instance.Player.World3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld);
		Manager<AchievementsManager>.Instance.HandleWorldVisited(LinkedWorld);
		// Polls each frame until the circle transition completes, then starts a linear walk of 1.2
		// before the follow-target camera transition.
		while (!Manager<MenuManager>.Instance.Transitions.Current.Complete)
		{
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime);
		}
		Manager<GameManager>.Instance.Player.StartLinearWalk(1.2f);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[1], Manager<GameManager>.Instance.Player.CachedTransform);
		yield return new UnityEngine.WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		Manager<GameManager>.Instance.Player.HandlePath.ResetNavigation();
	}
}
