using UnityEngine;

/// <summary>
/// Completes when the item with ID itemID is purchased.
/// </summary>
public class TutorialStepCompleteConditionPurchasedItem : TutorialStepCompleteCondition
{

	/// <summary>
	/// This field is serialized with the asset and can also be set through ItemID.
	/// </summary>
	[SerializeField]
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
