using UnityEngine;

/// <summary>
/// Fruit growth on a full-grown tree: when the time is up the tree grows its fruit, ready to be
/// shaken off.
/// </summary>
public class TimeEventSpawnFruit : TimeEvent
{
	private Plant plant;
	private bool spawned;

	public TimeEventSpawnFruit(string _date, int _duration) : base(_date, _duration) { }

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		base.SetEvent(_timeEventType, entities);

		plant = entities[0].Plant;
		plant.GameEvent = this;
		plant.GameEventID = id;
		plant.EventCreator = true;

		InitializeProgressBar(plant);
	}

	/// <summary>
	/// Frees the tree and grows its fruit, with the new-fruit particle; the fruit type counts for
	/// the fruit achievement.
	/// </summary>
	public override void AutomaticComplete()
	{
		if (spawned || plant == null)
		{
			return;
		}
		spawned = true;

		Release();
		plant.SpawnFruit();
		GameResources.CreateParticle("NEWFRUIT", null, plant.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 2f, 0f);

		if (plant.FruitTree != null)
		{
			Manager<AchievementsManager>.Instance.HandleFruitGrown(plant.FruitTree.FruitType, false);
		}
		HandleData.SaveGame();
	}

	public override void ManualComplete()
	{
		base.ManualComplete();
		AutomaticComplete();
	}

	/// <summary>
	/// Full speed-up cost of the tree's stage, or with processed the share of the time left.
	/// </summary>
	public override int SpeedUpsRequired(bool processed = false)
	{
		return plant != null ? ProcessCost(plant.CurrentStage.SpeedUpsRequired, processed) : 0;
	}

	public override int PearlsRequired(bool processed = false)
	{
		return plant != null ? ProcessCost(plant.CurrentStage.PearlsRequired, processed) : 0;
	}

	public override int GemsRequired(bool processed = false)
	{
		return PearlsRequired(processed) * Constants.PEARLS_GEMS_FACTOR;
	}

	public override void Clear()
	{
		Release();

		base.Clear();
	}

	private void Release()
	{
		if (plant != null && plant.GameEvent == this)
		{
			plant.GameEvent = null;
			plant.GameEventID = string.Empty;
			plant.EventCreator = false;
		}
	}
}
