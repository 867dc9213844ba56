using UnityEngine;

/// <summary>
/// Completes when the item with ID itemID is purchased.
/// </summary>
public class TutorialStepCompleteConditionPurchasedItem : TutorialStepCompleteCondition
{

	/// <summary>
	/// This field has no SerializeField attribute, so it is set only through ItemID.
	/// </summary>
	private string itemID;

	public string ItemID
	{
		get { return itemID; }
		set { itemID = value; }
	}
    
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		if (itemID != (string)objects[1])
			return;

		Step.CompletedCondition(this);
	}

      
}
