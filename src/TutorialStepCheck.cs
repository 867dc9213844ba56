using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial step check - executes tutorial step part(s)
/// </summary>
public class TutorialStepCheck : TutorialStep
{
    private string[] tutorialStepPartNames;

    [SerializeField]
    private List<TutorialStepCheckPart> tutorialStepParts = new List<TutorialStepCheckPart>();

    #region Properties
    public List<TutorialStepCheckPart> TutorialStepParts
    {
        get { return tutorialStepParts; }
        set { tutorialStepParts = value; }
    }

    public string[] TutorialStepPartNames
    {
        get
        {
            // Rebuilt when missing or when the count changed; a type change at the same count is
            // caught only because UpdateStepPartType rebuilds.
            if (tutorialStepPartNames == null || tutorialStepPartNames.Length != tutorialStepParts.Count)
                UpdateStepPartNames();
            return tutorialStepPartNames;
        }
    }
    #endregion

    public override void UpdateStepPartNames()
    {
        tutorialStepPartNames = new string[tutorialStepParts.Count];

        for (int i = 0; i < tutorialStepParts.Count; i++)
            tutorialStepPartNames[i] = (i + 1) + ": " + tutorialStepParts[i].PartType;
    }

    /// <summary>
    /// Add a tutorial step part
    /// </summary>
    public override void AddTutorialStepPart(int index)
    {
        // New parts default to the CheckGroundType part and are tied to this step.
        TutorialStepCheckPart newPart = ScriptableObject.CreateInstance(typeof(TutorialStepPartCheckGroundType)) as TutorialStepCheckPart;
        newPart.Init(this);
        tutorialStepParts.Insert(index, newPart);
    }

    /// <summary>
    /// Remove a tutorial step part
    /// </summary>
    public override void RemoveTutorialStepPart(int index)
    {
        tutorialStepParts.RemoveAt(index);
    }

    /// <summary>
    /// Update the step part type
    /// </summary>
    /// <param name="index">The index of the part what is to be changed</param>
    /// <param name="executePartType">The type of the new part</param>
    public void UpdateStepPartType(int index, TutorialStepCheckPart.PartTypes executePartType)
    {
        // The class is looked up as "TutorialStepPart" plus the enum name; an unknown name puts
        // null in the list and Init on it throws.
        TutorialStepCheckPart newPart = ScriptableObject.CreateInstance(System.Type.GetType("TutorialStepPart" + executePartType)) as TutorialStepCheckPart;
        tutorialStepParts[index] = newPart;
        if (tutorialStepParts[index] == null)
            Debug.LogWarning("We don't have this type: " + executePartType + " use default: TutorialStepPart");

        newPart.Init(this);
        UpdateStepPartNames();
    }

    /// <summary>
    /// Execute the parts of the tutorial step
    /// </summary>
    public override void Execute(bool priority)
    {
        // Base runs before the parts here, unlike TutorialStepExecute.
        base.Execute(priority);
        foreach (TutorialStepCheckPart part in TutorialStepParts)
            part.Execute(priority);
    }
}
