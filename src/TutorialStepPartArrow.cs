using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a tutorial arrow. Which of the fields are read depends on tutorialArrowTargetType and the
/// manager that handles it.
/// </summary>
public class TutorialStepPartArrow : TutorialStepExecutePart
{
    #region properties
    [SerializeField] private bool hidePearlCount = false;
    [SerializeField] private TutorialArrowType tutorialArrowTargetType;
    [SerializeField] private string preferedFloaterID;               
    [SerializeField] private bool checkGroundType = false;                                          // Only show the arrow when standing on a specific type of ground
    [SerializeField] private WorldData.GroundType groundType;                                       // The type of ground the player needs to stand on to show the arrow

    [SerializeField] private string                       floaterName;          // When we execute an arrow, we can show it in place of a floater with this name
    [SerializeField] private string floaterChildPath;
    [SerializeField] private TutorialStepExecutePart.UIObjectTypes uiObjectType;   // When showing an UIObject Arrow, use this type to check which UI object to give the arrow
    [SerializeField] private ItemEquipmentData.Actions equipAction;                   // When showing an Equipment Action arrow, use this to check which action to check for
    [SerializeField] private string itemID;                                        // When using the SelectedItemFloater option, we check the selected item against this ID
    [SerializeField] private int buttonIndex;                                      
    [SerializeField] private InventoryPopup.TabPaths tabPath;                                       // When using the CatalogueBadge Ui option, we check the catalogue tab's TabPath
    [SerializeField] private string catalogueButtonCategory = string.Empty;                                  // When using the CatalogueTabButton Ui Option, we can check the category here
    [SerializeField] private string catalogueButtonID = string.Empty;                                        // ... or the "ID section" of catalogue buttons

    [SerializeField] private NPC.NPCType       npcTargetType = NPC.NPCType.PigFemale;       // When using the Npc arrow option, we use this NPC type
    [SerializeField] private UnityEngine.Transform arrowTransform;                                 // When using the Transform Arrow type, we re-position the arrow on arrowTransform.
    [SerializeField] private string            arrowPath;
    /// <summary>
    /// This is in the arrow's own units, so with the default of 250 the arrow sits 250 units above
    /// arrowTransform on Y.
    /// </summary>
    [SerializeField] private float             arrowTransformOffset = 250f;                        // This is the offset in height (on the Y axis) to put the arrow on top of the arrowTransform.
    [SerializeField] private TutorialInterfaceArrow.Orientation arrowTransformOrientation;
    [SerializeField] private TutorialInterfaceArrow.Layer arrowLayer = TutorialInterfaceArrow.Layer.Popup;
    [SerializeField] private string structureID;
    [SerializeField] private UnityEngine.Vector2      arrowPosition;                                // When using the Position arrow type, we give the position to re-position the arrow on.
    [SerializeField] private bool              overObjectOnly;                               // Whether or not the arrow is only visible on the object / when the mouse is hovering over that object.
    [SerializeField] private FloaterObject.TargetDirections targetDirection;
    [SerializeField] private ItemEquipmentData.Actions itemAction;                                 // When targeting an item entity, we can filter on item action aswell.
    [SerializeField] private string            arrowTransformName;
    /// <summary>
    /// Seconds to wait before showing the arrow; 0 or less shows it on the next coroutine step
    /// without waiting.
    /// </summary>
    [SerializeField] private float             delay = 0f;

    private Coroutine delayedExecuteRoutine;

    public bool HidePearlCount
    {
        get { return hidePearlCount; }
        set { hidePearlCount = value; }
    }

    public TutorialArrowType TutorialArrowTargetType
    {
        get { return tutorialArrowTargetType; }
        set { tutorialArrowTargetType = value; }
    }

    public string PreferedFloaterID
    {
        get { return preferedFloaterID; }
        set { preferedFloaterID = value; }
    }

    public bool CheckGroundType
    {
        get { return checkGroundType; }
        set { checkGroundType = value; }
    }

    public WorldData.GroundType GroundType
    {
        get { return groundType; }
        set { groundType = value; }
    }

    public string FloaterName
    {
        get { return floaterName; }
        set { floaterName = value; }
    }

    public string FloaterChildPath
    {
        get { return floaterChildPath; }
        set { floaterChildPath = value; }
    }

    public TutorialStepExecutePart.UIObjectTypes UIObjectType
    {
        get { return uiObjectType; }
        set { uiObjectType = value; }
    }

    public ItemEquipmentData.Actions EquipAction
    {
        get { return equipAction; }
        set { equipAction = value; }
    }

    public string ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public int ButtonIndex
    {
        get { return buttonIndex; }
        set { buttonIndex = value; }
    }

    public InventoryPopup.TabPaths TabPath
    {
        get { return tabPath; }
        set { tabPath = value; }
    }

    public string CatalogueButtonCategory
    {
        get { return catalogueButtonCategory; }
        set { catalogueButtonCategory = value; }
    }

    public string CatalogueButtonID
    {
        get { return catalogueButtonID; }
        set { catalogueButtonID = value; }
    }

    public NPC.NPCType NpcTargetType
    {
        get { return npcTargetType; }
        set { npcTargetType = value; }
    }

    public UnityEngine.Transform ArrowTransform
    {
        get { return arrowTransform; }
        set { arrowTransform = value; }
    }

    public string ArrowPath
    {
        get { return arrowPath; }
        set { arrowPath = value; }
    }

    public float ArrowTransformOffset
    {
        get { return arrowTransformOffset; }
        set { arrowTransformOffset = value; }
    }

    public TutorialInterfaceArrow.Orientation ArrowTransformOrientation
    {
        get { return arrowTransformOrientation; }
        set { arrowTransformOrientation = value; }
    }

    public TutorialInterfaceArrow.Layer ArrowLayer
    {
        get { return arrowLayer; }
        set { arrowLayer = value; }
    }

    public string StructureID
    {
        get { return structureID; }
        set { structureID = value; }
    }

    public UnityEngine.Vector2 ArrowPosition
    {
        get { return arrowPosition; }
        set { arrowPosition = value; }
    }

    public bool OverObjectOnly
    {
        get { return overObjectOnly; }
        set { overObjectOnly = value; }
    }

    public FloaterObject.TargetDirections TargetDirection
    {
        get { return targetDirection; }
        set { targetDirection = value; }
    }

    public ItemEquipmentData.Actions ItemAction
    {
        get { return itemAction; }
        set { itemAction = value; }
    }

    public string ArrowTransformName
    {
        get { return arrowTransformName; }
        set { arrowTransformName = value; }
    }

    public float Delay
    {
        get { return delay; }
        set { delay = value; }
    }
    #endregion

    #region methods
    /// <summary>
    /// The coroutine runs on the arrow manager, so it keeps going when this ScriptableObject cannot
    /// host coroutines.
    /// </summary>
    public override void Execute(bool priority)
    {
        // StopCoroutine by name only stops coroutines started by name, and this one is started by
        // IEnumerator, so a pending delayed arrow is not cancelled by it.
        Manager<TutorialArrowManager>.Instance.StopCoroutine("DelayedExecute");
        delayedExecuteRoutine = Manager<TutorialArrowManager>.Instance.StartCoroutine(DelayedExecute(priority));
        base.Execute(priority);
    }

    // For some steps, we want to give this step a delay:
    private IEnumerator DelayedExecute(bool priority)
    {
        // Only a positive delay yields a wait.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        
        Manager<TutorialManager>.Instance.Log("Execute arrow");
        Manager<TutorialArrowManager>.Instance.ExecuteStep(this, overObjectOnly, priority);
    }

    /// <summary>
    /// Removes this part's arrow. A delayed execute that is still pending is stopped as well.
    /// </summary>
    public override void CleanupPart()
    {
        if (delayedExecuteRoutine != null)
        {
            Manager<TutorialArrowManager>.Instance.StopCoroutine(delayedExecuteRoutine);
            delayedExecuteRoutine = null;
        }
        Manager<TutorialArrowManager>.Instance.CleanUpStep(this);
        base.CleanupPart();
    }
    #endregion
    
    #region enums
    
    /// <summary>
    /// Serialized by index; append new arrow types only at the end.
    /// </summary>
    public enum TutorialArrowType
    {
        Npc, // Use the arrow to point to an NPC of a specific type
        Position, // Use the arrow to point to a specific position
        TargetEntity, // Use the arrow to point to the target entity
        TargetPosition,         // Use the arrow to point to the target's position
        TargetEntityFloater,   // Use the arrow to point to the target's floater
        Transform,  // Use the arrow to point to a specified transform
        UIObject,   // Use the arrow for a set of specific UI interactions
        EquipmentActionFloater, // Use the arrow to point to floaters of points to an item defaultAction
        AreaIndicatorFloater,   // Use the arrow to point to floaters inside of an area indicator
        Path,       // Use the arrow to point to a path of points defined in code. Useful for the world map.
        SelectedItemFloater, // Use the arrow on the quick inventory button + quick inventory button
        TransformName
    }

    #endregion
}
