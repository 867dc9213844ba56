// Stands in for NGUI's UIGrid: lays its children out in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its children in rows or columns of equal cells, starting at its own origin and going
/// right and down. With maxPerLine above zero a new line starts after that many children.
/// </summary>
public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Whether the children fill rows (Horizontal) or columns (Vertical) first.
	/// </summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	/// <summary>
	/// The order the children are placed in.
	/// </summary>
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	/// <summary>
	/// Whether the children fill rows or columns first.
	/// </summary>
	public Arrangement arrangement = Arrangement.Horizontal;

	/// <summary>
	/// The order the children are placed in; None keeps the hierarchy order.
	/// </summary>
	public Sorting sorting = Sorting.None;

	/// <summary>
	/// The point of the laid-out block that sits on the grid's origin.
	/// </summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>
	/// Children per line; zero puts them all on one line.
	/// </summary>
	public int maxPerLine = 0;

	/// <summary>
	/// Width of a cell.
	/// </summary>
	public float cellWidth = 200f;

	/// <summary>
	/// Height of a cell.
	/// </summary>
	public float cellHeight = 200f;

	/// <summary>
	/// Whether inactive children are skipped instead of keeping their cell.
	/// </summary>
	public bool hideInactive = true;

	private void Start()
	{
		this.Reposition();
	}

	/// <summary>
	/// Lays the children out now.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = ChildList(this.transform, this.hideInactive, this.sorting);
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;
		foreach (Transform child in children)
		{
			float depth = child.localPosition.z;
			child.localPosition = this.arrangement == Arrangement.Horizontal ? new Vector3(this.cellWidth * x, -this.cellHeight * y, depth) : new Vector3(this.cellWidth * y, -this.cellHeight * x, depth);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= this.maxPerLine && this.maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (this.pivot == UIWidget.Pivot.TopLeft)
		{
			return;
		}
		Vector2 offset = NGUIMath.GetPivotOffset(this.pivot);
		int columns = this.arrangement == Arrangement.Horizontal ? maxX : maxY;
		int rows = this.arrangement == Arrangement.Horizontal ? maxY : maxX;
		float shiftX = Mathf.Lerp(0f, columns * this.cellWidth, offset.x);
		float shiftY = Mathf.Lerp(-rows * this.cellHeight, 0f, offset.y);
		foreach (Transform child in children)
		{
			child.localPosition -= new Vector3(shiftX, shiftY, 0f);
		}
	}

	/// <summary>
	/// The children of a parent in layout order, inactive ones left out when hideInactive is set.
	/// Horizontal sorts left to right, Vertical top to bottom.
	/// </summary>
	internal static List<Transform> ChildList(Transform parent, bool hideInactive, Sorting sorting)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		switch (sorting)
		{
			case Sorting.Alphabetic:
				children.Sort((a, b) => string.Compare(a.name, b.name));
				break;
			case Sorting.Horizontal:
				children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
				break;
			case Sorting.Vertical:
				children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
				break;
		}
		return children;
	}
}
