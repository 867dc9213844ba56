// Stands in for NGUI's UIPanel: keeps alpha and the clip region, and tells whether a rectangle shows through it.
using UnityEngine;

/// <summary>
/// Groups widgets and clips them to a region. A panel clips when its base clip region has a size.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private Vector4 mClipRange = Vector4.zero;
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;

	/// <summary>
	/// Alpha applied to every widget of the panel.
	/// </summary>
	public override float alpha
	{
		get { return this.mAlpha; }
		set { this.mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Clip region in the panel's local space: centre x and y, then width and height.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return this.mClipRange; }
		set { this.mClipRange = value; }
	}

	/// <summary>
	/// Offset of the clip region, moved against the panel's position while it scrolls.
	/// </summary>
	public Vector2 clipOffset
	{
		get { return this.mClipOffset; }
		set { this.mClipOffset = value; }
	}

	/// <summary>
	/// Height of the visible area: the clip height, or the screen's when the panel does not clip.
	/// </summary>
	public float height
	{
		get { return this.IsClipping ? this.mClipRange.w : Screen.height; }
	}

	private bool IsClipping
	{
		get { return this.mClipRange.z > 0f && this.mClipRange.w > 0f; }
	}

	/// <summary>
	/// Whether a rectangle given by its four world corners overlaps the clip region.
	/// </summary>
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (!this.IsClipping)
		{
			return true;
		}
		Transform trans = this.cachedTransform;
		Vector3[] points = { trans.InverseTransformPoint(a), trans.InverseTransformPoint(b), trans.InverseTransformPoint(c), trans.InverseTransformPoint(d) };
		float minX = points[0].x, maxX = points[0].x, minY = points[0].y, maxY = points[0].y;
		for (int i = 1; i < points.Length; i++)
		{
			minX = Mathf.Min(minX, points[i].x);
			maxX = Mathf.Max(maxX, points[i].x);
			minY = Mathf.Min(minY, points[i].y);
			maxY = Mathf.Max(maxY, points[i].y);
		}
		float centerX = this.mClipRange.x + this.mClipOffset.x;
		float centerY = this.mClipRange.y + this.mClipOffset.y;
		float halfWidth = this.mClipRange.z * 0.5f;
		float halfHeight = this.mClipRange.w * 0.5f;
		return maxX >= centerX - halfWidth && minX <= centerX + halfWidth && maxY >= centerY - halfHeight && minY <= centerY + halfHeight;
	}
}
