using UnityEngine;

/// <summary>
/// The offer time of a starter pack. The event activates the pack with the same ID; its clock only
/// runs once the player has opened the pack (Start), and the pack is withdrawn when the event ends.
/// </summary>
public class TimeEventStarterPack : TimeEvent
{
	public TimeEventStarterPack(string _date, int _duration) : base(_date, _duration)
	{
		isActive = false;
	}

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		base.SetEvent(_timeEventType, entities);

		Manager<StarterPackManager>.Instance.ActivateStarterPack(id, this);
	}

	public override void Clear()
	{
		Manager<StarterPackManager>.Instance.DeactivateStarterPack(id);

		base.Clear();
	}
}
