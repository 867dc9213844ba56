/*
 * Reacts to objective progress only for the step's own tutorial: a Conversate objective marks the
 * tutorial's objective completed and, for a priority tutorial, also notifies the tutorial manager,
 * while any other objective type completes this condition.
 */
using UnityEngine;

public class TutorialStepCompleteConditionProgressObjective : TutorialStepCompleteCondition
{
	#region methods
	
	public override void CheckCompletion(params object[] objects)
	{
		if(!ConditionMatch(objects[0]))
			return;
		
		Objective objective = (Objective) objects[1];
		if (Step.TutorialInfo == objective.TutorialInfo)
		{
			if (objective.ObjectiveType == Objective.ObjectiveTypes.Conversate)
			{
				Step.TutorialInfo.ObjectiveCompleted();	
				if (Step.TutorialInfo.Priority )
				{
					Manager<TutorialManager>.Instance.ObjectiveCompleted(objective);
				}
				
			}
			else
			{
				Step.CompletedCondition(this);
			}
		}
	}
	#endregion
}
