// Stands in for NGUI's UIRoot (as the game's copy has it): the UI's fixed height and the width it was laid out for.
using UnityEngine;

/// <summary>
/// The top of the UI. The UI is laid out for a fixed height and the 4:3 shape the game's
/// layouts were made for.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The height the UI is laid out for, whatever the screen's.
	/// </summary>
	public int manualHeight = 720;

	[SerializeField] private float defaultAspect = 4f / 3f;

	/// <summary>
	/// The width the UI is laid out for: the manual height at the default shape.
	/// </summary>
	public int DefaultWidth
	{
		get { return Mathf.RoundToInt(this.manualHeight * this.defaultAspect); }
	}
}
