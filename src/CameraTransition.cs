/*
 * Defines timed camera moves that blend offset, distance, euler angles and field of view from
 * start to end values. A caller resets a transition, optionally sets a follow transform or a fixed
 * focus point, then calls AdvanceTransition each frame until IsComplete. Each call places the
 * camera the way CameraFollow does: anchor plus offset, then backed off along the view by distance
 * times zoom. The three subclasses ease the blend with a cosine curve and set the hide-objects and
 * ignore-buildings flags. Progress lives in the instance, so one object drives one run at a time.
 */
using UnityEngine;
using System;

public class CameraTransition {

	/// <summary>
	/// Read by callers only. The three subclasses shown here set both flags to true.
	/// </summary>
	protected bool hidesNearbyObjects = false;
	public bool HidesNearbyObjects { get { return this.hidesNearbyObjects; } }
	
	protected bool ignoreBuildings = false;
	public bool IgnoreBuildings { get { return this.ignoreBuildings; } }

	protected Transform followTargetTransform;
	public Transform FollowTargetTransform { set { this.followTargetTransform = value; } }

	protected Vector3 focusPoint;
	public Vector3 FocusPoint { set { this.focusPoint = value; } }
	
	protected Vector3 positionOffset;
	/// <summary>
	/// Reading or replacing these changes the blend endpoints. A change made mid-run takes effect
	/// on the next AdvanceTransition.
	/// </summary>
	public Vector3 PositionOffsetStart { get { return this.positionOffsetStart; } set { this.positionOffsetStart = value; } }
	public Vector3 PositionOffsetEnd { get { return this.positionOffsetEnd; } set { this.positionOffsetEnd = value; } }
	
	protected float cameraDistanceStart;
	public float CameraDistanceStart { get { return this.cameraDistanceStart; } }
	
	protected float cameraDistanceEnd;
	public float CameraDistanceEnd { get { return this.cameraDistanceEnd; } }
	
	protected float cameraDistance;

	protected bool isComplete;
	protected float percentageComplete;
	
	protected Vector3 positionOffsetStart = Vector3.zero;
	protected Vector3 positionOffsetEnd = Vector3.zero;
	protected Vector3 cameraEulerAnglesStart = Vector3.zero;
	public Vector3 CameraEulerAnglesStart { get { return this.cameraEulerAnglesStart; } }

	protected Vector3 cameraEulerAnglesEnd = Vector3.zero;
	public Vector3 CameraEulerAnglesEnd { get { return this.cameraEulerAnglesEnd; } }

	protected float fovStart = 60f;
	protected float fovEnd = 60f;
	
	protected float totalTime = 2f;
	public float TotalTime { get { return this.totalTime; } }

	public bool IsComplete { get { return this.isComplete; } }
	public float PercentageComplete { get { return this.percentageComplete; } }

	/// <summary>
	/// True when the distance shrinks over the move. For example, 5.5 to 1 gives true, while equal
	/// distances give false.
	/// </summary>
	protected bool zoomsIn;
	public bool ZoomsIn { get { return this.zoomsIn; } }

	public CameraTransition(Vector3 _positionOffsetStart,
	                        Vector3 _positionOffsetEnd,
	                        float _cameraDistanceStart,
	                        float _cameraDistanceEnd,
	                        Vector3 _cameraEulerAnglesStart,
	                        Vector3 _cameraEulerAnglesEnd,
	                        float _fovStart,
	                        float _fovEnd,
	                        float _totalTime) {
		this.positionOffsetStart = _positionOffsetStart;
		this.positionOffsetEnd = _positionOffsetEnd;
		this.cameraDistanceStart = _cameraDistanceStart;
		this.cameraDistanceEnd = _cameraDistanceEnd;
		this.cameraEulerAnglesStart = _cameraEulerAnglesStart;
		this.cameraEulerAnglesEnd = _cameraEulerAnglesEnd;
		this.fovStart = _fovStart;
		this.fovEnd = _fovEnd;
		this.totalTime = _totalTime;
		if(this.cameraDistanceStart > this.cameraDistanceEnd)
			this.zoomsIn = true;
		else
			this.zoomsIn = false;
	}
	
	/// <summary>
	/// Blend factor in 0 to 1 used for every lerp. It copies percentageComplete unless a subclass
	/// supplies an eased value first.
	/// </summary>
	protected float lerpPosition = 1f;

	/// <summary>
	/// Progress grows by deltaTime / totalTime. With 0.8 s at 60 fps each call adds about 0.0208,
	/// so roughly 48 calls finish the move. Passing handleLerp false means the caller has already
	/// set lerpPosition.
	/// </summary>
	public virtual void AdvanceTransition(Camera camera, bool handleLerp = true) {
		float increment = Time.deltaTime / totalTime;

		if(this.percentageComplete < 1f) {
			this.percentageComplete += increment;

			if(handleLerp)
				this.lerpPosition = this.percentageComplete;
		}
		
		// At 1 or more, progress is clamped, the transition is marked complete, and Finish runs.
		// Position is not placed on this call, and every later call returns here until Reset.
		if(this.percentageComplete >= 1f) {
			this.percentageComplete = 1f;
			this.isComplete = true;
			this.Finish(camera);
			return;
		}

		// Without a follow transform the move is anchored at the fixed focus point, which is the
		// origin unless set.
		if (followTargetTransform == null) {
			camera.transform.position = focusPoint + Vector3.Lerp(positionOffsetStart, positionOffsetEnd, lerpPosition);
		} else {
			camera.transform.position = followTargetTransform.position + Vector3.Lerp(positionOffsetStart, positionOffsetEnd, lerpPosition);
		}
		camera.transform.eulerAngles = Vector3.Lerp(cameraEulerAnglesStart, cameraEulerAnglesEnd, lerpPosition);
		camera.fieldOfView = Mathf.Lerp(fovStart, fovEnd, lerpPosition);
		// Applied after the angles are written, so the camera backs off along its new view
		// direction, matching CameraFollow.Follow.
		camera.transform.Translate(Vector3.forward * -Mathf.Lerp(cameraDistanceStart, cameraDistanceEnd, lerpPosition) * BuildProfile.Instance.CurrentZooming);
	}
	
	/// <summary>
	/// Snaps angles and field of view to their end values. Position and distance are left where the
	/// last frame put them.
	/// </summary>
	public virtual void Finish(Camera camera) {
		camera.transform.eulerAngles = cameraEulerAnglesEnd;
		camera.fieldOfView = fovEnd;
	}
	
	/// <summary>
	/// Rewinds progress and the blend to 0, so the next AdvanceTransition starts from the start
	/// values. Without this, a finished transition stays complete.
	/// </summary>
	public virtual void Reset(Camera camera) {
		this.percentageComplete = 0f;
		this.lerpPosition = 0f;
		this.isComplete = false;
	}

}

/// <summary>
/// Cosine-eased transition that sets both the hide-objects and ignore-buildings flags.
/// </summary>
public class EnterInterior : CameraTransition {

	public EnterInterior(Vector3 _positionOffsetStart,
	                             Vector3 _positionOffsetEnd,
	                             float _cameraDistanceStart,
	                             float _cameraDistanceEnd,
	                             Vector3 _cameraEulerAnglesStart,
	                             Vector3 _cameraEulerAnglesEnd,
	                             float _fovStart,
	                             float _fovEnd,
	                             float _totalTime) : base (_positionOffsetStart,
	                                                       _positionOffsetEnd,
	                                                       _cameraDistanceStart,
	                                                       _cameraDistanceEnd,
	                                                       _cameraEulerAnglesStart,
	                                                       _cameraEulerAnglesEnd,
	                                                       _fovStart,
	                                                       _fovEnd,
	                                                       _totalTime) {
		this.hidesNearbyObjects = true;
		this.ignoreBuildings = true;
	}

	/// <summary>
	/// The flag is inverted so that only one place sets lerpPosition: with true the eased value
	/// stands, with false the base copies raw progress. The ease uses progress from before this
	/// frame's increment, so it trails by one step. Example: p = 0.25 gives 0.5 - cos(0.25 * pi) *
	/// 0.5 ≈ 0.146, and p = 0.5 gives 0.5.
	/// </summary>
	public override void AdvanceTransition(Camera camera, bool handleLerp = true) {
		if(handleLerp)
			this.lerpPosition = 0.5f - Mathf.Cos(-percentageComplete * (float)Math.PI) * 0.5f;

		base.AdvanceTransition(camera, !handleLerp);
	}

}

/// <summary>
/// Same behaviour as EnterInterior. CameraOption uses it for the move from distance 1 out to the
/// inside distance.
/// </summary>
public class EnterInterior2 : CameraTransition {

	public EnterInterior2(Vector3 _positionOffsetStart,
	                     Vector3 _positionOffsetEnd,
	                     float _cameraDistanceStart,
	                     float _cameraDistanceEnd,
	                     Vector3 _cameraEulerAnglesStart,
	                     Vector3 _cameraEulerAnglesEnd,
	                     float _fovStart,
	                     float _fovEnd,
	                     float _totalTime) : base (_positionOffsetStart,
	                                               _positionOffsetEnd,
	                                               _cameraDistanceStart,
	                                               _cameraDistanceEnd,
	                                               _cameraEulerAnglesStart,
	                                               _cameraEulerAnglesEnd,
	                                               _fovStart,
	                                               _fovEnd,
	                                               _totalTime) {
		this.hidesNearbyObjects = true;
		this.ignoreBuildings = true;
	}
	
	/// <summary>
	/// Same eased-blend hand-off to the base as EnterInterior.AdvanceTransition.
	/// </summary>
	public override void AdvanceTransition(Camera camera, bool handleLerp = true) {
		if(handleLerp)
			this.lerpPosition = 0.5f - Mathf.Cos(-percentageComplete * (float)Math.PI) * 0.5f;
		
		base.AdvanceTransition(camera, !handleLerp);
	}
	
}

/// <summary>
/// Same behaviour again. CameraOption uses it to go from the inside distance in to 1.
/// </summary>
public class ExitInterior : CameraTransition {

	public ExitInterior(Vector3 _positionOffsetStart,
	                    Vector3 _positionOffsetEnd,
	                    float _cameraDistanceStart,
	                    float _cameraDistanceEnd,
	                    Vector3 _cameraEulerAnglesStart,
	                    Vector3 _cameraEulerAnglesEnd,
	                    float _fovStart,
	                    float _fovEnd,
	                    float _totalTime) : base (_positionOffsetStart,
	                                              _positionOffsetEnd,
	                                              _cameraDistanceStart,
	                                              _cameraDistanceEnd,
	                                              _cameraEulerAnglesStart,
	                                              _cameraEulerAnglesEnd,
	                                              _fovStart,
	                                              _fovEnd,
	                                              _totalTime) {
		this.hidesNearbyObjects = true;
		this.ignoreBuildings = true;
	}

	public override void AdvanceTransition(Camera camera, bool handleLerp = true) {
		if(handleLerp)
			this.lerpPosition = 0.5f - Mathf.Cos(-percentageComplete * (float)Math.PI) * 0.5f;
		
		base.AdvanceTransition(camera, !handleLerp);
	}
}
