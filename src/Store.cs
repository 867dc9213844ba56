/*
 * Runs one shop's stock. Items are sorted into a tree of StoreCategory nodes keyed by category
 * path, and then placed on counter objects that SetCounters spawns in the world. FillStore needs
 * the counters first: it either rebuilds the saved stock from itemList or picks items per counter
 * slot from the category tree. Purchases may remove items, and GetData saves the live items while
 * the store is filled, or else the list loaded by SetData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Store : SavableHashtable
{
    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private NPC.NPCType npcType;
    [SerializeField]
    private World3D.Worlds world = World3D.Worlds.Shop;
    [SerializeField]
    private bool vipStore;
    [SerializeField]
    private System.DayOfWeek availableAt = System.DayOfWeek.Monday;
    [SerializeField]
    private List<System.DayOfWeek> storeAvailable = new List<System.DayOfWeek>();
    [SerializeField]
    private int counterCount = 1;
    [SerializeField]
    private List<StoreCounter> storeCounters = new List<StoreCounter>();
    [SerializeField]
    private bool storeFoldout = false;

    /// <summary>
    /// Every item CreateStoreItem makes goes in here, in creation order, failed creations as null.
    /// Sold-out items are nulled in place, not removed.
    /// </summary>
    private List<Item> storeItems = new List<Item>();
    private bool storeFilled = false;
    
    // These dictionaries hold all categories and subcategories connected to a store.
    private Dictionary<string, StoreCategory> storeDictionary = new Dictionary<string, StoreCategory>();
    // Condensed version of saved store.
    private ArrayList itemList = new ArrayList();
    private bool initialized = false;

    // Properties
    public string ID { get { return id; } set { id = value; } }
    public NPC.NPCType NPCType { get { return npcType; } set { npcType = value; } }
    public World3D.Worlds World { get { return world; } set { world = value; } }
    public bool VIPStore { get { return vipStore; } set { vipStore = value; } }
    public System.DayOfWeek AvailableAt { get { return availableAt; } set { availableAt = value; } }
    public List<System.DayOfWeek> StoreAvailable { get { return storeAvailable; } }
    public int CounterCount { get { return counterCount; } set { counterCount = value; } }
    public List<StoreCounter> StoreCounters { get { return storeCounters; } }
    public bool StoreFoldout { get { return storeFoldout; } set { storeFoldout = value; } }
    public List<Item> StoreItems { get { return storeItems; } }
    public bool StoreFilled { get { return storeFilled; } }

    /// <summary>
    /// Consumes the categories list: SetCategory removes one entry per level until it is empty. It
    /// needs at least one entry, because the item goes into the last category reached.
    /// </summary>
    public void AddItem(Item item, List<string> categories)
    {
        if (item.Data.IsPurchasable())
        {
            StoreCategory currentStore = null;
            while (categories.IsFilled())
            {
                // The first step looks in the top-level dictionary, and each later step looks in
                // the previous node's subcategories. For example, ["Clothes","Hats"] finds or
                // creates Clothes, then Hats under it.
                currentStore = SetCategory(categories, currentStore == null ? storeDictionary : currentStore.Subcategories);
            }

            // Adds the item in a random position.
            currentStore.Objects.Insert(UnityEngine.Random.Range(0, currentStore.Objects.Count + 1), item);
        }
    }

    /// <summary>
    /// Finds or creates the node for the first path entry in the given dictionary. It then removes
    /// that entry so the caller's loop moves one level deeper.
    /// </summary>
    public StoreCategory SetCategory(List<string> categories, Dictionary<string, StoreCategory> dictionary)
    {
        StoreCategory store;
        if (!dictionary.ContainsKey(categories[0]))
        {
            store = new StoreCategory(categories[0]);
            dictionary.Add(categories[0], store);
        }
        else
        {
            store = dictionary[categories[0]];
        }
        categories.RemoveAt(0);
        return store;
    }

    public void SortDictionary()
    {
        foreach (StoreCategory store in storeDictionary.Values)
        {
            // Only top-level categories are visited here.
            store.SortList();
        }
    }

    /// <summary>
    /// Walks the category path from the root and returns null as soon as a step is missing, or when
    /// the path is empty. The result is the category's own Objects list, so any change to it
    /// changes the store's stock.
    /// </summary>
    public List<Item> GetItems(ItemCategoryData categoryData)
    {
        StoreCategory store = null;
        // Copies the path so the walk can consume it without changing categoryData.
        List<string> categories = new List<string>(categoryData.GetCategories());
        while (categories.IsFilled())
        {
            if(store == null ? storeDictionary.ContainsKey(categories[0]) : store.Subcategories.ContainsKey(categories[0]))
            {
                store = store == null ? storeDictionary[categories[0]] : store.Subcategories[categories[0]];
                categories.RemoveAt(0);
            }
            else { return null; }
        }

        return store == null ? null : store.Objects;
    }

    public void FillStore()
    {
        // Counters must exist before either branch, because both look up item holders on the
        // counter transforms.
        SetCounters();
        // A saved list exists only if SetData loaded stock saved today. Otherwise the counters get
        // fresh picks.
        if (itemList.IsFilled())
        {
            foreach (object obj in itemList)
            {
                // create the object
                FillLocation(obj.ToHashtable());
            }
        }
        else
        {
            for (int i = 0; i < storeCounters.Count; i++)
            {
                FillCounter(i, storeCounters[i]);
            }
        }

        // From here on, GetData saves the live items instead of the loaded list.
        storeFilled = true;
    }

    // Sets the connected store counter in the main building
    public void SetCounters()
    {
        // Lets the NPC tied to this store sell.
        Manager<GameManager>.Instance.GetNPC(npcType).CanSell = true;
        foreach(StoreCounter storeCounter in storeCounters)
        {
            // Spawns the counter in this store's world, using Coordinates[0] and [1] and the
            // rotation, and keeps its transform for the holder lookups.
            storeCounter.Counter = GameResources.CreateObject(storeCounter.ID, storeCounter.Coordinates[0], storeCounter.Coordinates[1], storeCounter.Rotation, (int)world, true);
        }
    }

    public void FillCounter(int counterIndex, StoreCounter storeCounter)
    {
        // Each slot i reads Categories[i], so Categories needs one entry per slot. The
        // CounterSlots setter keeps these in step.
        for (int i = 0; i < storeCounter.CounterSlots; i++)
        {
            List<Item> items = GetItems(storeCounter.Categories[i]);
            if (items.IsFilled())
            {
                List<Item> purchasableItems = items.FindAll(delegate (Item item) { return item.Data.IsPurchasable(true, true, false, false); });
                if (purchasableItems.IsFilled())
                {
                    // An item flagged as forced-available takes the slot ahead of a random pick.
                    Item chosenItem = purchasableItems.Find(delegate (Item it) { return it.CurrentStage.StoreData.IsForcedAvailable; });
                    // If there are no items that HAVE to be available, then choose randomly from the selection.
                    if(chosenItem == null) chosenItem = purchasableItems.RandomEntry();
                    FillLocation(chosenItem.ID, counterIndex, i);
                    // Removing the item from the category's live list keeps later slots that share
                    // the category from picking it again.
                    items.Remove(chosenItem);
                }
            }
        }
    }

    public Item FillLocation(Hashtable data)
    {
        // Holder children are numbered from 1 while saved locations start at 0, so Location 2 maps
        // to "objectholder3".
        Transform holder = storeCounters[HandleData.StringToInt(0, data.Get("Counter"))].Counter.FindChild("objectholder" + (HandleData.StringToInt(0, data.Get("Location")) + 1));
        Item item = CreateStoreItem(data.Get("ID"), holder.position);
        if (item != null)
        {
            // Restores the saved store state, such as counter, location and purchase count, onto
            // the new item.
            item.CurrentStage.StoreData.SetData(data);

            item.CachedTransform.parent = holder;
            item.CachedTransform.SetLocal(item.CurrentStage.WorldData.TransformData.TransformData, false);

            // Items on mannequin counters get a floater offset of 2.
            if (storeCounters[HandleData.StringToInt(0, data.Get("Counter"))].Counter.GetComponent<Counter>().Type == Counter.CounterTypes.Mannequin) { item.CurrentStage.WorldData.FloaterOffset = 2; }
        }
        return item;
    }

    /// <summary>
    /// Used for fresh stock. It records the counter, slot and purchase count on the item so they
    /// can be saved later. It returns null if the item could not be created.
    /// </summary>
    public Item FillLocation(string itemID, int counter, int location, int timesBought = 0)
    {
        Transform holder = storeCounters[counter].Counter.FindChild("objectholder" + (location + 1));
        Item item = CreateStoreItem(itemID, holder.position);
        if (item == null) { return null; }
        item.CurrentStage.StoreData.CounterIndex = counter;
        item.CurrentStage.StoreData.LocationIndex = location;
        item.CurrentStage.StoreData.TimesBought = timesBought;

        // Set the float height if this is a mannequin.
        if (storeCounters[counter].Counter.GetComponent<Counter>().Type == Counter.CounterTypes.Mannequin) { item.CurrentStage.WorldData.FloaterOffset = 2; }

        item.CachedTransform.parent = holder;
        item.CachedTransform.SetLocal(item.CurrentStage.WorldData.TransformData.TransformData, false);
        return item;
    }

    public Item CreateStoreItem(string itemID, Vector3 position)
    {
        Item item = Manager<GameManager>.Instance.ItemSystem.CreateObject(itemID, true, true);
        if (item != null)
        {
            item.CreateItemAppearence();
        }
        // Added even when null. GetList skips null entries, so they never reach the save.
        storeItems.Add(item);
        if (item != null)
        {
            item.Property = Entity.Properties.Buy;
            // Links the item back to this store.
            item.CurrentStage.StoreData.LinkedStore = this;
            item.CachedTransform.position = position;
            item.UpdateAppearance();
            if (item.CurrentStage.StoreData.AlternateObject != null)
            {
                // First, remove the current renderer.
                for (int c = item.CachedTransform.childCount - 1; c >= 0; c--)
                {
                    GameObject.DestroyImmediate(item.CachedTransform.GetChild(c).gameObject);
                }

                // Now, create the new renderer.
                GameObject appearance = GameObject.Instantiate(item.CurrentStage.StoreData.AlternateObject) as GameObject;
                appearance.transform.parent = item.CachedTransform;
                // Puts the new appearance at the item's origin in its local space.
                appearance.transform.ResetLocal();
            }
        }
        return item;
    }

    public void HandlePurchased(Item item)
    {
        // Only items with a purchase limit are counted. For example, with NumberOfPurchases 3, the
        // third purchase removes the item.
        if (item.CurrentStage.StoreData.PurchaseLimit)
        {
            item.CurrentStage.StoreData.TimesBought += 1;
            if (item.CurrentStage.StoreData.TimesBought == item.CurrentStage.StoreData.NumberOfPurchases)
            {
                // Nulling the entry instead of removing it keeps the other entries' positions.
                // GetList then leaves the item out of the save.
                storeItems[storeItems.IndexOf(item)] = null;
                item.RemoveObject();
            }
        }
    }

    /// <summary>
    /// True when today's weekday is in StoreAvailable.
    /// </summary>
    public bool IsAvailable { get { return StoreAvailable.Contains(TimeData.Today); } }

    protected override void SetData()
    {
        // Saved stock is only restored on the same day it was saved. On a later day itemList stays
        // as it is.
        if (TimeData.IsToday(HandleData.LastLoadDate))
        {
            ArrayList list = saveData.GetArrayList("Items");
            // An empty saved list leaves itemList untouched.
            if (list.IsEmpty()) { return; }
            SetList(list);
        }
    }

    // Stores the list, but doesn't fill the store.
    private void SetList(ArrayList _itemList)
    {
        itemList = _itemList;
    }

    public override Hashtable GetData()
    {
        // Once filled, the save comes from the live items. Before that, the loaded list is passed
        // through, so an unopened store keeps today's stock.
        ArrayList itemDataList = storeFilled ? GetList() : itemList;

        // With nothing to save, this returns null and writes neither the ID nor the items.
        if (itemDataList.IsEmpty()) { return null; }
        saveData.Set("ID", id);
        saveData.Set("Items", itemDataList);
        return base.GetData();
    }

    private ArrayList GetList()
    {
        if (!storeFilled) { return itemList; }
        itemList.Clear();
        for (int i = 0; i < storeItems.Count; i++)
        {
            // Each entry is built by the item's StoreData from its data ID, and these are the
            // hashtables that FillLocation(Hashtable) reads back.
            if (storeItems[i] != null) itemList.Add(storeItems[i].CurrentStage.StoreData.GetData(storeItems[i].Data.ID));
        }
        return itemList;
    }

    public void Clear()
    {
        // Nothing is cleared unless the store has been filled.
        if (storeFilled)
        {
            storeAvailable.Clear();
            // Runs StoreCounter.Clear on the counters as the list is cleared.
            storeCounters.Clear(delegate (StoreCounter c) { c.Clear(); });
        }
    }
}
