/*
 * Shakes a fruit tree: the leaf shake starts in Initialize. Handle then drops the fruit, resets
 * the tree's watering state and event, shows a water-drop floater and marks the tree inactive.
 */
using System;
using UnityEngine;

public class ActionShaking : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "shaketree";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.7f;
		this.updateMixing = false;
		// The shake effect name is the plant ID with LEAFS appended, and the shake starts here in
		// Initialize rather than when Handle runs.
		this.targetEntity.Plant.FruitTree.Shake(this.targetEntity.Plant.ID + "LEAFS");
	}

	public override void Handle()
	{
		this.targetEntity.Plant.FruitTree.Drop();
		this.targetEntity.Plant.WaterReceived = 0;
		this.targetEntity.Plant.ReceivedWater = false;
		this.targetEntity.Plant.GameEvent = null;
		this.targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "WATERDROP", ButtonFloater.ButtonFloaterTypes.Action, false, false);
		this.targetEntity.Inactive = true;
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Shaking,
			this.targetEntity
		});
		base.Handle();
	}
}
