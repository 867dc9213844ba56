/*
 * Defines a generic category tree node holding an ID, a list of entities and child nodes keyed by
 * string, plus a quest-category node of items that also carries a settable path string.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicQuestCategory : ObjectCategory<Item, DynamicQuestCategory>
{
    private string path = string.Empty;

    public DynamicQuestCategory(string _id) : base(_id)
    {
    }

    public string Path
    {
        get
        {
            return path;
        }
        set
        {
            path = value;
        }
    }
}

/// <summary>
/// Tc is the child node type, so subclasses such as DynamicQuestCategory and StoreCategory pass
/// themselves to nest.
/// </summary>
public class ObjectCategory<T, Tc> where T : Entity where Tc : class
{
    private string id;
    protected List<T> objects = new List<T>();
    protected Dictionary<string, Tc> subcategories = new Dictionary<string, Tc>();

    public ObjectCategory(string _id)
    {
        id = _id;
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public List<T> Objects
    {
        get
        {
            return objects;
        }
    }

    public Dictionary<string, Tc> Subcategories
    {
        get
        {
            return subcategories;
        }
    }
}
