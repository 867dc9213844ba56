/*
 * Holds a garbage item's size range, which defaults to 1 to 1, and zeroes it when the data is
 * optimized.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemGarbageData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private Vector2 sizeRange = new Vector2(1f, 1f);

	#endregion

	#region Properties

	public Vector2 SizeRange { get { return sizeRange; } set { sizeRange = value; } }

	#endregion

	#region Constructor

	public ItemGarbageData()
	{
	}

	public ItemGarbageData(ItemGarbageData originalData)
	{
		this.sizeRange = originalData.SizeRange;
	}

	#endregion

	#region Methods

	public override void Optimize()
	{
		// Reset before the base step, so after Optimize SizeRange reads (0, 0).
		this.sizeRange = Vector2.zero;

		base.Optimize();
	}

	#endregion
}
