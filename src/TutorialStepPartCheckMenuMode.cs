/*
 * A check part that picks the next tutorial step from the in-game menu's current mode. Execute
 * walks the configured outcomes in order. It runs the step of the first one whose test passes and
 * returns at once, so at most one step runs. If none passes, no step runs.
 */
using System;
using UnityEngine;

public class TutorialStepPartCheckMenuMode : TutorialStepCheckPart
{
    public enum PossibleOutcomes
    {
        Default,
        ToolMode,
        ToolModeSpecificItemFound,
    }

    /// <summary>
    /// itemID is compared with the tool bar item's ID, and only by ToolModeSpecificItemFound.
    /// </summary>
    [SerializeField]
    private string itemID;

    public string ItemID
    {
        get { return this.itemID; }
        set { this.itemID = value; }
    }

    [SerializeField]
    private bool useSpecificID;

    public bool UseSpecificID
    {
        get { return this.useSpecificID; }
        set { this.useSpecificID = value; }
    }

    public override System.Array ReturnPossibleOutcomes()
    {
        return Enum.GetValues(typeof(PossibleOutcomes));
    }
        
    public override void Execute(bool priority)
    {
        for (int i = 0; i < PossibleOutcomeNames.Count; i++)
        {                     
            switch((PossibleOutcomes)PossibleOutcomeNames[i])
            {
                    // Passes only while the menu is in its default mode.
                    case PossibleOutcomes.Default:
                        if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default)
                        {                           
                            Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);                    
                            return;
                        }

                        break;

                    // ToolMode passes whatever item the tool bar holds. If it is listed before
                    // ToolModeSpecificItemFound, the specific check is never reached in tool mode.
                    case PossibleOutcomes.ToolMode:
                        if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
                        {                            
                            Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);                    
                            return;
                        }

                        break;

                    case PossibleOutcomes.ToolModeSpecificItemFound:
                        if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
                        {
                            if (Manager<TutorialManager>.Instance.DebugMode)
                            {
                                Debug.Log(Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item.ID);
                            }

                            // This requires useSpecificID. With it false, this outcome never
                            // passes. A missing tool bar item also fails the test instead of
                            // comparing IDs.
                            if (this.useSpecificID && Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item != null && Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item.ID == this.itemID)
                            {
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);                    
                                return;
                            }
                        }

                        break;                    
            }
        }
    }
}
