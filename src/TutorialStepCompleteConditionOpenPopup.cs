/*
 * Completes the condition when ConditionMatch accepts objects[0] and the opened popup's ID, passed
 * as a string in objects[1], equals popupID exactly.
 */
using UnityEngine;

public class TutorialStepCompleteConditionOpenPopup : TutorialStepCompleteCondition
{
	[SerializeField] private string popupID;

	public string PopupID
	{
		get { return popupID; }
		set { popupID = value; }
	}

	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		string popupOpened = (string) objects[1];
		
		if (popupOpened == popupID)
			Step.CompletedCondition(this);
	}
}
