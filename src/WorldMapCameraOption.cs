/// <summary>
/// Places a camera from serialized offset, angles and field of view. It then slides the camera
/// horizontally so its forward ray meets the y=0 plane exactly below the focus point.
/// </summary>
[System.Serializable]
public class WorldMapCameraOption
{
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 positionOffset = new UnityEngine.Vector3(0f, 20f, 0f);

	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 eulerAngles = new UnityEngine.Vector3(63f, 0f, 0f);

	[UnityEngine.SerializeField]
	private float fieldOfView = 60f;

	public void ApplySettings(UnityEngine.Transform transform, UnityEngine.Camera camera, UnityEngine.Vector3 focusedPosition)
	{
		// Height is the absolute offset y, not added to the focus height.
		transform.position = new UnityEngine.Vector3(focusedPosition.x + positionOffset.x, positionOffset.y, focusedPosition.z + positionOffset.z);
		transform.eulerAngles = eulerAngles;
		camera.fieldOfView = fieldOfView;
		float enter;
		UnityEngine.Plane plane = new UnityEngine.Plane(UnityEngine.Vector3.up, UnityEngine.Vector3.zero);
		UnityEngine.Ray ray = new UnityEngine.Ray(transform.position, transform.forward);
		// If the forward ray misses the plane, such as when it points upward, the offset position
		// is kept as is.
		if (plane.Raycast(ray, out enter))
		{
			// With the defaults (height 20, pitch 63°), the ray hits about 10.2 units ahead in z,
			// so the camera is moved back by that much.
			UnityEngine.Vector3 vector = focusedPosition - ray.GetPoint(enter);
			transform.position = new UnityEngine.Vector3(transform.position.x + vector.x, transform.position.y, transform.position.z + vector.z);
		}
	}
}
