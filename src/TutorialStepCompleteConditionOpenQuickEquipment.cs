/*
 * Any event that passes ConditionMatch completes the condition, and AlreadyCompleted reports done
 * while the menu manager's quick equipment panel is open.
 */
using UnityEngine;

public class TutorialStepCompleteConditionOpenQuickEquipment : TutorialStepCompleteCondition
{
	#region methods

	public override bool AlreadyCompleted()
	{
		return Manager<MenuManager>.Instance.QuickEquipment.Open;
	}

	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;
		

		Step.CompletedCondition(this);
	}
	#endregion
}
