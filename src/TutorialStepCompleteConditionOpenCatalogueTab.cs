/*
 * Completes the condition when ConditionMatch accepts objects[0] and the clicked catalogue tab ID
 * in objects[1] equals tabID under ordinal string equality.
 */
using UnityEngine;

public class TutorialStepCompleteConditionOpenCatalogueTab : TutorialStepCompleteCondition
{
	[SerializeField] private string tabID;

	public string TabID
	{
		get { return tabID; }
		set { tabID = value; }
	}

	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;
		
		string catalogueTabClicked = (string) objects[1];

		if (tabID != catalogueTabClicked)
			return;
		
		Step.CompletedCondition(this);
	}
}
