// Stands in for NGUI's UISlider: a value from 0 to 1 with its change list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar whose value runs from 0 to 1; a change of value runs onChange while the slider is active.
/// </summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] private UIWidget mFG;
	[SerializeField] private float mValue = 1f;

	/// <summary>
	/// Run after the value changes.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// The widget that shows the filled part.
	/// </summary>
	public UIWidget foregroundWidget
	{
		get { return this.mFG; }
		set { this.mFG = value; }
	}

	/// <summary>
	/// The value, kept between 0 and 1.
	/// </summary>
	public float value
	{
		get { return this.mValue; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (this.mValue != clamped)
			{
				this.mValue = clamped;
				if (this.enabled && this.gameObject.activeInHierarchy)
				{
					EventDelegate.Execute(this.onChange);
				}
			}
		}
	}
}
