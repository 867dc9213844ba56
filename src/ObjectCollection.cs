/*
 * Keeps a list of entities of type T under one ID, creates new ones through an ObjectSystem, and
 * saves or restores them as Hashtable entries in an ArrayList. In this class the stacking members
 * report no stacks and only set Changed, so each stored object is its own entry unless a subclass
 * overrides them. The ReachedMax checks estimate how many entries an addition would need before it
 * happens.
 */
using System.Collections;
using System.Collections.Generic;

public class ObjectCollection<T> where T : Entity
{
    private string id;
    private ObjectSystem<T> system;
    /// <summary>
    /// Zero means no object limit, and every ReachedMax check then returns false, the stack check
    /// included.
    /// </summary>
    private int maxObjects;
    private int maxStacks;
    private bool changed;
    private UIObject lastUI;
    protected bool isStorage;
    protected List<T> objects = new List<T>();
    private ArrayList components = new ArrayList();

    public ObjectCollection(string _id, ObjectSystem<T> _system, int _maxObjects = 0, int _maxStacks = 0, bool _isStorage = false)
    {
        id = _id;
        system = _system;
        maxObjects = _maxObjects;
        maxStacks = _maxStacks;
        isStorage = _isStorage;
    }

    public string ID { get { return id; } }

    public int MaxStacks { get { return maxStacks; } set { maxStacks = value; } }

    public List<T> Objects { get { return objects; } }

    public bool Changed { get { return changed; } set { changed = value; } }

    public UIObject LastUI { get { return lastUI; } set { lastUI = value; } }

    public virtual T CreateObject(string objectID, int stacks = 1, bool fromData = false, bool updateObjective = true)
    {
        T component = null;

        // Stores one stack per pass and disables each stored entity. It returns the last one, or
        // null when stacks is zero or less.
        for ( ; stacks > 0; --stacks)
        {
            component = StoreObject(objectID, fromData, updateObjective);
            component.Disable();
        }

        return component;
    }

    public void Add(T component)
    {
        objects.Add(component);

        changed = true;
    }

    public void Remove(T component)
    {
        objects.Remove(component);

        changed = true;
    }

    public T StackObject(string objectID, bool hasStacks)
    {
        // With hasStacks true, a match needs existing stacks to take from; otherwise it needs room
        // to stack onto.
        return objects.Find(delegate (T o) { return o.ID == objectID && (hasStacks ? HasStacks(o) : IsStackable(o)); });
    }

    public List<T> StackObjects(string objectID, bool hasStacks = false)
    {
        return objects.FindAll(delegate (T o) { return o.ID == objectID && (hasStacks ? HasStacks(o) : IsStackable(o)); });
    }

    public virtual bool IsStackable(T component)
    {
        return false;
    }

    public virtual bool HasStacks(T component)
    {
        return false;
    }

    public virtual int NumberOfStacks(T component)
    {
        return 0;
    }

    public virtual int Stacks(T component)
    {
        return 0;
    }

    public virtual int StacksLeft(T component)
    {
        return 0;
    }

    public virtual int TotalStacks()
    {
        return 0;
    }

    public virtual void AddStack(T component)
    {
        changed = true;
    }

    public virtual void AddStacks(T component, int amount)
    {
        changed = true;
    }

    public virtual void RemoveStack(T component)
    {
        changed = true;
    }

    public virtual void RemoveStacks(T component, int amount)
    {
        changed = true;
    }

    public virtual T StoreObject(string objectID, bool fromData = false, bool updateObjective = true)
    {
        T component = StackObject(objectID, false);

        if (component == null)
        {
            // No stackable match was found, so a new entity is created and added as a separate
            // entry.
            component = system.CreateObject(objectID, fromData, false);

            Add(component);
        }
        else
        {
            AddStack(component);
        }

        if (updateObjective)
        {
            Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, component);
        }

        return component;
    }

    public virtual T StoreObject(T component, bool updateObjective = true, bool removeObject = false)
    {
        // With a stackable match, the incoming component counts as a stack on that match. If
        // removeObject is set and the two differ, the incoming entity is removed. The return value
        // is whichever entity now holds the item.
        T compare = StackObject(component.ID, false);

        if (compare == null)
        {
            Add(component);
        }
        else
        {
            AddStack(compare);

            if (removeObject && compare != component)
            {
                component.RemoveObject(true, false);
            }
        }

        if (updateObjective)
        {
            Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Add, component);
        }

        return compare != null ? compare : component;
    }

    public virtual bool RemoveObject(T component, int stacks = 1, bool updateObjective = true)
    {
        bool removed = false;

        for ( ; stacks > 0; --stacks)
        {
            // Each pass takes a stack from any same-ID entity that has stacks, which may not be
            // the one passed in. Only when none has stacks is the passed component removed, and
            // then the method returns true.
            T compare = StackObject(component.ID, true);

            if (compare == null)
            {
                Remove(component);

                removed = true;
            }
            else
            {
                RemoveStack(compare);
            }

            // The objective is updated once per requested stack.
            if (updateObjective)
            {
                Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Collect, Objective.UpdateTypes.Remove, component);
            }
        }

        return removed;
    }

    public bool ReachedMax(Dictionary<string, int> _components, string _idToCheck)
    {
        if (maxObjects == 0)
        {
            return false;
        }

        // Counts the new ID in the caller's dictionary for the estimate. The lines after the loop
        // undo this and remove the key once it drops to zero, so the dictionary ends as it came
        // in.
        if (_components.ContainsKey(_idToCheck))
        {
            ++_components[_idToCheck];
        }
        else
        {
            _components.Add(_idToCheck, 1);
        }

        int objectCount = objects.Count;

        foreach (KeyValuePair<string, int> component in _components)
        {
            objectCount = GetObjectCount(objectCount, component.Key, component.Value);
        }

        --_components[_idToCheck];

        if (_components[_idToCheck] == 0)
        {
            _components.Remove(_idToCheck);
        }

        return objectCount > maxObjects;
    }

    public bool ReachedMax(string objectID, int stacks = 1)
    {
        if (maxObjects == 0)
        {
            return false;
        }

        // With maxStacks 10, 8 stacks held and 3 requested, the total of 11 exceeds the limit.
        if (maxStacks > 0 && TotalStacks() + stacks > maxStacks)
        {
            return true;
        }

        return GetObjectCount(objects.Count, objectID, stacks) > maxObjects;
    }

    private int GetObjectCount(int objectCount, string objectID, int stacks)
    {
        // Stacks first fill the free room in existing entries, and each remaining batch needs a
        // new object taking the template's NumberOfStacks. If that is 2, adding 5 stacks to an
        // entry with 2 left leaves 3, which needs two new objects.
        List<T> list = StackObjects(objectID, false);

        foreach (T component in list)
        {
            stacks -= StacksLeft(component);

            if (stacks <= 0)
            {
                break;
            }
        }

        while (stacks > 0)
        {
            ++objectCount;

            T component = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objectID].Component as T;

            stacks -= NumberOfStacks(component);
        }

        return objectCount;
    }

    public virtual void ReachedMaxMessage(FeedbackMessage.MessageTypes messageType, int stacks = 0)
    {
        // A full object list takes priority. Otherwise the message carries the stack overflow, for
        // example 8 held + 5 new - 10 max = 3.
        if (objects.Count >= maxObjects)
        {
            (Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(messageType);

            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        }
        else if (maxStacks > 0 && stacks > 0)
        {
            int stacksOverMax = TotalStacks() + stacks - maxStacks;

            (Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(messageType, stacksOverMax);

            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        }
    }

    public virtual T CreateObject(Hashtable data)
    {
        // Rebuilds one entity from a saved entry's ID and Stacks keys, with fromData set to true.
        return CreateObject(HashtableExtensions.Get(data, "ID"), HandleData.StringToInt(1, HashtableExtensions.Get(data, "Stacks")), true);
    }

    public virtual void SetList(ArrayList _components)
    {
        // The passed list becomes the collection's own list, so the next GetList clears and
        // refills this same ArrayList.
        components = _components;

        if (components.IsFilled())
        {
            foreach(object obj in components)
            {
                CreateObject(obj.ToHashtable());
            }
        }
    }

    public virtual void GetData(Hashtable data)
    {
        HashtableExtensions.Set(data, id, GetList());
    }

    public virtual ArrayList GetList()
    {
        // The same ArrayList is cleared and reused on every call, so a list returned earlier
        // changes too.
        components.Clear();

        for(int i = 0; i < objects.Count; ++i)
        {
            components.Add(AddListObject(objects[i]));
        }

        return components;
    }

    public virtual Hashtable AddListObject(T component)
    {
        // Writes into the entity's own SaveData and returns that same Hashtable; Stacks is written
        // only when it is above 1.
        HashtableExtensions.Set(component.SaveData, "ID", component.ID);
        HashtableExtensions.SetIf(component.SaveData, "Stacks", Stacks(component), Stacks(component) > 1);
        return component.SaveData;
    }
}
