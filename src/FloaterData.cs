/*
 * Tracks the floating UI markers attached to one entity. Floaters are obtained from the menu
 * manager and keyed by their own ID, and button floaters are also kept in a list ordered by button
 * type. Add registers and enables a new floater, Remove unregisters it and can destroy it, and
 * UpdateFloaterPositions moves them all to the entity.
 */
using System.Collections.Generic;

using UnityEngine;

public class FloaterData
{
    private Entity entity;
    private Dictionary<string, FloaterObject> floaters = new Dictionary<string, FloaterObject>();
    private List<ButtonFloater> buttonFloaters = new List<ButtonFloater>();

    public FloaterData(Entity _entity)
    {
        entity = _entity;
    }

    public Dictionary<string, FloaterObject> Floaters { get { return floaters; } }

    public List<ButtonFloater> ButtonFloaters { get { return  buttonFloaters; } }

    public FloaterObject Add(FloaterObjects.FloaterTypes floaterType, string id, ButtonFloater.ButtonFloaterTypes buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Grab, bool suggested = false, bool returnExistingFloater = false)
    {
        FloaterObject newFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(floaterType, id, entity, buttonFloaterType, suggested);

        if (newFloater == null)
        {
            return null;
        }

        newFloater.name = id;

        // The switch below uses the type of the floater actually returned, which can differ from
        // the requested type.
        floaterType = newFloater.Type;

        // Button floaters enter the list once and get the requested button type, and the list is
        // then re-sorted so it stays ordered by that type.
        if (newFloater.IsButtonFloaterType && !buttonFloaters.Contains(newFloater as ButtonFloater))
        {
            buttonFloaters.Add(newFloater as ButtonFloater);

            buttonFloaters.Last().ButtonFloaterType = buttonFloaterType;

            buttonFloaters.Sort(SortByButtonFloaterType);
        }

        newFloater.UpdateFloater(entity, entity.CenterPosition);

        switch(floaterType)
        {
            case FloaterObjects.FloaterTypes.BasicFloater:
                (newFloater as BasicFloater).UpdateMesh(id);
                break;
            case FloaterObjects.FloaterTypes.StaticButtonFloater:
                (newFloater as StaticButtonFloater).UpdateItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
                break;
        }

        // The dictionary key is the floater's own ID, not necessarily the id passed in. When that
        // ID is already registered, the floater is not enabled, and either the stored floater or
        // null is returned.
        id = newFloater.ID;

        if (floaters.ContainsKey(id))
        {
            return returnExistingFloater ? Floaters[id] : null;
        }

        newFloater.Enable();

        floaters.Add(id, newFloater);

        return newFloater;
    }

    private int SortByButtonFloaterType(ButtonFloater a, ButtonFloater b)
    {
        return a.ButtonFloaterType.CompareTo(b.ButtonFloaterType);
    }

    public void Remove(string id, bool destroy = false)
    {
        if (floaters.ContainsKey(id))
        {
            // Non-button floaters cast to null here.
            buttonFloaters.SafelyRemove(floaters[id] as ButtonFloater);

            if (destroy)
            {
                Manager<MenuManager>.Instance.FloaterObjects.Remove(floaters[id]);
            }

            floaters.Remove(id);
        }
    }

    public void UpdateFloaterPositions()
    {
        foreach(FloaterObject floater in floaters.Values)
        {
            // Uses the entity's transform position, whereas Add placed floaters at its
            // CenterPosition.
            floater.WorldPosition = entity.CachedTransform.position;
            floater.UpdatePosition(true);
        }
    }
}
