/*
 * A component that holds a list of UIAdjustment entries and applies them all when the screen
 * resolution changes. While enabled it registers itself in the menu manager's ActiveAdjustments.
 * It also gives editor-style helpers for naming, adding, removing and selecting entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIAdjustments : MonoBehaviour
{
	[SerializeField]
	private List<UIAdjustment> objects = new List<UIAdjustment>();
	[SerializeField]
	private int selectedObject = 0;
	private float currentResolution = 0;

	public bool handleAdjustments = false;

	private string[] objectNames = null;

	public List<UIAdjustment> Objects
	{
		get {
			return objects;
		}
	}

	public int SelectedObject
	{
		get {
			return selectedObject;
		}
		set {
			selectedObject = value;
		}
	}

	/// <summary>
	/// Reuses the array while its length still matches, and refills every label as "1) Id", "2) Id"
	/// and so on.
	/// </summary>
	public string[] ObjectNames
	{
		get {
			if (objectNames == null || objectNames.Length != objects.Count)
			{
				objectNames = new string[objects.Count];
			}

			for(int i = 0; i < objects.Count; i ++)
			{
				objectNames[i] = string.Format("{0}) {1}", i + 1, objects[i].Id);
			}

			return objectNames;
		}
	}

	public void AddObject(int index) {
		objects.Insert (index, new UIAdjustment());

		selectedObject = index;
	}

	public void RemoveObject(int index) {
		objects.RemoveAt (index);

		if(index >= objects.Count) {
			selectedObject = (index - 1).Min (0);
		}
	}

    /// <summary>
    /// The first call always runs because currentResolution starts at 0; later calls skip unless
    /// the manager's resolution has changed.
    /// </summary>
    public void HandleAdjustments()
    {
		if (currentResolution != 0 && currentResolution == Manager<MenuManager>.Instance.Resolution) return;
		
		currentResolution = Manager<MenuManager>.Instance.Resolution;

        objects.HandleAction(delegate (UIAdjustment uiAdjustment)
		{
            uiAdjustment.HandleAdjustments();
        });
    }

    public void OnEnable()
    {
        Manager<MenuManager>.Instance.ActiveAdjustments.SafelyAdd(this);
		HandleAdjustments();
    }
    
    public void OnDisable()
    {
		// Guards against the manager or this object already being gone, as can happen during
		// teardown.
		if (this != null && Manager<MenuManager>.Instance != null)
		{
			Manager<MenuManager>.Instance.ActiveAdjustments.SafelyRemove(this);
		}
    }
	
	/// <summary>
	/// Clears every entry's references, drops the list and destroys this component immediately, so
	/// the object cannot be used afterwards.
	/// </summary>
	public void Clear()
	{
		objects.Clear(delegate (UIAdjustment uiAdjustment)
		{
			uiAdjustment.Clear();
		});
		
		objects = null;

		DestroyImmediate(this);
	}
}
