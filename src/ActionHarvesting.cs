/*
 * Harvests a crop into stored resources. Initialize refuses when the silo cannot take the plant's
 * harvest amount, showing a silo-full message with the silo's maximum stacks and cancelling.
 * Otherwise a short pick-up at 33% of the animation length follows. Handle then grants XP, stores
 * the harvest and reports it to notifications, quests, the tutorial and achievements.
 */
using System;
using UnityEngine;

public class ActionHarvesting : CharacterAction
{
	public override void Initialize(Character _character, UnityEngine.Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		// The check uses the current stage's resource ID and harvest amount, the same pair that
		// Handle later stores.
		if (!Manager<GameManager>.Instance.ItemSystem.Silo.ReachedMax(this.targetEntity.Plant.CurrentStage.ResourceID, this.targetEntity.Plant.CurrentStage.HarvestAmount))
		{
			this.animation = "pickupitem";
			this.length = this.character.AnimationComponent.Length(this.animation) * 0.33f;
			this.updateMixing = false;
			this.character.LookAtPoint(this.targetEntity.CachedTransform.position);
		}
		else
		{
			(Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.SiloFull, new object[]
			{
				Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks
			});
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			this.character.Cancel();
		}
	}

	public override void Handle()
	{
		if (this.targetEntity != null)
		{
			Manager<LevelManager>.Instance.AddXP(this.targetEntity.Plant.CurrentStage.HarvestXP, true, false);
			(this.character as Player).CollidingEntities.SafelyRemove(this.targetEntity);
			(Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.ResourceIndicatorAnimation) as ResourceIndicatorAnimation).StartAnimation(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.targetEntity.Plant.CurrentStage.ResourceID].Component, default(Vector3));
			// HarvestAmount units of the resource are created straight into storage, with the
			// item-transferred feedback type.
			Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(this.targetEntity.Plant.CurrentStage.ResourceID, this.targetEntity.Plant.CurrentStage.HarvestAmount, false, true, false, FeedbackMessage.MessageTypes.ItemTransferred);
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Harvesting, new object[]
			{
				this.targetEntity.Plant.LocalizedDisplayName
			});
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Harvest, Objective.UpdateTypes.Add, this.targetEntity);
			// The plant's game object is handed to a destroy-plant animation.
			GameResources.InitAnimation("crop_stageend", AnimateObject.AnimationMode.DestroyPlant, this.targetEntity.Plant.gameObject, Vector3.zero, 0f, null);
			Manager<AudioManager>.Instance.Play("crop-harvest", false, 0f, false);
			Manager<AchievementsManager>.Instance.HandleCropHarvested(false);
		}
		// The tutorial check runs even without a target, and then passes no ID.
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Harvesting,
			null,
			(this.targetEntity != null) ? (object)this.targetEntity.ID : null
		});
		base.Handle();
	}
}
