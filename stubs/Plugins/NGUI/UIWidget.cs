// Stands in for NGUI's UIWidget: keeps colour, pivot, depth and size, and gives its world corners.
using UnityEngine;

/// <summary>
/// A sized, coloured rectangle drawn by NGUI.
/// </summary>
public class UIWidget : UIRect
{
	/// <summary>
	/// The point of the rectangle that sits on the widget's transform.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	private Vector3[] mCorners = new Vector3[4];

	/// <summary>
	/// Tint of the widget, alpha included.
	/// </summary>
	public Color color
	{
		get { return this.mColor; }
		set { this.mColor = value; }
	}

	/// <summary>
	/// The widget's alpha, kept in its colour.
	/// </summary>
	public override float alpha
	{
		get { return this.mColor.a; }
		set { this.mColor.a = value; }
	}

	/// <summary>
	/// The point of the rectangle that sits on the transform; changing it keeps the size.
	/// </summary>
	public Pivot pivot
	{
		get { return this.mPivot; }
		set { this.mPivot = value; }
	}

	/// <summary>
	/// Draw order within the panel.
	/// </summary>
	public int depth
	{
		get { return this.mDepth; }
		set { this.mDepth = value; }
	}

	/// <summary>
	/// Width in pixels, never below 2 as in NGUI.
	/// </summary>
	public int width
	{
		get { return this.mWidth; }
		set { this.mWidth = Mathf.Max(2, value); }
	}

	/// <summary>
	/// Height in pixels, never below 2 as in NGUI.
	/// </summary>
	public int height
	{
		get { return this.mHeight; }
		set { this.mHeight = Mathf.Max(2, value); }
	}

	/// <summary>
	/// The four corners in world space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(this.mPivot);
			float x0 = -offset.x * this.mWidth;
			float y0 = -offset.y * this.mHeight;
			float x1 = x0 + this.mWidth;
			float y1 = y0 + this.mHeight;
			Transform trans = this.cachedTransform;
			this.mCorners[0] = trans.TransformPoint(new Vector3(x0, y0, 0f));
			this.mCorners[1] = trans.TransformPoint(new Vector3(x0, y1, 0f));
			this.mCorners[2] = trans.TransformPoint(new Vector3(x1, y1, 0f));
			this.mCorners[3] = trans.TransformPoint(new Vector3(x1, y0, 0f));
			return this.mCorners;
		}
	}
}
