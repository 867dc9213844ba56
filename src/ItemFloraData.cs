/*
 * Stores a flora item's type and derives from it whether the item grows and which fixed item
 * stands for it while it is inactive.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemFloraData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private FloraTypes floraType;

	#endregion

	#region Properties

	public FloraTypes FloraType { get { return floraType; } set { floraType = value; } }
	public bool Growable { get { return floraType == FloraTypes.FlowerBulb || floraType == FloraTypes.Seedbox; } }
	public Item GetInactiveItem
	{
		get
		{
			// Only FlowerBulb and Seedbox, the same types Growable accepts, map to an item;
			// Miscellaneous and Vegetable return null.
			switch(floraType)
			{
				case FloraTypes.FlowerBulb:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("BUTTERBUR_BULB");
				case FloraTypes.Seedbox:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("ARTICHOKE_SEEDBOX");
			}
			return null;
		}
	}

	#endregion

	#region Constructor

	public ItemFloraData()
	{
	}

	public ItemFloraData(ItemFloraData originalData)
	{
		this.floraType = originalData.FloraType;
	}

	#endregion

	[Serializable]
	public enum FloraTypes
	{
		Miscellaneous,
		Seedbox,
		FlowerBulb,
		Vegetable
	}

}
