using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recycles a fixed pool of rows over a longer list. currentObjects maps a list index to a slot in
/// the pool.
/// </summary>
public class ScrollViewList<T> where T : UIObject
{
	private ScrollViewSettings scrollViewSettings;
	private List<ScrollViewListObject<T>> objects = new List<ScrollViewListObject<T>>();
	private List<ScrollViewObject<T>> objectPool = new List<ScrollViewObject<T>>();
	private Hashtable currentObjects = new Hashtable(); // Using a hashtable because we can easily search by key and handle null values

	private int startIndex;
	private int focusedIndex;

	private ScrollViewObject<T> currentObject; // Used for stopping our current coroutine

	public List<ScrollViewListObject<T>> Objects { get { return objects; } }
	public int StartIndex { set { startIndex = value; } }
	public int FocusedIndex { set { focusedIndex = value; } }

	public List<ScrollViewObject<T>> ObjectPool { get { return objectPool; } }

	// Returns if this is an 'active' pool. Inactive pools are when all data would fit on a single page.
	public bool IsActive { get { return objects.Count > objectPool.Count; } }
	public bool IsUpdating { get { return currentObject != null; } }
	public bool HasMomentum { get { return scrollViewSettings.HasMomentum; } }
	public bool UpdateRequired { get { return IsActive && HasMomentum; } }

	/// <summary>
	/// Gets the object count.
	/// </summary>
	/// <value>The count.</value>
	public int Count { get { return objects.Count; } }

	public ScrollViewList (ScrollViewSettings _scrollViewSettings)
	{
		scrollViewSettings = _scrollViewSettings;
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize ()
	{
		// Initialize our object pools and have all our objects set their rules
		scrollViewSettings.Initialize(this, objectPool);
		objectPool.HandleAction(p => p.UpdateScrollViewList(this));

		// Update our content
		RefreshContent(startIndex);
	}

	#region Object Adding

	/// <summary>
	/// Add an instant action and an is visible action to our pool
	/// </summary>
	/// <param name="instantAction">Instant action.</param>
	/// <param name="isVisibleAction">Is visible action.</param>
	public void Add (Action<ScrollViewObject<T>> instantAction = null, Action<ScrollViewObject<T>> isVisibleAction = null)
	{
		Insert(objects.Count, instantAction, isVisibleAction);
	}

	/// <summary>
	/// Puts a new action at a specific index. This requires that there will always be actions all the way to the end
	/// or else you'll keep the old actions
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="instantAction">Instant action.</param>
	/// <param name="isVisibleAction">Is visible action.</param>
	public void Insert (int index, Action<ScrollViewObject<T>> instantAction = null, Action<ScrollViewObject<T>> isVisibleAction = null)
	{
		objects.Insert(index, new ScrollViewListObject<T>(instantAction, isVisibleAction));
	}

	#endregion

	#region Object Updating

	/// <summary>
	/// Update the specified action on the first found match in our object pool
	/// </summary>
	/// <param name="match">Match.</param>
	/// <param name="action">Action.</param>
	public void Update (Predicate<ScrollViewObject<T>> match, Action<ScrollViewObject<T>> action)
	{
		ScrollViewObject<T> result = objectPool.Find(match);
		if (result != null)
		{
			action.Invoke(result);
		}
	}

	#endregion

	#region ScrollViewObject Controler

	/// <summary>
	/// Handles the visibility check on a specific ScrollViewObject
	/// </summary>
	/// <returns>The visible.</returns>
	/// <param name="scrollViewObject">Scroll view object.</param>
	public IEnumerator HandleVisible (ScrollViewObject<T> scrollViewObject)
	{
		// Make sure our object is visible before proceeding
		while (!scrollViewObject.gameObject.activeInHierarchy || (scrollViewSettings.CheckMomentum && HasMomentum))
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		// If we have a valid index and our pool is full
		if (!scrollViewObject.CurrentIndex.IsNegative() && scrollViewObject.CurrentIndex < objects.Count && objects[scrollViewObject.CurrentIndex] != null)
		{
			// Lists that fit on one page run the action without a visibility check.
			if (!IsActive || scrollViewObject.IsVisible)
			{
				objects[scrollViewObject.CurrentIndex].HandleIsVisibleAction(scrollViewObject);
			}
		}
	}

	/// <summary>
	/// Handles the object creation check to see if we should replace an index
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="scrollViewObject">Scroll view object.</param>
	public IEnumerator HandleObject (ScrollViewObject<T> scrollViewObject)
	{
		// Only one recycle pass may run at a time; a row that arrives during a pass is skipped.
		if (IsUpdating) yield break; // Don't proceed if we're currently updating the list (we're jumping)

		// Set our current object
		currentObject = scrollViewObject;

		/**
		 * Update Indexes
		 * Because of how lists work, we have to do a couple checks to make sure we're twealing our array to make it look like it's scrolling
		 **/
		int currentIndex = currentObject.CurrentIndex;

		// Check if we should be updating going up
		if (currentObjects.ContainsKey(currentIndex + 1))
		{
			// Hidden rows on the far side move back by PoolSize, so rows ahead can be reused for
			// earlier entries while scrolling up.
			int indexToCheck = currentIndex - scrollViewSettings.RealBufferSize / 2;
			if (currentObjects.ContainsKey(indexToCheck))
			{
				int i = indexToCheck;
				while (i >= 0)
				{
					if (currentObjects.ContainsKey(i) && !objectPool[(int)currentObjects[i]].IsVisible && i + scrollViewSettings.PoolSize < objects.Count && i >= 0)
					{
						UpdateObject(i + scrollViewSettings.PoolSize, i);
					}
					else
					{
						break;
					}
					i--;
				}
			}
		}

		// Check if we should be updating going down
		if (currentObjects.ContainsKey(currentIndex - 1))
		{
			// The mirror case: rows left behind move forward by PoolSize to fill later entries.
			int indexToCheck = currentIndex + scrollViewSettings.RealBufferSize / 2;
			if (currentObjects.ContainsKey(indexToCheck))
			{
				int i = indexToCheck;
				while (i < objects.Count)
				{
					if (currentObjects.ContainsKey(i) && !objectPool[(int)currentObjects[i]].IsVisible && i - scrollViewSettings.PoolSize >= 0 && i < objects.Count)
					{
						UpdateObject(i - scrollViewSettings.PoolSize, i);
					}
					else
					{
						break;
					}
					i++;
				}
			}
		}

		// We're done updating
		currentObject = null;
	}

	/// <summary>
	/// Updates the content of our scroll view
	/// </summary>
	public void RefreshContent (int newIndex = 0)
	{
		// Update content
		UpdateContent(newIndex);

		// Reposition
		Reposition();
	}

	/// <summary>
	/// Updates the content
	/// </summary>
	/// <param name="newIndex">New index.</param>
	public void UpdateContent (int newIndex = 0)
	{
		startIndex = newIndex;
		currentObjects.Clear();

		int targetIndex = scrollViewSettings.GetTargetIndex(startIndex);
		// Fills the pool slots in order from startIndex; slot i - startIndex holds entry i.
		for (int i = startIndex; i < targetIndex; i++)
		{
			UpdateObject(i);
			objectPool[i - startIndex].Reset();
		}

		Reposition();
	}

	/// <summary>
	/// Updates the object at a new index
	/// </summary>
	/// <param name="newIndex">New index.</param>
	/// <param name="oldIndex">Old index.</param>
	private void UpdateObject (int newIndex, int oldIndex = -1 /* -1 if we don't have an old index */)
	{
		// A fresh fill uses the slot found from startIndex; a recycle takes over the slot that
		// oldIndex held.
		int arrayIndex = (oldIndex == -1 ? newIndex - startIndex : (int)currentObjects[oldIndex]);

		// Check if it needs new starting data or we just need to modify it's current data
		if (!oldIndex.IsNegative())
		{
			// Update the object's position
			if (newIndex < oldIndex)
			{
				objectPool[arrayIndex].CachedTransform.localPosition += scrollViewSettings.DirectionalOffset;
			}
			else
			{
				objectPool[arrayIndex].CachedTransform.localPosition -= scrollViewSettings.DirectionalOffset;
			}
			
			// Add throws on a duplicate key, so newIndex must not already be mapped.
			currentObjects.Add(newIndex, currentObjects[oldIndex]);
			currentObjects.Remove(oldIndex);
		}
		else
		{
			currentObjects.Add(newIndex, arrayIndex);
		}

		objectPool[arrayIndex].CurrentIndex = newIndex;
		objectPool[arrayIndex].name = newIndex.FormatID(typeof(ScrollViewObject<T>));
		
		// Slots past the end of the list are disabled rather than left showing stale data.
		if (newIndex < objects.Count)
		{
			objects[newIndex].HandleInstantAction(objectPool[arrayIndex]);
		}
		else
		{
			objectPool[arrayIndex].Disable();
		}
	}

	/// <summary>
	/// Repositions our current scroll view
	/// </summary>
	public void Reposition ()
	{
		scrollViewSettings.Reposition(focusedIndex);
	}

	#endregion

	/// <summary>
	/// Determines whether the given widget is visible.
	/// </summary>
	/// <returns><c>true</c> if this instance is visible the specified widget; otherwise, <c>false</c>.</returns>
	/// <param name="widget">Widget.</param>
	public bool IsVisible (UIWidget widget)
	{
		return scrollViewSettings.IsVisible(widget);
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset ()
	{
		// Stops a recycle pass that is part way through, so it can't run against cleared data.
		if (currentObject != null)
		{
			currentObject.StopCoroutine("HandleObject");
			currentObject = null;
		}

		currentObjects.Clear();

		objects.Clear(o => o.Clear());

		startIndex = 0;
		focusedIndex = 0;
		
		scrollViewSettings.Reset();
	}
}
