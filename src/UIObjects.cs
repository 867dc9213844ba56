using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One collection of MenuManager (menus, popups, messages, transitions...): every T found directly
/// under a scene folder such as "UI/Popups", registered under its GameObject name (the class name,
/// e.g. "UI/Popups/SaveGamePopup"), and the one that is currently open.
/// </summary>
public class UIObjects<T> where T : UIObject
{
	private Dictionary<string, T> objects = new Dictionary<string, T>();
	private UIObject.ObjectTypes type;
	private GameObject baseObject;
	private UICamera uiCamera;
	private T current;
	private T previous;

	/// <summary>
	/// The open object, or null. Setting it keeps the one it replaces as Previous.
	/// </summary>
	public T Current
	{
		get { return current; }
		set
		{
			previous = current;
			current = value;
		}
	}

	/// <summary>
	/// The object that was current before the last change; popups that were opened over another
	/// one return to it and then clear it.
	/// </summary>
	public T Previous
	{
		get { return previous; }
		set { previous = value; }
	}

	/// <summary>
	/// True while an object of this collection is open.
	/// </summary>
	public bool Assigned
	{
		get { return current != null; }
	}

	/// <summary>
	/// The scene folder the collection was read from.
	/// </summary>
	public GameObject BaseObject
	{
		get { return baseObject; }
	}

	/// <summary>
	/// The NGUI camera under the folder that renders and takes the touches of this collection.
	/// </summary>
	public UICamera UICamera
	{
		get { return uiCamera; }
	}

	/// <summary>
	/// Registers every direct child of the scene object at path that carries a T, by its name, and
	/// runs its InitializeBase. Children without a T (cameras, backgrounds) are skipped.
	/// </summary>
	public void Add(string path, UIObject.ObjectTypes type)
	{
		this.type = type;
		baseObject = GameObject.Find(path);

		if (baseObject == null)
		{
			return;
		}

		uiCamera = baseObject.GetComponentInChildren<UICamera>(true);

		foreach (Transform child in baseObject.transform)
		{
			T uiObject = child.GetComponent<T>();

			if (uiObject != null && !objects.ContainsKey(child.name))
			{
				objects.Add(child.name, uiObject);
				uiObject.InitializeBase();
			}
		}
	}

	/// <summary>
	/// The object registered as id, or null.
	/// </summary>
	public T Get(string id)
	{
		T uiObject;
		return id != null && objects.TryGetValue(id, out uiObject) ? uiObject : null;
	}

	/// <summary>
	/// True while an object is registered as id.
	/// </summary>
	public bool Exists(string id)
	{
		return id != null && objects.ContainsKey(id);
	}

	/// <summary>
	/// Drops the object registered as id; it stops being Current or Previous.
	/// </summary>
	public void Remove(string id)
	{
		T uiObject = Get(id);

		if (uiObject == null)
		{
			return;
		}

		if (current == uiObject)
		{
			current = null;
		}

		if (previous == uiObject)
		{
			previous = null;
		}

		objects.Remove(id);
	}
}
