using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScrollViewSettings
{
	#region Variables

	// Serialized Variables
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private GameObject objectPrefab;
	[SerializeField] private Transform parent;

	[SerializeField] private ParentTypes parentType;
	[SerializeField] private Directions direction;
	
	[SerializeField] private UIObject uiObject;

	// ScrollViewObject
	[SerializeField] private int poolSize = 8;
	[SerializeField] private int bufferSize = 4;
	[SerializeField] private int maxPerLine = 1;
	[SerializeField] private bool checkMomentum = true;

	// References
	private UITable uiTable;
	private UIGrid uiGrid;

	// Grid Specific
	private Vector3 panelPosition;
	private Vector3 cellOffset;

	// Cached variables
	public int PoolSize { get { return poolSize; } }
	public int BufferSize { get { return bufferSize; } }
	public bool CheckMomentum { get { return checkMomentum; } }
	public Vector3 CellOffset { get { return cellOffset; } }
	public Vector3 DirectionalOffset { 
		get { 
			switch (direction)
			{
				case Directions.Vertical:
					// The distance a recycled row jumps. Example: a pool of 12, 2 per line and a
					// cell 50 high give 300.
					return (poolSize / maxPerLine) * new Vector3(0, cellOffset.y, 0);
				
				case Directions.Horizontal:
					return (poolSize / maxPerLine) * new Vector3(-cellOffset.x, 0, 0);
				
				default:
					return Vector3.zero;
			}
		} }
	/// <summary>
	/// The buffer is counted in lines, so its item count is bufferSize times maxPerLine.
	/// </summary>
	public int RealBufferSize { get { return bufferSize * maxPerLine; } }
	public bool HasMomentum { get { return Mathf.Abs(scrollView.movement == UIScrollView.Movement.Vertical ? scrollView.currentMomentum.y : scrollView.currentMomentum.x) > 0.000001f; } }

	#endregion

	#region Initialize Methods

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	/// <param name="objectList">Object list.</param>
	/// <param name="objectPool">Object pool.</param>
	public void Initialize<T> (ScrollViewList<T> objectList, List<ScrollViewObject<T>> objectPool) where T : UIObject
	{
		// The starting panel position is saved so Reset can return to it.
		panelPosition = scrollView.panel.cachedTransform.localPosition;

		InitializeUI(objectPool);
		// Must run after InitializeUI, which sets the cell size this divides by.
		UpdatePoolSize(objectList);

		uiObject.InitializeObjects(objectPool, poolSize, objectPrefab, parent);
	}

	#endregion

	/// <summary>
	/// INITIALIZES the user interface.
	/// </summary>
	private void InitializeUI<T> (List<ScrollViewObject<T>> objectPool) where T : UIObject
	{
		switch(parentType)
		{
			case ParentTypes.Grid:
				uiGrid = parent.GetComponent<UIGrid>();
				
				cellOffset.x = uiGrid.cellWidth;
				cellOffset.y = uiGrid.cellHeight;

				break;
			
			case ParentTypes.Table:
				uiTable = parent.GetComponent<UITable>();

				// Save off bounds data
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(objectPrefab.transform, true);
				cellOffset.x = bounds.size.x;
				cellOffset.y = bounds.size.y;

				break;
		}
	}

	/// <summary>
	/// Updates the size of the pool.
	/// </summary>
	public void UpdatePoolSize<T> (ScrollViewList<T> objectList) where T : UIObject
	{
		switch (direction)
		{
			case Directions.Vertical:
				// Example: a clip height of 400, cells 100 high, a buffer of 4 and 1 per line give
				// (4 + 4) * 1 = 8 rows.
				poolSize = (Mathf.RoundToInt(scrollView.panel.baseClipRegion.w / cellOffset.y) + bufferSize) * maxPerLine;
				break;

			case Directions.Horizontal:
				poolSize = (Mathf.RoundToInt(scrollView.panel.baseClipRegion.z / cellOffset.x) + bufferSize) * maxPerLine;
				break;
		}
	}

	/// <summary>
	/// Repositions this instance.
	/// </summary>
	public void Reposition (int focusedIndex = 0)
	{
		// Reposition based on our specific type
		switch(parentType)
		{
			case ParentTypes.Grid:

				// Update grid data
				uiGrid.Reposition();
				
				// Reset scroll view when necessary
				if (focusedIndex.IsPositive())
				{
					Reset();
				}
				
				break;
			
			case ParentTypes.Table:
				uiTable.Reposition();
				break;
		}
	}

	/// <summary>
	/// Determines whether the given widget is visible.
	/// </summary>
	/// <returns><c>true</c> if this instance is visible the specified widget; otherwise, <c>false</c>.</returns>
	/// <param name="widget">Widget.</param>
	public bool IsVisible (UIWidget widget)
	{
		Vector3[] corners = widget.worldCorners;
		// Visible means the panel reports the widget's four world corners as visible.
		return scrollView.panel.IsVisible(corners[0], corners[1], corners[2], corners[3]);
	}

	/// <summary>
	/// Gets the index of the target.
	/// </summary>
	/// <returns>The target index.</returns>
	/// <param name="currentIndex">Current index.</param>
	public int GetTargetIndex (int currentIndex)
	{
		// The first index past the last pooled slot.
		return currentIndex + poolSize;
	}

	#region Reset Methods

	/// <summary>
	/// Handles resetting our values to jump to whatever index we need
	/// </summary>
	public void Reset ()
	{
		scrollView.ResetData();
		scrollView.panel.cachedTransform.localPosition = panelPosition;
		scrollView.panel.clipOffset = Vector2.zero;
	}

	#endregion

	public enum Directions
	{
		Vertical,
		Horizontal
	}

	public enum ParentTypes
	{
		Grid,
		Table
	}
}
