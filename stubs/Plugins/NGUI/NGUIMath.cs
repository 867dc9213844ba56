// Stands in for NGUI's NGUIMath: the bounds of widgets and the pivot offsets.
using UnityEngine;

/// <summary>
/// NGUI's geometry helpers.
/// </summary>
public static class NGUIMath
{
	/// <summary>
	/// Bounds of the enabled widgets under a transform, in that transform's local space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, false);
	}

	/// <summary>
	/// Bounds of the widgets under a transform, in that transform's local space; inactive and
	/// disabled widgets count when considerInactive is set. No widget gives empty bounds at zero.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		bool found = false;
		foreach (UIWidget widget in trans.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !widget.enabled)
			{
				continue;
			}
			foreach (Vector3 corner in widget.worldCorners)
			{
				Vector3 local = trans.InverseTransformPoint(corner);
				min = Vector3.Min(min, local);
				max = Vector3.Max(max, local);
				found = true;
			}
		}
		if (!found)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>
	/// Where the pivot sits within a rectangle, from (0, 0) bottom-left to (1, 1) top-right.
	/// </summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pivot)
	{
		Vector2 offset = Vector2.zero;
		if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom)
		{
			offset.x = 0.5f;
		}
		else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight)
		{
			offset.x = 1f;
		}
		if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
		{
			offset.y = 0.5f;
		}
		else if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
		{
			offset.y = 1f;
		}
		return offset;
	}
}
