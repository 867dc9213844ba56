// Stands in for NGUI's UIToggle: an on/off state with its change list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A check box that a click turns on or off. Before Start a value only sets the state it starts
/// in; from Start on, a change runs onChange.
/// </summary>
public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// The state the toggle starts in.
	/// </summary>
	public bool startsActive = false;

	/// <summary>
	/// Run after the state changes.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive = true;
	private bool mStarted = false;

	/// <summary>
	/// Whether the box is checked.
	/// </summary>
	public bool value
	{
		get { return this.mStarted ? this.mIsActive : this.startsActive; }
		set
		{
			if (!this.mStarted)
			{
				this.startsActive = value;
			}
			else
			{
				this.Set(value);
			}
		}
	}

	private void OnClick()
	{
		if (this.enabled)
		{
			this.value = !this.value;
		}
	}

	private void Start()
	{
		this.mIsActive = !this.startsActive;
		this.mStarted = true;
		this.Set(this.startsActive);
	}

	private void Set(bool state)
	{
		if (this.mIsActive != state)
		{
			this.mIsActive = state;
			EventDelegate.Execute(this.onChange);
		}
	}
}
