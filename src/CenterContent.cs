/*
 * Shifts this object along x to center an icon and label, using their spacing and the label's
 * printed width.
 */
using UnityEngine;

public class CenterContent : MonoBehaviour
{
	[SerializeField] private Transform icon;

	[SerializeField] private UILabel label;
	private Transform cachedTransform;

	public UILabel Label { get { return label; } set { label = value; } }

	public void Center ()
	{
		CenterWithOffset (0f);
	}

	public void CenterWithOffset (float extraOffset)
	{
		if (cachedTransform == null) cachedTransform = transform;
		// Example: label x 40, icon x 0, width 100 gives (20 + 100) * -0.5 = -60, plus
		// extraOffset.
		cachedTransform.localPosition = new Vector3(((label.cachedTransform.localPosition.x - icon.localPosition.x) * (0.5f) + label.printedSize.x) * -.5f + extraOffset, cachedTransform.localPosition.y, cachedTransform.localPosition.z);
	}
}
