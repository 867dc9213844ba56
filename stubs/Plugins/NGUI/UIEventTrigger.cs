// Stands in for NGUI's UIEventTrigger: runs its event list when the object is clicked.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its onClick list when NGUI's "OnClick" message reaches the object.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	/// <summary>
	/// Run on a click.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	private void OnClick()
	{
		EventDelegate.Execute(this.onClick);
	}
}
