using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every part of the NGUI interface: menus, popups, messages, transitions, tabs, buttons,
/// badges and floaters. The owner calls InitializeBase once when the object is registered or
/// created; the first Enable runs Initialize, then every Enable shows the object and Disable hides
/// it again. Hide/Show only switch visibility and keep the object's state, Lock/Unlock switch its
/// touch input.
/// </summary>
public class UIObject : MonoBehaviour
{
	/// <summary>
	/// The collections MenuManager keeps, one scene folder each ("UI/Menus", "UI/Popups", ...).
	/// </summary>
	public enum ObjectTypes
	{
		Menu,
		Popup,
		Message,
		Transition,
		DebugPopup,
		DebugMessage
	}

	/// <summary>
	/// Whether a pooled object may be handed out again.
	/// </summary>
	public enum OccupationStates
	{
		Free,
		Occupied
	}

	/// <summary>
	/// Curves for the Move and Scale coroutines.
	/// </summary>
	public enum LerpTypes
	{
		Linear,
		Hermite,
		Sinerp,
		Berp
	}

	/// <summary>
	/// Named child transforms; subclasses add the keys they look up in InitializeBase.
	/// </summary>
	protected Dictionary<string, Transform> cachedTransforms = new Dictionary<string, Transform>();
	protected string className = string.Empty;
	protected bool initialized;
	protected OccupationStates occupationState = OccupationStates.Free;

	/// <summary>
	/// The NGUI camera that scrolls this object's content, set in the scene.
	/// </summary>
	[SerializeField] protected UICamera dragCamera;

	// Drag camera rect as authored, read once by the tabs that resize their drag camera.
	protected bool isCached;
	protected float cachedX;
	protected float cachedWidth;

	private Transform cachedTransform;
	private bool baseInitialized;
	private bool dynamicHeads;
	private int playingTweens;
	private bool locked;
	private List<Collider> lockedColliders = new List<Collider>();

	/// <summary>
	/// The object's own transform, cached.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			return cachedTransform;
		}
	}

	/// <summary>
	/// The named child transforms, for callers outside the class.
	/// </summary>
	public Dictionary<string, Transform> CachedTransforms
	{
		get { return cachedTransforms; }
	}

	/// <summary>
	/// The class name; the collections register objects under the same name.
	/// </summary>
	public string ClassName
	{
		get
		{
			if (string.IsNullOrEmpty(className))
			{
				className = GetType().Name;
			}

			return className;
		}
	}

	/// <summary>
	/// True while the object is shown (its GameObject is active).
	/// </summary>
	public bool Enabled
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// The NGUI camera that scrolls this object's content.
	/// </summary>
	public UICamera DragCamera
	{
		get { return dragCamera; }
	}

	/// <summary>
	/// True while a Move, Scale or Wobble of this object runs.
	/// </summary>
	public bool IsPlaying
	{
		get { return playingTweens > 0; }
	}

	/// <summary>
	/// Whether the base HUD may be left out of a screenshot taken while this object is current.
	/// </summary>
	public virtual bool IgnoreBase
	{
		get { return false; }
	}

	public bool IsFree
	{
		get { return occupationState == OccupationStates.Free; }
	}

	public bool IsOccupied
	{
		get { return occupationState == OccupationStates.Occupied; }
	}

	/// <summary>
	/// Caches the transform and the class name. Overrides call this first, then add their
	/// cachedTransforms. Safe to call again: nothing cached is dropped.
	/// </summary>
	public virtual void InitializeBase()
	{
		cachedTransform = transform;
		className = GetType().Name;
		baseInitialized = true;
	}

	/// <summary>
	/// Runs once, on the first Enable, after InitializeBase.
	/// </summary>
	protected virtual void Initialize()
	{
		initialized = true;
	}

	/// <summary>
	/// Activates the object, runs InitializeBase if no owner did and Initialize the first time,
	/// then Show.
	/// </summary>
	public virtual void Enable()
	{
		gameObject.SetActive(true);

		if (!baseInitialized)
		{
			InitializeBase();
		}

		if (!initialized)
		{
			Initialize();
			initialized = true;
		}

		Show();
	}

	/// <summary>
	/// Hides the object; overrides reset their state here.
	/// </summary>
	public virtual void Disable()
	{
		// Coroutines stop with the object, so running tweens end here.
		playingTweens = 0;
		Hide();
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Switches off the colliders under this object so it takes no touches, remembering which were
	/// on.
	/// </summary>
	public virtual void Lock()
	{
		if (locked)
		{
			return;
		}

		locked = true;
		lockedColliders.Clear();

		foreach (Collider collider in GetComponentsInChildren<Collider>(true))
		{
			if (collider.enabled)
			{
				collider.enabled = false;
				lockedColliders.Add(collider);
			}
		}
	}

	/// <summary>
	/// Switches back on the colliders that Lock switched off.
	/// </summary>
	public virtual void Unlock()
	{
		if (!locked)
		{
			return;
		}

		locked = false;

		foreach (Collider collider in lockedColliders)
		{
			if (collider != null)
			{
				collider.enabled = true;
			}
		}

		lockedColliders.Clear();
	}

	/// <summary>
	/// Receives the screen captured just before this object opened (MenuManager.Set with
	/// updateScreenshot).
	/// </summary>
	public virtual void UpdateScreenshot(Texture2D screenshot)
	{
	}

	/// <summary>
	/// Fits the object's drag cameras to the current resolution.
	/// </summary>
	public virtual void UpdateDragCamera()
	{
	}

	/// <summary>
	/// Redraws the object from the current game data.
	/// </summary>
	public virtual void Refresh()
	{
	}

	/// <summary>
	/// Returns a pooled object to its start state.
	/// </summary>
	public virtual void Reset()
	{
	}

	/// <summary>
	/// Frees what the object holds.
	/// </summary>
	public virtual void Clear()
	{
	}

	/// <summary>
	/// This object as T, or null when it is not one.
	/// </summary>
	public T As<T>() where T : UIObject
	{
		return this as T;
	}

	/// <summary>
	/// Puts target and everything below it on this object's layer, so this object's camera draws
	/// it.
	/// </summary>
	protected void SetLayer(GameObject target)
	{
		if (target == null)
		{
			return;
		}

		foreach (Transform child in target.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = gameObject.layer;
		}
	}

	/// <summary>
	/// Sets target active only when that changes its state.
	/// </summary>
	protected void SetActive(GameObject target, bool isActive)
	{
		if (target != null && target.activeSelf != isActive)
		{
			target.SetActive(isActive);
		}
	}

	/// <summary>
	/// Caches the "HeadMale" and "HeadFemale" children of cachedTransforms["Object"], the heads
	/// shown under headgear. With dynamicMaterial they are drawn with the shared DYNAMIC material.
	/// </summary>
	protected void InitializeHeads(bool dynamicMaterial = false)
	{
		dynamicHeads = dynamicMaterial;

		if (!cachedTransforms.ContainsKey("HeadMale"))
		{
			cachedTransforms.Add("HeadMale", cachedTransforms["Object"].FindChild("HeadMale"));
			cachedTransforms.Add("HeadFemale", cachedTransforms["Object"].FindChild("HeadFemale"));
		}

		UpdateHeads(null);
	}

	/// <summary>
	/// Shows the head that matches item's headgear, none for other items or null.
	/// </summary>
	protected void UpdateHeads(Item item)
	{
		UpdateHead(cachedTransforms["HeadMale"], item != null && item.CurrentStage.IsMaleHeadgear);
		UpdateHead(cachedTransforms["HeadFemale"], item != null && item.CurrentStage.IsFemaleHeadgear);
	}

	private void UpdateHead(Transform head, bool isActive)
	{
		if (head == null)
		{
			return;
		}

		SetActive(head.gameObject, isActive);

		if (isActive && dynamicHeads)
		{
			head.GetComponent<Renderer>().sharedMaterial = GameResources.Materials["DYNAMIC"];
		}
	}

	/// <summary>
	/// Creates a child from the prefab under parent, named name at local position offset, and runs
	/// its InitializeBase. Null when the prefab has no UIObject.
	/// </summary>
	public UIObject InitializeObject(GameObject prefab, string name, Transform parent, Vector3 offset = default(Vector3))
	{
		GameObject child = Instantiate(prefab) as GameObject;
		child.name = name;

		Transform childTransform = child.transform;
		childTransform.parent = parent;
		childTransform.localPosition = offset;
		childTransform.localRotation = Quaternion.identity;
		childTransform.localScale = Vector3.one;
		child.layer = parent != null ? parent.gameObject.layer : child.layer;

		UIObject uiObject = child.GetComponent<UIObject>();

		if (uiObject != null)
		{
			uiObject.InitializeBase();
		}

		return uiObject;
	}

	/// <summary>
	/// Grows list to count objects made from prefab under parent (numbered "00_Name", "01_Name"...
	/// so grids keep their order). Existing objects are kept; the list never shrinks.
	/// </summary>
	public void InitializeObjects<T>(List<T> list, int count, GameObject prefab, Transform parent, Vector3 offset = default(Vector3)) where T : UIObject
	{
		for (int i = list.Count; i < count; i++)
		{
			list.Add(InitializeObject(prefab, string.Format("{0:00}_{1}", i, prefab.name), parent, offset) as T);
		}
	}

	/// <summary>
	/// Renumbers the objects' names ("00_Name", "01_Name"...) in list order, so a grid sorted by
	/// name shows them in that order.
	/// </summary>
	protected void UpdateObjectNames<T>(List<T> list) where T : UIObject
	{
		for (int i = 0; i < list.Count; i++)
		{
			string objectName = list[i].name;
			int separator = objectName.IndexOf('_');

			if (separator > 0 && int.TryParse(objectName.Substring(0, separator), out int unused))
			{
				objectName = objectName.Substring(separator + 1);
			}

			list[i].name = string.Format("{0:00}_{1}", i, objectName);
		}
	}

	/// <summary>
	/// Moves the object to target (world position) over duration seconds.
	/// </summary>
	public IEnumerator Move(Vector3 target, float duration, LerpTypes lerpType = LerpTypes.Linear)
	{
		Vector3 start = CachedTransform.position;
		playingTweens++;

		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			CachedTransform.position = start + (target - start) * Evaluate(lerpType, time / duration);
			yield return null;
		}

		CachedTransform.position = target;
		playingTweens = Mathf.Max(0, playingTweens - 1);
	}

	/// <summary>
	/// Scales the object (or holder, when given) to target over duration seconds.
	/// </summary>
	public IEnumerator Scale(Vector3 target, float duration, LerpTypes lerpType = LerpTypes.Linear, Transform holder = null)
	{
		Transform scaled = holder != null ? holder : CachedTransform;
		Vector3 start = scaled.localScale;
		playingTweens++;

		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			scaled.localScale = start + (target - start) * Evaluate(lerpType, time / duration);
			yield return null;
		}

		scaled.localScale = target;
		playingTweens = Mathf.Max(0, playingTweens - 1);
	}

	/// <summary>
	/// Pulses the object (or holder) out to peakScale and back to endScale, each half of
	/// duration.
	/// </summary>
	public IEnumerator Wobble(Vector3 peakScale, Vector3 endScale, float duration, Transform holder = null)
	{
		playingTweens++;
		yield return StartCoroutine(Scale(peakScale, duration * 0.5f, LerpTypes.Sinerp, holder));
		yield return StartCoroutine(Scale(endScale, duration * 0.5f, LerpTypes.Hermite, holder));
		playingTweens = Mathf.Max(0, playingTweens - 1);
	}

	/// <summary>
	/// Progress along the curve for t in [0, 1]; Berp overshoots and settles (a bounce).
	/// </summary>
	private static float Evaluate(LerpTypes lerpType, float t)
	{
		t = Mathf.Clamp01(t);

		switch (lerpType)
		{
			case LerpTypes.Hermite:
				return t * t * (3f - 2f * t);
			case LerpTypes.Sinerp:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case LerpTypes.Berp:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + (1.2f * (1f - t)));
			default:
				return t;
		}
	}
}
