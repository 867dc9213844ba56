/*
 * A time event that does not clear itself on completion; SetEvent registers it as the bank
 * system's time event and Clear removes that registration.
 */
using UnityEngine;

public class TimeEventBanking : TimeEvent
{
	public TimeEventBanking(string _date, int _duration) : base(_date, _duration)
	{
        clearOnComplete = false;
	}

	public override void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		base.SetEvent(_timeEventType, entities);

		Manager<GameManager>.Instance.BankSystem.TimeEvent = this;
	}

	public override void Clear ()
	{
		Manager<GameManager>.Instance.BankSystem.TimeEvent = null;

		base.Clear ();
	}
}
