/*
 * Holds two optional callbacks for one list entry. The scroll view list runs the first when a
 * pooled view is bound to the entry and the second when that view becomes visible.
 */
using System;

public class ScrollViewListObject<T> where T : UIObject
{
	private Action<ScrollViewObject<T>> instantAction;
	private Action<ScrollViewObject<T>> isVisibleAction;

	public ScrollViewListObject (Action<ScrollViewObject<T>> _instantAction = null, Action<ScrollViewObject<T>> _isVisibleAction = null)
	{
		instantAction = _instantAction;
		isVisibleAction = _isVisibleAction;
	}

	public void HandleInstantAction (ScrollViewObject<T> poolObject)
	{
		if (instantAction != null)
		{
			instantAction.Invoke(poolObject);
		}
	}

	public void HandleIsVisibleAction (ScrollViewObject<T> poolObject)
	{
		if (isVisibleAction != null)
		{
			isVisibleAction.Invoke(poolObject);
		}
	}

	/// <summary>
	/// After this, both Handle methods do nothing until a new entry replaces this one.
	/// </summary>
	public void Clear ()
	{
		instantAction = null;
		isVisibleAction = null;
	}
}
