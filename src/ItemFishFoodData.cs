/*
 * Holds serialized fish food settings: the prefab to spawn, speed and chance factors (both 0.5 by
 * default), a size modifier, how many fish it affects and a list of affected fish entries. The
 * copy constructor duplicates all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemFishFoodData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private GameObject fishFoodPrefab;

	[SerializeField]
	private float sizeModifier;

	[SerializeField]
	private float speedFactor = 0.5f;

	[SerializeField]
	private float chanceFactor = 0.5f;

	[SerializeField]
	private int affectedFishCount = 1;
	[SerializeField]
	private List<string> affectedFishes = new List<string>();

	#endregion

	#region Properties

	public float SpeedFactor { get { return speedFactor; } set { speedFactor = value; } }
	public float ChanceFactor { get { return chanceFactor; } set { chanceFactor = value; } }
	public GameObject FishFoodPrefab { get { return fishFoodPrefab; } set { fishFoodPrefab = value; } }
	public int AffectedFishCount { get { return affectedFishCount; } set { affectedFishCount = value; } }
	/// <summary>
	/// The getter exposes the live list, so callers can add or remove entries even without a
	/// setter.
	/// </summary>
	public List<string> AffectedFishes { get { return affectedFishes; } }
	public float SizeModifier { get { return sizeModifier; } set { sizeModifier = value; } }

	#endregion

	#region Constructor

	public ItemFishFoodData()
	{
	}

	public ItemFishFoodData(ItemFishFoodData originalData)
	{
		this.speedFactor = originalData.SpeedFactor;
		this.chanceFactor = originalData.ChanceFactor;
		this.fishFoodPrefab = originalData.FishFoodPrefab;
		this.affectedFishCount = originalData.AffectedFishCount;
		// The list is copied into a new instance, so editing one copy's AffectedFishes doesn't
		// change the other; the prefab stays a shared reference.
		this.affectedFishes = new List<string>(originalData.AffectedFishes);
		this.sizeModifier = originalData.SizeModifier;
	}

	#endregion
}
