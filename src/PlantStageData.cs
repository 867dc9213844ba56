/*
 * Describes one growth stage of a plant: its state, mesh, costs in speed-ups, pearls and water,
 * timing in minutes, harvest amount and XP, resource ID and placement offsets. It also holds at
 * most the crop, flower or tree section that matches its category. UpdateCategory records the
 * category and creates or discards only the section for that category. PlantData calls it once
 * with clear set to discard the old section, then once without it to create the new one.
 * SecondsToEvolve is derived from the minute field and is not stored.
 */
using System;
using UnityEngine;

[Serializable]
public class PlantStageData : PlantBaseData
{
    public enum GrowthStates
    {
        Sapling,
        Baby,
        Growing,
        Mature
    }

    [SerializeField]
    private GrowthStates growthState;

    [SerializeField]
    private Entity.Properties entityProperty;

    [SerializeField]
    private Mesh growthMesh;

    [SerializeField]
    private int speedUpsRequired;

    [SerializeField]
    private int pearlsRequired;

    [SerializeField]
    private int minutesToEvolve;

    [SerializeField]
    private int minutesBeforeDeath;

    [SerializeField]
    private int harvestXP;

    [SerializeField]
    private PlantCropData cropData;

    [SerializeField]
    private PlantFlowerData flowerData;

    [SerializeField]
    private PlantTreeData treeData;

    /// <summary>
    /// Has no setter. It changes only through UpdateCategory, which also manages the matching
    /// section.
    /// </summary>
    [SerializeField]
    private PlantData.Categories category;

    [SerializeField]
    private bool instantEvolveSapling = true;

    [SerializeField]
    private int waterRequired = 1;

    [SerializeField]
    private int harvestAmount = 1;

    [SerializeField]
    private string resourcesID = string.Empty;

    [SerializeField]
    private float floaterOffset = 1f;

    /// <summary>
    /// Unlike the category sections, this can be replaced from outside through its setter.
    /// </summary>
    [SerializeField]
    private TransformData transformData = new TransformData();

    public GrowthStates GrowthState
    {
        get
        {
            return this.growthState;
        }
        set
        {
            this.growthState = value;
        }
    }

    public Entity.Properties EntityProperty
    {
        get
        {
            return this.entityProperty;
        }
        set
        {
            this.entityProperty = value;
        }
    }

    public Mesh GrowthMesh
    {
        get
        {
            return this.growthMesh;
        }
        set
        {
            this.growthMesh = value;
        }
    }

    public bool InstantEvolveSapling
    {
        get
        {
            return this.instantEvolveSapling;
        }
        set
        {
            this.instantEvolveSapling = value;
        }
    }

    public int SpeedUpsRequired
    {
        get
        {
            return this.speedUpsRequired;
        }
        set
        {
            this.speedUpsRequired = value;
        }
    }

    public int PearlsRequired
    {
        get
        {
            return this.pearlsRequired;
        }
        set
        {
            this.pearlsRequired = value;
        }
    }

    public int WaterRequired
    {
        get
        {
            return this.waterRequired;
        }
        set
        {
            this.waterRequired = value;
        }
    }

    public int MinutesToEvolve
    {
        get
        {
            return this.minutesToEvolve;
        }
        set
        {
            this.minutesToEvolve = value;
        }
    }

    public int SecondsToEvolve
    {
        get
        {
            // For example, 5 minutes gives 300 seconds. Minute values above 35,791,394 overflow
            // int when multiplied.
            return this.minutesToEvolve * 60;
        }
    }

    public int MinutesBeforeDeath
    {
        get
        {
            return this.minutesBeforeDeath;
        }
        set
        {
            this.minutesBeforeDeath = value;
        }
    }

    public int HarvestXP
    {
        get
        {
            return this.harvestXP;
        }
        set
        {
            this.harvestXP = value;
        }
    }

    public int HarvestAmount
    {
        get
        {
            return this.harvestAmount;
        }
        set
        {
            this.harvestAmount = value;
        }
    }

    public string ResourceID
    {
        get
        {
            return this.resourcesID;
        }
        set
        {
            this.resourcesID = value;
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

    public PlantCropData CropData
    {
        get
        {
            return this.cropData;
        }
    }

    public PlantFlowerData FlowerData
    {
        get
        {
            return this.flowerData;
        }
    }

    public PlantTreeData TreeData
    {
        get
        {
            return this.treeData;
        }
    }

    public PlantData.Categories Category
    {
        get
        {
            return this.category;
        }
    }

    public TransformData TransformData
    {
        get
        {
            return this.transformData;
        }
        set
        {
            this.transformData = value;
        }
    }

    public void UpdateCategory(PlantData.Categories _category, bool clear)
    {
        // The category is stored even for Weed and TreeStump. The switch has no case for them, so
        // all sections stay untouched.
        this.category = _category;
        switch (this.category)
        {
            case PlantData.Categories.Crop:
                // With clear set, the existing section's Clear runs before the field is set to
                // null, so the section must already exist from an earlier call made without clear.
                // Without clear, any existing section is replaced by a new default instance.
                if (clear)
                {
                    this.cropData.Clear();
                }
                this.cropData = (clear ? null : new PlantCropData());
                return;
            case PlantData.Categories.Flower:
                if (clear)
                {
                    this.flowerData.Clear();
                }
                this.flowerData = (clear ? null : new PlantFlowerData());
                return;
            case PlantData.Categories.Tree:
                if (clear)
                {
                    this.treeData.Clear();
                }
                this.treeData = (clear ? null : new PlantTreeData());
                return;
        }
    }
}
