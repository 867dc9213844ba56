/*
 * Holds one camera preset: field of view, distance, euler angles and position offset, each with an
 * inside and an outside value, plus the mode the preset belongs to. CameraSettings builds one per
 * mode, and CameraFollow reads whichever is current. The Transitions array is built on first read
 * from these same values, so each transition starts or ends at this preset's framing or at fixed
 * hard-coded vectors. Callers pick transitions by array position.
 */
using UnityEngine;

public class CameraOption {

	/// <summary>
	/// Keys of CameraSettings' preset table. Close, Medium and Far differ there in distance and
	/// angles.
	/// </summary>
	public enum Modes {
		Close,
		Medium,
		Far,
	}

	/// <summary>
	/// Compared by CameraSettings.SetCamera to skip reapplying the preset that is already current.
	/// </summary>
	private Modes mode;
	public Modes Mode { get { return this.mode; } }

	/// <summary>
	/// These initial values are replaced by the constructor, which assigns every field except
	/// transitions.
	/// </summary>
	private int fieldOfViewInside = 60;
	public int FieldOfViewInside { get { return this.fieldOfViewInside; } }

	private int fieldOfViewOutside = 60;
	public int FieldOfViewOutside { get { return this.fieldOfViewOutside; } }

	private float distanceInside = 4.2f;
	public float DistanceInside { get { return this.distanceInside; } }

	private float distanceOutside = 5.5f;
	public float DistanceOutside { get { return this.distanceOutside; } }

	/// <summary>
	/// Angles in degrees: x tilts the camera down and y turns it. Both presets share yaw 320 and
	/// differ in tilt, 46 inside against 55 outside.
	/// </summary>
	private Vector3 eulerAnglesInside = new Vector3(46, 320, 0);
	public Vector3 EulerAnglesInside { get { return this.eulerAnglesInside; } }

	private Vector3 eulerAnglesOutside = new Vector3(55, 320, 0);
	public Vector3 EulerAnglesOutside { get { return this.eulerAnglesOutside; } }

	/// <summary>
	/// Added to the target's position before the camera backs off by the distance.
	/// </summary>
	private Vector3 positionOffsetInside = new Vector3(0f, 0.05f, 0f);
	public Vector3 PositionOffsetInside { get { return this.positionOffsetInside; } }

	private Vector3 positionOffsetOutside = new Vector3(0f, 0f, 0f);
	public Vector3 PositionOffsetOutside { get { return this.positionOffsetOutside; } }

	/// <summary>
	/// Null until Transitions is first read or InitializeTransitions is called.
	/// </summary>
	private CameraTransition[] transitions;
	public CameraTransition[] Transitions { 
		get { 
			// Built lazily on first read. Calling InitializeTransitions again makes new transition
			// objects, discarding any progress held in the old ones.
			if(this.transitions == null)
				this.InitializeTransitions();
			return this.transitions;
		} 
	}

	/// <summary>
	/// Arguments are stored as given without checks. A zero or negative distance passes straight
	/// through to CameraFollow and the transitions.
	/// </summary>
	public CameraOption(Modes _mode,
	                    int _fieldOfViewInside,
	                    int _fieldOfViewOutside,
	                    float _distanceInside,
	                    float _distanceOutside,
	                    Vector3 _eulerAnglesInside,
	                    Vector3 _eulerAnglesOutside,
	                    Vector3 _positionOffsetInside,
	                    Vector3 _positionOffsetOutside) {
		// Fields are only read after construction, so a preset never changes once built.
		this.mode = _mode;
		this.fieldOfViewInside = _fieldOfViewInside;
		this.fieldOfViewOutside = _fieldOfViewOutside;
		this.distanceInside = _distanceInside;
		this.distanceOutside = _distanceOutside;
		this.eulerAnglesInside = _eulerAnglesInside;
		this.eulerAnglesOutside = _eulerAnglesOutside;
		this.positionOffsetInside = _positionOffsetInside;
		this.positionOffsetOutside = _positionOffsetOutside;
	}

	/// <summary>
	/// Entries are selected by index, so inserting or reordering shifts every later index. Each
	/// entry's arguments follow CameraTransition's order: start and end offset, start and end
	/// distance, start and end angles, start and end field of view, then duration in seconds.
	/// </summary>
	public void InitializeTransitions() {
		// Entry 0 eases from the outside distance to 1. With Close's 5.5 it closes 4.5 units in
		// 0.8 s, which sets zoomsIn. Entry 1 goes from 1 out to the inside distance, entry 4 from
		// inside to 1, and entry 5 from 1 to outside. Pairs 2/3, 6/7, 8/9, 10/11 and 12/13 swap
		// start and end offset, distance and angles, so the second retraces the first. Entry 15
		// keeps the outside angles at both ends. Hard-coded vectors such as (0, 0.30, 0) are
		// identical in every mode.
		this.transitions = new CameraTransition[] {
						 		//* 0 //EnterInteriorOutside
						 		new EnterInterior(
									this.positionOffsetOutside,
									this.positionOffsetOutside,
									this.distanceOutside,
									1f,
									this.eulerAnglesOutside,
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
								),
						 		//* 1 //EnterInteriorInside
						 		new EnterInterior2(
									this.positionOffsetInside,
									this.positionOffsetInside,
									1f,
									this.distanceInside,
									this.eulerAnglesInside,
									this.eulerAnglesInside,
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.8f
						 		),
						 		//* 2 //FocusOutside
						 		new ZoomIn(
									this.positionOffsetOutside,
									new Vector3(0f, 0.30f, 0f),									
									this.distanceOutside,
									3.5f,
									this.eulerAnglesOutside,
									new Vector3(40, 320, 0),
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
						 		),
						 		//* 3 //UnfocusOutside
						 		new ZoomOut(
									new Vector3(0f, 0.30f, 0f),
									this.positionOffsetOutside,
									3.5f,
									this.distanceOutside,
									new Vector3(40, 320, 0),
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
						 		),
						 		//* 4 //ExitInteriorInside
						 		new ExitInterior(
									this.positionOffsetInside,
									this.positionOffsetInside,
									this.distanceInside,
									1f,
									this.eulerAnglesInside,
									this.eulerAnglesInside,
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.8f
								),
						 		//* 5 //ExitInteriorOutside
						 		new ExitInterior2(
									this.positionOffsetOutside,
									this.positionOffsetOutside,
									1f,
									this.distanceOutside,
									this.eulerAnglesOutside,
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
						 		),
						 		//* 6 //FocusBridgeOutside
						 		new ZoomIn(
									this.positionOffsetOutside,
									new Vector3(-1.45f, -0.65f, 0.5f),									
									this.distanceOutside,
									4f,
									this.eulerAnglesOutside,
									new Vector3(41, 320, 0),
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.7f
						 		),
						 		//* 7 //UnfocusBridgeOutside
						 		new ZoomOut(
									new Vector3(-1.45f, -0.65f, 0.5f),
									this.positionOffsetOutside,
									4f,
									this.distanceOutside,
									new Vector3(41, 320, 0),
									this.eulerAnglesOutside,									
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.7f
						 		),
						 		//* 8 //FocusBridgeInside
						 		new ZoomIn(
									this.positionOffsetInside,
									new Vector3(0f, 0.30f, 0f),									
									this.distanceInside,
									3.5f,
									this.eulerAnglesInside,
									new Vector3(40, 320, 0),
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.8f
						 		),
						 		//* 9 //UnfocusBridgeInside
						 		new ZoomOut(
									new Vector3(0f, 0.30f, 0f),
									this.positionOffsetInside,									
									3.5f,
									this.distanceInside,
									new Vector3(40, 320, 0),
									this.eulerAnglesInside,
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.8f
						 		),
						 		//* 10 //FocusShrine
						 		new ZoomIn(
									this.positionOffsetOutside,
									new Vector3(-1.45f, 0.6f, 0.05f),
									this.distanceOutside,
									3.6f,
									this.eulerAnglesOutside,
									new Vector3(46, 320, 0),
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.7f
						 		),
						 		//* 11 //UnfocusShrine
						 		new ZoomOut(
									new Vector3(-1.45f, 0.6f, 0.05f),
									this.positionOffsetOutside,
									3.6f,
									this.distanceOutside,
									new Vector3(46, 320, 0),
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.7f
						 		),
						 		//* 12 //FocusInside
						 		new ZoomIn(
									this.positionOffsetInside,
									new Vector3(-1.45f, -0.65f, 0.5f),									
									this.distanceInside,
									4f,
									this.eulerAnglesInside,
									new Vector3(41, 320, 0),
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.7f
						 		),
						 		//* 13 //UnfocusInside
						 		new ZoomOut(
									new Vector3(-1.45f, -0.65f, 0.5f),
									this.positionOffsetInside,									
									4f,
									this.distanceInside,
									new Vector3(41, 320, 0),
									this.eulerAnglesInside,
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.7f
						 		),
						 		//* 14 //FocusOutsideCenter
						 		new ZoomIn(
									new Vector3(0f, 0.30f, 0f),
									this.positionOffsetOutside,									
									3.5f,
									1f,
									new Vector3(40, 320, 0),
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
						 		),
						 		//* 15 //UnfocusOutsideCenter
						 		new ZoomOut(
									this.positionOffsetOutside,
									new Vector3(0f, 0.30f, 0f),
									1f,
									3.5f,
									this.eulerAnglesOutside,
									this.eulerAnglesOutside,
									this.fieldOfViewOutside,
									this.fieldOfViewOutside,
									0.8f
						 		),

						 		//* 16 //ExitInterior
						 		new EnterInterior(
									this.positionOffsetInside,
									this.positionOffsetOutside,
									this.distanceInside,
									1f,
									this.eulerAnglesInside,
									this.eulerAnglesInside,
									this.fieldOfViewInside,
									this.fieldOfViewInside,
									0.8f
						 		),
						};
	}

}
