/*
 * Describes one counter in a store: the prefab ID, grid position and rotation used to spawn it,
 * and one item category per slot. Store keeps the spawned transform here after creation.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoreCounter
{
    [SerializeField]
    private string id;
    [SerializeField]
    private int[] coordinates;
    [SerializeField]
    private int rotation;
    [SerializeField]
    private int counterSlots;
    [SerializeField]
    private List<ItemCategoryData> categories;

    // Added After Creation
    private Transform counter;

    public StoreCounter()
    {
        id = string.Empty;
        coordinates = new int[2];
        counterSlots = 1;
        // Starts with one slot and a matching category, so slot 0 always has a category to read.
        categories = new List<ItemCategoryData> { new ItemCategoryData() };
    }

    public string ID { get { return id; } set { id = value; } }
    public int[] Coordinates { get { return coordinates; } }
    public int Rotation { get { return rotation; } set { rotation = value; } }
    public int CounterSlots {
        get { return counterSlots; }
        set
        {
            if(counterSlots != value)
            {
                counterSlots = value;
                // Resizes the category list to the new slot count, so Store.FillCounter can read
                // Categories[i] for every slot.
                categories.Update(counterSlots);
            }
        }
    }
    public List<ItemCategoryData> Categories { get { return categories; } set { categories = value; } }
    public Transform Counter { get { return counter; } set { counter = value; } }

    // Methods
    public void Clear()
    {
        id = string.Empty;
        coordinates = null;
        counter = null;
        categories.Clear();
    }
}
