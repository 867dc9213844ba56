using UnityEngine;

/// <summary>
/// Watering action: Initialize previews the water a plant would receive and shows a progress bar;
/// Handle then commits the water and advances the plant once its stage requirement is met.
/// </summary>
public class ActionWatering : CharacterAction
{
    // Private Variables
	private Plant plant;
	private FarmData farmData;
	private ObjectTileData objectTileData;
	private CounterProgressBarFloater counterProgressBarFloater;
	
	// Public
	public ActionWatering()
	{
		
	}
	
    // Inherited Methods
	public override void Initialize (Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		
        // Check our target position
		if (targetPosition != Vector3.zero)
		{
            // Initialize Values
			int x = Mathf.RoundToInt(targetPosition.x);
			int y = Mathf.RoundToInt(targetPosition.z);
			
			if (!Manager<GameManager>.Instance.ExteriorWorldData.IsValid(x, y))
			{
				character.Cancel();
				return;
			}
			
			animation = "pourwater";
			length = character.AnimationComponent.Length(animation);
			
			farmData = Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[x, y];
			objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[x, y];
			
			// A farm plot's crop takes precedence over an entity on the object layer; if neither
			// yields a plant the action cancels below.
			plant = farmData != null ? farmData.Crop : objectTileData != null && objectTileData.EntityObject != null ? objectTileData.EntityObject.Plant : null;
			
            // Check to see if there's a valid actionable plant
			if(plant == null)
			{
				// Clearing the target position keeps a cancelled action from looking like it still
				// has a valid target.
				targetPosition = Vector3.zero;
				character.Cancel();
				return;
			}
			
            // Start Animation
			GameResources.CreateParticle("POURWATER", character.EquipedItem.CachedTransform.FindChild("Water"), Vector3.zero, ParticleHandler.ParticleMode.Stop, character.AnimationComponent.Length("pourwater") * 0.75f, character.AnimationComponent.Length("pourwater") * 0.2f);
			
            // Update the Plant's Float Manager
			plant.FloaterData.Remove("WATERDROP");
			
            // Setup our potential received value
			int potentialValue = plant.WaterReceived + character.EquipedItem.CurrentStage.StaminaData.StaminaGiven;
			
			// Clamp so the label and bar never show more than the stage needs, e.g. 8 received
			// plus 5 given against 10 required shows "10 / 10", not 13.
			if(potentialValue > plant.CurrentStage.WaterRequired)
			{
				potentialValue = plant.CurrentStage.WaterRequired;
			}
			
            // Update the plant's counter floater progress bar
			counterProgressBarFloater = plant.FloaterData.Add(FloaterObjects.FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action, false) as CounterProgressBarFloater;
			counterProgressBarFloater.UpdateLabels("WATERING", potentialValue + " / " + plant.CurrentStage.WaterRequired);
			// Bar animates from the current fraction to the preview fraction over the animation
			// length, e.g. 8/10 to 10/10.
			counterProgressBarFloater.StartProgress((float) plant.WaterReceived / (float) plant.CurrentStage.WaterRequired, (float) potentialValue / (float) plant.CurrentStage.WaterRequired, length);
		}
		else
		{
			character.Cancel();
		}
	}
	
	public override void Handle ()
	{
        //  Update the plant's water received variable
		plant.WaterReceived += character.EquipedItem.CurrentStage.StaminaData.StaminaGiven;
		
        // Update the progress bar's counter floater
		counterProgressBarFloater.Entity.FloaterData.Remove(counterProgressBarFloater.ID, false);
		// The floater is detached from the plant before being updated, and the reference is
		// dropped so it is not reused on a later Handle.
		counterProgressBarFloater.UpdateFloater();
		counterProgressBarFloater = null;
		
        // Check to see if we have enough water
		if(plant.WaterReceived >= plant.CurrentStage.WaterRequired)
		{
			// We have enough water
			staminaCost -= plant.WaterReceived - plant.CurrentStage.WaterRequired;
			// Excess water is refunded from the stamina cost first, e.g. 13 received against 10
			// required takes 3 off staminaCost, then received is capped at the requirement.
			plant.WaterReceived = plant.CurrentStage.WaterRequired;
			plant.ReceivedWater = true;
			
			// Plot crops let the farm data decide growth; other plants choose between spawning,
			// evolving or an immediate stage animation.
			if(farmData != null)
			{
				// We're on a farm plot, so make sure the crop grows
				farmData.Check();
			}
			else
			{
				// Check to see if we're a tree and what stage we're on
				if (plant.CurrentStage.MinutesToEvolve > 0)
				{
                    // It is a tree, so check to see if we should be spawning
					if (plant.Data.Category == PlantData.Categories.Tree && plant.FullGrown)
					{
                        // We're spawning
						plant.StartSpawning();
					}
					else
					{
                        // We're evolving
						plant.StartEvolving(1, new Plant[] { plant });
					}
				}
				else
				{
					// We're just regular grown
					GameResources.InitAnimation(new string[]{"crop_stageend", "crop_nextstage"}, AnimateObject.AnimationMode.EvolvePlant, plant.gameObject);
				}
			}
		}
		else
		{
			// Create water progress bar
			plant.FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "WATERDROP", ButtonFloater.ButtonFloaterTypes.Action, false);
		}
		
        // Check for tutorial progress
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Watering, plant, plant.ID);
		
        // Handle Inherited Method
		base.Handle ();
	}
}
