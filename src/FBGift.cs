using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gift the player hands out through Facebook: the start-of-game gift sent to friends, and the
/// reward an invite promises. Initialize rolls its type, amount and item from the set-up below;
/// the roll and whether it was sent are kept in the save game, so a gift stays the same all day.
/// </summary>
[Serializable]
public class FBGift
{
	/// <summary>
	/// What a gift holds; the popups show the Content child of the same name.
	/// </summary>
	public enum Types
	{
		Gems,
		Pearls,
		SpeedUps,
		Item
	}

	/// <summary>
	/// The types a gift is rolled from; every type when empty.
	/// </summary>
	[SerializeField]
	private List<Types> types = new List<Types>();

	/// <summary>
	/// The amount a gift holds, one entry per type in the order of Types.
	/// </summary>
	[SerializeField]
	private int[] amounts = new int[] { 1, 1, 1, 1 };

	/// <summary>
	/// The IDs of the items an Item gift is drawn from.
	/// </summary>
	[SerializeField]
	private List<string> itemIds = new List<string>();

	private bool isSent;
	private Types randomType;
	private int targetAmount;
	private string targetId = string.Empty;

	/// <summary>
	/// Gets or sets whether the gift has been sent.
	/// </summary>
	public bool IsSent
	{
		get { return isSent; }
		set { isSent = value; }
	}

	/// <summary>
	/// Gets the rolled type.
	/// </summary>
	public Types RandomType
	{
		get { return randomType; }
	}

	/// <summary>
	/// Gets the rolled item of an Item gift; null for the other types or an unknown item.
	/// </summary>
	public Item RandomItem
	{
		get
		{
			if (randomType != Types.Item || string.IsNullOrEmpty(targetId) || !Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(targetId))
				return null;

			return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[targetId].Component;
		}
	}

	/// <summary>
	/// Gets how many of the rolled type the gift holds.
	/// </summary>
	public int TargetAmount
	{
		get { return targetAmount; }
	}

	/// <summary>
	/// Gets the ID of the rolled item; empty for the other types.
	/// </summary>
	public string TargetId
	{
		get { return targetId; }
	}

	/// <summary>
	/// Gets the request object type that carries this gift to a friend.
	/// </summary>
	public FBRequest.ObjectTypes TargetObjectType
	{
		get
		{
			switch (randomType)
			{
				case Types.Gems:
					return FBRequest.ObjectTypes.Gems;
				case Types.Pearls:
					return FBRequest.ObjectTypes.Pearls;
				case Types.SpeedUps:
					return FBRequest.ObjectTypes.SpeedUp;
				default:
					return FBRequest.ObjectTypes.Item;
			}
		}
	}

	/// <summary>
	/// Gets the last part of the gift's analytics events: the item ID of an Item gift, else the
	/// amount, e.g. "Facebook:SendGifts:Seen:Gems:5".
	/// </summary>
	public string AnalyticsId
	{
		get { return randomType == Types.Item ? targetId : targetAmount.ToString(); }
	}

	/// <summary>
	/// Rolls a new, unsent gift. Pearls and speed ups are only rolled when the build has them,
	/// and Item only when an item is listed.
	/// </summary>
	public void Initialize()
	{
		List<Types> candidates = types.IsFilled() ? new List<Types>(types) : new List<Types>((Types[])Enum.GetValues(typeof(Types)));

		if (!BuildProfile.Instance.PearlsActive)
			candidates.Remove(Types.Pearls);
		if (!BuildProfile.Instance.SpeedupsActive)
			candidates.Remove(Types.SpeedUps);
		if (itemIds.IsEmpty())
			candidates.Remove(Types.Item);

		isSent = false;
		randomType = candidates.IsFilled() ? candidates.RandomEntry() : Types.Gems;
		targetAmount = (int)randomType < amounts.Length ? amounts[(int)randomType] : 1;
		targetId = randomType == Types.Item ? itemIds.RandomEntry() : string.Empty;
	}

	/// <summary>
	/// Restores a gift rolled earlier from its saved data.
	/// </summary>
	public void Initialize(Hashtable data)
	{
		randomType = (Types)HandleData.StringToInt((int)randomType, data.Get("Type"));
		targetAmount = HandleData.StringToInt(targetAmount, data.Get("Amount"));
		targetId = data.Get("Item") ?? string.Empty;
	}

	/// <summary>
	/// Gets the rolled gift as save data.
	/// </summary>
	public Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Set("Type", (int)randomType);
		data.Set("Amount", targetAmount);
		data.SetIf("Item", targetId, !string.IsNullOrEmpty(targetId));
		return data;
	}
}
