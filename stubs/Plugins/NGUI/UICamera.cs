// Stands in for NGUI's UICamera: the camera that sends UI events, and the pointer state the host sets.
using UnityEngine;

/// <summary>
/// Sits on a camera that draws UI. Nothing is rendered here, so the UI object under the pointer is
/// state the host sets; the position of the last touch is read from the host's input each frame.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Screen position of the last touch or click.
	/// </summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	/// <summary>
	/// The UI object under the pointer, or null.
	/// </summary>
	public static GameObject hoveredObject;

	/// <summary>
	/// The UI object that has the keyboard focus, or null.
	/// </summary>
	public static GameObject selectedObject;

	private Camera mCam;

	/// <summary>
	/// The camera on the same object.
	/// </summary>
	public Camera cachedCamera
	{
		get
		{
			if (this.mCam == null)
			{
				this.mCam = this.GetComponent<Camera>();
			}
			return this.mCam;
		}
	}

	/// <summary>
	/// Handles the pointer as NGUI's camera does each frame: the last touch position follows the
	/// first touch the host sets, or else the mouse.
	/// </summary>
	private void Update()
	{
		lastTouchPosition = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
	}

	/// <summary>
	/// Whether a UI object is hit at the screen position: true when the host has an active UI object
	/// under the pointer and the position lies within the viewport of an enabled UI camera.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		if (hoveredObject == null || !hoveredObject.activeInHierarchy)
		{
			return false;
		}
		foreach (UICamera uiCamera in Object.FindObjectsOfType<UICamera>())
		{
			Camera cam = uiCamera.cachedCamera;
			if (!uiCamera.enabled || cam == null || !cam.enabled)
			{
				continue;
			}
			Rect rect = cam.rect;
			float x = inPos.x / Screen.width;
			float y = inPos.y / Screen.height;
			if (x >= rect.xMin && x <= rect.xMax && y >= rect.yMin && y <= rect.yMax)
			{
				return true;
			}
		}
		return false;
	}
}
