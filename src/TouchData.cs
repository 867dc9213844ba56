/*
 * Follows one finger from InitTouchData, which resets the positions, id and start time.
 * UpdateTouchData calls then move the end position, and setting TouchEnded records how long the
 * touch lasted.
 */
using UnityEngine;

public class TouchData
{
	private int id;
	private Touch touch;
	private Vector3 originalPosition = Vector3.zero;
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	private bool touchEnded;
	private float beginTime;
	private float timeElapsed = 0f;

	public int ID
	{
		get
		{
			return this.id;
		}
	}

	public Vector3 OriginalPosition
	{
		get
		{
			return this.originalPosition;
		}
		set
		{
			this.originalPosition = value;
		}
	}
	public Vector3 StartPosition
	{
		get
		{
			return this.startPosition;
		}
		set
		{
			this.startPosition = value;
		}
	}
	public Vector3 EndPosition
	{
		get
		{
			return this.endPosition;
		}
	}

	public bool TouchBegan
	{
		get
		{
			// Reads the phase of the Touch copy stored by the last Init or Update call, not the
			// live input.
			return this.touch.phase == TouchPhase.Began;
		}
	}
	public bool TouchEnded
	{
		get
		{
			return this.touchEnded;
		}
		set
		{
			this.touchEnded = value;
			
			if( this.touchEnded )
			{
				// For a touch that began at 2.0 s and ended at 2.5 s, TimeElapsed becomes 0.5.
				// Setting false keeps the old value.
				this.timeElapsed = Time.time - this.beginTime;
			}
		}
	}
	public float TimeElapsed
	{
		get
		{
			return this.timeElapsed;
		}
	}

	public void InitTouchData(Touch _touch)
	{
		this.touch = _touch;
		this.originalPosition = this.startPosition = this.endPosition = this.touch.position;
		this.id = this.touch.fingerId;
		this.beginTime = Time.time;
		this.timeElapsed = 0f;
		this.touchEnded = false;
	}

	public void UpdateTouchData(Touch _touch)
	{
		this.touch = _touch;
		this.endPosition = this.touch.position;
	}
}
