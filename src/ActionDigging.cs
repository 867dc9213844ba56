/*
 * Digs or fills a hole on the exterior tile under the rounded target position. Initialize inspects
 * the tile and picks a state: an open hole gets filled, while a closed hole or no hole gets dug.
 * Handle rereads the tile and acts on that stored state. It either reveals a buried item, clears a
 * diggable plant and makes a new hole, or closes the existing hole.
 */
using System;
using UnityEngine;

public class ActionDigging : CharacterAction
{
	/// <summary>
	/// Open means this action digs and Close means it fills an open hole; Initialize sets the value
	/// and Handle reads it.
	/// </summary>
	public enum DigStates
	{
		Open,
		Close
	}

	private ActionDigging.DigStates digState;

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		ObjectTileData objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z)];
		if (objectTileData != null && objectTileData.HoleObject != null)
		{
			if (!objectTileData.HoleObject.Closed)
			{
				if (objectTileData.HoleObject.BuriedItem == null)
				{
					// The filling sound plays only when the hole holds no buried item.
					Manager<AudioManager>.Instance.PlayDelayed("shovel-gat-dicht", 0.4f);
				}
				this.CloseHole();
			}
			else
			{
				this.DigHole();
			}
		}
		else
		{
			this.DigHole();
		}
	}

	private void DigHole()
	{
		this.animation = "dig";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.5f;
		this.digState = ActionDigging.DigStates.Open;
	}

	private void CloseHole()
	{
		this.animation = "closehole";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.5f;
		this.digState = ActionDigging.DigStates.Close;
	}

	/// <summary>
	/// Holds the character inactive for the length of the cancel animation while playing it.
	/// </summary>
	private void Bounce()
	{
		this.character.SetInactive(this.character.AnimationComponent.Length("cancel"), "cancel", false);
	}

	public override void Handle()
	{
		ObjectTileData objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z)];
		bool treeLog = false;
		if (this.digState == ActionDigging.DigStates.Open)
		{
			// A hole with a buried item is opened and Handle returns at once, skipping the
			// tutorial check and base.Handle.
			if (objectTileData != null && objectTileData.HoleObject != null && objectTileData.HoleObject.BuriedItem != null)
			{
				objectTileData.HoleObject.OpenHole();
				return;
			}
			if (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Plant != null && objectTileData.EntityObject.Plant.RemovedByDigging)
			{
				Item resourceItem = objectTileData.EntityObject.Plant.ResourceItem;
				GameResources.InitAnimation("stump_destroy", AnimateObject.AnimationMode.DestroyPlant, objectTileData.EntityObject.Plant.gameObject, Vector3.zero, 0f, null);
				if (objectTileData.EntityObject.Plant.CurrentStage.Category == PlantData.Categories.TreeStump)
				{
					treeLog = true;
					Manager<AudioManager>.Instance.Play("shovel-gat-stump", false, 0f, false);
				}
				// Only a mature plant with a resource item yields one; the item is created on the
				// tile, and then the last entry of the item system's object list is stored.
				if (resourceItem != null && objectTileData.EntityObject.Plant.CurrentStage.GrowthState == PlantStageData.GrowthStates.Mature)
				{
					Manager<GameManager>.Instance.ItemSystem.CreateItem(resourceItem.ID, Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z), 0, false, false);
					Manager<GameManager>.Instance.ItemSystem.StoreItem(Manager<GameManager>.Instance.ItemSystem.Objects.Last<Item>(), true);
				}
			}
			Manager<DataManager>.Instance.HandleDiggingEvent(this.targetPosition);
			HoleSystem holeSystem = Manager<GameManager>.Instance.HoleSystem;
			bool holeClosed = false;
			// The new hole is created open, and its active flag is true only when a tree stump was
			// dug out.
			bool active = treeLog;
			holeSystem.CreateHole("BASIC_HOLE", Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z), 0, holeClosed, active);
		}
		else if (objectTileData != null && objectTileData.HoleObject != null)
		{
			objectTileData.HoleObject.CloseHole();
		}
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
		{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Digging,
			this.targetPosition
		});
		base.Handle();
	}
}
