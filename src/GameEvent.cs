/*
 * Base type for saved game events, holding an id, an event type and completion flags. Subclasses
 * override Update and Clear. GetData writes the ID before the base serialization. IsComplete
 * requires both that the event has finished and that it clears on completion.
 */
using System.Collections;

public class GameEvent : SavableHashtable
{
	public enum GameEventTypes
	{
		TimeEvent
	}

	private GameEventTypes gameEventType;
	protected string id = string.Empty;
	protected bool complete;
	protected bool clearOnComplete = true;

	public string ID { get { return id; } set { id = value; } }
	public GameEventTypes GameEventType { get { return gameEventType; } set { gameEventType = value; } }
	public bool Complete { get { return complete; } set { complete = value; } }

	/// <summary>
	/// Setting updateEvent notifies the event manager, passing false as its second argument.
	/// </summary>
	public void ClearOnComplete(bool clearOnComplete, bool updateEvent = true)
	{
		this.clearOnComplete = clearOnComplete;

		if (updateEvent)
		{
			Manager<EventManager>.Instance.UpdateEvent(this, false);
		}
	}

	public bool IsComplete
	{
		get
		{
			return complete && clearOnComplete;
		}
	}

	public virtual void Update(bool isEnhanced = false)
	{ }

	public virtual void Clear()
	{ }

	public override Hashtable GetData()
	{
		saveData.Set("ID", id);

		return base.GetData();
	}
}
