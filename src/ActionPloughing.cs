/*
 * Ploughs the farm tile under the rounded target position: Initialize cancels on a zero target,
 * and Handle marks the tile ploughed, counts a plough objective and reports to the tutorial.
 */
using System;
using UnityEngine;

public class ActionPloughing : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (this.targetPosition != Vector3.zero)
		{
			this.animation = "ploughing";
			this.length = this.character.AnimationComponent.Length(this.animation) * 0.675f;
		}
		else
		{
			this.character.Cancel();
		}
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z)].Ploughed = true;
		// The objective is counted with no entity attached.
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Plough, Objective.UpdateTypes.Add, null);
		Manager<TutorialManager>.Instance.Log("Handle actionPloughing");
		// The tutorial receives a literal true and the unrounded target position.
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Ploughing,
			true,
			this.targetPosition
		});
		base.Handle();
	}
}
