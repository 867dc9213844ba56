/*
 * Passes this part's floater settings to TutorialManager and turns floater hiding on. Cleanup
 * turns hiding off but leaves the lists on the manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial step part update floater properties - used to hide / show floater UI
/// </summary>
public class TutorialStepPartUpdateFloaterProperties : TutorialStepExecutePart
{
    [SerializeField]
    private List<ItemEquipmentData.Actions> hiddenEquipmentFloaters;

    [SerializeField]
    private List<Entity.Properties> currentProperties;

    #region Properties

    public List<ItemEquipmentData.Actions> HiddenEquipmentFloaters
    {
        get 
        {
            // Created lazily, so callers of the property never get null.
            if (hiddenEquipmentFloaters == null)
                hiddenEquipmentFloaters = new List<ItemEquipmentData.Actions>();
            return hiddenEquipmentFloaters;
            
        }
        set { hiddenEquipmentFloaters = value; }
    }

    public List<Entity.Properties> CurrentProperties
    {
        get 
        {
            if (currentProperties == null)
                currentProperties = new List<Entity.Properties>();
            return currentProperties;
        }
        set { currentProperties = value; }
    }
    #endregion

    public override void Execute(bool priority)
    {
        // The lists are handed over by reference, so later edits to these lists also change what
        // the manager holds. This field is read directly, while CurrentProperties goes through its
        // lazily creating getter.
        Manager<TutorialManager>.Instance.HiddenEquipmentFloaters = this.hiddenEquipmentFloaters;
        Manager<TutorialManager>.Instance.CurrentProperties = this.CurrentProperties;
        Manager<TutorialManager>.Instance.HideFloaters = true;

        base.Execute(priority);
    }

    public override void CleanupPart()
    {
        // Only the flag is reset; the lists stay on the manager until something else replaces
        // them.
        Manager<TutorialManager>.Instance.HideFloaters = false;

        base.CleanupPart();
    }
}
