using UnityEngine;

/// <summary>
/// Structure building time: when the time is up the structure waits for the player to finish it
/// (or a speed-up finishes it at once), then moves to its next stage.
/// </summary>
public class TimeEventUpgrade : TimeEvent
{
	private Structure structure;
	private bool upgraded;

	public TimeEventUpgrade(string _date, int _duration) : base(_date, _duration)
	{
		clearOnComplete = false;
	}

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		base.SetEvent(_timeEventType, entities);

		structure = entities[0].Structure;
		structure.GameEvent = this;
		structure.GameEventID = id;
		structure.EventCreator = true;

		InitializeProgressBar(structure);
	}

	public override void AutomaticComplete()
	{
		Upgrade();
	}

	public override void ManualComplete()
	{
		base.ManualComplete();
		Upgrade();
	}

	/// <summary>
	/// Full speed-up cost of the stage, or with processed the share of the time left (rounded up).
	/// </summary>
	public override int SpeedUpsRequired(bool processed = false)
	{
		return structure != null ? ProcessCost(structure.CurrentStage.SpeedUpsRequired, processed) : 0;
	}

	public override int PearlsRequired(bool processed = false)
	{
		return structure != null ? ProcessCost(structure.CurrentStage.PearlsRequired, processed) : 0;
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

	/// <summary>
	/// Frees the structure and its clock floater, then upgrades it one stage.
	/// </summary>
	private void Upgrade()
	{
		if (upgraded || structure == null)
		{
			return;
		}
		upgraded = true;

		Release();
		structure.FloaterData.Remove("CLOCK", true);
		structure.Upgrade();
		HandleData.SaveGame();
	}

	private void Release()
	{
		if (structure != null && structure.GameEvent == this)
		{
			structure.GameEvent = null;
			structure.GameEventID = string.Empty;
			structure.EventCreator = false;
		}
	}
}
