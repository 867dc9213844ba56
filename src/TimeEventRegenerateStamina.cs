/*
 * Regenerates an item's stamina over time; SetEvent must run first, binding the first entity's
 * item to this event, before HandleComplete adds stamina per finished period and HandleLevelUp
 * refills it.
 */
using UnityEngine;

#region TIME_PASSING

//REGENERATION EVENT
public class TimeEventRegenerateStamina : TimeEvent
{
	Item item;
	public TimeEventRegenerateStamina(string _date, int _duration) : base(_date, _duration){}

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities){
		base.SetEvent(_timeEventType, entities);

		item = entities.First().Item;
		item.GameEvent = this;
		item.GameEventID = id;
		item.EventCreator = true;
	}
	
	public override void HandleLevelUp(){
		item.CurrentStage.StaminaData.Fill();
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(item);
	}

	// handle event complete
	public override void HandleComplete() {
		if (!item.CurrentStage.StaminaData.IsFull)
		{
			// Adds Count for each whole elapsed period, e.g. Count 2, elapsed 250, duration 100
			// gives 2 periods, so 4 stamina.
			item.CurrentStage.StaminaData.Stamina += item.CurrentStage.RegenerationData.Count * Mathf.FloorToInt(elapsed/duration);
			if (item.CurrentStage.StaminaData.IsFull)
			{
				item.CurrentStage.StaminaData.Fill();
			}
			Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(item);
		}
		// Restarts the timing so the next completion counts periods from now.
		date = TimeData.DateAndTime;
		initTime = UnityEngine.Time.realtimeSinceStartup;
		baseElapsed = 0.0f;
		elapsed = 0.0f;
	}
}// --------------------------


#endregion //TIME_PASSING
