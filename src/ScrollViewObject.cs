using UnityEngine;

public class ScrollViewObject<T> : UIObject where T : UIObject
{
	#region Variables

	// Variables
	[SerializeField] protected UIWidget widgetToCheck;
	
	//=============================
	// PRIVATE
	//=============================

	private ScrollViewList<T> scrollViewList;
	
	private int currentIndex;
	
	private bool currentlyVisible;
	/// <summary>
	/// On the first Update the row runs as visible, firing its visible action once.
	/// </summary>
	private bool updateRequired = true;

	//=============================
	// PUBLIC
	//=============================

	// Cached variables
	public int CurrentIndex { get { return currentIndex; } set { currentIndex = value; } }
	public bool IsVisible { get { return scrollViewList.IsVisible(widgetToCheck); } }

	#endregion

	#region Methods

	/// <summary>
	/// Updates the scrollview list.
	/// </summary>
	/// <param name="_scrollViewList">Scroll view list.</param>
	public void UpdateScrollViewList (ScrollViewList<T> _scrollViewList)
	{
		scrollViewList = _scrollViewList;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		// Rows do nothing until a list has been set with UpdateScrollViewList.
		if (scrollViewList != null && updateRequired)
		{
			HandleVisiblity(true);
			updateRequired = false;
		}
		else if (scrollViewList != null && scrollViewList.UpdateRequired)
		{
			// Visibility is only checked while an active list is moving.
			UpdateVisibility();
		}
	}

	/// <summary>
	/// Update the visibility.
	/// </summary>
	public void UpdateVisibility ()
	{
		bool visible = IsVisible;
		
		if (currentlyVisible != visible)
		{
			currentlyVisible = visible;
			HandleVisiblity(currentlyVisible);
		}
	}

	/// <summary>
	/// Handles should this object should be handled at all. Determines if we should do destory checkes or handle visiblity event
	/// </summary>
	public void HandleVisiblity (bool isVisible)
	{
		// A row that goes out of view starts a recycle pass; one that comes into view fires its
		// visible action.
		if (!isVisible)
		{
			StartCoroutine(scrollViewList.HandleObject(this));
		}
		else
		{
			StartCoroutine(scrollViewList.HandleVisible(this));
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public override void Reset ()
	{
		base.Reset();
		currentlyVisible = false;
		// The next Update then runs the visible action again.
		updateRequired = true;
	}

	#endregion
}
