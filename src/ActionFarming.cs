/*
 * Plants a seed item on the farm tile under the item system's target position, then uses up the
 * seed and reports the planting to quests and the tutorial.
 */
using System;
using UnityEngine;

public class ActionFarming : CharacterAction
{
	public override void Initialize(Character _character, UnityEngine.Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "sow";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.575f;
		this.updateMixing = false;
		this.character.LookAtPoint(Manager<GameManager>.Instance.ItemSystem.TargetPosition);
	}

	public override void Handle()
	{
		// The tile comes from ItemSystem.TargetPosition, not this action's target; for example,
		// 3.4, 7.6 rounds to tile 3, 8, and Mathf.RoundToInt rounds exact halves to even.
		FarmData farmData = Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z)];
		farmData.CreateCrop(this.targetEntity.Item.CurrentStage.WorldData.PlantCreatedID, Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z), 0);
		Manager<MenuManager>.Instance.QuickInventory.RemoveItem(this.targetEntity.Item);
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Farm, Objective.UpdateTypes.Add, this.targetEntity.Item);
		// A quest item allowed for farming loses one unit through the quest path; otherwise the
		// item object is removed, unless it is quick-purchasable, in which case it is kept.
		if (this.targetEntity.Item.CurrentStage.InventoryData.QuestActionAllowed(Character.Actions.Farming))
		{
			Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(this.targetEntity.Item.ID, 1, Character.Actions.Farming, true);
		}
		else if (!this.targetEntity.Item.IsQuickPurchasable)
		{
			this.targetEntity.Item.RemoveObject(true, true, string.Empty, default(UnityEngine.Vector3));
		}
		(this.character as Player).UpdateInteraction();
		Manager<AudioManager>.Instance.Play("crop-seed", false, 0f, false);
		// The tutorial receives the rounded tile at terrain height, for example 3, the height at
		// 3, 8, and 8.
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Farming,
			this.targetEntity.Item,
			new Vector3((float)Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Manager<GameManager>.Instance.ExteriorWorldData.GetHeight(Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z)), (float)Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z))
		});
		base.Handle();
	}
}
