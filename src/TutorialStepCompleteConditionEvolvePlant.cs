/*
 * Completes the condition for a reported plant: objects[0] must pass ConditionMatch, and
 * objects[1] is cast to Plant and then filtered by category, optionally by the current target
 * entity and optionally by ID.
 */
using UnityEngine;

public class TutorialStepCompleteConditionEvolvePlant : TutorialStepCompleteCondition
{
	#region properties
	[SerializeField] private PlantData.Categories plantType;
	[SerializeField] private string id;
	[SerializeField] private bool targetEntity;  // Conditions for the tutorial target only

	public PlantData.Categories PlantType
	{
		get { return plantType; }
		set { plantType = value; }
	}

	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	public bool TargetEntity
	{
		get { return targetEntity; }
		set { targetEntity = value; }
	}

	#endregion
	
	#region methods
	
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		Plant plantObject = (Plant) objects[1];

		// && binds before ||, so the target-entity test applies only when targetEntity is set,
		// while a category mismatch returns in every case.
		if (targetEntity && plantObject != Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity || plantObject.Data.Category != plantType)
			return;
		
		if (!string.IsNullOrEmpty(id) && plantObject.ID != id)
			return;

		Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = plantObject;
		Step.CompletedCondition(this);
	}

	#endregion
}
