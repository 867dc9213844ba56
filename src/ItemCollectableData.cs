/*
 * Holds collectable data: the kind of collectable, its XP value, and the size range used to roll a
 * length. It also tracks a runtime length and spawn flag that are not serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemCollectableData : ItemBaseData
{
	public enum CollectableTypes
	{
		Fish,
		Bug,
		Shell,
		Fossil
	}

	[SerializeField]
	private CollectableTypes collectableType;

	/// <summary>
	/// Holds the minimum in x and the maximum in y. The default (1, 1) always rolls a length of 1.
	/// </summary>
	[SerializeField]
	private Vector2 sizeRange = new Vector2(1f, 1f);

	[SerializeField]
	private int xp;

	private float length;

	private bool isSpawned;

	public CollectableTypes CollectableType
	{
		get
		{
			return collectableType;
		}
		set
		{
			collectableType = value;
		}
	}

	public Vector2 SizeRange
	{
		get
		{
			return sizeRange;
		}
		set
		{
			sizeRange = value;
		}
	}

	public int XP
	{
		get
		{
			return xp;
		}
		set
		{
			xp = value;
		}
	}

	public float Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	public bool IsSpawned
	{
		get
		{
			return isSpawned;
		}
		set
		{
			isSpawned = value;
		}
	}

	/// <summary>
	/// Clears the spawn flag and rolls a new length with the float Random.Range, which can return
	/// either end of the range. Example: sizeRange (2, 5) gives a length from 2 to 5.
	/// </summary>
	public void HandleShellFound()
	{
		isSpawned = false;
		length = UnityEngine.Random.Range(sizeRange.x, sizeRange.y);
	}

	public override void Optimize()
	{
		// After Optimize the range is (0, 0), so any later roll gives length 0.
		sizeRange = Vector2.zero;
		base.Optimize();
	}

	public ItemCollectableData()
	{
	}

	/// <summary>
	/// Copies the serialized fields only. Length and isSpawned start at 0 and false.
	/// </summary>
	public ItemCollectableData(ItemCollectableData originalData)
	{
		collectableType = originalData.CollectableType;
		sizeRange = originalData.SizeRange;
		xp = originalData.XP;
	}
}
