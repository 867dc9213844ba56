/*
 * Checks nearness to the tutorial target: AlreadyCompleted uses the step's distance-from-target,
 * and CheckCompletion uses a distance passed in objects[1].
 */
using System;
using UnityEngine;

public class TutorialStepCompleteConditionIsNear : TutorialStepCompleteCondition
{
	#region properties
	[SerializeField] private float range;

	public float Range
	{
		get { return range; }
		set { range = value; }
	}
	#endregion
	
	#region methods
	
	public override bool AlreadyCompleted()
	{
		if(Step.TutorialInfo.GetDistanceFromTarget() < range)
			return true;
		
		return false;
	}
	
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		// Without a distance argument, a matching event alone completes the step; a distance
		// exactly equal to range passes here but fails the strict less-than in AlreadyCompleted.
		if (objects.Length > 1 && (float)objects[1] > range)
			return;
		
		Step.Completed();
	}
	#endregion
}
