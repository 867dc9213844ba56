/*
 * Holds the per-item animation table for equipping and unequipping. An animation type picks one of
 * two fixed sets of four entries, keyed "Equip", "Unequip", "SwitchEquip" and "SwitchUnequip". ID
 * builds one of those keys, and Animation, Interval and Speed look it up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemEquipmentAnimationData : ItemBaseData
{
	public enum AnimationTypes
	{
		Small,
		Normal,
		Special
	}

	[SerializeField]
	private AnimationTypes animationType;

	[SerializeField]
	private List<ItemEquipmentAnimation> animationData = new List<ItemEquipmentAnimation>();

	public List<ItemEquipmentAnimation> AnimationData
	{
		get
		{
			return animationData;
		}
	}

	/// <summary>
	/// Rebuilds the four entries only when the value actually changes; setting the same value
	/// leaves any edits in place.
	/// </summary>
	public AnimationTypes AnimationType
	{
		get
		{
			return animationType;
		}
		set
		{
			if (animationType != value)
			{
				animationType = value;
				UpdateAnimations(animationType);
			}
		}
	}

	/// <summary>
	/// Returns one of four keys; these are the IDs that UpdateAnimations writes.
	/// </summary>
	public string ID(bool equip, bool switchItem)
	{
		if (!equip)
		{
			return (!switchItem) ? "Unequip" : "SwitchUnequip";
		}
		return (!switchItem) ? "Equip" : "SwitchEquip";
	}

	/// <summary>
	/// Animation, Interval and Speed assume an entry with this id exists. They also need the list
	/// not to have been cleared by Optimize.
	/// </summary>
	public string Animation(string id)
	{
		return animationData.Find((ItemEquipmentAnimation a) => a.ID == id).Animation;
	}

	public float Interval(string id)
	{
		return animationData.Find((ItemEquipmentAnimation a) => a.ID == id).Interval;
	}

	public float Speed(string id)
	{
		return animationData.Find((ItemEquipmentAnimation a) => a.ID == id).Speed;
	}

	/// <summary>
	/// Updates the animation and interval of an existing entry in place, leaving its speed as it
	/// was. It adds a new entry, with speed 1, only when the id is absent.
	/// </summary>
	public void Set(string id, string animation, float interval)
	{
		ItemEquipmentAnimation itemEquipmentAnimation = animationData.Find((ItemEquipmentAnimation a) => a.ID == id);
		if (itemEquipmentAnimation != null)
		{
			itemEquipmentAnimation.Animation = animation;
			itemEquipmentAnimation.Interval = interval;
		}
		else
		{
			animationData.Add(new ItemEquipmentAnimation(id, animation, interval));
		}
	}

	/// <summary>
	/// Normal and Special share the same set. Example for Small: "Equip" plays "equipsmallitem"
	/// with interval 0.5, and "SwitchUnequip" uses 0.925.
	/// </summary>
	public void UpdateAnimations(AnimationTypes animationType)
	{
		switch (animationType)
		{
		case AnimationTypes.Small:
			Set("Equip", "equipsmallitem", 0.5f);
			Set("Unequip", "unequipsmallitem", 0.375f);
			Set("SwitchEquip", "switchequipsmallitem", 0.075f);
			Set("SwitchUnequip", "switchunequipsmallitem", 0.925f);
			break;
		case AnimationTypes.Normal:
		case AnimationTypes.Special:
			Set("Equip", "equipitem", 0.5f);
			Set("Unequip", "unequipitem", 0.375f);
			Set("SwitchEquip", "switchequipitem", 0.075f);
			Set("SwitchUnequip", "switchunequipitem", 0.925f);
			break;
		}
	}

	public override void Optimize()
	{
		animationData = null;
		base.Optimize();
	}

	/// <summary>
	/// A new instance starts with the Small set, matching the default animationType.
	/// </summary>
	public ItemEquipmentAnimationData()
	{
		UpdateAnimations(AnimationTypes.Small);
	}

	/// <summary>
	/// Assigns the field directly rather than the property, so UpdateAnimations does not run. The
	/// list built by the field initializer is then sized from the source and each entry is copied.
	/// </summary>
	public ItemEquipmentAnimationData(ItemEquipmentAnimationData originalData)
	{
		animationType = originalData.AnimationType;
		animationData.Update(originalData.AnimationData.Count);
		for (int i = 0; i < animationData.Count; i++)
		{
			animationData[i].CopyData(originalData.AnimationData[i]);
		}
	}
}
