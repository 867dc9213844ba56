/*
 * Crop settings for one growth stage: a match-three flag and a harvest resource ID, which starts
 * as a placeholder string. PlantStageData.UpdateCategory creates an instance when a stage takes
 * the Crop category and discards it when clearing.
 */
using System;
using UnityEngine;

[Serializable]
public class PlantCropData : PlantBaseData
{
    [SerializeField]
    private bool matchThreeEnabled;

    [SerializeField]
    private string harvestResourceID = "RESOURCE_ID";

    public bool MatchThreeEnabled
    {
        get
        {
            return this.matchThreeEnabled;
        }
        set
        {
            this.matchThreeEnabled = value;
        }
    }

    public string HarvestResourceID
    {
        get
        {
            return this.harvestResourceID;
        }
        set
        {
            this.harvestResourceID = value;
        }
    }
}
