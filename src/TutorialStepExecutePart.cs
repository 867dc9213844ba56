using System.Linq;
using UnityEngine;

/// <summary>
/// Base asset for an action a tutorial step performs. Subclasses override Execute and, if they
/// leave state behind, CleanupPart.
/// </summary>
public class TutorialStepExecutePart : ScriptableObject
{
    #region properties

    [SerializeField] private PartTypes partType;
    /// <summary>
    /// Marks parts that run again when tutorial priority switches. This is only a flag here;
    /// callers must read it.
    /// </summary>
    [SerializeField] private bool executeOnPrioritySwitch;

    public PartTypes PartType
    {
        get { return partType; }
        set { partType = value; }
    }

    public bool ExecuteOnPrioritySwitch
    {
        get { return executeOnPrioritySwitch; }
        set { executeOnPrioritySwitch = value; }
    }

    #endregion

    #region methods

    /// <summary>
    /// priority is passed on from the step. The base does nothing, so overrides may call it in any
    /// order.
    /// </summary>
    public virtual void Execute(bool priority)
    {
    }
    
    public virtual void CleanupPart()
    {
    }
    #endregion

    #region enums
    
    /// <summary>
    /// Stored by index in serialized assets, so append new values at the end rather than reordering
    /// existing ones.
    /// </summary>
    public enum PartTypes
    {
        EquipItems, // Equips a set of items
        Teleport, // Teleports the player
        SpawnItems,             // Spawns a set of items during the tutorial
        TextBox,    // Spawns in The tutorial textbox with Text
        Arrow,       // Spawns an Arrow to a location / item / interaction
        UpdateFloaterProperties,
        ForceNavigation, // Forces the player into a locked navigation (cannot be interrupted) to a certain target
        SetTargetEntity, // Needed for some conditions to make sure we are checking for the right targets
        Limitations,        // Sets limitations for the player.
        Talk,       // Forces the player to start talking to an NPC (with button press)
        NPCBehaviour,   // Forces an NPC to go into a different behaviour
        HideUI, // Hides whatever UI is passed in (using the UIObjectTypes)
        Transition,     // Opens all Transition Pannels (Yes, No, Ok, Choice, DandC)
        InitializeGender,   // Initializes gender on the tutorial user
        GiveCurrency,   // Gives the player some coins or diamonds
        HandleUI,   // Moves UI buttons around, removes their functionality (or adds it back).
        RemoveItem, // Remove Item from player inventory / silo
        StartQuest, // Start an HQ Quest (actually adds a quest as expired).
        ExecuteStep, // Executes a different step immediately before the current step, even if it doesn't need to be completed before the next step on the list.
        Enhance,    // Enhances an enhanceable plant
        AlwaysShowFloater,
        EquipEquipment,
        UnEquipItems
    }
    
    /// <summary>
    /// Also serialized by index; add new UI types only at the end.
    /// </summary>
    public enum UIObjectTypes
    {
        InventoryButton, 
        EquipmentButton,
        QuickInventoryButton,
        QuickInventoryItemButton,
        QuickEquipmentButton,
        QuickEquipmentItemButton,
        DialogMenuCreditsButton,
        CreditsButton,
        TabButton,
        CatalogueTabButton,
        CatalogueBadge,
        XPBar,
        QuestButtons,
        ConversateCreditsButton,
        SiloItemButton,
        DropButton,
        QuestPopup,
        WorldMapButton,
        FeedbackButton,
        MoveToolPurchaseButton,
        MoveToolDoneButton,
        ScreenshotButton,
        ChatButton
    }

    #endregion
}
