/*
 * Tutorial step part that runs the base step logic first and then either removes the player's
 * tutorial gloves or unequips the item the player currently has equipped, as chosen by ItemType.
 */
using UnityEngine;

public class TutorialStepPartRemoveItem : TutorialStepExecutePart
{
	public enum ItemTypes
	{
		TutorialGloves,
		Equipment
	}

	[SerializeField]
	private TutorialStepPartRemoveItem.ItemTypes itemType;

	public TutorialStepPartRemoveItem.ItemTypes ItemType
	{
		get { return this.itemType; }
		set { this.itemType = value; }
	}

	public override void Execute(bool priority)
	{
		base.Execute(priority);
		switch (this.itemType)
		{
			case TutorialStepPartRemoveItem.ItemTypes.TutorialGloves:
				Manager<GameManager>.Instance.Player.RemoveTutorialGloves();
				break;
			case TutorialStepPartRemoveItem.ItemTypes.Equipment:
				Manager<GameManager>.Instance.Player.EquipedItem.Unequip();
				break;
		}
	}
}
