using System;
using System.Collections.Generic;

/// <summary>
/// Type safe list of BaseClass objects, edited through a popup dropdown in the inspector; the
/// BaseClass counterpart of RENVEVIASelectionDropDownList.
/// </summary>
[Serializable]
public class SelectionDropDownList<T> where T : BaseClass
{
	[UnityEngine.SerializeField]
	private List<T> list = new List<T>();

	public List<T> List { get { return list; } set { list = value; } }
}
