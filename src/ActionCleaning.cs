using System;
using UnityEngine;

/// <summary>
/// Players actions while cleaning.
/// </summary>
public class ActionCleaning : CharacterAction
	{
	/// <summary>
	/// Local instance of object tile data.
	/// </summary>
	private ObjectTileData objectTileData;
	/// <summary>
	/// Local instance of counter progress bar floater.
	/// </summary>
	private CounterProgressBarFloater counterProgressBarFloater;

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionCleaning"/> class.
	/// </summary>
	public ActionCleaning()
		{
		// Do nothing
		}

	/// <summary>
	/// Initializes the specified parameters.
	/// </summary>
	/// <param name="_character">
	/// Character attributed to this action.
	/// </param>
	/// <param name="_targetPosition">
	/// Target position.
	/// </param>
	/// <param name="handleEquipment">
	/// Should the equipment be handled?
	/// </param>
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
		{
		// Base
		base.Initialize(_character, _targetPosition, handleEquipment);

		// No location, this is a bit of emergency code..
		if (targetPosition != Vector3.zero)
			{
			// Variables
			int x = GridData.SanitizeX(targetPosition.x, character.WorldLayer);
			// Coordinates are sanitized for the character's layer before the exterior validity
			// check.
			int z = GridData.SanitizeZ(targetPosition.z, character.WorldLayer);

			// Abort cleaning if tile invalid
			if (!Manager<GameManager>.Instance.ExteriorWorldData.IsValid(x, z))
				{
				// An invalid tile cancels the action before any floater is created.
				character.Cancel();
				return;
				}

			// Variables
			animation = "dusting";
			// The action ends at 87.5% of the dusting clip.
			length = character.AnimationComponent.Length(animation) * 0.875f;
			objectTileData = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(character.WorldLayer).ObjectTileDataLayer[x, z];

			// Get entity
			targetEntity = objectTileData.EntityObject;

			// Add counter progress bar set up with current progress
			int currentCount = targetEntity.DamageTaken + character.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
			// Clamped to hit points. With damage 2, 3 per hit and 4 HP, the label reads "4 / 4"
			// and the bar moves from 0.5 to 1.0.
			if (currentCount > targetEntity.HitPoints)
				currentCount = targetEntity.HitPoints;
            // Handle removes this floater, so it depends on Initialize having reached this point.
            counterProgressBarFloater = (targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action, false, false) as CounterProgressBarFloater);
            counterProgressBarFloater.UpdateLabels("CLEANING", ("" + currentCount + " / " + targetEntity.HitPoints));
			counterProgressBarFloater.StartProgress((float)targetEntity.DamageTaken / (float)targetEntity.HitPoints, (float)currentCount / (float)targetEntity.HitPoints, length);

			// Start audio
			if (objectTileData.EntityObject.DamageTaken < objectTileData.EntityObject.HitPoints)
				Manager<AudioManager>.Instance.Play("duster-stage-1");
			else
				Manager<AudioManager>.Instance.Play("duster-stage-2");
			}

		// Abort if the target location is zero for some reason
		else
			character.Cancel();
		}

	/// <summary>
	/// Handles the action.
	/// </summary>
	public override void Handle()
		{
		// Remove progress bar floater
		counterProgressBarFloater.Entity.FloaterData.Remove(counterProgressBarFloater.ID, false);

		// Destroy progress bar
        counterProgressBarFloater.UpdateFloater(null, Vector3.zero);
        // Dropped so the next Initialize creates a fresh floater.
        counterProgressBarFloater = null;

		// Count up damage taken
		objectTileData.EntityObject.DamageTaken += Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;

		// Remove entity if damage taken exceeds hit points
		if (objectTileData.EntityObject.DamageTaken >= objectTileData.EntityObject.HitPoints)
			{
			// Reaching or passing hit points removes the entity, and that counts toward the cobweb
			// achievement.
			Manager<AchievementsManager>.Instance.HandleCobwebRemoved(false);
			objectTileData.EntityObject.RemoveObject(true, true, "DUSTPUFFDUSTING", Vector3.zero);
			}
		else
			GameResources.CreateParticle("DUSTPUFFDUSTING", null, objectTileData.EntityObject.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1.5f);

		// Perform handle on base
		base.Handle();
		}
	}
