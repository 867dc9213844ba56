/*
 * Stores a furniture item's type and storage flag, and maps the type to a fixed item returned as
 * its inactive representation.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemFurnitureData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private FurnitureTypes furnitureType;
	[SerializeField]
	private bool isStorage;

	#endregion

	#region Properties

	public FurnitureTypes FurnitureType { get { return furnitureType; } set { furnitureType = value; } }
	public bool IsStorage { get { return isStorage; } set { isStorage = value; } }
	public Item GetInactiveItem
	{
		get
		{
			// Seat, Table and Cabinet each look up one item by id from the game's item resources;
			// Miscellaneous and Bed return null, so callers must handle a missing item.
			switch(furnitureType)
			{
				case FurnitureTypes.Seat:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("BASIC_CHAIR_DARK");
				case FurnitureTypes.Table:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("BASIC_TABLE_DARK");
				case FurnitureTypes.Cabinet:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("CABINET_SMALL");
			}
			return null;
		}
	}

	#endregion

	#region Constructor

	public ItemFurnitureData()
	{
	}

	public ItemFurnitureData(ItemFurnitureData originalData)
	{
		this.furnitureType = originalData.FurnitureType;
		this.isStorage = originalData.IsStorage;
	}

	#endregion

	#region Enums

	[Serializable]
	public enum FurnitureTypes
	{
		Miscellaneous,
		Seat,
		Table,
		Cabinet,
		Bed
	}
	#endregion
}
