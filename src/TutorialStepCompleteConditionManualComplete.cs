/*
 * Completes the condition when the TimeEvent in objects[1] is of the Evolve type and its plant
 * list holds a plant whose ID equals id; other event types are ignored.
 */
using UnityEngine;

public class TutorialStepCompleteConditionManualComplete : TutorialStepCompleteCondition
{

	[SerializeField] private string id;

	public string ID
	{
		get { return id; }
		set { id = value; }
	}
	
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;
		
		
		TimeEvent timeEvent = (TimeEvent) objects[1];

		if (timeEvent.TimeEventType == TimeEvent.TimeEventTypes.Evolve)
		{
			TimeEventEvolve timeEventEvolve = (TimeEventEvolve) timeEvent;
			if (timeEventEvolve.Plants.Exists(p => p.ID == id))
			{
				Step.CompletedCondition(this);
			}
		}
	}

}
