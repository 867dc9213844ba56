/*
 * Chops a tree on the exterior grid with the equipped axe. Initialize reads the tile at the
 * rounded target position. It clamps the predicted damage to the tree's hit points and starts a
 * progress floater that runs over the swing. Handle then removes that floater and adds one hit of
 * damage. Once damage reaches hit points, Handle replaces the tree with a stump plant and reports
 * the cut to quests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionCutting : CharacterAction
{
	private ObjectTileData objectTileData;

	private CounterProgressBarFloater counterProgressBarFloater;

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		// A zero target position stands for no target, so a tree exactly at the world origin
		// cannot be cut; the character cancels instead.
		if (this.targetPosition != Vector3.zero)
		{
			this.animation = "swingaxe";
			this.length = this.character.AnimationComponent.Length(this.animation) * 0.575f;
			this.objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z)];
			this.targetEntity = this.objectTileData.EntityObject;
			// Example: DamageTaken 8, DamagePerHit 5 and HitPoints 10 give 13, which is clamped to
			// 10, so the label reads 10 / 10 and the bar runs from 0.8 to 1.0.
			int damage = this.targetEntity.DamageTaken + this.character.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
			if (damage > this.targetEntity.HitPoints)
			{
				damage = this.targetEntity.HitPoints;
			}
			this.counterProgressBarFloater = (this.targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action, false, false) as CounterProgressBarFloater);
			this.counterProgressBarFloater.UpdateLabels("CUTTING", damage + " / " + this.targetEntity.HitPoints);
			this.counterProgressBarFloater.StartProgress((float)this.targetEntity.DamageTaken / (float)this.targetEntity.HitPoints, (float)damage / (float)this.targetEntity.HitPoints, this.length);
		}
		else
		{
			this.character.Cancel();
		}
	}

	public override void Handle()
	{
		this.counterProgressBarFloater.Entity.FloaterData.Remove(this.counterProgressBarFloater.ID, false);
		this.counterProgressBarFloater.UpdateFloater(null, Vector3.zero);
		this.counterProgressBarFloater = null;
		this.objectTileData.EntityObject.DamageTaken += Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
		if (this.objectTileData.EntityObject.DamageTaken >= this.objectTileData.EntityObject.HitPoints)
		{
			GameResources.InitAnimation("crop_stageend", AnimateObject.AnimationMode.DestroyPlant, this.objectTileData.EntityObject.Plant.gameObject, Vector3.zero, 0f, null);
			// The stump is created on the same tile and world layer, under the tree's plant ID
			// with STUMP appended.
			Manager<GameManager>.Instance.PlantSystem.CreatePlant(this.objectTileData.EntityObject.Plant.ID + "STUMP", Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z), this.objectTileData.EntityObject.Plant.WorldLayer, false, 0);
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Cut, Objective.UpdateTypes.Add, this.targetEntity);
			GameResources.CreateParticle("DUSTPUFFTREE", null, this.objectTileData.EntityObject.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 2f, 0f);
		}
		// The hit particle plays on every Handle call, turned to match the player's facing.
		GameResources.CreateParticle("AXETREEHIT", null, this.objectTileData.EntityObject.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1f, 0f).transform.eulerAngles = Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles;
		base.Handle();
	}
}
