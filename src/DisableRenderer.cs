using UnityEngine;

// Disables the objects renderer for possible performance gains. 
// Mostly used to toggle waypoint locators on / off - I.E. the black highway locator textures

public class DisableRenderer : MonoBehaviour
{


	/// <summary>
	/// Hides the renderer but keeps the object, so its transform still works as a waypoint.
	/// </summary>
	void Awake()
	{
		transform.GetComponent<Renderer>().enabled = false;
	}
}
