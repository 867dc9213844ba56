// Stands in for NGUI's UIAnchor (as the game's copy has it): the side of the screen an object keeps to.
using UnityEngine;

/// <summary>
/// Names the side of the screen an object is anchored to, and scales a viewport position about it.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// The sides and corners of the screen.
	/// </summary>
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>
	/// The side kept to.
	/// </summary>
	public Side side = Side.Center;

	/// <summary>
	/// Scales a horizontal viewport position (0 to 1) about the anchored side, so that a viewport
	/// whose width is scaled by the same factor stays against that side. Example: right side, x 0.8,
	/// factor 0.5 gives 0.9.
	/// </summary>
	public float HandleScale(float x, float factor)
	{
		float anchorX = 0.5f;
		if (this.side == Side.BottomLeft || this.side == Side.Left || this.side == Side.TopLeft)
		{
			anchorX = 0f;
		}
		else if (this.side == Side.BottomRight || this.side == Side.Right || this.side == Side.TopRight)
		{
			anchorX = 1f;
		}
		return anchorX + (x - anchorX) * factor;
	}
}
