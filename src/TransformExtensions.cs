using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods for transforms.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// Sets the local position, rotation and scale to the identity, so the transform sits exactly on
	/// its parent.
	/// </summary>
	public static void ResetLocal(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Sets the local position, rotation and scale from the stored data; without data the transform
	/// is reset to the identity.
	/// </summary>
	/// <param name="transform">
	///		The transform.
	/// </param>
	/// <param name="data">
	///		The stored local position, rotation and scale; null when the object has none of its own.
	/// </param>
	/// <param name="setScale">
	///		True to set the scale too; false to keep the transform's own scale.
	/// </param>
	public static void SetLocal(this Transform transform, TransformData data, bool setScale = true)
	{
		if (data == null)
		{
			Vector3 scale = transform.localScale;
			transform.ResetLocal();
			if (!setScale)
				transform.localScale = scale;
			return;
		}

		transform.localPosition = data.Position;
		transform.localEulerAngles = data.EulerAngles;
		if (setScale)
			transform.localScale = data.Scale;
	}

	/// <summary>
	/// Gets every child, the children's children and so on, each parent before its own children.
	/// The transform itself is not in the list.
	/// </summary>
	public static List<Transform> GetAllChildrenAndSubChildren(this Transform transform)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			children.Add(child);
			children.AddRange(child.GetAllChildrenAndSubChildren());
		}
		return children;
	}
}
