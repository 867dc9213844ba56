/*
 * Flower settings for one growth stage: which insects it attracts, how many at most, and a runtime
 * counter of insects it currently holds. CanAttractInsects compares that counter with the maximum.
 * The counter is not serialized and changes only through its setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlantFlowerData : PlantBaseData
{
    [SerializeField]
    private int attractedInsectCount;

    /// <summary>
    /// Runtime only. It starts at 0 on every new instance and is never raised or lowered inside
    /// this class.
    /// </summary>
    private int currentAttractedInsects;

    [SerializeField]
    private List<string> attractedInsects = new List<string>();

    [SerializeField]
    private int maximumAttractedInsects = 1;

    public int AttractedInsectCount
    {
        get
        {
            return this.attractedInsectCount;
        }
        set
        {
            this.attractedInsectCount = value;
        }
    }

    public List<string> AttractedInsects
    {
        get
        {
            return this.attractedInsects;
        }
    }

    public string RandomInsect
    {
        get
        {
            return attractedInsects.RandomEntry();
        }
    }

    public int MaximumAttractedInsects
    {
        get
        {
            return this.maximumAttractedInsects;
        }
        set
        {
            this.maximumAttractedInsects = value;
        }
    }

    public int CurrentAttractedInsects
    {
        get
        {
            return this.currentAttractedInsects;
        }
        set
        {
            this.currentAttractedInsects = value;
        }
    }

    public bool CanAttractInsects
    {
        get
        {
            // With the default maximum of 1, a count of 0 returns true and a count of 1 returns
            // false. A maximum of 0 or less always returns false while the count is not negative.
            return this.currentAttractedInsects < this.maximumAttractedInsects;
        }
    }
}
