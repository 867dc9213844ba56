using System;
using UnityEngine;

/// <summary>
/// One themed replacement of a theme event: the asset (game object, mesh, material or texture)
/// used instead of the original asset whose name is ID.
/// </summary>
[Serializable]
public class ThemeEventObject : RENVEVIAClass
{
	[SerializeField]
	private string id;
	[SerializeField]
	private UnityEngine.Object themeObject;

	public string ID { get { return id; } }
	public UnityEngine.Object ThemeObject { get { return themeObject; } }
	public override string Label { get { return id; } }

	public override void Clear()
	{
		base.Clear();
		themeObject = null;
	}
}
