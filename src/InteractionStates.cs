/*
 * Shows one child of this object at a time by name: InitializeBase indexes every direct child,
 * then UpdateState and ResetState hide them all and turn on the requested child, or the one named
 * Idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionStates : UIObject
{
    private Dictionary<string, GameObject> objectDictionary = new Dictionary<string, GameObject>();
    private List<GameObject> objectList = new List<GameObject>();
    private GameObject baseObject;

    public override void InitializeBase()
    {
        base.InitializeBase();

        baseObject = CachedTransform.Find("Idle").gameObject;

        foreach (Transform child in CachedTransform)
        {
            // Child names must be unique, because Dictionary.Add throws on a repeated key.
            objectDictionary.Add(child.name, child.gameObject);
            objectList.Add(child.gameObject);
        }
    }

    public void UpdateState(string state)
    {
        objectList.ForEach(o => o.SetActive(false));

        if (objectDictionary.ContainsKey(state))
        {
            objectDictionary[state].SetActive(true);
        }
        else
        {
            baseObject.SetActive(true);
        }
    }

    public void ResetState()
    {
        objectList.ForEach(o => o.SetActive(false));
        baseObject.SetActive(true);
    }
}
