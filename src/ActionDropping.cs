/*
 * Drops the target entity's item at the item system's target position after a short place-item
 * motion, then reports the drop to the tutorial with the item and this action's target position.
 */
using System;

public class ActionDropping : CharacterAction
{
	public override void Initialize(Character _character, UnityEngine.Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "placeitem";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.5f;
		this.updateMixing = false;
		// The character faces the item system's target position, not this action's own target
		// position.
		this.character.LookAtPoint(Manager<GameManager>.Instance.ItemSystem.TargetPosition);
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.DropItem(this.targetEntity.Item, false);
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Dropping,
			this.targetEntity.Item,
			this.targetPosition
		});
		base.Handle();
	}
}
