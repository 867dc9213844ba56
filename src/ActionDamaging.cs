/*
 * Breaks rocks with the pickaxe in two steps. Initialize validates the rounded tile, clamps the
 * predicted damage and starts a progress floater over the swing. Handle removes the floater and
 * adds one hit of the player's equipped damage. It then either removes a rock whose damage reached
 * its hit points or just plays a hit effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionDamaging : CharacterAction
{
	private ObjectTileData objectTileData;

	private CounterProgressBarFloater counterProgressBarFloater;

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (this.targetPosition != Vector3.zero)
		{
			int tileX = Mathf.RoundToInt(this.targetPosition.x);
			int tileZ = Mathf.RoundToInt(this.targetPosition.z);
			// Tiles outside the exterior grid cancel before the tile layer is indexed.
			if (!Manager<GameManager>.Instance.ExteriorWorldData.IsValid(tileX, tileZ))
			{
				this.character.Cancel();
				return;
			}
			this.animation = "swingpickaxe";
			this.length = this.character.AnimationComponent.Length(this.animation) * 0.475f;
			this.objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[tileX, tileZ];
			this.targetEntity = this.objectTileData.EntityObject;
			// Example: DamageTaken 0, DamagePerHit 4 and HitPoints 3 give 4, which is clamped to
			// 3, so the label reads 3 / 3 and the bar runs from 0 to 1.
			int damage = this.targetEntity.DamageTaken + this.character.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
			if (damage > this.targetEntity.HitPoints)
			{
				damage = this.targetEntity.HitPoints;
			}
			this.counterProgressBarFloater = (this.targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action, false, false) as CounterProgressBarFloater);
			this.counterProgressBarFloater.UpdateLabels("DAMAGING", damage + " / " + this.targetEntity.HitPoints);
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
		// Reaching or passing hit points counts as destroyed; the dust puff is raised 0.39 above
		// the rock, and the rock is then removed with its own DESTROYROCK effect.
		if (this.objectTileData.EntityObject.DamageTaken >= this.objectTileData.EntityObject.HitPoints)
		{
			Manager<AchievementsManager>.Instance.HandleStoneRemoved(false);
			GameResources.CreateParticle("DUSTPUFFMEDIUM", null, this.objectTileData.EntityObject.CachedTransform.position + new Vector3(0f, 0.39f, 0f), ParticleHandler.ParticleMode.Destroy, 1.5f, 0f);
			this.objectTileData.EntityObject.RemoveObject(true, true, "DESTROYROCK", default(Vector3));
		}
		else
		{
			GameResources.CreateParticle("DESTROYROCK", null, this.objectTileData.EntityObject.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1.5f, 0f);
		}
		base.Handle();
	}
}
