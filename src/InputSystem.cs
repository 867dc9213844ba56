/*
 * Tracks pointer input from mouse button 0 and exposes it to other systems. Update records the
 * previous and current pointer positions, the press-down position, and a double-tap state.
 * LateUpdate clears that state once a double tap has registered or the tap timer completes. Screen
 * points become world points by casting a camera ray onto a plane supplied by the camera follow
 * system. Escape is handled by closing the topmost open UI layer in a fixed priority order.
 * UpdateTouches fills the touch array at most once per frame unless forced, and LateUpdate re-arms
 * it.
 */
using UnityEngine;

public class InputSystem : MonoBehaviour
{
	// Attributes
	private int tapCount;
	private bool doubleTapped;
	private bool touchesUpdatedThisFrame;
	private Vector3 mouseDownPosition = Vector3.zero;
	private Vector3 lastInputPosition = Vector3.zero;
	private Vector3 inputPosition = Vector3.zero;
	private int maxTouches = 5;
	private TouchData[] touches = new TouchData[5];
	/// <summary>
	/// Window for a double tap: CheckDoubleTap starts it on a first press, and LateUpdate clears
	/// the tap state once Complete reports true.
	/// </summary>
	private Timer tapTimer = new Timer(0.3f);
	private Vector3 firstTapScreenPosition = Vector3.zero;
	/// <summary>
	/// Compared against a squared distance in screen-normalised units (x/width, y/height); on a
	/// 1000x1000 screen, taps 30 px apart give 0.0009 and pass, while taps 40 px apart give 0.0016
	/// and fail.
	/// </summary>
	private float allowedTapDistance = 0.001f;
	private Vector3 cameraPlaneIntersection = Vector3.zero;
	
	// Properties
	public Vector3 MouseDownPosition
	{
		get { return mouseDownPosition; }
		set { mouseDownPosition = value; }
	}
	
	public Vector3 LastInputPosition
	{
		get { return lastInputPosition; }
		set { lastInputPosition = value; }
	}
	
	public Vector3 InputPosition
	{
		get { return inputPosition; }
		set { inputPosition = value; }
	}
	
	public int MaxTouches
	{
		get { return maxTouches; }
		set { maxTouches = value; }
	}
	
	public TouchData[] Touches
	{
		get { return touches; }
	}
	
	public bool DoubleTapped
	{
		get { return doubleTapped; }
	}
	
	public Vector3 CameraPlaneIntersection(bool update = true, bool forceUpdate = false, bool isWaterPlane = false, Vector3 alternatePosition = new Vector3())
	{
		// With update false the cached result of the last update is returned. An alternatePosition
		// equal to the zero vector means the mouse position is used instead.
		if (update)
		{
			// Intersection
			cameraPlaneIntersection = RaycastPlane((alternatePosition != new Vector3()) ? alternatePosition : Input.mousePosition, Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Plane(isWaterPlane));		
		}
		return cameraPlaneIntersection;
	}
	
	public Vector3 GetIntersection(Vector3 screenPosition)
	{
		return RaycastPlane(screenPosition, Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.RaycastPlane);
	}
	
	public bool TouchBegan()
	{
		return Input.GetMouseButtonDown(0);
	}
	
	public bool TouchingScreen()
	{
		return Input.GetMouseButton(0);
	}

	public float DeltaPositionX
	{
		get { return Input.GetAxis("Mouse X"); }
	}
	
	public float DeltaPositionY
	{
		get { return Input.GetAxis("Mouse Y"); }
	}
	
	/// <summary>
	/// The inverse of TouchingScreen, true while the button is not held.
	/// </summary>
	public bool NoTouch()
	{
		return !Input.GetMouseButton(0);
	}
	
	public bool TouchEnded()
	{
		return Input.GetMouseButtonUp(0);
	}
	
	public Vector3 GetStart(int touchIndex)
	{
		// Falls back to the press-down position when the slot holds no TouchData; touchIndex must
		// lie within the five-slot array.
		return touches[touchIndex] != null ? touches[touchIndex].OriginalPosition : mouseDownPosition;	
	}
	
	public Vector3 GetEnd(int touchIndex)
	{
		return touches[touchIndex] != null ? touches[touchIndex].EndPosition : Input.mousePosition;	
	}
	
	public bool MovedMouse(Vector3 startInputPosition)
	{
		// The threshold is 5 screen pixels between the given start and the current mouse position.
		return (Vector3.Distance(startInputPosition, GetInputPosition()) > 5f);	
	}
	
	private void LateUpdate()
	{
		// Reset tap
		if (tapCount == 2 || tapTimer.Complete(true))
		{
			tapTimer.Stop();
			tapCount = 0;
			doubleTapped = false;
		}
		
		// Reset touch update flag
		touchesUpdatedThisFrame = false;
	}
	
	private void UpdateTouches(bool forceUpdate)
	{
		// Add data for each touch
		if (forceUpdate || !touchesUpdatedThisFrame)
		{		
			// Loop through touches
			for (int i = 0; i < Mathf.Min(Input.touches.Length, touches.Length); ++i)
			{
				// Update last input position
				if (i == 0)
				{
					if (lastInputPosition == Vector3.zero) { lastInputPosition = Input.touches[0].position; }
					// Shifts the current position into the previous one before taking touch 0's
					// new position.
					lastInputPosition = inputPosition;
					inputPosition = Input.touches[0].position;
				}
	
				// Current touch
				Touch touch = Input.touches[i];
				
				// Within max touches
				if (touch.fingerId < maxTouches)
				{
					// Begin
					if (touch.phase == TouchPhase.Began)
					{
						touches[i] = new TouchData();
						touches[i].InitTouchData(touch);
					}
					else if (touches[i] != null) // Update
					{
						touches[i].UpdateTouchData(touch);
						
						// Ended touches keep their data with a flag; the slot is replaced only
						// when a new touch begins at that index.
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						{
							touches[i].TouchEnded = true;
						}
					}
				}
			}
			
			// Update this frame
			touchesUpdatedThisFrame = true;
		}
	}

	public Vector3 GetInputPosition()
	{
		return Input.mousePosition;
	}
	
	private void Update()
	{
		// On each frame a press is held after its first, lastInputPosition takes the previous
		// inputPosition and inputPosition the current mouse position; the press frame itself
		// changes neither.
		if (!TouchBegan() && TouchingScreen())
		{
			// Update last input position
			if (lastInputPosition == Vector3.zero) { lastInputPosition = Input.mousePosition; }
			lastInputPosition = inputPosition;
			inputPosition = Input.mousePosition;
		}
	
		// CheckDoubleTap compares against its own stored first-tap position, not
		// mouseDownPosition.
		if (TouchBegan())
		{
			// Update tap
			CheckDoubleTap();
			
			// Update mouse down position
			mouseDownPosition = Input.mousePosition;
		}

		// Back button
		HandleBackButton();
	}
	
	private void HandleBackButton()
	{
		// Not during intro
		if (Manager<TutorialManager>.Instance.IntroTutorial)
		{
			return;
		}

		// Firing on key release acts once per press: messages close first, then popups, debug
		// popups, debug messages, the world map zooms out, and otherwise the inventory popup
		// opens.
		if (Input.GetKeyUp(KeyCode.Escape)) // Back button
		{
			// Close messages first
			if (Manager<MenuManager>.Instance.Messages.Assigned) // Game
			{
				Manager<MenuManager>.Instance.Messages.Current.Close();
			}
			// Close popups
			else if (Manager<MenuManager>.Instance.Popups.Assigned) // Menu
			{
				// Store tab
				if (Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup").Enabled && ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).SelectedTab is StoreTab<CatalogueBadge> && (((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).SelectedTab as StoreTab<CatalogueBadge>).PreviousButton.CachedTransforms["Active"].gameObject.activeInHierarchy)
				{			
					(((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).SelectedTab as StoreTab<CatalogueBadge>).PreviousButton.Previous();
				}
				else
				{
					Manager<MenuManager>.Instance.Popups.Current.Close();
				}
			}
			// Close debug popups
			else if (Manager<MenuManager>.Instance.DebugPopups.Assigned)
			{
				Manager<MenuManager>.Instance.DebugPopups.Current.Close();	
			}
			// Close debug messages
			else if (Manager<MenuManager>.Instance.DebugMessages.Assigned)
			{
				Manager<MenuManager>.Instance.DebugMessages.Current.Close();
			}
			// Close map
			else if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
			{
				Manager<MenuManager>.Instance.WorldMapMenu.WorldMapButton.ZoomOut();
			}
			else
			{
				Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			}
		}
	}
	
	private void CheckDoubleTap()
	{
		// A press while the timer is not running becomes a first tap; a press while it runs is
		// judged as the second.
		if (!tapTimer.Started) // Start tap
		{
			// Update tap screen position when tap begins
			firstTapScreenPosition = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0);	

			// Start tap timer
			tapTimer.Start();
			
			// First tap
			tapCount = 1;
		}
		else // Second tap attempt
		{
			// Update tap screen position when tap ends
			Vector3 secondTapScreenPosition = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0);	

			// Get squared distance
			float sqrMagnitude = (secondTapScreenPosition - firstTapScreenPosition).sqrMagnitude;
			
			// Check distance
			if (sqrMagnitude < allowedTapDistance)
			{
				tapCount = 2;
				doubleTapped = true;
			}
			else
			{
				// A second press that lands too far away clears everything rather than becoming a
				// new first tap, so the following press starts over.
				tapTimer.Stop();
				tapCount = 0;
				doubleTapped = false;
			}
		}
	}
	
	private Vector3 RaycastPlane(Vector3 point, Plane plane)
	{
		Ray ray = Manager<GameManager>.Instance.CameraSystem.GameCamera.ScreenPointToRay(point);
		float distance;
		// The bool result is not checked: a ray parallel to the plane gives distance 0 and so the
		// ray origin, and a plane behind the camera gives a negative distance.
		plane.Raycast(ray, out distance);
		
		return ray.GetPoint(distance);	
	}
	
	public RaycastHit Raycast(Ray ray, int layer)
	{
		RaycastHit hit;
		// Casts at most 10 units with layer used as the layer mask; on a miss the default
		// RaycastHit is returned, whose collider is null.
		Physics.Raycast(ray, out hit, 10f, layer);

		return hit;
	}
	
	public RaycastHit Raycast(Vector3 origin, Vector3 direction, int layer)
	{
		return Raycast(new Ray(origin, direction), layer);
	}
}
