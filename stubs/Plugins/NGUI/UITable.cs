// Stands in for NGUI's UITable: lays its children out by the size of their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its children one after another, each taking the room its widgets need plus padding,
/// in rows of the given number of columns (zero: one column), going down or up from its origin.
/// </summary>
public class UITable : MonoBehaviour
{
	/// <summary>
	/// Whether rows go down or up from the table's origin.
	/// </summary>
	public enum Direction
	{
		Down,
		Up,
	}

	/// <summary>
	/// Columns per row; zero puts every child in one column.
	/// </summary>
	public int columns = 0;

	/// <summary>
	/// Whether rows go down or up.
	/// </summary>
	public Direction direction = Direction.Down;

	/// <summary>
	/// The order the children are placed in; None keeps the hierarchy order.
	/// </summary>
	public UIGrid.Sorting sorting = UIGrid.Sorting.None;

	/// <summary>
	/// Whether inactive children are skipped instead of keeping their place.
	/// </summary>
	public bool hideInactive = true;

	/// <summary>
	/// Space added on each side of every child.
	/// </summary>
	public Vector2 padding = Vector2.zero;

	private bool mReposition;

	/// <summary>
	/// Asks for a layout at the end of this frame.
	/// </summary>
	public bool repositionNow
	{
		set
		{
			if (value)
			{
				this.mReposition = true;
				this.enabled = true;
			}
		}
	}

	private void Start()
	{
		this.Reposition();
	}

	private void LateUpdate()
	{
		if (this.mReposition)
		{
			this.mReposition = false;
			this.Reposition();
		}
	}

	/// <summary>
	/// Lays the children out now.
	/// </summary>
	public void Reposition()
	{
		this.mReposition = false;
		List<Transform> children = UIGrid.ChildList(this.transform, this.hideInactive, this.sorting);
		int count = children.Count;
		int perRow = this.columns > 0 ? this.columns : 1;
		int rows = (count + perRow - 1) / perRow;
		Bounds[] cells = new Bounds[count];
		float[] columnWidths = new float[perRow];
		float[] rowHeights = new float[rows];
		for (int i = 0; i < count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i], !this.hideInactive);
			Vector3 scale = children[i].localScale;
			Vector3 min = Vector3.Scale(b.min, scale);
			Vector3 max = Vector3.Scale(b.max, scale);
			cells[i] = new Bounds((min + max) * 0.5f, max - min);
			columnWidths[i % perRow] = Mathf.Max(columnWidths[i % perRow], cells[i].size.x);
			rowHeights[i / perRow] = Mathf.Max(rowHeights[i / perRow], cells[i].size.y);
		}
		float xOffset = 0f;
		float yOffset = 0f;
		for (int i = 0; i < count; i++)
		{
			Bounds b = cells[i];
			Vector3 position = children[i].localPosition;
			position.x = xOffset + b.extents.x - b.center.x + this.padding.x;
			if (this.direction == Direction.Down)
			{
				position.y = -yOffset - b.extents.y - b.center.y - this.padding.y;
			}
			else
			{
				position.y = yOffset + b.extents.y - b.center.y + this.padding.y;
			}
			children[i].localPosition = position;
			xOffset += columnWidths[i % perRow] + this.padding.x * 2f;
			if ((i + 1) % perRow == 0)
			{
				xOffset = 0f;
				yOffset += rowHeights[i / perRow] + this.padding.y * 2f;
			}
		}
	}
}
