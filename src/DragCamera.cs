/// <summary>
/// Pans the world-map camera by dragging. A helper "Target" transform sits distance units ahead of
/// the camera. Drag deltas move the target, and the camera is placed behind it using the rotation
/// captured at touch start. The WorldMapBoundaries entry picked through TargetWorld clamps the
/// result. UpdateInitial must run before panning, since it creates the target.
/// </summary>
public class DragCamera : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform target;

	private UnityEngine.Quaternion rotation;

	private UnityEngine.Vector3 position;

	private UnityEngine.Vector3 previousPosition;

	private UnityEngine.Vector3 targetPosition;

	private float dpiFactor;

	private WorldMapBoundaries bounds;

	private World3D.Worlds targetWorld;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<WorldMapBoundaries> boundaries = new System.Collections.Generic.List<WorldMapBoundaries>();

	private float distance = 5f;

	[UnityEngine.SerializeField]
	private float panSpeed = 18f;

	public World3D.Worlds TargetWorld
	{
		set
		{
			targetWorld = value;
			// Find returns null when no entry matches the world, and then no clamping is applied.
			bounds = boundaries.Find(delegate(WorldMapBoundaries b)
			{
				return b.World == targetWorld;
			});
		}
	}

	private void Awake()
	{
		// Scale relative to 132 dpi, so 264 dpi gives 2. An unreported dpi of 0 falls back to 1.
		dpiFactor = ((!(UnityEngine.Screen.dpi > 0f)) ? 1f : (UnityEngine.Screen.dpi / 132f));
	}

	public void UpdateInitial()
	{
		if (target == null)
		{
			target = new UnityEngine.GameObject("Target").transform;
		}
		// Re-anchors the target straight ahead of the camera on each new touch, so a drag starts
		// from the current view.
		target.position = base.transform.position + base.transform.forward * distance;
		position = base.transform.position;
		rotation = base.transform.rotation;
		UpdatePosition(true);
	}

	private void LateUpdate()
	{
		if (Manager<GameManager>.Instance.InputSystem.TouchBegan())
		{
			UpdateInitial();
		}
		if (target != null)
		{
			UpdatePosition();
		}
		if (Manager<GameManager>.Instance.InputSystem.TouchEnded())
		{
			// Clears the first touch slot once its touch has ended.
			Manager<GameManager>.Instance.InputSystem.Touches[0] = null;
		}
	}

	private void UpdatePosition(bool ignoreEqual = false)
	{
		UnityEngine.Vector3 vector = position;
		previousPosition = target.position;
		if (!Manager<MenuManager>.Instance.PopupActive && UnityEngine.Input.GetMouseButton(0))
		{
			target.rotation = base.transform.rotation;
			// Deltas are negated so the view moves against the drag direction. Vertical components
			// are zeroed so panning stays level.
			UnityEngine.Vector3 vector2 = UnityEngine.Vector3.right * (0f - Manager<GameManager>.Instance.InputSystem.DeltaPositionX) * panSpeed;
			vector2.y = 0f;
			target.Translate(vector2);
			UnityEngine.Vector3 vector3 = base.transform.up * (0f - Manager<GameManager>.Instance.InputSystem.DeltaPositionY) * panSpeed;
			vector3.y = 0f;
			target.Translate(vector3, UnityEngine.Space.Self);
		}
		targetPosition = target.position;
		if (ignoreEqual || previousPosition != targetPosition)
		{
			// The camera keeps the height it had before this update and follows the target only
			// horizontally.
			position = target.position - rotation * UnityEngine.Vector3.forward * distance;
			position.y = vector.y;
			if (bounds != null)
			{
				// Bounds may clamp the camera and put the target's x or z back to where they were.
				bounds.UpdatePositions(ref targetPosition, ref position, previousPosition, targetWorld);
			}
		}
		target.position = targetPosition;
		base.transform.position = position;
	}
}
