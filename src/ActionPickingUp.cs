/*
 * Picks up a loose item after a short pick-up motion, storing it and counting garbage toward its
 * achievement.
 */
using System;
using UnityEngine;

public class ActionPickingUp : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "pickupitem";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.33f;
		this.updateMixing = false;
		this.character.LookAtPoint(this.targetEntity.CachedTransform.position);
	}

	public override void Handle()
	{
		if (this.targetEntity != null)
		{
			(this.character as Player).CollidingEntities.SafelyRemove(this.targetEntity);
			// Only items in the garbage category count toward the achievement.
			if (this.targetEntity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Garbage)
			{
				Manager<AchievementsManager>.Instance.HandleGarbageCollected(false);
			}
			Manager<GameManager>.Instance.ItemSystem.StoreItem(this.targetEntity.Item, true);
			// The entity is detached from the 3D world once its item is stored.
			this.targetEntity.World3D = null;
		}
		// The tutorial receives the target even when it is null.
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.PickingUp,
			this.targetEntity
		});
		base.Handle();
	}
}
