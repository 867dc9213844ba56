/*
 * Places the camera on each Follow call: at the followed object's position plus a position offset,
 * then pulled back along its own view direction by a distance scaled by the current zoom.
 * SetInside copies the distance, offset, angles and field of view from
 * CameraSettings.CurrentCameraOption, choosing its inside or outside values. The differentFocus
 * field is a small state machine that lets StartDifferentFocus and UndoDifferentFocus ease the
 * camera toward another point and back. Awake must run before Follow or the angle setter, because
 * both use the cached transform. FollowTarget must be set before Follow.
 */
using UnityEngine;
using System;

public class CameraFollow : MonoBehaviour {

	private Transform followTargetTransform;
	private GameObject followTarget;

	public GameObject FollowTarget{
		get{
			return followTarget;
		}
		set{
			followTarget = value;
			// Caches the transform that Follow and RaycastPlane read. A null value throws on this
			// line because the setter reads value.transform.
			followTargetTransform = followTarget.transform;
		}
	}

	private Vector3 differentFocusPoint = Vector3.zero;

	public Plane RaycastPlane {
		get {
			// Horizontal plane at the target's height, or at height 0 when there is no target. For
			// example, a target at y = 2 gives a plane through (0, 2, 0).
			return new Plane(Vector3.up, new Vector3(0f, followTarget != null ? followTargetTransform.position.y : 0f, 0f));
		}
	}

	public Plane WaterPlane {
		get {
			return new Plane(Vector3.up, Vector3.zero);
		}
	}

	public Plane Plane(bool isWaterPlane) {
		// True selects the plane fixed at y = 0, false the plane that tracks the target's height.
		return isWaterPlane ? WaterPlane : RaycastPlane;
	}

	/// <summary>
	/// Rewritten at the end of each Follow as 270 minus the camera's yaw. With the preset yaw of
	/// 320 it is 270 - 320 = -50.
	/// </summary>
	private float controlOffset;
	public float ControlOffset{ get{ return controlOffset; } }

	public int FieldOfViewInside {
		get {
			return CameraSettings.CurrentCameraOption.FieldOfViewInside;
		}
	}
	
	public int FieldOfViewOutside {
		get {
			return CameraSettings.CurrentCameraOption.FieldOfViewOutside;
		}
	}
	
	public float CameraDistanceInside {
		get {
			return CameraSettings.CurrentCameraOption.DistanceInside;
		}
	}
	
	public float CameraDistanceOutside {
		get {
			return CameraSettings.CurrentCameraOption.DistanceOutside;
		}
	}
	
	public Vector3 CameraEulerAnglesInside {
		get {
			return CameraSettings.CurrentCameraOption.EulerAnglesInside;
		}
	}
	
	public Vector3 CameraEulerAnglesOutside {
		get {
			return CameraSettings.CurrentCameraOption.EulerAnglesOutside;
		}
	}
	
	public Vector3 PositionOffsetInside {
		get {
			return CameraSettings.CurrentCameraOption.PositionOffsetInside;
		}
	}
	
	public Vector3 PositionOffsetOutside {
		get {
			return CameraSettings.CurrentCameraOption.PositionOffsetOutside;
		}
	}


	private float cameraDistance;
	public float CameraDistance{ set{ cameraDistance = value; } }

	private Vector3 positionOffset;
	public Vector3 PositionOffset{ set{ positionOffset = value; } }

	private Transform myTransform;

	/// <summary>
	/// Writes straight to the cached transform, so Awake must already have run.
	/// </summary>
	public Vector3 CameraEulerAngles{ set{ myTransform.eulerAngles = value; } }

	/// <summary>
	/// 0 tracks the target only, 1 eases toward differentFocusPoint, 2 eases back toward the target
	/// and then drops to 0.
	/// </summary>
	private int differentFocus = 0;
	private float differentFocusPercentage = 0f;
	private float differentFocusDuration = 0f;

	private void Awake() {
		myTransform = transform;
	}

	public void Follow(){
		if (!enabled)
			return;

		// While the camera system reports a transition, this method leaves the camera where it is.
		if (Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
			return;

		if(differentFocus == 1){
			if(differentFocusPercentage < 1f){
				// Progress grows by frame time over duration and is not clamped, so the last step
				// can pass 1. At 60 fps with a 1 s duration, each frame adds about 0.0167.
				differentFocusPercentage += Time.deltaTime / differentFocusDuration;
			}
			// Cosine easing: 0.5 - cos(pi * p) * 0.5 maps p = 0 to 0, 0.5 to 0.5 and 1 to 1,
			// moving slowly at both ends. The cosine's sign flip on -p has no effect.
			myTransform.position = Vector3.Lerp(followTargetTransform.position + positionOffset, differentFocusPoint + positionOffset, 0.5f - Mathf.Cos(-differentFocusPercentage * (float)Math.PI) * 0.5f);
		}else if(differentFocus == 2){
			if(differentFocusPercentage > 0f){
				differentFocusPercentage -= Time.deltaTime / differentFocusDuration;
			}
			myTransform.position = Vector3.Lerp(followTargetTransform.position + positionOffset, differentFocusPoint + positionOffset, 0.5f - Mathf.Cos(-differentFocusPercentage * (float)Math.PI) * 0.5f);
			// Once progress falls to 0 the camera sits on the target again, and the state returns
			// to plain following.
			if(differentFocusPercentage <= 0f){
				differentFocus = 0;
				differentFocusPercentage = 0;
			}
		}else{
			myTransform.position = followTargetTransform.position + positionOffset;
		}

		// Backs off along the local view direction by distance times zoom. With distance 5.5 and
		// zoom 1, the camera ends 5.5 units behind the offset point. This runs after the position
		// is set, so it applies in every focus state.
		myTransform.Translate(Vector3.forward * -cameraDistance * BuildProfile.Instance.CurrentZooming);

		controlOffset = 270f - myTransform.eulerAngles.y;
	}

	public void StartDifferentFocus(Vector3 point, float duration){
		differentFocus = 1;
		// Progress is not reset here, so starting again during a return continues from the current
		// value instead of from 0.
		differentFocusPoint = point;
		differentFocusDuration = duration;
	}

	/// <summary>
	/// Keeps the last focus point and eases back from whatever progress the forward move reached.
	/// </summary>
	public void UndoDifferentFocus(float duration = 1f){
		differentFocus = 2;
		differentFocusDuration = duration;
	}

	public void StopDifferentFocus(){
		differentFocus = 0;
		differentFocusPercentage = 0;
	}

	public void ResetFoV(){
		// Sets only the field of view, chosen by the player's Outside flag. Distance, angles and
		// offset stay as they are.
		GetComponent<Camera>().fieldOfView = Manager<GameManager>.Instance.Player.Outside ? CameraSettings.CurrentCameraOption.FieldOfViewOutside : CameraSettings.CurrentCameraOption.FieldOfViewInside;
	}

	/// <summary>
	/// Copies one full set of preset values. Follow then reads the distance and offset every frame,
	/// so a later preset change needs another SetInside call.
	/// </summary>
	public void SetInside(bool inside = true) {
		if(inside){
			this.cameraDistance = this.CameraDistanceInside;
			myTransform.eulerAngles = CameraEulerAnglesInside;
			this.positionOffset = this.PositionOffsetInside;
			GetComponent<Camera>().fieldOfView = this.FieldOfViewInside;
		}else{
			this.cameraDistance = this.CameraDistanceOutside;
			myTransform.eulerAngles = CameraEulerAnglesOutside;
			this.positionOffset = this.PositionOffsetOutside;
			GetComponent<Camera>().fieldOfView = this.FieldOfViewOutside;
		}
	}
}
