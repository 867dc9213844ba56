using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plant growth: when the time is up the plants wait for the player to collect the growth (or a
/// speed-up finishes it at once), then evolve to their next stage.
/// </summary>
public class TimeEventEvolve : TimeEvent
{
	private List<Plant> plants = new List<Plant>();
	private bool evolved;

	public TimeEventEvolve(string _date, int _duration) : base(_date, _duration)
	{
		clearOnComplete = false;
	}

	/// <summary>
	/// Gets the plants that evolve together; the first one created the event.
	/// </summary>
	public List<Plant> Plants
	{
		get { return plants; }
	}

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		base.SetEvent(_timeEventType, entities);

		foreach (Entity entity in entities)
		{
			if (entity.Plant == null)
			{
				continue;
			}

			plants.Add(entity.Plant);
			entity.Plant.GameEvent = this;
			entity.Plant.GameEventID = id;
			entity.Plant.EventCreator = plants.Count == 1;
		}

		if (plants.IsFilled())
		{
			InitializeProgressBar(plants[0]);
		}
	}

	public override void AutomaticComplete()
	{
		Evolve();
	}

	public override void ManualComplete()
	{
		base.ManualComplete();
		Evolve();
	}

	/// <summary>
	/// Full speed-up cost of the stage, or with processed the share of the time left (rounded up).
	/// </summary>
	public override int SpeedUpsRequired(bool processed = false)
	{
		return plants.IsFilled() ? ProcessCost(plants[0].CurrentStage.SpeedUpsRequired, processed) : 0;
	}

	public override int PearlsRequired(bool processed = false)
	{
		return plants.IsFilled() ? ProcessCost(plants[0].CurrentStage.PearlsRequired, processed) : 0;
	}

	public override int GemsRequired(bool processed = false)
	{
		return PearlsRequired(processed) * Constants.PEARLS_GEMS_FACTOR;
	}

	public override void Clear()
	{
		plants.ForEach(p => Release(p));

		base.Clear();
	}

	/// <summary>
	/// Frees each plant from the event and plays its evolve animation, which calls Plant.Evolve
	/// (that also updates the Evolve objectives and the tutorial).
	/// </summary>
	private void Evolve()
	{
		if (evolved)
		{
			return;
		}
		evolved = true;

		foreach (Plant plant in plants)
		{
			Release(plant);
			GameResources.InitAnimation(new string[] { "crop_stageend", "crop_nextstage" }, AnimateObject.AnimationMode.EvolvePlant, plant.gameObject, Vector3.zero);
		}
		HandleData.SaveGame();
	}

	private void Release(Plant plant)
	{
		if (plant != null && plant.GameEvent == this)
		{
			plant.GameEvent = null;
			plant.GameEventID = string.Empty;
			plant.EventCreator = false;
		}
	}
}
