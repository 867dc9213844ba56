/*
 * Keeps the list of timed game events and updates them once per second from a coroutine that runs
 * while any exist, removing each one that completes. On load, each saved entry is sent by its Type
 * to a handler that rebuilds the event. Plant, equipment and structure events are bound to the
 * owners whose GameEventID matches the saved ID. Entries with no matching owner are dropped, and
 * GetData writes every live event back to "Events".
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class EventManager : Manager<EventManager>
{
    #region Fields

    private List<GameEvent> gameEvents = new List<GameEvent>();
    
    /// <summary>
    /// Null while no update loop runs; AddEvent starts a new one when needed.
    /// </summary>
    private Coroutine coroutine;

    private ArrayList eventData = new ArrayList();

    #endregion

    #region Properties

    public List<GameEvent> GameEvents
    {
        get { return gameEvents; }
    }

    #endregion

    #region Methods

    private void AddEvent(Hashtable data)
    {
        // A missing Type reads as 0; types with no case below create no event.
        TimeEvent.TimeEventTypes timeEventType = (TimeEvent.TimeEventTypes)HandleData.StringToInt(0, data.Get("Type"));
        TimeEvent timeEvent = null;

        switch (timeEventType)
        {
            case TimeEvent.TimeEventTypes.Evolve:
            case TimeEvent.TimeEventTypes.SpawnFruit:
                timeEvent = HandlePlants(data);
                break;
            case TimeEvent.TimeEventTypes.RegenerateStamina:
                timeEvent = HandleEquipment(data);
                break;
            case TimeEvent.TimeEventTypes.Upgrade:
                timeEvent = HandleStructure(data);
                break;
            case TimeEvent.TimeEventTypes.Banking:
            case TimeEvent.TimeEventTypes.StarterPack:
                timeEvent = AddEvent(data.Get("Date"), HandleData.StringToInt(0, data.Get("Duration")), timeEventType, data.Get("ID"));
                break;
        }

        if (timeEvent != null)
        {
            // Restores the enhancement and active state; IsActive defaults to true, and only
            // active events update their base elapsed time.
            timeEvent.Enhance(HandleData.StringToFloat(0f, data.Get("Enhanced")), true);
            timeEvent.IsActive = HandleData.StringToBool(true, data.Get("IsActive"));
            if (timeEvent.IsActive)
            {
                timeEvent.UpdateBaseElapsed();
            }
        }
    }

    /// <summary>
    /// The class is found by name, e.g. Banking becomes "TimeEventBanking", and built with (date,
    /// duration), so each type needs such a class and constructor. An empty id gets a new GUID.
    /// </summary>
    public TimeEvent AddEvent(string date, int duration, TimeEvent.TimeEventTypes timeEventType, string id = "", params Entity[] entities)
    {
        GameEvent gameEvent = System.Activator.CreateInstance(System.Type.GetType("TimeEvent" + timeEventType.ToString()), new object[] { date, duration }) as GameEvent;
        gameEvents.Add(gameEvent);
        gameEvent.ID = string.IsNullOrEmpty(id) ? GetRandomID() : id;
        (gameEvent as TimeEvent).SetEvent(timeEventType, entities);
        (gameEvent as TimeEvent).Update();

        if (coroutine == null)
        {
            coroutine = StartCoroutine("HandleEvents");
        }

        return gameEvent as TimeEvent;
    }

    public void UpdateEvent(GameEvent gameEvent, bool isEnhanced = false)
    {
        gameEvent.Update(isEnhanced);

        if (gameEvent.IsComplete)
        {
            RemoveEvent(gameEvent);
        }
    }

    public void RemoveEvent(GameEvent gameEvent)
    {
        gameEvent.Clear();
        gameEvents.Remove(gameEvent);
    }

    /// <summary>
    /// Ticks each event every second and ends, clearing coroutine, once the list is empty.
    /// </summary>
    private IEnumerator HandleEvents()
    {
        while (gameEvents.IsFilled())
        {
            for (int i = 0; i < gameEvents.Count; i++)
            {
                if (gameEvents[i] != null)
                {
                    UpdateEvent(gameEvents[i]);
                }
            }

            yield return new WaitForSeconds(1f);
        }

        coroutine = null;
        yield break;
    }

    public void HandleLevelUp()
    {
        foreach(TimeEvent timeEvent in gameEvents)
        {
            timeEvent.HandleLevelUp();
        }
    }

    public string GetRandomID()
    {
        // The "N" format gives 32 hex digits with no hyphens.
        return System.Guid.NewGuid().ToString("N");
    }

    private TimeEvent HandleStructure(Hashtable data)
    {
        Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(delegate(Structure s) {
            return s.GameEventID == data.Get("ID");
        });
        return (structure != null) ? AddEvent(data.Get("Date"), HandleData.StringToInt(0, data.Get("Duration")), (TimeEvent.TimeEventTypes)HandleData.StringToInt(0, data.Get("Type")), data.Get("ID"), structure) : null;
    }

    private TimeEvent HandlePlants(Hashtable data)
    {
        List<Plant> plants = Manager<GameManager>.Instance.PlantSystem.Objects.FindAll(delegate(Plant p) {
            return p.GameEventID == data.Get("ID");
        });

        if (plants.IsEmpty())
        {
            return null;
        }

        // The plant flagged EventCreator is passed to Reposition with index 0 before the plants
        // are handed to AddEvent.
        plants.Reposition<Plant>(plants.Find(delegate(Plant p) {
            return p.EventCreator;
        }), 0);

        return AddEvent(data.Get("Date"), HandleData.StringToInt(0, data.Get("Duration")), (TimeEvent.TimeEventTypes)HandleData.StringToInt(0, data.Get("Type")), data.Get("ID"), plants.ToArray());
    }

    /// <summary>
    /// If the item already has an event, that event is refreshed in place and null is returned, so
    /// AddEvent(Hashtable) skips its Enhance and IsActive restore. The duration always comes from
    /// the item's current stage interval, not from the save.
    /// </summary>
    public TimeEvent HandleEquipment(Hashtable data)
    {
        Item item = Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(delegate(Item o) {
            return o.GameEventID == data.Get("ID");
        });

        if (item != null)
        {
            if (item.GameEvent != null)
            {
                TimeEvent timeEvent = item.GameEvent as TimeEvent;
                timeEvent.ID = data.Get("ID");
                timeEvent.Duration = item.CurrentStage.RegenerationData.Interval;
                timeEvent.Date = data.Get("Date");
                timeEvent.Update();
            }
            else
            {
                return AddEvent(data.Get("Date"), item.CurrentStage.RegenerationData.Interval, (TimeEvent.TimeEventTypes)HandleData.StringToInt(0, data.Get("Type")), data.Get("ID"), item);
            }
        }

        return null;
    }

    protected override void SetData()
    {
        SetList(saveData.GetArrayList("Events"));
    }

    private void SetList(ArrayList _eventData)
    {
        eventData = _eventData;

        foreach (object item in eventData)
        {
            AddEvent(item.ToHashtable());
        }
    }

    public override void GetData(Hashtable data)
    {
        saveData.Set("Events", GetList());

        base.GetData(data);
    }

    /// <summary>
    /// Rebuilt from the live events on every save.
    /// </summary>
    private ArrayList GetList()
    {
        eventData.Clear();

        for (int i = 0; i < gameEvents.Count; i++)
        {
            eventData.Set(i, gameEvents[i].GetData());
        }

        return eventData;
    }

    #endregion
}
