using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the game camera and switches off the renderers of world objects that are out of its
/// view, switching them back on when they come into view. Objects are registered when they are
/// placed and removed when they leave the world.
/// </summary>
public class CameraHider : MonoBehaviour
{
	/// <summary>
	/// How far outside the viewport (in viewport units) an object still counts as in view.
	/// </summary>
	[SerializeField]
	private float margin = 0.25f;

	private Camera cachedCamera;
	private Transform cachedTransform;
	private List<Transform> hideableObjects = new List<Transform>();
	private Dictionary<Transform, List<Renderer>> hiddenRenderers = new Dictionary<Transform, List<Renderer>>();
	private Vector3 lastPosition;
	private Quaternion lastRotation;

	private void Awake()
	{
		cachedCamera = GetComponent<Camera>();
		cachedTransform = transform;
	}

	public void AddObject(Transform hideableObject)
	{
		if (hideableObject == null || hideableObjects.Contains(hideableObject))
		{
			return;
		}

		hideableObjects.Add(hideableObject);
		UpdateObject(hideableObject);
	}

	/// <summary>
	/// Stops watching the object and shows whatever was hidden of it.
	/// </summary>
	public void RemoveObject(Transform hideableObject)
	{
		if (hideableObject == null)
		{
			return;
		}

		Show(hideableObject);
		hideableObjects.Remove(hideableObject);
	}

	/// <summary>
	/// Hides or shows every watched object by whether the camera sees it.
	/// </summary>
	public void CheckHideableObjects()
	{
		hideableObjects.RemoveAll(o => o == null);

		for (int i = 0; i < hideableObjects.Count; i++)
		{
			UpdateObject(hideableObjects[i]);
		}

		lastPosition = cachedTransform.position;
		lastRotation = cachedTransform.rotation;
	}

	private void LateUpdate()
	{
		if (cachedTransform.position != lastPosition || cachedTransform.rotation != lastRotation)
		{
			CheckHideableObjects();
		}
	}

	private void UpdateObject(Transform hideableObject)
	{
		if (cachedCamera == null)
		{
			return;
		}

		Vector3 viewportPoint = cachedCamera.WorldToViewportPoint(hideableObject.position);
		bool inView = viewportPoint.z > 0 && viewportPoint.x > -margin && viewportPoint.x < 1 + margin && viewportPoint.y > -margin && viewportPoint.y < 1 + margin;

		if (inView)
		{
			Show(hideableObject);
		}
		else
		{
			Hide(hideableObject);
		}
	}

	private void Hide(Transform hideableObject)
	{
		if (hiddenRenderers.ContainsKey(hideableObject))
		{
			return;
		}

		List<Renderer> renderers = new List<Renderer>();
		foreach (Renderer renderer in hideableObject.GetComponentsInChildren<Renderer>())
		{
			if (renderer.enabled)
			{
				renderer.enabled = false;
				renderers.Add(renderer);
			}
		}
		hiddenRenderers.Add(hideableObject, renderers);
	}

	private void Show(Transform hideableObject)
	{
		if (!hiddenRenderers.ContainsKey(hideableObject))
		{
			return;
		}

		foreach (Renderer renderer in hiddenRenderers[hideableObject])
		{
			if (renderer != null)
			{
				renderer.enabled = true;
			}
		}
		hiddenRenderers.Remove(hideableObject);
	}
}
