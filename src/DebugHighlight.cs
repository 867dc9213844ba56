using UnityEngine;

/// <summary>
/// A debug marker drawn as two diagonal lines through a square on the XZ plane.
/// </summary>
public class DebugHighlight 
{
	// Positions of the corners we should be drawing to
	private Vector3 point1, point2, point3, point4;

	// Draw color
	private Color drawColor;

	#region Constructor

	public DebugHighlight (Vector3 _position, float _radius, Color _drawColor)
	{

		// Generate our actual points
		point1 = _position + new Vector3(_radius, 0, _radius);
		point2 = _position + new Vector3(-_radius, 0, -_radius);
		point3 = _position + new Vector3(-_radius, 0, _radius);
		point4 = _position + new Vector3(_radius, 0, -_radius);

		drawColor = _drawColor;
	}

	#endregion

	#region Draw Method

	/// <summary>
	/// Draws the highlight square for the game
	/// </summary>
	public void Draw ()
	{
		// Draws only the two diagonals, forming an X; the square's edges are not drawn.
		Debug.DrawLine(point1, point2, drawColor);
		Debug.DrawLine(point3, point4, drawColor);
	}

	#endregion
}
