/*
 * Holds one item's placement settings (burying, plant creation, flat-surface stacking, offsets and
 * transform data) and a runtime link to a second item stacked with it. The link is two-way.
 * UpdateLinkedItem points this item at its partner and points the partner's current-stage world
 * data back at this item. SetData rebuilds the link from a saved hashtable by finding an item with
 * a matching ID and grid position, lifts whichever item sits on top and records the lower item in
 * the tile slot. GetData writes the partner's ID and position back into that same hashtable.
 * CopyData copies only the serialized settings, never the link or the buried flag.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ItemWorldData : ItemBaseData
{
    [SerializeField]
    private bool buriable;

    [SerializeField]
    private bool createsPlant;

    [SerializeField]
    private bool isFlatSurface;

    [SerializeField]
    private bool isPlacable;

    /// <summary>
    /// Not serialized, copied by CopyData or written by GetData, so it only lasts for the current
    /// session.
    /// </summary>
    private bool buried;

    /// <summary>
    /// Runtime-only partner in a stack. It is not serialized and is rebuilt in SetData from the
    /// saved ID and grid position.
    /// </summary>
    private Item linkedItem;

    [SerializeField]
    private string plantCreatedID = string.Empty;

    [SerializeField]
    private float floaterOffset = 1f;

    [SerializeField]
    private ItemTransformData transformData = new ItemTransformData();

    [SerializeField]
    private float surfaceOffset = 0.46f;

    /// <summary>
    /// Shared by SetData and GetData. GetData writes into whichever hashtable SetData last stored,
    /// so keys loaded earlier stay next to the refreshed ones.
    /// </summary>
    private Hashtable saveData = new Hashtable();

    public bool Buriable
    {
        get
        {
            return this.buriable;
        }
        set
        {
            this.buriable = value;
        }
    }

    public bool CreatesPlant
    {
        get
        {
            return this.createsPlant;
        }
        set
        {
            this.createsPlant = value;
        }
    }

    public string PlantCreatedID
    {
        get
        {
            return this.plantCreatedID;
        }
        set
        {
            this.plantCreatedID = value;
        }
    }

    public float FloaterOffset
    {
        get
        {
            return this.floaterOffset;
        }
        set
        {
            this.floaterOffset = value;
        }
    }

    public ItemTransformData TransformData
    {
        get
        {
            return this.transformData;
        }
    }

    public bool IsFlatSurface
    {
        get
        {
            return this.isFlatSurface;
        }
        set
        {
            this.isFlatSurface = value;
        }
    }

    public float SurfaceOffset
    {
        get
        {
            return this.surfaceOffset;
        }
        set
        {
            this.surfaceOffset = value;
        }
    }

    public bool IsPlacable
    {
        get
        {
            return this.isPlacable;
        }
        set
        {
            this.isPlacable = value;
        }
    }

    public bool Buried
    {
        get
        {
            return this.buried;
        }
        set
        {
            this.buried = value;
        }
    }

    public Item LinkedItem
    {
        get
        {
            return this.linkedItem;
        }
        set
        {
            this.linkedItem = value;
        }
    }

    /// <summary>
    /// True only when the given item is not the current partner and both items are still in the
    /// item system's object list. This keeps an item from linking to itself and drops links to
    /// items that no longer exist.
    /// </summary>
    public bool IsValidLink(Item item)
    {
        return this.linkedItem != item && Manager<GameManager>.Instance.ItemSystem.Objects.Contains(item) && Manager<GameManager>.Instance.ItemSystem.Objects.Contains(this.linkedItem);
    }

    /// <summary>
    /// Sets both directions: this side points to _linkedItem, and the partner's current-stage world
    /// data points back to _item. Passing null clears only this side and leaves any old partner's
    /// pointer in place.
    /// </summary>
    public void UpdateLinkedItem(Item _linkedItem, Item _item)
    {
        this.linkedItem = _linkedItem;
        if (this.linkedItem != null)
        {
            this.linkedItem.CurrentStage.WorldData.LinkedItem = _item;
        }
    }

    /// <summary>
    /// Clears the partner's back-pointer first, while linkedItem still refers to it, and then
    /// clears this side.
    /// </summary>
    public void RemoveLinkedItem()
    {
        if (this.linkedItem != null)
        {
            this.linkedItem.CurrentStage.WorldData.linkedItem = null;
            this.linkedItem = null;
        }
    }

    public void SetData(Hashtable _saveData, Item item)
    {
        this.saveData = _saveData;
        if (HashtableExtensions.IsFilled(this.saveData))
        {
            // Looks for the saved partner by ID and grid X/Z. If Find matches nothing it returns
            // null, and this item stays unlinked. GetData writes X and Y only when they are
            // positive, and StringToInt is given 0 as its first argument here.
            this.UpdateLinkedItem(Manager<GameManager>.Instance.ItemSystem.Objects.Find(delegate(Item i)
            {
                return i.ID == this.saveData.Get("ID") && i.DataPositionX == HandleData.StringToInt(0, this.saveData.Get("X")) && i.DataPositionZ == HandleData.StringToInt(0, this.saveData.Get("Y"));
            }), item);
            if (this.linkedItem != null)
            {
                if (this.IsValidLink(item))
                {
                    if (this.isFlatSurface)
                    {
                        // This item is the flat surface, so the partner sits on top and is raised
                        // by this item's surfaceOffset. With the default of 0.46, a partner at y =
                        // 0 ends up at y = 0.46.
                        this.linkedItem.CachedTransform.position += new Vector3(0f, this.surfaceOffset, 0f);
                    }
                    else
                    {
                        // Otherwise this item sits on the partner and is raised by the partner's
                        // own surface offset.
                        item.CachedTransform.position += new Vector3(0f, this.linkedItem.CurrentStage.WorldData.SurfaceOffset, 0f);
                    }
                    // The tile slot keeps the flat surface, the lower of the two items, as when the
                    // top item was placed on it.
                    this.linkedItem.World3D.WorldData.GetObjectTileDataLayer(this.linkedItem.CachedTransform.position, this.linkedItem.WorldLayer).GridObject = (this.isFlatSurface ? item.gameObject : this.linkedItem.gameObject);
                    return;
                }
                // A partner was found but the link is not valid, so both directions are dropped.
                this.RemoveLinkedItem();
            }
        }
    }

    /// <summary>
    /// Returns null when there is no partner, so unlinked items save no link entry. The keys X and
    /// Y hold DataPositionX and DataPositionZ, and each is skipped when it is 0 or negative.
    /// </summary>
    public Hashtable GetData()
    {
        if (this.linkedItem != null)
        {
            this.saveData.Set("ID", this.linkedItem.ID);
            this.saveData.SetIf("X", this.linkedItem.DataPositionX, this.linkedItem.DataPositionX > 0);
            this.saveData.SetIf("Y", this.linkedItem.DataPositionZ, this.linkedItem.DataPositionZ > 0);
            return this.saveData;
        }
        return null;
    }

    public override void Optimize()
    {
        this.transformData.Optimize();
        base.Optimize();
    }

    /// <summary>
    /// Only the serialized settings are copied. buried, linkedItem and saveData stay as they were.
    /// transformData is filled through its own CopyData, so the two instances keep separate
    /// objects.
    /// </summary>
    public void CopyData(ItemWorldData originalData)
    {
        this.buriable = originalData.Buriable;
        this.createsPlant = originalData.CreatesPlant;
        this.plantCreatedID = originalData.PlantCreatedID;
        this.floaterOffset = originalData.FloaterOffset;
        this.isFlatSurface = originalData.IsFlatSurface;
        this.surfaceOffset = originalData.SurfaceOffset;
        this.isPlacable = originalData.IsPlacable;
        this.transformData.CopyData(originalData.TransformData);
    }

    /// <summary>
    /// After this call transformData is null, so Optimize, CopyData and the TransformData getter
    /// must not be used on this instance again.
    /// </summary>
    public override void Clear()
    {
        this.transformData.Clear();
        this.transformData = null;
    }
}
