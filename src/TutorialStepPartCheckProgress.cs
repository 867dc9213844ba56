/*
 * A check part that runs the steps whose outcome number equals a progress value of the current
 * tutorial quest. Each outcome's integer in PossibleOutcomeNames is compared with one of three
 * values chosen by progressType: the quest progress, the current objective's amount, or a priority
 * test. The loop does not stop at a match, so every matching outcome runs its step through the
 * check's own TutorialInfo.
 */
using System;
using UnityEngine;

public class TutorialStepPartCheckProgress : TutorialStepCheckPart
{
    public enum PossibleOutcomes
    {       
        Progress0,
        Progress1,
        Progress2,
        Progress3,
    }

    public enum ProgressTypes
    {       
        Quest,
        Objective,
        CurrenctObjective,
    }

    [SerializeField]
    private ProgressTypes progressType;

    public ProgressTypes ProgressType
    {
        get { return this.progressType; }
        set { this.progressType = value; }
    }

    [SerializeField]
    private int objectiveIndex;

    public int ObjectiveIndex
    {
        get { return this.objectiveIndex; }
        set { this.objectiveIndex = value; }
    }

    public override System.Array ReturnPossibleOutcomes()
    {
        return Enum.GetValues(typeof(PossibleOutcomes));
    }

    public override void Execute(bool priority)
    {
        ExecuteOutcome();
    }

    private void ExecuteOutcome()
    {
        for (int i = 0; i < PossibleOutcomeNames.Count; i++)
        {
            switch (this.progressType)
            {
                case ProgressTypes.Quest:
                    // For example, quest progress 2 matches the configured outcome whose value is
                    // 2, which is Progress2.
                    if (Manager<TutorialManager>.Instance.CurrentTutorialQuest.Progress == PossibleOutcomeNames[i])
                    {
                        this.TutorialStepCheck.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                    }
                    break;

                case ProgressTypes.Objective:
                    // The objective at the quest's progress index supplies CurrentAmount. Outcomes
                    // only go up to 3, so a larger amount matches no outcome.
                    if (Manager<TutorialManager>.Instance.CurrentTutorialQuest.Objectives[Manager<TutorialManager>.Instance.CurrentTutorialQuest.Progress].CurrentAmount == PossibleOutcomeNames[i])
                    {
                        this.TutorialStepCheck.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                    }
                    break;

                case ProgressTypes.CurrenctObjective:
                    // Only outcome values 0 and 1 are used. Value 0 runs when the manager's
                    // priority equals objectiveIndex, and value 1 runs otherwise.
                    if (Manager<TutorialManager>.Instance.Priority == objectiveIndex && PossibleOutcomeNames[i] == 0)
                    {
                        Manager<TutorialManager>.Instance.Log("We have priority");
                        this.TutorialStepCheck.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                    }
                    else if (Manager<TutorialManager>.Instance.Priority != objectiveIndex && PossibleOutcomeNames[i] == 1)
                    {
                        Manager<TutorialManager>.Instance.Log("No priority");
                        this.TutorialStepCheck.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                    }
                    break;
            }            
        }                
    }
}
