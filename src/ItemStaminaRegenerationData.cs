/*
 * Stores the regeneration settings of a stamina item: an amount, an interval and a feedback
 * message type, with a copy constructor.
 */
using UnityEngine;

[System.Serializable]
public class ItemStaminaRegenerationData : ItemBaseData
{
	[SerializeField] private int count = 1;
	
	[SerializeField] private int interval = 30;
	
	[SerializeField] private FeedbackMessage.MessageTypes messageType = FeedbackMessage.MessageTypes.FirstTimeNoStamina;
	
	public ItemStaminaRegenerationData() { }

	public ItemStaminaRegenerationData(ItemStaminaRegenerationData originalData) 
	{ 
		count = originalData.Count; 
		interval = originalData.interval; 
		messageType = originalData.MessageType;
	}

	public int Count { get { return count; } set { count = value; } }
	
	/// <summary>
	/// The getter scales the stored interval by a constant and rounds it, but the setter stores the
	/// raw value, so reading back a set value can differ.
	/// </summary>
	public int Interval { get { return Mathf.RoundToInt(interval * Constants.STEAM_STAMINA_REGENERATION_FACTOR); } set { interval = value; } }
	
	public FeedbackMessage.MessageTypes MessageType { get { return messageType; } set { messageType = value; } }
}
