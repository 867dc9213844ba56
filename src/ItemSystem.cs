/// <summary>
/// Manages the game's items, both those placed in the world (the inherited objects list) and those
/// held in six named ItemCollections created in Initialize. Each item template's Data.Collection
/// picks its home collection, while GetCollection and ReserveInventorySpace send Inventory overflow
/// to Cabinet and refuse a full Silo. StartAction stores a grid-snapped targetPosition and hands
/// the action to the player's CharacterActions, and Drop and BuryItem place or plant the item at
/// that stored position, so StartAction must run first. StoreItem goes the other way: it pulls a
/// world item into its collection and clears its tile. Quest bookkeeping rests on per-item
/// QuestStacks counts that CreateQuestItem and RemoveQuestItem keep in step.
/// </summary>
public class ItemSystem : ObjectSystem<Item> {
    /// <summary>
    /// Holds the six collections under the string keys that the accessor properties below read. It
    /// is filled only in Initialize.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ItemCollection> collections = new System.Collections.Generic.Dictionary<string, ItemCollection>();

    /// <summary>
    /// Cache for GetActionName, filled lazily with one entry for each action that is asked for.
    /// </summary>
    private System.Collections.Generic.Dictionary<ItemEquipmentData.Actions, string> actionNames = new System.Collections.Generic.Dictionary<ItemEquipmentData.Actions, string>();

    /// <summary>
    /// Grid-snapped spot for the current player action. StartAction writes it, and Drop and
    /// BuryItem read it to place the item or plant, so they use whatever the last StartAction
    /// stored.
    /// </summary>
    private UnityEngine.Vector3 targetPosition = UnityEngine.Vector3.zero;

    public ItemSystem() { }

    public System.Collections.Generic.Dictionary<string, ItemCollection> Collections { get { return collections; } }

    /// <summary>
    /// These accessors index the dictionary directly, so calling any of them before Initialize
    /// throws KeyNotFoundException.
    /// </summary>
    public ItemCollection Inventory { get { return collections["Inventory"]; } }

    public ItemCollection Outfits { get { return collections["Outfits"]; } }

    public ItemCollection Cabinet { get { return collections["Cabinet"]; } }

    public ItemCollection Silo { get { return collections["Silo"]; } }

    public ItemCollection Equipment { get { return collections["Equipment"]; } }

    public ItemCollection Invisible { get { return collections["Invisible"]; } }

    public UnityEngine.Vector3 TargetPosition { get { return targetPosition; } }

    /// <summary>
    /// The resources as the ItemResources that GameManager initializes this system with.
    /// </summary>
    public new ItemResources Resources { get { return resources as ItemResources; } }

    public override void Initialize(ObjectResources<Item> _resources) {
        // The collections must exist before base.Initialize runs, because anything created during
        // base setup can reach them through these accessors. Inventory, Cabinet and Silo take their
        // object limits from Constants, Silo also has 99 stacks, and only Cabinet gets true as its
        // last argument.
        collections.Add("Outfits", new ItemCollection("Outfits", this, 0, 0, false));
        collections.Add("Inventory", new ItemCollection("Inventory", this, Constants.MAX_ITEMS, 0, false));
        collections.Add("Cabinet", new ItemCollection("Cabinet", this, Constants.MAX_STORAGE, 0, true));
        collections.Add("Silo", new ItemCollection("Silo", this, Constants.MAX_RESOURCES, 99, false));
        collections.Add("Equipment", new ItemCollection("Equipment", this, 0, 0, false));
        collections.Add("Invisible", new ItemCollection("Invisible", this, 0, 0, false));
        base.Initialize(_resources);
    }

    public override void NewGame() {
        base.NewGame();
    }

    /// <summary>
    /// Rebuilds the tally of quest-held stacks per item id. The dictionary is handed to the quest
    /// manager while still empty and is only then filled by each collection's UpdateQuestStacks.
    /// </summary>
    public void ValidateQuestItems() {
        System.Collections.Generic.Dictionary<string, int> questStacks;
        questStacks = new System.Collections.Generic.Dictionary<string, int>();
        Manager<QuestManager>.Instance.SetQuestItems(questStacks);
        foreach (System.Collections.Generic.KeyValuePair<string, ItemCollection> current in collections) {
            // Cabinet is skipped, so quest stacks that sit in storage do not appear in the tally.
            if (current.Value != Cabinet) current.Value.UpdateQuestStacks(questStacks);
        }
    }

    /// <summary>
    /// Runs only when the last load was on an earlier day. Each day away adds 10 litter items and 5
    /// shells, capped at 10 for each. For example, 3 days away gives 10 of each, and 1 day gives 10
    /// litter and 5 shells.
    /// </summary>
    public void HandleInactivity() {
        // Nothing spawns unless a day boundary has passed since the last load, so reloading on the
        // same day never adds items.
        if (!TimeData.IsToday(HandleData.LastLoadDate)) {
            int garbageToSpawn;
            garbageToSpawn = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * Constants.RANDOM_GARBAGE_PER_DAY;
            // The first predicate filters the existing Item objects and the second filters the
            // resource templates. Both select the Garbage category.
            CreateObjects(IntExtensions.Max(garbageToSpawn, Constants.MAX_RANDOM_GARBAGE_SPAWNED), "SpawnAtShore", 0, new System.Predicate<Item>((Item i) => {
                        return i.CurrentStage.InformationData.Category == ItemInformationData.Categories.Garbage;
                    }), Constants.MAX_RANDOM_GARBAGE_AVAILABLE, new System.Predicate<ObjectResourceData<Item>>((ObjectResourceData<Item> i) => {
                        return i.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Garbage;
                    }));
            int shellsToSpawn;
            // Shells repeat the same steps with filters that need both the Collectable category
            // and the Shell collectable type, so other collectables are neither counted nor
            // picked.
            shellsToSpawn = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * Constants.RANDOM_SHELLS_PER_DAY;
            CreateObjects(IntExtensions.Max(shellsToSpawn, Constants.MAX_RANDOM_SHELLS_SPAWNED), "SpawnAtShore", 0, new System.Predicate<Item>((Item i) => {
                        return i.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && i.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell;
                    }), Constants.MAX_RANDOM_SHELLS_AVAILABLE, new System.Predicate<ObjectResourceData<Item>>((ObjectResourceData<Item> i) => {
                        return i.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && i.Component.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell;
                    }));
        }
    }

    /// <summary>
    /// Gives a dig a small chance to find a shell, which is then stored at once instead of being
    /// left on the ground. Returns true only when a shell was both created and stored.
    /// </summary>
    public bool SpawnShellWhileDigging(UnityEngine.Vector3 targetPosition) {
        int chance;
        // With int arguments, Range excludes its upper bound, so values run from 0 to 79 and the
        // test below passes for 0 to 3. That is 4 out of 80, or one dig in 20.
        chance = UnityEngine.Random.Range(0, 80);
        if (chance <= 3) {
            System.Collections.Generic.List<ObjectResourceData<Item>> shells;
            // Candidates come from all resource templates, not from shells already in the world.
            // An empty result ends the attempt with false.
            shells = new System.Collections.Generic.List<ObjectResourceData<Item>>(resources.Objects.Values).FindAll(new System.Predicate<ObjectResourceData<Item>>((ObjectResourceData<Item> i) => {
                        return i.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && i.Component.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell;
                    }));
            if (ListExtensions.IsEmpty<ObjectResourceData<Item>>(shells)) return false;
            UnityEngine.GameObject shell;
            // The parameter shadows the targetPosition field. Its x and z are rounded to whole
            // cells, and the field itself stays unchanged.
            shell = Manager<GameManager>.Instance.ItemSystem.CreateItem(ListExtensions.RandomEntry<ObjectResourceData<Item>>(shells).Component.ID, UnityEngine.Mathf.RoundToInt(targetPosition.x), UnityEngine.Mathf.RoundToInt(targetPosition.z), 0, false, false);
            Item shellItem;
            shellItem = (UnityEngine.Object)shell != (UnityEngine.Object)null ? shell.GetComponent<Item>() : null;
            if ((UnityEngine.Object)shellItem != (UnityEngine.Object)null) {
                // The flag is set before StoreItem runs, and StoreItem checks
                // CurrentStage.IsSpawnedShell for items in the world list to show the shell-found
                // popup.
                shellItem.CurrentStage.CollectableData.IsSpawned = true;
                Manager<GameManager>.Instance.ItemSystem.StoreItem(shellItem, true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates one item from its template id. A template whose home collection is not Inventory
    /// gets a single stack straight in that collection, and x, y, layer and isPlaced are ignored.
    /// An Inventory template is built as a world object at (x, y) on the given layer. An unknown id
    /// logs an error and returns null.
    /// </summary>
    public UnityEngine.GameObject CreateItem(string id, int x, int y, int layer = 0, bool fromData = false, bool isPlaced = false) {
        if (!resources.Objects.ContainsKey(id)) {
            UnityEngine.Debug.LogError("Item [" + id + "] wasn't found");
            return null;
        }
        ItemCollection itemCollection;
        itemCollection = resources.Objects[id].Component.Data.Collection;
        if (itemCollection != Inventory) {
            Item item;
            item = itemCollection.CreateObject(id, 1, fromData, false);
            if ((UnityEngine.Object)item != (UnityEngine.Object)null) item.CreateItemAppearence();
            return (UnityEngine.Object)item != (UnityEngine.Object)null ? item.gameObject : null;
        }
        UnityEngine.GameObject go;
        go = CreateObject(id, x, y, layer, fromData, isPlaced);
        Item createItem;
        createItem = go.GetComponent<Item>();
        if ((UnityEngine.Object)createItem != (UnityEngine.Object)null) createItem.CreateItemAppearence();
        return go;
    }

    /// <summary>
    /// Rebuilds a saved item from a hashtable. Coordinates and layer go through
    /// HandleData.StringToInt with 0 as its first argument, and the mere presence of a LinkedItem
    /// key marks the item as placed.
    /// </summary>
    protected override UnityEngine.GameObject CreateObject(System.Collections.Hashtable data) {
        UnityEngine.GameObject itemGo;
        itemGo = CreateItem(HashtableExtensions.Get(data, "ID"), HandleData.StringToInt(0, HashtableExtensions.Get(data, "X")), HandleData.StringToInt(0, HashtableExtensions.Get(data, "Y")), HandleData.StringToInt(0, HashtableExtensions.Get(data, "Layer")), true, data.ContainsKey("LinkedItem"));
        // Skipped when CreateItem returned null, for example for an unknown id. Otherwise SetData
        // runs before SaveData is cleared.
        if ((UnityEngine.Object)itemGo != (UnityEngine.Object)null) {
            Item item;
            item = itemGo.GetComponent<Item>();
            item.SetData(data);
            item.SaveData.Clear();
        }
        return itemGo;
    }

    /// <summary>
    /// Picks the collection an item of this id should go into. Returns null for an unknown id, or
    /// when a full Silo refuses it.
    /// </summary>
    public ItemCollection GetCollection(string id, int stacks = 1, bool handleMaximum = true) {
        if (!Resources.Objects.ContainsKey(id)) return null;
        ItemCollection collection;
        collection = Resources.Objects[id].Component.Data.Collection;
        if (handleMaximum) {
            bool maximum;
            maximum = collection.ReachedMax(id, stacks);
            if (maximum) {
                // Only Inventory and Resource types react to a full collection. Any other type
                // gets its own collection back even when that collection is full.
                switch (Resources.Objects[id].Component.Data.Type) {
                    case ItemData.Types.Inventory:
                    {
                        // Overflow goes to Cabinet, and Cabinet's own limit is not checked here.
                        collection = Cabinet;
                        collection.ReachedMaxMessage(FeedbackMessage.MessageTypes.InventoryFull, 0);
                        break;
                    }

                    case ItemData.Types.Resource:
                    {
                        // A full Silo refuses the item outright. The message is filled with Silo's
                        // MaxStacks, and the null result makes callers such as StoreItem and
                        // CreateStoredItem stop.
                        collection.ReachedMaxMessage(FeedbackMessage.MessageTypes.SiloFull, 1);
                        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SiloFull, new object[] { Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks });
                        return null;
                    }
                }
            }
        }
        return collection;
    }

    /// <summary>
    /// Tells whether the player already owns the template's per-item maximum. Templates without
    /// HasMaximum, and types outside the four handled here, answer false.
    /// </summary>
    public bool ReachedMaximumObjects(string id) {
        if (Resources.Objects[id].Component.CurrentStage.InventoryData.HasMaximum) {
            int maximum;
            maximum = Resources.Objects[id].Component.CurrentStage.InventoryData.MaximumObjects;
            switch (Resources.Objects[id].Component.Data.Type) {
                case ItemData.Types.Inventory:
                {
                    // Inventory-type items are counted across the world list, Inventory and
                    // Cabinet together, since overflow can move them into Cabinet. For example,
                    // with a maximum of 3 and one placed, one carried and one stored, 3 >= 3 gives
                    // true.
                    return this.objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count + Inventory.Objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count + Cabinet.Objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count >= maximum;
                }

                case ItemData.Types.Outfit:
                {
                    // Every other handled type counts only its own collection.
                    return Outfits.Objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count >= maximum;
                }

                case ItemData.Types.Resource:
                {
                    return Silo.Objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count >= maximum;
                }

                case ItemData.Types.Equipment:
                {
                    return Equipment.Objects.FindAll(new System.Predicate<Item>((Item o) => {
                                return o.ID == id;
                            })).Count >= maximum;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Frees one Inventory slot when a new item of this id would not fit, by moving a whole entry
    /// to Cabinet. Nothing changes when the item's home is not Inventory or when Inventory still
    /// has room.
    /// </summary>
    public void ReserveInventorySpace(string id, int stacks = 1, FeedbackMessage.MessageTypes transferMessage = FeedbackMessage.MessageTypes.ItemTransferred) {
        ItemCollection collection;
        collection = resources.Objects[id].Component.Data.Collection;
        if (collection == Inventory && collection.ReachedMax(id, stacks)) {
            Item item;
            // Find returns null if every inventory entry is quest-reserved, and then nothing is
            // moved.
            item = Inventory.Objects.Find(new System.Predicate<Item>((Item o) => {
                        // An entry qualifies only when its QuestStacks is not positive, so
                        // quest-held entries are never pushed out. The first qualifying entry in
                        // list order is chosen.
                        return !IntExtensions.IsPositive(o.CurrentStage.InventoryData.QuestStacks);
                    }));
            if ((UnityEngine.Object)item == (UnityEngine.Object)null) return;
            // All of the entry's Stacks move, with updateObjective and handleRemove both true.
            TransferObject(Inventory, Cabinet, item, item.CurrentStage.InventoryData.Stacks, true, true);
            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(transferMessage, new object[0]);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
    }

    /// <summary>
    /// Creates stacks of an item for a quest, first making room in Inventory, and marks them as
    /// quest-held so that ReserveInventorySpace will not move them. Objectives are not updated for
    /// this creation.
    /// </summary>
    public Item CreateQuestItem(string id, int stacks = 1, Character.Actions allowedAction = Character.Actions.None) {
        Item item;
        item = CreateStoredItem(id, stacks, false, true, true, FeedbackMessage.MessageTypes.ItemTransferredForQuest);
        if ((UnityEngine.Object)item == (UnityEngine.Object)null) return null;
        // QuestStacks grows by the full count; for example, 2 stacks added to an item already
        // holding 1 gives 3. The optional action is recorded for the same count, so UseItem,
        // BuryItem and Drop can recognise it later.
        item.CurrentStage.InventoryData.QuestStacks += stacks;
        if (allowedAction != Character.Actions.None) item.CurrentStage.InventoryData.AddQuestAction(allowedAction, stacks);
        return item;
    }

    /// <summary>
    /// Undoes CreateQuestItem one stack at a time in the template's home collection, each pass
    /// taking the first item with the id. It stops early without error once no item with that id is
    /// left; asking for 3 when only 2 exist runs two passes.
    /// </summary>
    public void RemoveQuestItem(string id, int stacks = 1, Character.Actions allowedAction = Character.Actions.None, bool deleteObject = true) {
        ItemCollection collection;
        collection = resources.Objects[id].Component.Data.Collection;
        while (stacks > 0) {
            Item item;
            item = collection.Objects.Find(new System.Predicate<Item>((Item i) => {
                        return i.ID == id;
                    }));
            if ((UnityEngine.Object)item != (UnityEngine.Object)null) {
                // Each pass lowers the quest count by one before RemoveObject runs, and drops one
                // use of the allowed action when an action is given.
                item.CurrentStage.InventoryData.QuestStacks--;
                if (allowedAction != Character.Actions.None) item.CurrentStage.InventoryData.RemoveQuestAction(allowedAction);
                item.RemoveObject(deleteObject, true, string.Empty, default(UnityEngine.Vector3));
                stacks--;
            } else return;
        }
    }

    /// <summary>
    /// Moves stacks from one collection to another and returns whether the origin reported a
    /// removal. When the removal worked and handleRemove is set, the existing instance is stored in
    /// the target and counts as one stack, and only the rest are created new. Otherwise every stack
    /// is created new in the target.
    /// </summary>
    public bool TransferObject(ItemCollection originCollection, ItemCollection targetCollection, Item item, int stacks, bool updateObjective = true, bool handleRemove = true) {
        bool wasRemoved;
        wasRemoved = originCollection.RemoveObject(item, stacks, updateObjective);
        if (handleRemove && wasRemoved) {
            // updateObjective is passed negated to both StoreObject and CreateObject. For example,
            // with 3 stacks removed, the instance is stored, stacks drops to 2, and 2 more are
            // created.
            targetCollection.StoreObject(item, !updateObjective, false);
            stacks--;
            // A single stack ends here, so nothing new is created.
            if (stacks == 0) return wasRemoved;
        }
        targetCollection.CreateObject(item.ID, stacks, false, !updateObjective);
        return wasRemoved;
    }

    /// <summary>
    /// Returns the first stored item with the id in its home collection, or null for an unknown id.
    /// With createIfNotFound set, it creates one stack without making room or updating objectives,
    /// and an outfit piece is put on when its slot in the player's outfit is empty.
    /// </summary>
    public Item FindStoredItem(string id, bool createIfNotFound = false) {
        if (!Resources.Objects.ContainsKey(id)) return null;
        Item item;
        item = Resources.Objects[id].Component.Data.Collection.Objects.Find(new System.Predicate<Item>((Item o) => {
                    return o.ID == id;
                }));
        if ((UnityEngine.Object)item == (UnityEngine.Object)null && createIfNotFound) {
            item = CreateStoredItem(id, 1, false, false, false, FeedbackMessage.MessageTypes.ItemTransferred);
            // The outfit slot is looked up by the integer value of the OutfitType enum.
            if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit && (UnityEngine.Object)Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType] == (UnityEngine.Object)null) Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(item, false);
        }
        return item;
    }

    /// <summary>
    /// Creates stacks of an item in whichever collection GetCollection picks, so Inventory overflow
    /// lands in Cabinet and a full Silo gives null. With transferObjects set, ReserveInventorySpace
    /// runs first, so GetCollection sees the freed slot instead of redirecting to Cabinet.
    /// </summary>
    public Item CreateStoredItem(string id, int stacks = 1, bool fromData = false, bool updateObjective = true, bool transferObjects = false, FeedbackMessage.MessageTypes transferMessage = FeedbackMessage.MessageTypes.ItemTransferred) {
        if (transferObjects) ReserveInventorySpace(id, stacks, transferMessage);
        ItemCollection collection;
        collection = GetCollection(id, stacks, true);
        return collection != null ? collection.CreateObject(id, stacks, fromData, updateObjective) : null;
    }

    /// <summary>
    /// Buys one unit of an item for the given currency and amount. It returns true only after a
    /// successful transaction, which also saves the game.
    /// </summary>
    public bool PurchaseItem(Item item, Currency.Types currencyType, int amount) {
        if (item.CurrentStage.InformationData.VIPRequired && !Manager<SubscriptionManager>.Instance.IsSubscribed) {
            ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).StartTab = InventoryPopup.TabPaths.SubscriptionTab;
            return false;
        }
        ItemCollection collection;
        // handleMaximum is false, so a full collection neither redirects to Cabinet nor shows a
        // full message here. Null comes back only for an unknown id.
        collection = GetCollection(item.ID, 1, false);
        if (collection == null) return false;
        // Refused when the owned limit is hit, when the equipment upgrade is already owned, or
        // when the outfit is already in its collection. Any refusal that is not about an outfit
        // shows the AlreadyBoughtEquipment message.
        if (Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects(item.ID) || (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Equipment && item.CurrentStage.OwnsUpgrade || item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit && (UnityEngine.Object)collection.Objects.Find(new System.Predicate<Item>((Item o) => {
                            return o.ID == item.ID;
                        })) != (UnityEngine.Object)null)) {
            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit ? FeedbackMessage.MessageTypes.AlreadyBoughtClothing : FeedbackMessage.MessageTypes.AlreadyBoughtEquipment, new object[0]);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            return false;
        }
        AudioIgnore audioIgnore;
        // The two sound names are given to AudioIgnore for the length of the transaction. The
        // finally block disposes it on every exit, including the return inside try.
        audioIgnore = new AudioIgnore(new string[] { "aftrekken-gems", "aftrekken-pearls" });
        try {
            // A failed transaction falls through to return false, with nothing created.
            if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount, false)) {
                // Purchase returns the instance that now holds the bought unit, and the flags
                // below are set on that instance.
                item = item.Purchase(1);
                item.CurrentStage.Purchased = true;
                if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit) {
                    item.CurrentStage.OutfitData.Owned = true;
                    // When the bought instance is not the resource template itself, the template's
                    // OutfitData is marked owned as well.
                    if (!item.IsResourceComponent) item.Resource.Component.CurrentStage.OutfitData.Owned = true;
                }
                // The bought message is skipped when a feedback message is already showing, so
                // that message is not replaced.
                if (!Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage").Enabled) {
                    ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.ItemBought, new object[0]);
                    Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                }
                HandleData.SaveGame();
                return true;
            }
        }
        finally {
            if (audioIgnore != null) ((System.IDisposable)audioIgnore).Dispose();
        }
        return false;
    }

    /// <summary>
    /// Moves an item into its collection, picking it up from the world if it was placed there.
    /// Returns the stored instance, or null when GetCollection refuses the item.
    /// </summary>
    public Item StoreItem(Item item, bool handleAnimation = true) {
        // Only one slot is reserved whatever the item's stack count, while GetCollection below
        // checks against the full Stacks.
        ReserveInventorySpace(item.ID, 1, FeedbackMessage.MessageTypes.ItemTransferred);
        ItemCollection collection;
        collection = GetCollection(item.ID, item.CurrentStage.InventoryData.Stacks, true);
        if (collection == null) return null;
        bool forceTargetInventory;
        // True when Inventory overflowed into Cabinet. Such items skip the quick inventory, and
        // StoreObject gets false as its second argument.
        forceTargetInventory = collection == Cabinet;
        Item newItem;
        newItem = collection.StoreObject(item, !forceTargetInventory, false);
        if (!Manager<TutorialManager>.Instance.IntroTutorial && handleAnimation) ((ItemAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.InventoryAnimation)).StartAnimation(item, default(UnityEngine.Vector3));
        // Only world objects need their tile, quest and camera bookkeeping undone. Items not in
        // the world list are just disabled.
        if (this.objects.Contains(item)) {
            if (item.CurrentStage.IsSpawnedShell) {
                item.CurrentStage.CollectableData.HandleShellFound();
                bool record;
                // The result of SetLocalRecord decides the last flag passed to the shell popup.
                record = Manager<LeaderboardManager>.Instance.SetLocalRecord(item.ID, item.CurrentStage.CollectableData.Length, ItemCollectableData.CollectableTypes.Shell);
                Manager<MenuManager>.Instance.Set<Popup>("ShellFoundPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                ((ShellFoundPopup)Manager<MenuManager>.Instance.Get<Popup>("ShellFoundPopup")).UpdatePanel(item, true, !record);
            }
            ObjectTileData dataTile;
            // The tile at the item's data position is cleared in one of three ways. If the tile's
            // entity item has a linked item, the link is removed. If there is no hole, the tile is
            // cleared. Otherwise the hole forgets its buried item.
            dataTile = item.World3D.WorldData.ObjectTileDataLayer[item.DataPositionX, item.DataPositionZ];
            if (dataTile != null) {
                if ((UnityEngine.Object)dataTile.EntityObject != (UnityEngine.Object)null && (UnityEngine.Object)dataTile.EntityObject.Item != (UnityEngine.Object)null && (UnityEngine.Object)dataTile.EntityObject.Item.CurrentStage.WorldData.LinkedItem != (UnityEngine.Object)null) item.CurrentStage.WorldData.RemoveLinkedItem();
                else if ((UnityEngine.Object)dataTile.HoleObject == (UnityEngine.Object)null) item.World3D.WorldData.ObjectTileDataLayer[item.DataPositionX, item.DataPositionZ] = null; else dataTile.HoleObject.BuriedItem = null;
            }
            if (item.CurrentStage.WorldData.Buried) item.CurrentStage.WorldData.Buried = false;
            // A decoration leaving the world takes back its Decorate objective progress, which
            // matches the Add in DropItem.
            if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Decoration) Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Decorate, Objective.UpdateTypes.Remove, item);
            this.objects.Remove(item);
            Manager<GameManager>.Instance.CameraSystem.GameCameraHider.RemoveObject(item.CachedTransform);
            // If StoreObject kept this same instance, it is only disabled after the pickup
            // animation. If another instance came back, the animation destroys this one.
            item.UpdateAnimation("pickup_scale", (UnityEngine.Object)newItem == (UnityEngine.Object)item ? AnimateObject.AnimationMode.DisableItem : AnimateObject.AnimationMode.DestroyAnimation, item.gameObject, default(UnityEngine.Vector3));
        }
        else item.Disable();
        // Callers get the collection's instance whenever StoreObject returned one.
        if ((UnityEngine.Object)newItem != (UnityEngine.Object)null) item = newItem;
        if (!forceTargetInventory) Manager<MenuManager>.Instance.QuickInventory.AddItem(item);
        return item;
    }

    /// <summary>
    /// Consumes an item. Fish food first sets the fish system's food data and starts it at the
    /// bobber. Then a quest item that allows Dropping gives up one quest stack through
    /// RemoveQuestItem, and other items are removed unless they are quick-purchasable, in which
    /// case they stay. Returns false only for null.
    /// </summary>
    public bool UseItem(Item item) {
        if ((UnityEngine.Object)item != (UnityEngine.Object)null) {
            switch (item.CurrentStage.ConsumptionData.ConsumptionType) {
                case ItemConsumptionData.ConsumptionTypes.FishFood:
                {
                    Manager<GameManager>.Instance.FishSystem.FishfoodUsed = item.Data.SelectedStage.InformationData.ConsumptionData.FishFoodData;
                    Manager<GameManager>.Instance.FishSystem.InitFishFood(Manager<GameManager>.Instance.FishSystem.Bobber.position);
                    break;
                }
            }
            if (item.CurrentStage.InventoryData.QuestActionAllowed(Character.Actions.Dropping)) {
                RemoveQuestItem(item.ID, 1, Character.Actions.Dropping, true);
            }
            else if (!item.IsQuickPurchasable) {
                item.RemoveObject(true, true, string.Empty, default(UnityEngine.Vector3));
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies a floor or wallpaper to the room the player stands in by setting that room's
    /// deployer. Outside any room, or for any other decoration type, the player's action is
    /// cancelled and false is returned.
    /// </summary>
    public bool DeployItem(Item item) {
        RoomData roomData;
        roomData = Manager<DataManager>.Instance.PlayerData.House.GetRoomData(Manager<GameManager>.Instance.Player.CachedTransform.position);
        if (roomData != null) {
            switch (item.CurrentStage.DecorationData.DecorationType) {
                case ItemDecorationData.DecorationTypes.Floor:
                {
                    roomData.FloorDeployer = item;
                    return true;
                }

                case ItemDecorationData.DecorationTypes.Wallpaper:
                {
                    roomData.WallDeployer = item;
                    return true;
                }
            }
        }
        Manager<GameManager>.Instance.Player.Cancel();
        return false;
    }

    /// <summary>
    /// Buries an item at the targetPosition stored by StartAction. Items that create a plant, other
    /// than seedboxes, become a new plant there and are consumed. Anything else, seedboxes
    /// included, is dropped and marked buried.
    /// </summary>
    public Item BuryItem(Item item) {
        if (item.CurrentStage.WorldData.CreatesPlant) {
            if (item.CurrentStage.FloraData == null || item.CurrentStage.FloraData.FloraType != ItemFloraData.FloraTypes.Seedbox) {
                // With no plant id set, the part of the data id before the first underscore is
                // used and saved; for example, "apple_seed" would give "apple". An id with no
                // underscore is used whole.
                if (string.IsNullOrEmpty(item.CurrentStage.WorldData.PlantCreatedID)) item.CurrentStage.WorldData.PlantCreatedID = item.Data.ID.Split(new char[] { '_' })[0];
                Plant plant;
                plant = Manager<GameManager>.Instance.PlantSystem.CreatePlant(item.CurrentStage.WorldData.PlantCreatedID, GridData.SanitizeX(targetPosition.x, Manager<GameManager>.Instance.Player.WorldLayer), GridData.SanitizeZ(targetPosition.z, Manager<GameManager>.Instance.Player.WorldLayer), 0, false, 0).GetComponent<Plant>();
                // A tree records the item that made it through FruitType.
                if (plant.Data.Category == PlantData.Categories.Tree) plant.FruitTree.FruitType = item.ID;
                GameResources.InitAnimation("gui_scalewobble", AnimateObject.AnimationMode.DestroyAnimation, plant.gameObject, UnityEngine.Vector3.zero, 0f, (Item)null);
                Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Bury, Objective.UpdateTypes.Add, item);
                Manager<MenuManager>.Instance.QuickInventory.RemoveItem(item);
                // The quick inventory entry is removed first. Then quest items lose one quest
                // stack, quick-purchasable items are kept, and all others are removed.
                if (item.CurrentStage.InventoryData.QuestActionAllowed(Character.Actions.Burying)) {
                    RemoveQuestItem(item.ID, 1, Character.Actions.Burying, true);
                }
                else if (!item.IsQuickPurchasable) {
                    item.RemoveObject(true, true, string.Empty, default(UnityEngine.Vector3));
                }
                return item;
            }
        }
        // Drop is told the action is Burying, so quest items that allow burying go through
        // RemoveQuestItem there. The Bury objective is updated on both paths.
        item = Drop(item, false, Character.Actions.Burying);
        item.CurrentStage.WorldData.Buried = true;
        Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Bury, Objective.UpdateTypes.Add, item);
        return item;
    }

    /// <summary>
    /// Starts an action at the grid location that GridData works out from the player's transform
    /// and the action's name. It then passes that location on with updatePosition false, so it is
    /// not snapped a second time.
    /// </summary>
    public bool StartAction(Item item, Character.Actions action, bool instant = false) {
        targetPosition = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, action.ToString(), false, false);
        return StartAction(item, action, targetPosition, instant, false);
    }

    /// <summary>
    /// Records the target and hands the action to the player's CharacterActions. Dropping a
    /// deployable item becomes Deploying and returns false. True comes back only when a normal
    /// action was started.
    /// </summary>
    public bool StartAction(Item item, Character.Actions action, UnityEngine.Vector3 _targetPosition, bool instant = false, bool updatePosition = true) {
        targetPosition = updatePosition ? GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, _targetPosition, false) : _targetPosition;
        if (action == Character.Actions.Dropping && item.CurrentStage.IsDeployable) {
            Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.Deploying, (Entity)item, instant);
            return false;
        }
        // A target equal to Vector3.zero counts as no valid spot, so the player's action is
        // cancelled.
        if (targetPosition != UnityEngine.Vector3.zero) {
            Manager<GameManager>.Instance.Player.CharacterActions.StartAction(action, (Entity)item, instant);
            return true;
        }
        Manager<GameManager>.Instance.Player.Cancel();
        return false;
    }

    /// <summary>
    /// Places the item and, unless a tutorial step disables tool mode, switches from default mode to
    /// tool mode so the placed item can be moved at once.
    /// </summary>
    public Item DropItem(Item item, bool overrideQuickPurchasable = false) {
        item = Drop(item, overrideQuickPurchasable, Character.Actions.Dropping);
        // Tool mode is entered only from Default mode, and the tutorial is then told that tool
        // mode opened. The tool bar and moving target are set whenever tool mode is allowed, even
        // when the menu is already in another mode.
        if (Manager<TutorialManager>.Instance.ActiveTutorialQuest() == null || Manager<TutorialManager>.Instance.ActiveTutorialQuest().ToolModeEnabled) {
            if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default) {
                Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.ToolMode;
                Manager<TutorialManager>.Instance.CheckConditions(new object[] { TutorialStep.Condition.OpenToolMode });
            }
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(item);
            Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;
        }
        // Adds the Decorate progress that StoreItem takes back on pickup.
        if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Decoration) Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Decorate, Objective.UpdateTypes.Add, item);
        // The dropped item joins the player's colliding entities before UpdateInteraction runs.
        Manager<GameManager>.Instance.Player.CollidingEntities.Add((Entity)item);
        Manager<GameManager>.Instance.Player.UpdateInteraction();
        return item;
    }

    /// <summary>
    /// Starts a turn animation and raises the stored Rotation by one. That is the same quarter-turn
    /// unit Drop uses when it sets eulerAngles to Rotation × 90.
    /// </summary>
    public void RotateItem(Item item) {
        item.gameObject.AddComponent<RotateObject>().Init(item, false, 90f, 7f, true);
        item.Rotation++;
    }

    /// <summary>
    /// Places an item at targetPosition and returns the instance now in the world. A
    /// quick-purchasable item, or any item with the override, leaves a new copy there while the
    /// original stays. An Inventory item leaves its collection, and then either a new instance is
    /// made (stackable) or the same instance is moved out. Items that are neither only get the
    /// wobble animation.
    /// </summary>
    private Item Drop(Item item, bool overrideQuickPurchasable = false, Character.Actions action = Character.Actions.Dropping) {
        bool actionsAllowed;
        actionsAllowed = overrideQuickPurchasable || item.IsQuickPurchasable;
        Item lastItem;
        // Captured before anything is added, so it is the previously placed object, whose rotation
        // may be repeated below.
        lastItem = ListExtensions.Last<Item>(Objects);
        if (Inventory.Objects.Contains(item) || actionsAllowed) {
            Manager<MenuManager>.Instance.QuickInventory.RemoveItem(item);
            ObjectTileData objectTileData;
            int rotation;
            ObjectTileData dataTile;
            if (actionsAllowed) {
                // A fresh item is created from the template id at the sanitized target cell on the
                // player's layer.
                item = CreateItem(item.Data.ID, GridData.SanitizeX(targetPosition.x, Manager<GameManager>.Instance.Player.WorldLayer), GridData.SanitizeZ(targetPosition.z, Manager<GameManager>.Instance.Player.WorldLayer), Manager<GameManager>.Instance.Player.WorldLayer, false, false).GetComponent<Item>();
            }
            else {
                bool hasStacks;
                // Read while the item is still in its collection.
                hasStacks = item.CurrentStage.InventoryData.HasStacks;
                if (item.CurrentStage.InventoryData.QuestActionAllowed(action)) {
                    Character.Actions passAction;
                    passAction = action;
                    // deleteObject is false so the instance stays alive, since the unstacked
                    // branch below reuses it.
                    RemoveQuestItem(item.ID, 1, passAction, false);
                }
                else item.RemoveObject(false, true, string.Empty, default(UnityEngine.Vector3));
                if (hasStacks) {
                    item = CreateItem(item.Data.ID, GridData.SanitizeX(targetPosition.x, Manager<GameManager>.Instance.Player.WorldLayer), GridData.SanitizeZ(targetPosition.z, Manager<GameManager>.Instance.Player.WorldLayer), Manager<GameManager>.Instance.Player.WorldLayer, false, false).GetComponent<Item>();
                }
                else {
                    // Without stacks, the same instance moves into the player's world, joins the
                    // world list, and gets tile data if its cell had none.
                    item.World3D = Manager<GameManager>.Instance.Player.World3D;
                    item.CachedTransform.position = targetPosition;
                    this.objects.Add(item);
                    ListExtensions.Last<Item>(this.objects).UpdateAppearance();
                    objectTileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(item.CachedTransform.position, item.WorldLayer);
                    if (objectTileData == null) Manager<GameManager>.Instance.Player.World3D.WorldData.CreateObjectTileDataLayer(item.CachedTransform.position, item.WorldLayer, item.gameObject);
                }
            }
            Manager<GameManager>.Instance.CameraSystem.GameCameraHider.AddObject(item.CachedTransform);
            item.CachedTransform.parent = Manager<GameManager>.Instance.Player.World3D.ObjectHolder;
            item.Enable();
            // Dropping the same id as the previous object repeats that object's facing.
            if ((UnityEngine.Object)lastItem != (UnityEngine.Object)null && lastItem.ID == item.ID) {
                item.Rotation = lastItem.Rotation;
                item.CachedTransform.eulerAngles = lastItem.CachedTransform.eulerAngles;
            }
            else {
                // Otherwise the item faces back toward the player. The yaw is rounded to quarter
                // turns and two are added: a yaw of 90 gives 1 + 2 = 3, which is 270 degrees, and
                // a yaw of 0 gives 180.
                rotation = UnityEngine.Mathf.RoundToInt(Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles.y / 90f) + 2;
                item.Rotation = rotation;
                item.CachedTransform.eulerAngles = new UnityEngine.Vector3(item.CachedTransform.eulerAngles.x, (float)(rotation * 90), item.CachedTransform.eulerAngles.z);
            }
            dataTile = item.World3D.WorldData.GetObjectTileDataLayer(item.CachedTransform.position, item.WorldLayer);
            // On a flat surface, a placable item links to the item below it and is raised by that
            // item's SurfaceOffset.
            if (dataTile.IsFlatSurface && item.CurrentStage.WorldData.IsPlacable) {
                item.CurrentStage.WorldData.UpdateLinkedItem(dataTile.EntityObject.Item, item);
                item.CachedTransform.position += new UnityEngine.Vector3(0f, dataTile.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
            }
        }
        item.UpdateAnimation("gui_scalewobble", AnimateObject.AnimationMode.DestroyAnimation, item.gameObject, default(UnityEngine.Vector3));
        return item;
    }

    /// <summary>
    /// Caches enum names, so each action's name is looked up once and then reused.
    /// </summary>
    public string GetActionName(ItemEquipmentData.Actions action) {
        if (!actionNames.ContainsKey(action)) actionNames.Add(action, System.Enum.GetName(typeof(ItemEquipmentData.Actions), action));
        return actionNames[action];
    }
}
