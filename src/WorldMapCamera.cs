/// <summary>
/// Shows or hides the world-map camera. Showing it picks the drag bounds for a world and places the
/// camera with the outdoor settings for World, or the indoor settings for any other world.
/// Component references are cached on the first UpdateCamera call.
/// </summary>
public class WorldMapCamera : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private WorldMapCameraOption outdoorCamera;

	[UnityEngine.SerializeField]
	private WorldMapCameraOption indoorCamera;

	private UnityEngine.Transform cachedTransform;

	private UnityEngine.Camera cachedCamera;

	private DragCamera dragCamera;

	public UnityEngine.Camera CachedCamera
	{
		get
		{
			return cachedCamera;
		}
	}

	public void UpdateCamera(bool isActive, UnityEngine.Vector3 focusedPosition = default(UnityEngine.Vector3), World3D.Worlds targetWorld = World3D.Worlds.World)
	{
		if (cachedTransform == null)
		{
			cachedTransform = base.transform;
		}
		if (cachedCamera == null)
		{
			cachedCamera = GetComponent<UnityEngine.Camera>();
		}
		if (dragCamera == null)
		{
			dragCamera = GetComponent<DragCamera>();
		}
		if (isActive)
		{
			// A zero focus means center on the player, and the passed world is replaced by the
			// player's.
			if (focusedPosition == UnityEngine.Vector3.zero)
			{
				focusedPosition = Manager<GameManager>.Instance.Player.CachedTransform.position;
				targetWorld = Manager<GameManager>.Instance.Player.World3D.World;
			}
			dragCamera.TargetWorld = targetWorld;
			if (targetWorld == World3D.Worlds.World)
			{
				outdoorCamera.ApplySettings(cachedTransform, cachedCamera, focusedPosition);
			}
			else
			{
				indoorCamera.ApplySettings(cachedTransform, cachedCamera, focusedPosition);
			}
		}
		// Hiding skips all placement and only deactivates the object.
		base.gameObject.SetActive(isActive);
	}

	public void UpdateDragCamera()
	{
		// Relies on UpdateCamera having already cached dragCamera.
		dragCamera.UpdateInitial();
	}
}
