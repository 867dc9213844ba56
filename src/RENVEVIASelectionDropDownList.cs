/*
 * Holds a serialized list of RENVEVIAClass items and a serialized selected index, and exposes the
 * item at that index for a dropdown. Two subclasses fix the item type to theme event data and
 * theme event objects.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Type safe list of RENVEVIAClass, used to organized selection with a popup dropdown list
/// </summary>
[Serializable]
public class RENVEVIASelectionDropDownList<T> : RENVEVIAClass where T : RENVEVIAClass
{
	[UnityEngine.SerializeField]
	private List<T> list = new List<T>();

	[UnityEngine.SerializeField]
	private int selectedIndex;

	protected bool isStatic;

	public RENVEVIASelectionDropDownList(bool isStatic = false) {
		this.isStatic = isStatic;
	}

	public List<T> List { get { return list; } set { list = value; } }
	/// <summary>
	/// Returns null whenever list.HasIndex rejects selectedIndex, instead of indexing the list
	/// directly.
	/// </summary>
	public T Selected { get { return list.HasIndex(selectedIndex) ? list[selectedIndex] : null; } }
	public int Count { get { return list.Count; } }

	public override void Clear ()
	{
		base.Clear ();

		if (list.IsFilled ())
			list.Clear ();
	}
}

[Serializable]
public class ThemeEventDataDropDownList : RENVEVIASelectionDropDownList<ThemeEventData> {
	/// <summary>
	/// Passes true to set isStatic, while ThemeEventObjectDropDownList passes false.
	/// </summary>
	public ThemeEventDataDropDownList () : base(true) {
	
	}
}

[Serializable]
public class ThemeEventObjectDropDownList : RENVEVIASelectionDropDownList<ThemeEventObject> {
	public ThemeEventObjectDropDownList () : base(false) {
		
	}
}
