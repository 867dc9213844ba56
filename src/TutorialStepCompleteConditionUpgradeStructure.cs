/*
 * Completes the condition when the upgraded structure reported in objects[1] matches structureID,
 * compared through ToString, so objects[1] may be any object whose string form is the ID.
 */
using UnityEngine;

public class TutorialStepCompleteConditionUpgradeStructure : TutorialStepCompleteCondition
{
    [SerializeField]    private string structureID;

    public string StructureID
    {
        get { return structureID; }
        set { structureID = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        if (objects[1].ToString() == structureID)
        {
            Step.CompletedCondition(this);
        }
    }
}
