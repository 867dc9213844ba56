/*
 * Optionally overrides an item's transform and mesh. Position, EulerAngles and Scale return
 * identity values (zero, zero, one) unless overrideTransform is on. TransformData is created again
 * on first access after Optimize drops it for non-overriding items.
 */
using UnityEngine;


[System.Serializable]
public class ItemTransformData : ItemBaseData
{
	[SerializeField] private bool overrideTransform;
	
	[SerializeField] private bool overrideObject;

	[SerializeField] private Mesh customObject;

	[SerializeField] private TransformData transformData = new TransformData();

	public ItemTransformData() { }

	public bool OverrideTransform { get { return overrideTransform; } set { overrideTransform = value; } }

	public bool OverrideObject { get { return overrideObject; } set { overrideObject = value; } }

	public Mesh CustomObject { get { return customObject; } set { customObject = value; } }

	public TransformData TransformData { get { if (transformData == null) transformData = new TransformData(); return transformData; } }

	/// <summary>
	/// The setters write through even when the override is off, but the getters keep returning the
	/// defaults until it is turned on.
	/// </summary>
	public Vector3 Position { get { return overrideTransform ? TransformData.Position : Vector3.zero; } set { TransformData.Position = value; } }

	public Vector3 EulerAngles { get { return overrideTransform ? TransformData.EulerAngles : Vector3.zero; } set { TransformData.EulerAngles = value; } }

	public Vector3 Scale { get { return overrideTransform ? TransformData.Scale : Vector3.one; } set { TransformData.Scale = value; } }
	
	public override void Optimize()
	{
		if (!overrideTransform && transformData != null)
		{
			transformData.Clear();
			transformData = null;
		}
		
		base.Optimize();
	}
	
	public void CopyData(ItemTransformData originalData)
	{
		overrideTransform = originalData.OverrideTransform;
		overrideObject = originalData.OverrideObject;
		
		customObject = originalData.CustomObject;
		
		// Reading the source's TransformData recreates it there if Optimize had dropped it, so the
		// copy always gets its own instance.
		transformData = new TransformData(originalData.TransformData);
	}
}
