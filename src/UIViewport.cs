using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync its camera rectangle to be on the same world space rectangle as the object.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1.0f;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = UnityEngine.Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points become 0..1 viewport units. Y starts at bottomRight because screen y
			// grows upward. With width 1000 and x from 200 to 600, x is 0.2 and width is 0.4.
			Rect rect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height,
				(bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
			float height = fullSize * rect.height;

			// Values are only assigned when they differ, so unchanged frames leave the camera
			// untouched.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != height) mCam.orthographicSize = height;
		}
	}
}
