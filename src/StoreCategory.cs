/*
 * Store category node that moves forced-available items to the front of its list and repeats this
 * through every subcategory.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreCategory : ObjectCategory<Item, StoreCategory>
{
    public StoreCategory(string _id) : base(_id)
    {
    }

    public void SortList()
    {
        // Each match is repositioned to index 0 in list order, so the last match found ends up
        // first.
        this.objects.FindAll(
            (Item i) => i.CurrentStage.StoreData.IsForcedAvailable).ForEach(
            delegate(Item i)
            {
                this.objects.Reposition<Item>(i, 0);
            });
        using (Dictionary<string, StoreCategory>.ValueCollection.Enumerator enumerator = this.subcategories.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StoreCategory storeCategory = enumerator.Current;
                storeCategory.SortList();
            }
        }
    }
}
