/// <summary>
/// Links a building entrance to another world and moves the player between them with a camera move
/// and a circle screen transition. Start shifts DestPosition by the linked world's layer offset.
/// For a door with a nonzero LinkedWorld, Start also spawns a partner door in that world whose
/// positions point back at this door's first child. A trigger or an EnterBuilding call then runs
/// TransitionAndTeleport, which stops the player, plays door audio and animation on entry,
/// teleports mid-transition and then hands the camera back.
/// </summary>
public class Door : Entity
{
	public World3D.Worlds LinkedWorld;

	public UnityEngine.GameObject AnimatedDoor;

	public UnityEngine.Vector3 StartPosition = UnityEngine.Vector3.zero;

	public UnityEngine.Vector3 DestPosition = UnityEngine.Vector3.zero;

	public UnityEngine.Vector3 DestEulerAngles = UnityEngine.Vector3.zero;

	public string openDoorAnimation = "opendoor";

	/// <summary>
	/// The spawned counterpart in the linked world; the null check in Start keeps it to one per
	/// door.
	/// </summary>
	private Door partner;

	private void Start()
	{
		// Offsets DestPosition by WORLD_OFFSET_VECTOR times the linked world's Layer, so a Layer
		// of 2 adds the vector twice.
		DestPosition += Constants.WORLD_OFFSET_VECTOR * Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).Layer;
		// Counts as unassigned when it is zero or when both x and z are below 1; this only logs,
		// and Start carries on.
		if (DestPosition == UnityEngine.Vector3.zero || (DestPosition.x < 1f && DestPosition.z < 1f))
		{
			UnityEngine.Debug.LogError(string.Format("[Door Name={0}, Parent={1}, LinkedWorld={2}] No position assigned", base.gameObject.name, (base.transform.parent != null) ? base.transform.parent.name : "NULL", LinkedWorld));
		}
		if (LinkedWorld != 0 && partner == null)
		{
			// Built from the BUILDING_DOOR prefab; the lines below read its first child, so the
			// prefab needs at least one child.
			partner = UnityEngine.Object.Instantiate(GameResources.GetGameObject("BUILDING_DOOR")).GetComponent<Door>();
			partner.CachedTransform.position = DestPosition;
			partner.CachedTransform.GetChild(0).position += new UnityEngine.Vector3(0f, 0f, 1f);
			partner.CachedTransform.parent = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).ObjectHolder.transform;
			// The partner links back to World, so its own trigger starts the trip out.
			partner.LinkedWorld = World3D.Worlds.World;
			// A StartPosition already set on the prefab is kept; DestPosition and the rotation
			// always come from this door's first child.
			if (partner.StartPosition == UnityEngine.Vector3.zero)
			{
				partner.StartPosition = base.transform.GetChild(0).position;
			}
			partner.DestPosition = base.transform.GetChild(0).position;
			partner.DestEulerAngles = base.transform.GetChild(0).eulerAngles;
			// On entry the player lands half a unit behind the partner's child along its forward
			// axis, and DestPosition sits one unit ahead of it; for example, a child at (100,0,50)
			// facing +z gives StartPosition (100,0,49.5) and DestPosition (100,0,51).
			StartPosition = partner.CachedTransform.GetChild(0).position - partner.CachedTransform.GetChild(0).forward * 0.5f;
			DestPosition = partner.CachedTransform.GetChild(0).position + partner.CachedTransform.GetChild(0).forward;
			DestEulerAngles = partner.CachedTransform.GetChild(0).eulerAngles;
			// With that example, the linked world's DoorPosition becomes (100,0,48).
			Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).DoorPosition = DestPosition + new UnityEngine.Vector3(0f, 0f, -3f);
		}
		base.gameObject.layer = 11;
	}

	protected override void OnTriggerEnter(UnityEngine.Collider otherCollider)
	{
		// Starts the trip only for a layer 10 collider with a Ready Teleportable, only while the
		// player is active, and only on a door leading to World.
		if (otherCollider.gameObject.layer == 10 && LinkedWorld == World3D.Worlds.World && !Manager<GameManager>.Instance.Player.IsInactive && otherCollider.gameObject.GetComponent<Teleportable>().Ready)
		{
			StartCoroutine(TransitionAndTeleport());
		}
		// Base trigger handling runs for any door with a nonzero LinkedWorld, whether or not a
		// transition started.
		if (LinkedWorld != 0)
		{
			base.OnTriggerEnter(otherCollider);
		}
	}

	protected override void EnterBuilding(UnityEngine.GameObject origin = null)
	{
		// Only a passed origin starts the entering trip; base.EnterBuilding is still called,
		// without origin, either way.
		if (origin != null && origin.layer == 10 && origin.GetComponent<Teleportable>().Ready)
		{
			StartCoroutine(TransitionAndTeleport(true));
		}
		base.EnterBuilding();
	}

	private System.Collections.IEnumerator TransitionAndTeleport(bool enterStructure = false)
	{
		Player playerComponent = Manager<GameManager>.Instance.Player;
		playerComponent.AreaIndicators.ClearIndicators();
		playerComponent.Speed = 0f;
		playerComponent.SetWalking();
		// When entering with an item equipped, the item is stashed in DisabledEquipment and
		// unequipped, then the coroutine waits for the current animation plus 0.05 s.
		if (enterStructure && playerComponent.EquipedItem != null)
		{
			playerComponent.DisabledEquipment = playerComponent.EquipedItem;
			playerComponent.DisabledEquipment.Unequip();
			yield return new UnityEngine.WaitForSeconds(playerComponent.AnimationComponent.Length(playerComponent.AnimationComponent.Current) + 0.05f);
		}
		// One last Follow runs before following is switched off; the camera transitions below
		// drive the camera until it is re-enabled.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;
		if (enterStructure)
		{
			if (AnimatedDoor != null)
			{
				AnimatedDoor.GetComponent<UnityEngine.Animation>().Play("openclosefront");
				// The clip and its delay depend on the linked world; the player house switches
				// clips once its StageIndex is above 1.
				switch (LinkedWorld)
				{
				case World3D.Worlds.Playerhouse:
					if (Manager<GameManager>.Instance.StructureSystem.PlayerHouse.StageIndex > 1)
					{
						Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-huis", 0.2f);
					}
					else
					{
						Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-tent", 0.1f);
					}
					break;
				case World3D.Worlds.Shop:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-store", 0.2f);
					break;
				case World3D.Worlds.Tent:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-tent", 0.1f);
					break;
				default:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-huis", 0.2f);
					break;
				}
			}
			yield return new UnityEngine.WaitForSeconds(playerComponent.OpenDoor(openDoorAnimation));
		}
		playerComponent.StartLinearWalk(3f);
		((CircleTransition)Manager<MenuManager>.Instance.Get<Transition>("CircleTransition")).TargetWorld = LinkedWorld;
		Manager<MenuManager>.Instance.Set<Transition>("CircleTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		// Trips to World use camera transitions 4 then 5; trips to any other world use 0 then 1.
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[(LinkedWorld == World3D.Worlds.World) ? 4 : 0], playerComponent.CachedTransform.position);
		yield return new UnityEngine.WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		// Going out lands at DestPosition and going in lands at StartPosition, both with
		// DestEulerAngles.
		if (LinkedWorld == World3D.Worlds.World)
		{
			playerComponent.gameObject.GetComponent<Teleportable>().Teleport(DestPosition, DestEulerAngles);
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(false);
		}
		else
		{
			playerComponent.gameObject.GetComponent<Teleportable>().Teleport(StartPosition, DestEulerAngles);
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside();
		}
		playerComponent.UpdateSpeed();
		playerComponent.World3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld);
		Manager<AchievementsManager>.Instance.HandleWorldVisited(LinkedWorld);
		// Polls once per frame until the circle transition reports Complete.
		while (!Manager<MenuManager>.Instance.Transitions.Current.Complete)
		{
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime);
		}
		playerComponent.StartLinearWalk((LinkedWorld == World3D.Worlds.World) ? 1f : 1.2f);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[(LinkedWorld == World3D.Worlds.World) ? 5 : 1], playerComponent.CachedTransform);
		yield return new UnityEngine.WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		playerComponent.HandlePath.ResetNavigation();
		// On a trip without enterStructure, stashed equipment returns once the player stops
		// moving, but only if nothing else is equipped; the stash is cleared either way.
		if (!enterStructure && playerComponent.DisabledEquipment != null)
		{
			while (playerComponent.IsMoving)
			{
				yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime);
			}
			if (playerComponent.EquipedItem == null)
			{
				playerComponent.DisabledEquipment.Equip(wield: false);
			}
			playerComponent.DisabledEquipment = null;
		}
	}
}
