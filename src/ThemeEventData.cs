/*
 * Holds the theme objects of one kind (GameObject, Mesh, Material or Texture) under string ids.
 * Its Label is the kind's name. GetObject returns the first object with a matching id, cast with
 * "as", and returns null when the object is missing or of another type. Clear passes each object's
 * Clear to the list's Clear extension.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ThemeEventData : RENVEVIAClass
{
    public enum Types
    {
        GameObject,
        Mesh,
        Material,
        Texture
    }

    [SerializeField]
    private Types type;
    [SerializeField]
    private ThemeEventObjectDropDownList objectsList = new ThemeEventObjectDropDownList();

    public ThemeEventData()
    {

    }

    public ThemeEventData(Types type)
    {
        this.type = type;
    }

    public Types Type { get { return type; } set { type = value; } }
    public override string Label { get { return type.ToString(); } }
    public List<ThemeEventObject> Objects { get { return objectsList.List; } }

    public T GetObject<T>(string id) where T : Object
    {
        ThemeEventObject themeEventObject = objectsList.List.Find(o => o.ID == id);

        return themeEventObject != null ? themeEventObject.ThemeObject as T : null;
    }

    public override void Clear()
    {
        objectsList.List.Clear<ThemeEventObject>(o => { o.Clear(); });
    }
}
