using UnityEngine;

/// <summary>
/// Tutorial step failed condition evolve plant - fails if a certain plant has evolved
/// </summary>
public class TutorialStepFailedConditionEvolvePlant : TutorialStepFailedCondition
{
    [SerializeField]
    private PlantData.Categories plantType;

    [SerializeField]
    private string id;

    [SerializeField]
    private bool targetEntity;

    #region Properties
    public PlantData.Categories PlantType
    {
        get { return plantType; }
        set { plantType = value; }
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public bool TargetEntity
    {
        get { return targetEntity; }
        set { targetEntity = value; }
    }
    #endregion

    /// <summary>
    /// Check if the condition has been failed
    /// </summary>
    /// <param name="objects">Accepted: the condition which matches the condition type, the plant which has been evolved</param>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        Plant plant = (Plant)objects[1];
        // Skips when a target is required and this plant is not it, or when the category differs;
        // && binds first, so the category test always applies.
        if (targetEntity && plant != Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity || plant.Data.Category != plantType)
            return;

        // An empty id accepts any plant of the category.
        if (!string.IsNullOrEmpty(id) && plant.ID != id)
            return;

        // The evolved plant becomes the current target before failing, so the retry step works on
        // it.
        Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = plant;
        Step.Failed(this);
    }
}
