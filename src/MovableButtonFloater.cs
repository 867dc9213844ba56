/*
 * A floater the player can drag across the world. StartMovement, gated by CanMove, marks Controls
 * and FloaterObject.MovingFloaterObject as dragging and starts the HandleMovement coroutine. Each
 * frame that coroutine projects the pointer, minus a grab offset, onto the camera plane and moves
 * worldPosition there. StopMovement clears that shared state. Enable must run before StartMovement
 * because it sets controls, and while dragging the floater reports itself visible, not hidden and
 * moving.
 */
using UnityEngine;
using System.Collections;

public class MovableButtonFloater : FloaterObject
{
	private Coroutine coroutine;

	protected bool isHandlingMovement, updatePosition, hasMoved, isDraggable;

	protected Vector3 startInputPosition = Vector3.zero;

	protected Vector3 startPosition = Vector3.zero;

	protected Vector3 startMouseOffset;

	protected Vector3 worldMousePosition;

	[SerializeField]
	protected float radius;

	protected Controls controls;

	private bool lockMovement, dragged;
	protected Vector3 lastPosition;
	protected Vector3 position;

	public bool IsHandlingMovement {
		get { return isHandlingMovement; }
	}

	public Vector3 StartPosition {
		get { return startPosition; }
		set { 
			startPosition = value;

			// Only an assignment made while position is still zero seeds position and clamps.
			if (position == Vector3.zero) {
				position = startPosition;
				ClampFloater ();
			}
		}
	}

	public bool IsDraggable { 
		get { return isDraggable; }
		set { isDraggable = value; }
	}

	public bool LockMovement { 
		get { return lockMovement; }
		set { lockMovement = value; }
	}

	public Vector3 Position { 
		get { return position; }
		set { position = value; }
	}

	public override void Disable ()
	{
		base.Disable ();

		if (coroutine != null) {
			StopCoroutine ("HandleMovement");
		}
	}

	public override void Enable ()
	{
		base.Enable ();

		SetStartPosition ();
		controls = Manager<GameManager>.Instance.Player.Controls;
	}

	public virtual void StartMovement ()
	{
		if (!CanMove ()) {
			return;
		}
			
		controls.DraggingFloater = true;
		FloaterObject.MovingFloaterObject = this;
		// Zeroed so that HandleMovement captures the input position after the first frame instead
		// of moving at once.
		startInputPosition = Vector3.zero;
		updatePosition = true;
		isHandlingMovement = true;

		coroutine = StartCoroutine ("HandleMovement");
	}

	private IEnumerator HandleMovement ()
	{
		while (isHandlingMovement) {
			// Nothing moves until a start input position exists and InputSystem.MovedMouse reports
			// movement relative to it, so a tap without dragging does not shift the floater.
			if (startInputPosition != Vector3.zero && Manager<GameManager>.Instance.InputSystem.MovedMouse (startInputPosition) && !lockMovement && CanMove ()) {
				UpdateToMousePosition ();
			}

			yield return new WaitForEndOfFrame ();

			if (startInputPosition == Vector3.zero) {
				startInputPosition = Manager<GameManager>.Instance.InputSystem.GetInputPosition ();
			}
		}
	}

	public virtual void UpdateToMousePosition (bool isWaterPlane = false)
	{
		Vector3 lastTouchPosition = new Vector3 (UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0.0f);

		// The grab offset is recomputed on the first update of a drag, or on every call made
		// outside a drag.
		if (!isHandlingMovement || updatePosition) {
			UpdateStartMouseOffset (lastTouchPosition);
		}

		Vector3 screenPosition = lastTouchPosition - startMouseOffset;
		worldMousePosition = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection(true,false,isWaterPlane,screenPosition);

		// Projecting onto the water plane flattens both positions to height 0.
		if (isWaterPlane) {
			worldPosition.y = 0.0f;
			worldMousePosition.y = 0.0f;
		}

		viewportPosition = Manager<GameManager>.Instance.CameraSystem.GameCamera.ScreenToViewportPoint (screenPosition);

		// Pointer positions whose viewport point falls outside these bounds are ignored, so the
		// floater stays at its last accepted spot.
		if (viewportPosition.WithinBounds (-0.1f,1.1f,-0.2f,1.0f)) {
			UpdateWithinBounds ();
		}
	}

	protected virtual void UpdateStartMouseOffset (Vector3 lastTouchPosition)
	{
		if (controls.DraggingFloater) {
			// Measures the gap between the pointer and the floater's on-screen point, plus the
			// starter offset for the current side, so the floater keeps its place relative to the
			// pointer instead of jumping to it.
			startMouseOffset = lastTouchPosition - Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToScreenPoint (worldPosition) + GetStarterOffset (TargetDirection);
			startMouseOffset.z = 0.0f;
		}
		else {
			startMouseOffset = Vector3.zero;
		}

		updatePosition = false;
		hasMoved = true;
	}

	protected virtual void UpdateWithinBounds ()
	{
		worldPosition = worldMousePosition;
		// The dragged position also becomes the player's last clicked tile.
		controls.LastClickedTile = worldPosition;
	}
		
	public virtual void StopMovement ()
	{
		if (!isHandlingMovement) {
			return;
		}

		FloaterObject.MovingFloaterObject = null;

		if (coroutine != null) {
			StopCoroutine ("HandleMovement");
		}

		isHandlingMovement = false;
		startInputPosition = Vector3.zero;
		hasMoved = false;
		coroutine = null;

		controls.DraggingFloater = false;
	}

	public virtual bool CanMove ()
	{
		// Dragging needs isDraggable set and a player who is neither moving nor fishing.
		return !Manager<GameManager>.Instance.Player.IsMoving && !Manager<GameManager>.Instance.Player.IsFishing && isDraggable;
	}

	public virtual bool CanMoveTo (Vector3 position)
	{
		return true;
	}

	public void ClampFloater ()
	{
		// Keeps the floater within radius of the player's center on the horizontal plane; a radius
		// of zero or less turns clamping off. Example: radius 2 and an offset of (3,0,0) give a
		// squared length of 9, which exceeds 2, so the offset is clamped to (2,0,0).
		if (radius <= 0.0f) {
			return;
		}

		Vector3 centerPosition = new Vector3 (Manager<GameManager>.Instance.Player.CenterPosition.x, worldPosition.y, Manager<GameManager>.Instance.Player.CenterPosition.z);
		Vector3 currentPosition = worldPosition;
			
		if ((currentPosition - centerPosition).sqrMagnitude > radius) {
			worldPosition = centerPosition + Vector3.ClampMagnitude (currentPosition - centerPosition, radius);
		}
	}

	public Vector3 GetStarterOffset (TargetDirections _targetDirection = TargetDirections.Down)
	{
		// Takes the Down position minus the given side's position, subtracts that side's offset,
		// and converts the result from UI units to screen pixels. Example: with Screen.height 1080
		// and manualHeight 720, y is scaled by 1.5.
		Vector3 startingOffset = _targetDirection == TargetDirections.Down ? Vector3.zero : GetPosition (TargetDirections.Down) - GetPosition(_targetDirection);
		startingOffset -= GetPositionOffset (_targetDirection);
			
		if (startingOffset != Vector3.zero) {
			startingOffset.x *= Screen.width / (Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor);
			startingOffset.y *= (float)Screen.height / (float)Manager<MenuManager>.Instance.Root.manualHeight;
			startingOffset.z = 0.0f;
		}

		return startingOffset;
	}

	public virtual void SetStartPosition ()
	{
		UpdatePositionOffset ();  
	}

	public override bool Visible {
		get {
			if (isHandlingMovement) {
				UpdateViewportPosition ();
				return true;
			}
			else {
				return base.Visible;
			}
		}
	}

	public override bool GetHideFloater ()
	{
		if (isHandlingMovement) {
			return false;
		}
		else {
			return base.GetHideFloater ();
		}
	}

	public override bool IsMoving {
		get { return hasMoved && IsHandlingMovement; }
	}

	public override bool HasMoved {
		// Also true whenever dragging is not allowed, so the collision reset treats such a floater
		// as already moved.
		get { return !CanMove () || hasMoved; }
	}
}
