/*
 * Defines one plant type: identity, category, display names and an ordered list of growth stages.
 * The Category and GrowthCount setters keep every stage in step. Changing the category first
 * clears each stage's section for the old category and then creates a fresh section for the new
 * one. Changing the growth count resizes the list and recreates the current category's section on
 * every stage, which replaces existing crop, flower or tree data with defaults. Initialize makes
 * sure there is at least one stage, set to Crop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlantData : PlantBaseData
{
    public enum Categories
    {
        Flower,
        Crop,
        Weed,
        Tree,
        /// <summary>
        /// PlantStageData.UpdateCategory has no case for Weed or TreeStump, so stages in those
        /// categories get no extra section.
        /// </summary>
        TreeStump = 4
    }

    [SerializeField]
    private int selectedStageIndex;

    [SerializeField]
    private string id = "PLANT_ID";

    [SerializeField]
    private string itemID = string.Empty;

    [SerializeField]
    private Categories category = Categories.Crop;

    [SerializeField]
    private string displayName = string.Empty;

    [SerializeField]
    private string displayNamePlural = string.Empty;

    [SerializeField]
    private bool canBeRandom = true;

    [SerializeField]
    private int growthCount = 1;

    [SerializeField]
    private List<PlantStageData> stages = new List<PlantStageData>();

    public string ID
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string ItemID
    {
        get
        {
            return this.itemID;
        }
        set
        {
            this.itemID = value;
        }
    }

    /// <summary>
    /// <c>set</c> updates all of the <see cref="Stages"/>.
    /// </summary>
    public Categories Category
    {
        get
        {
            return this.category;
        }

        set
        {
            if (this.category != value)
            {
                // Discard old category's data

                this.stages.ForEach(delegate (PlantStageData s) { s.UpdateCategory(this.category, true); });

                this.category = value;

                // Create data corresponding to the new category

                this.stages.ForEach(delegate (PlantStageData s) { s.UpdateCategory(this.category, false); });
            }
        }
    }

    public string DisplayName
    {
        get
        {
            return this.displayName;
        }
        set
        {
            this.displayName = value;
        }
    }

    public string DisplayNamePlural
    {
        get
        {
            return this.displayNamePlural;
        }
        set
        {
            this.displayNamePlural = value;
        }
    }

    public bool CanBeRandom
    {
        get
        {
            return this.canBeRandom;
        }
        set
        {
            this.canBeRandom = value;
        }
    }

    /// <summary>
    /// <c>set</c> updates <see cref="Stages"/>.
    /// </summary>
    public int GrowthCount
    {
        get
        {
            return this.growthCount;
        }

        set
        {
            if (this.growthCount != value)
            {
                // Values below 1 are clamped to 1, so 0 or -3 become 1. The check above compares
                // the raw value, so setting 0 while the count is already 1 still resizes and
                // recreates every stage's data.
                this.growthCount = value < 1 ? 1 : value;

                this.stages.Update(this.growthCount);

                // Redesign all of the stages' data
                this.stages.ForEach(delegate (PlantStageData s) { s.UpdateCategory(this.category, false); });
            }
        }
    }

    public List<PlantStageData> Stages
    {
        get
        {
            return this.stages;
        }
    }

    public int SelectedStageIndex
    {
        get
        {
            return this.selectedStageIndex;
        }
        set
        {
            this.selectedStageIndex = value;
        }
    }

    public PlantStageData SelectedStage
    {
        get
        {
            return this.stages[this.selectedStageIndex];
        }
    }

    public string GetDisplayName(int amount)
    {
        // Only exactly 1 selects the singular name. 0, negative amounts and anything above 1 use
        // the plural.
        return amount == 1 ? this.displayName : this.displayNamePlural;
    }

    public override void Initialize()
    {
        // An empty list gets one Crop stage, so SelectedStage with index 0 works afterwards. A
        // list that already has stages is left unchanged.
        if (this.stages.IsEmpty())
        {
            this.stages.Add(new PlantStageData());
            this.stages[0].UpdateCategory(PlantData.Categories.Crop, false);
        }
    }
}
