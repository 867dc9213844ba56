/*
 * Shows a tutorial arrow in the UI that is either pinned next to a given transform or UI object,
 * or rotated toward a prioritized list of targets. InitializeBase must run first: it caches the
 * "Arrow" child, parents the arrow under a floater anchor, creates the target list and starts
 * paused. While the update flag is set, UpdateArrow aims at the first target in the list. Adding
 * and removing targets, UpdateInterfacePosition, and PausePointing/ResumePointing all switch
 * between the two modes by setting that flag and the child renderer's visibility together.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialInterfaceArrow : UIObject
{
	/// <summary>
	/// Serialized field; the UpdateInterfacePosition overloads take their own offset parameter and
	/// do not read it.
	/// </summary>
	[SerializeField]
	private float offset = 200;
	[SerializeField]
	private UIAnchor.Side anchorPoint = UIAnchor.Side.Center;

	private GameObject cachedGameObject = null;
	private GameObject child = null;

	private bool showFloater = false;
	private FloaterObject lastFloater = null;

	private Transform pointTransform = null;
	private Vector3 pointLocation = Vector3.zero;
	private bool update = false;

	List<TutorialStep> currentActiveSteps = null;
	List<TutorialInterfaceArrowTarget> tutorialInterfaceArrowTargets = null;

	public enum Orientation
	{
		Up = 0,
		Down,
		Left,
		Right,
	}

	public enum Layer
	{
		Menu = 16,
		Popup = 17,
		Floater = 18,
		Message = 20,
		DragPanel = 23,
	}

	public float Offset
	{
		get {
			return offset;
		}
		set {
			offset = value;
		}
	}

	public FloaterObject LastFloater {
		get {
			return lastFloater;
		} 
	}

	/// <summary>
	/// The "Child" entry of cachedTransforms is read later to copy layers onto the arrow graphic,
	/// and child is later used to toggle its renderer.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();

		name = "TutorialArrow";

		cachedTransforms.Add("Child", CachedTransform.FindChild("Arrow"));

		CachedTransform.parent = Manager<MenuManager>.Instance.FloaterObjects.CachedTransform.FindChild("Anchor_" + anchorPoint.ToString());
		CachedTransform.localPosition = Vector3.zero;
		CachedTransform.localScale = new Vector3(120, 120, 1);

		child = gameObject.transform.GetChild(0).gameObject;

		tutorialInterfaceArrowTargets = new List<TutorialInterfaceArrowTarget>();

		// Starts hidden, with aiming off, until targets are added or a position is assigned.
		PausePointing();
	}

	/// <summary>
	/// Swaps in a new empty list rather than clearing the old one, so UpdateArrow stops aiming at
	/// once because the list is empty.
	/// </summary>
	public void QuestCompleted()
	{
		tutorialInterfaceArrowTargets = new List<TutorialInterfaceArrowTarget>();
	}

	/// <summary>
	/// Runs only in aiming mode. It recentres on the parent (local z 0.1), copies the first
	/// target's rotation, then steps back half a world unit along its own up axis.
	/// </summary>
	public void UpdateArrow()
	{
		if (!update || tutorialInterfaceArrowTargets.IsEmpty()) return;

		CachedTransform.localPosition = new Vector3(0, 0, 0.1f);
		
		// Index 0 is the highest-priority target, because AddPointingTarget with priority inserts
		// at the front.
		if (tutorialInterfaceArrowTargets[0] != null)
		{
			CachedTransform.eulerAngles = tutorialInterfaceArrowTargets[0].ReturnRotation();
		}
		
		CachedTransform.position -= (CachedTransform.up / 2);
	}

	/// <summary>
	/// Snaps to the transform, parents to it, then pushes the arrow offset units away along the
	/// chosen side and turns it to match. Example: Left rotates 90 degrees about z and subtracts
	/// offset from local x.
	/// </summary>
	public void UpdateInterfacePosition(Transform _transform, bool parentToTransform = true, float offset = 250, Orientation orientation = Orientation.Up, Layer layer = Layer.Floater)
	{
		if (transform == null)
		{
			Debug.Log("Transform=null");

			return;
		}

		if (_transform == null)
		{
			Debug.LogWarning("Transform to assign to is null");

			return;
		}

		CachedTransform.position = _transform.position;

		CachedTransform.parent = _transform;
		
		// Keeps local x and y from the snap and sets local z to -500.
		CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x, CachedTransform.localPosition.y, -500);

		// Divides every axis by z, so z becomes 1 and the proportions stay. For example, (60, 60,
		// 0.5) becomes (120, 120, 1).
		CachedTransform.localScale /= CachedTransform.localScale.z;

		gameObject.layer = _transform.gameObject.layer;

		cachedTransforms["Child"].gameObject.layer = gameObject.layer;

		switch (orientation)
		{
			case Orientation.Up:
				CachedTransform.eulerAngles = Vector3.zero;

				CachedTransform.localPosition += new Vector3(0, offset, 0);
				break;
			case Orientation.Down:
				CachedTransform.eulerAngles = new Vector3(0, 0, 180);

				CachedTransform.localPosition += new Vector3(0, -offset, 0);
				break;
			case Orientation.Left:
				CachedTransform.eulerAngles = new Vector3(0, 0, 90);

				CachedTransform.localPosition += new Vector3(-offset, 0, 0);
				break;
			case Orientation.Right:
				CachedTransform.eulerAngles = new Vector3(0, 0, -90);

				CachedTransform.localPosition += new Vector3(offset, 0, 0);
				break;
		}

		Enable();

		// Clears the aiming flag so a later UpdateArrow call does not override this fixed
		// placement.
		update = false;

		child.gameObject.GetComponent<Renderer>().enabled = true;

		// Unparenting afterwards leaves the arrow where it was placed, but it no longer follows
		// the target.
		if (!parentToTransform) CachedTransform.parent = null;
	}

	/// <summary>
	/// Same placement as the Transform overload, but it anchors to the UIObject's cached transform,
	/// parents first and always stays parented.
	/// </summary>
	public void UpdateInterfacePosition(UIObject uiObject, float offset, Orientation orientation = Orientation.Up, Layer layer = Layer.Floater)
	{
		if (uiObject == null) return;

		Enable();

		update = false;

		CachedTransform.parent = uiObject.CachedTransform;

		CachedTransform.position = uiObject.CachedTransform.position;
		CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x, CachedTransform.localPosition.y, -500);
		CachedTransform.localScale /= CachedTransform.localScale.z;
		gameObject.layer = uiObject.CachedTransform.gameObject.layer;
		cachedTransforms["Child"].gameObject.layer = gameObject.layer;

		switch (orientation)
		{
			case Orientation.Up:
				CachedTransform.eulerAngles = Vector3.zero;

				CachedTransform.localPosition += new Vector3(0, offset, 0);
				break;
			case Orientation.Down:
				CachedTransform.eulerAngles = new Vector3(0, 0, 180);

				CachedTransform.localPosition += new Vector3(0, -offset, 0);
				break;
			case Orientation.Left:
				CachedTransform.eulerAngles = new Vector3(0, 0, 90);

				CachedTransform.localPosition += new Vector3(-offset, 0, 0);
				break;
			case Orientation.Right:
				CachedTransform.eulerAngles = new Vector3(0, 0, -90);

				CachedTransform.localPosition += new Vector3(offset, 0, 0);
				break;
		}

		child.gameObject.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// Detaches the arrow from any transform it was pinned to and puts the arrow graphic on layer
	/// 18, the value of Layer.Floater. The new target becomes index 0 when priority is set;
	/// otherwise it goes to the end.
	/// </summary>
	public void AddPointingTarget(TutorialInterfaceArrowTarget target, bool priority)
	{
		CachedTransform.parent = null;

		cachedTransforms["Child"].gameObject.layer = 18;

		if (priority)
		{
			tutorialInterfaceArrowTargets.Insert(0, target);
		}
		else
		{
			tutorialInterfaceArrowTargets.Add(target);
		}
	}

	/// <summary>
	/// Removes only the first Position target whose position is equal. Breaking right after Remove
	/// keeps the foreach from continuing over the changed list. Afterwards it pauses if the list is
	/// empty and resumes otherwise, so a removal also turns aiming back on.
	/// </summary>
	public void RemovePointingTarget(Vector3 position)
	{
		foreach (TutorialInterfaceArrowTarget target in tutorialInterfaceArrowTargets)
		{
			if (target.TargetType == TutorialInterfaceArrowTarget.TargetTypes.Position && target.TargetPosition == position)
			{
				tutorialInterfaceArrowTargets.Remove(target);

				break;
			}
		}

		if (tutorialInterfaceArrowTargets.IsEmpty())
		{
			PausePointing();
		}
		else
		{
			ResumePointing();
		}
	}

	/// <summary>
	/// Entity counterpart of the position overload, matching on TargetEntity with the same removal
	/// and pause/resume rules.
	/// </summary>
	public void RemovePointingTarget(Entity entity)
	{
		foreach (TutorialInterfaceArrowTarget target in tutorialInterfaceArrowTargets)
		{
			if (target.TargetType == TutorialInterfaceArrowTarget.TargetTypes.Entity && target.TargetEntity == entity)
			{
				tutorialInterfaceArrowTargets.Remove(target);

				break;
			}
		}

		if (tutorialInterfaceArrowTargets.IsEmpty())
		{
			PausePointing();
		}
		else
		{
			ResumePointing();
		}
	}

	/// <summary>
	/// Hides the whole GameObject, which is more than PausePointing does, and resets lastFloater
	/// with a null target.
	/// </summary>
	public void StopPointingTowards(Entity entity)
	{
		gameObject.SetActive(false);

		if (lastFloater != null)
		{
			lastFloater.UpdateFloater(null, Vector3.zero);
		}
	}

	public void ResumePointing()
	{
		child.gameObject.GetComponent<Renderer>().enabled = true;

		update = true;
	}

	public void PausePointing()
	{
		child.gameObject.GetComponent<Renderer>().enabled = false;
		
		update = false;
	}
}
