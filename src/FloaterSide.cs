/*
 * Pairs a side's position offset with the arrow object shown on that side. Enable and Disable call
 * SetActive only when the arrow's own active flag differs.
 */
using UnityEngine;

public class FloaterSide
{
	private GameObject arrowObject;

	private Vector3 positionOffset = Vector3.zero;

	public FloaterSide (Vector3 _positionOffset, GameObject _arrowObject)
	{
		positionOffset = _positionOffset;
		arrowObject = _arrowObject;
	}

	public Vector3 PositionOffset {
		get { return positionOffset; }
	}

	public GameObject ArrowObject {
		get { return arrowObject; }
	}

	public void Enable ()
	{
		if (!arrowObject.activeSelf) {
			arrowObject.SetActive (true);
		}
	}

	public void Disable ()
	{
		if (arrowObject.activeSelf) {
			arrowObject.SetActive (false);
		}
	}
}
