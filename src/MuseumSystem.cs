using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All the methods related to the museum are found here, also transfer data.
/// </summary>
public class MuseumSystem : SavableArrayListSystem
{
    /// <summary>
    /// Holds one CollectableData per collectable type, created on first use; the save format
    /// depends on the enum value of each key.
    /// </summary>
    Dictionary<ItemCollectableData.CollectableTypes, CollectableData> collectables = new Dictionary<ItemCollectableData.CollectableTypes, CollectableData>();

    public Dictionary<ItemCollectableData.CollectableTypes, CollectableData> Collectables {get { return collectables; }}

    #region Methods
    #region InteractionMethods
    /// <summary>
    /// Adds a collectable to the list.
    /// </summary>
    /// <param name="collectable">collectable</param>
    public void Add(Collectable collectable)
    {
        // The bucket for a type is created lazily, so a type that has never been added has no
        // entry at all.
        if(!collectables.ContainsKey(collectable.CollectableType))
            collectables.Add(collectable.CollectableType, new CollectableData());
        
        collectables[collectable.CollectableType].Add(collectable);
    }

    /// <summary>
    /// Adds a collectable to the list.
    /// </summary>
    /// <param name="item">item</param>
    public void Add(Item item)
    {
        // Items outside the Collectable category are ignored silently.
        if(item.CurrentStage.InformationData.Category != ItemInformationData.Categories.Collectable)
            return;
        
        if(!collectables.ContainsKey(item.CurrentStage.CollectableData.CollectableType))
            collectables.Add(item.CurrentStage.CollectableData.CollectableType, new CollectableData());
        
        collectables[item.CurrentStage.CollectableData.CollectableType].Add(item.ID);
    }

    /// <summary>
    /// Finds the item in the data and checks if it's donated.
    /// </summary>
    /// <returns>The item donation state</returns>
    /// <param name="item">item to check</param>
    public bool IsItemDonated(Item item)
    {
        // Throws if the item's type bucket or its ID has never been added; callers must add the
        // item first.
        return collectables[item.CurrentStage.CollectableData.CollectableType].Collectables[item.ID].Donated;
    }

    /// <summary>
    /// Donates an item to the collection.
    /// </summary>
    /// <returns>Success of the donation</returns>
    /// <param name="item">item to donate</param>
    public bool Donate(Item item)
    {
        // A second donation of the same item leaves it in the world and returns false.
        if(IsItemDonated(item)) return false;

        collectables[item.CurrentStage.CollectableData.CollectableType].Collectables[item.ID].Donate();
        // The item is removed from the world before saving, so the save captures both the donation
        // and the removal.
        item.RemoveObject(true, true);

        HandleData.SaveGame();
        return true;
    }

    #endregion

    #region SetData
    protected override void SetList()
    {
        // Entry i of the save list is read as the enum value i, so the list order must match the
        // enum order; a missing bucket is created here.
        for(int i = 0; i < saveData.Count; i++)
        {
            ItemCollectableData.CollectableTypes type = (ItemCollectableData.CollectableTypes)i;
            if(!collectables.ContainsKey(type))
                collectables.Add(type, new CollectableData());
            collectables[type].SetList(saveData.GetArrayList(i));
        }
    }
    #endregion

    #region GetData
    /// <summary>
    /// Gets the save data and saves this class with added data.<p/>Example:<br/>
    /// data.Add(className, saveData);<br/>
    /// Don't use this if you want to store some data to this data manually instead use it altogether.
    /// </summary>
    /// <param name="data">data to save to</param>
    public override void GetList(Hashtable data)
    {
        saveData.Clear();
        // Entry i is written for enum value i; a type in the middle that is missing gets an
        // empty entry.
        int found = 0;
        for(int i = 0; found < collectables.Count; i++)
        {
            CollectableData bucket;
            if(collectables.TryGetValue((ItemCollectableData.CollectableTypes)i, out bucket))
            {
                saveData.Add(bucket.GetList());
                found++;
            }
            else
                saveData.Add(new CollectableData().GetList());
        }
        
        base.GetList(data);
    }
    #endregion
    #endregion
}
