/*
 * Runs the in-game tutorial as a singleton manager. It holds one tutorial quest at a time, loads
 * each objective's step data from Resources, and tracks which objective currently has priority.
 * Game events come in through CheckConditions, which passes them to the started step of each
 * objective and to the quest's last step. Checks raised while a quest is held but not active are
 * queued, and ResumeTutorial replays them. While a tutorial runs, the gate methods limit controls,
 * items, UI clicks, equipment floaters and quest givers, and CleanupQuest ends a quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton through Manager&lt;TutorialManager&gt;, so other code reaches it as
/// Manager&lt;TutorialManager&gt;.Instance, as CheckDistanceFromTarget does.
/// </summary>
public class TutorialManager : Manager<TutorialManager>
{
    public enum UICheckTypes { Self, Target }

    //Controls
    private FullTouchControls fullTouchControls;
    /// <summary>
    /// Created lazily by UpdateControls for the current player and then reused each time movement
    /// is restricted again.
    /// </summary>
    private TutorialTouchControls tutorialTouchControls;

    //Current Quest info
    private bool isTutorialActive;
    /// <summary>
    /// Only takes effect together with isTutorialActive; see the QuestDialogOnly getter.
    /// </summary>
    private bool questDialogOnly;
    private bool introTutorial;
    /// <summary>
    /// Persisted through SetData and GetData under the key TutorialChainActive, and read by
    /// IsQuestPlayable to block chain quests once the chain is over.
    /// </summary>
    private bool tutorialChainActive;

    //ScrollView
    private bool ignoreScrollView;
    /// <summary>
    /// One-shot request read by CheckForNextQuest, which starts the quest at nextQuest inside the
    /// tree at nextQuestTree and then clears this flag.
    /// </summary>
    private bool startNextQuest;
    /// <summary>
    /// Index into QuestManager.QuestTrees, not a quest ID.
    /// </summary>
    private int nextQuestTree;
    /// <summary>
    /// Index into the Quests list of the tree chosen by nextQuestTree.
    /// </summary>
    private int nextQuest;

    //Last active floater
    private Quest currentTutorialQuest;
    /// <summary>
    /// Arrow floater reused by UpdateTargetEntity while it still points at the same entity; a new
    /// one is created when the target changes.
    /// </summary>
    private TutorialFloater lastFloater;
    private TextBar lastTextBar;
    private Entity lastDroppedFruit;
    private Entity lastBuriedHole;
    /// <summary>
    /// Defaults to true, so quest popups show until something turns them off.
    /// </summary>
    private bool showQuestPopup = true;

    //Hide Floaters
    private bool hideFloaters;

    //Update button action
    private bool updateButtonAction;
    /// <summary>
    /// Only used while updateButtonAction is set: CanUseItemForThisPart then rejects items whose
    /// current stage has a different action.
    /// </summary>
    private ItemEquipmentData.Actions equipmentButtonAction;
    /// <summary>
    /// Consulted only while a tutorial is active; outside a tutorial every equipment floater is
    /// allowed.
    /// </summary>
    private List<ItemEquipmentData.Actions> hiddenEquipmentFloaters = new List<ItemEquipmentData.Actions>();

    //Check for the right entity
    private List<Entity.Properties> currentProperties;
    /// <summary>
    /// Set together with a property by UpdateActionAndProperty.
    /// </summary>
    private string currentAction;

    //Check UI object
    private string allowedUIObject;
    private UICheckTypes uiCheckType = UICheckTypes.Target;

    //Indicators
    [SerializeField]
    private int priority;
    /// <summary>
    /// Index of the objective that currently has priority, recomputed by FindNewPriority and used
    /// by the TutorialInfo property.
    /// </summary>
    private TutorialIndicator tutorialIndicator;

    //Movement
    private bool restrictedMovement;
    private bool hideDropButton;

    //Debug
    [SerializeField]
    private bool debugMode;
    /// <summary>
    /// Each entry is the full parameter array of a CheckConditions call made while a quest was
    /// assigned but the tutorial was not active.
    /// </summary>
    private List<object[]> queuedConditionChecks = new List<object[]>();

    /// <summary>
    /// Root under Resources; LoadTutorialInfo appends quest giver and quest title, giving e.g.
    /// Data/TutorialManagerData/&lt;giver&gt;/&lt;title&gt;/TutorialInfoObjective0.
    /// </summary>
    private string tutorialInfoBasePath = "Data/TutorialManagerData";

    /// <summary>
    /// Write-only; must be set before UpdateControls is called with restricted false, since that
    /// path assigns this value to the player's controls.
    /// </summary>
    public FullTouchControls FullTouchControls
    {
        set { fullTouchControls = value; }
    }

    public bool IsTutorialActive
    {
        get { return isTutorialActive; }
    }

    public bool QuestDialogOnly
    {
        // A stale questDialogOnly flag has no effect once the tutorial is inactive.
        get { return questDialogOnly && isTutorialActive; }
        set { questDialogOnly = value; }
    }

    public bool IntroTutorial
    {
        get { return introTutorial; }
        set { introTutorial = value; }
    }

    public bool TutorialChainActive
    {
        get { return tutorialChainActive; }
    }

    public bool ShowQuestPopup
    {
        get { return showQuestPopup; }
        set { showQuestPopup = value; }
    }

    public bool IgnoreScrollView
    {
        get { return ignoreScrollView; }
        set { ignoreScrollView = value; }
    }

    public bool StartNextQuest
    {
        get { return startNextQuest; }
        set { startNextQuest = value; }
    }

    public int NextQuestTree
    {
        get { return nextQuestTree; }
        set { nextQuestTree = value; }
    }

    public int NextQuest
    {
        get { return nextQuest; }
        set { nextQuest = value; }
    }

    public TutorialInfo TutorialInfo
    {
        // Step data of the priority objective, or null when no quest is held or priority is out of
        // range; with 2 objectives and priority 1 it returns Objectives[1].TutorialInfo, with
        // priority 2 it returns null.
        get { return currentTutorialQuest != null && currentTutorialQuest.Objectives.Count > priority ? currentTutorialQuest.Objectives[priority].TutorialInfo : null; }
    }

    public Quest CurrentTutorialQuest
    {
        get { return currentTutorialQuest; }
    }

    public TutorialFloater LastFloater
    {
        get { return lastFloater; }
        set { lastFloater = value; }
    }

    public TextBar LastTextBar
    {
        get { return lastTextBar; }
        set { lastTextBar = value; }
    }

    public Entity LastDroppedFruit
    {
        get { return lastDroppedFruit; }
    }

    public Entity LastBuriedHole
    {
        get { return lastBuriedHole; }
        set { lastBuriedHole = value; }
    }

    public bool HideFloaters
    {
        // During the intro tutorial floaters are always hidden, whatever was assigned.
        get { return introTutorial ? true : hideFloaters; }
        set { hideFloaters = value; }
    } 

    public bool UpdateButtonAction
    {
        get { return updateButtonAction; }
        set { updateButtonAction = value; }
    }

    /// <summary>
    /// Only blocks an item when a tutorial is active, button-action restriction is on and the
    /// item's current stage action differs from EquipmentButtonAction; a null item is always
    /// allowed.
    /// </summary>
    public bool CanUseItemForThisPart(Item item)
    {
        if (!isTutorialActive)
        {
            return true;
        }
        else if (IsTutorialActive && UpdateButtonAction && item != null && item.CurrentStage.EquipmentData.Action != EquipmentButtonAction)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Outside a tutorial every floater is allowed; inside, an action is hidden only when it is
    /// listed in hiddenEquipmentFloaters.
    /// </summary>
    public bool IsEquipmentFloaterAllowed(ItemEquipmentData.Actions action)
    {
        if (!isTutorialActive)
        {
            return true;
        }
        return !hiddenEquipmentFloaters.Contains(action);
    }

    public ItemEquipmentData.Actions EquipmentButtonAction
    {
        get { return equipmentButtonAction; }
        set { equipmentButtonAction = value; }
    }

    public List<ItemEquipmentData.Actions> HiddenEquipmentFloaters 
    {
        get { return hiddenEquipmentFloaters; }
        set { hiddenEquipmentFloaters = value; }
    }

    public List<Entity.Properties> CurrentProperties
    {
        // Created on first read, so callers never get null unless null is assigned through the
        // setter.
        get 
        {
            if (currentProperties == null)
            {
                currentProperties = new List<Entity.Properties>();
            }
            return currentProperties;
        }
        set { currentProperties = value; }
    }

    public string CurrentAction
    {
        get { return currentAction; }
        set { currentAction = value; }
    }

    public string AllowedUIObject
    {
        get { return allowedUIObject; }
        set { allowedUIObject = value; }
    }

    public UICheckTypes UiCheckType
    {
        get { return uiCheckType; }
        set { uiCheckType = value; }
    }

    public int Priority
    {
        get { return priority; }
    }

    public TutorialIndicator TutorialIndicator
    {
        get { return tutorialIndicator; }
    }

    public bool RestrictedMovement
    {
        get { return restrictedMovement; }
    }

    public bool HideDropButton
    {
        get { return hideDropButton; }
        set { hideDropButton = value; }
    }

    public bool DebugMode
    {
        get { return debugMode; }
        set { debugMode = value; }
    }

    /// <summary>
    /// During a tutorial only the NPC giving the active tutorial quest may offer quests; outside a
    /// tutorial any NPC may.
    /// </summary>
    public bool IsQuestAllowed
    {
        get 
        {
            if (isTutorialActive)
            {
                // The current menu must be a DialogMenu here, or the cast throws
                // InvalidCastException.
                return ((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).Dialog.NPC.npcType == ActiveTutorialQuestGiver();
            }
            return true;
        }
    }

    public override void Initialize()
    {
        // The base manager setup runs before the indicator and text bar are created.
        base.Initialize();

        // The indicator wraps a freshly instantiated prefab; Update then drives it every frame.
        tutorialIndicator = new TutorialIndicator((GameObject)Instantiate(Resources.Load("Prefabs/UI/Objects/Indicators/ActionIndicator")));

        // The in-game menu's text bar is the default target for UpdateTextBar until LastTextBar is
        // reassigned.
        LastTextBar = Manager<MenuManager>.Instance.InGameMenu.TextBar;
    }

    public override void NewGame()
    {
        // Does nothing unless the game manager requested the tutorial at start.
        if (!Manager<GameManager>.Instance.StartTutorial)
        {
            return;
        }

        introTutorial = true;
        tutorialChainActive = true;

        NPC pigFemale = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
        // The guide's first quest is started only if the quest manager has one for her.
        if (Manager<QuestManager>.Instance.HasQuest(pigFemale))
        {
            Manager<QuestManager>.Instance.StartQuest(false, true);
        }

        Manager<GameManager>.Instance.Player.World3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(World3D.Worlds.World);

        Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(false);
        Instantiate(Resources.Load("Prefabs/Terrain/TutorialSearamp"), Vector3.zero, Quaternion.identity);
        // Places the player at a fixed spawn point on the tutorial ramp, facing a point 5 units
        // further along negative x.
        Manager<GameManager>.Instance.Player.CachedTransform.position = new Vector3(77, -0.3f, 36);
        Manager<GameManager>.Instance.Player.LookAtPoint(new Vector3(72, 0, 36));

        Manager<GameManager>.Instance.Player.EquipTutorialGloves();     

        // Scroll views are ignored for the intro and turned back on by IntroTutorialCompleted.
        ignoreScrollView = true;
    }

    public void ResumeTutorial()
    {
        if (currentTutorialQuest == null)
        {
            return;
        }

        // Priority is recomputed first, because TutorialInfo reads the objective at that index.
        FindNewPriority();

        // No step data for the priority objective leaves the tutorial inactive and the queued
        // checks in place.
        if (TutorialInfo == null)
        {
            return;
        }

        TutorialInfo.StartObjectiveSteps(true);

        // Set before replaying the queue: CheckConditions ignores checks while the tutorial is
        // inactive and would queue them again.
        isTutorialActive = true;

        //Take last conditions and check after the quest has started
        //This happens when a start condition has triggered when not ingame
        foreach (object[] queuedConditionCheck in queuedConditionChecks)
        {
            CheckConditions(queuedConditionCheck);
        }
        queuedConditionChecks.Clear();
    }

    public bool IsQuestPlayable(Quest quest)
    {
        // A chain quest is playable only while the tutorial chain is active; every other quest is
        // always playable.
        return quest.TutorialChainQuest && !tutorialChainActive ? false : true;
    }

    public void Update()
    {
        // Null until Initialize has run.
        if (tutorialIndicator != null)
        {
            tutorialIndicator.UpdateIndicator();
        }
    }

    /// <summary>
    /// Swaps the player between restricted tutorial controls and full controls, assigning only when
    /// the controls actually change.
    /// </summary>
    public void UpdateControls(bool restricted, bool canClickOnTarget = true)
    {
        if (tutorialTouchControls == null)
        {
            tutorialTouchControls = new TutorialTouchControls(Manager<GameManager>.Instance.Player);
        }

        if (restricted)
        {
            if (Manager<GameManager>.Instance.Player.Controls != tutorialTouchControls)
            {
                // CanClickOnTarget is only applied when switching into restricted mode; a later
                // restricted call while already restricted keeps the old value.
                tutorialTouchControls.CanClickOnTarget = canClickOnTarget;
                Manager<GameManager>.Instance.Player.Controls = tutorialTouchControls;
            }
        }
        else
        {
            if (Manager<GameManager>.Instance.Player.Controls != fullTouchControls)
            {
                Manager<GameManager>.Instance.Player.Controls = fullTouchControls;
            }
        }

        // Recorded even when no swap happened; CheckDistanceFromTarget skips distance checks while
        // this is set.
        restrictedMovement = restricted;
    }

    /// <summary>
    /// Loading from save data always loads the step assets first but leaves activation to
    /// ResumeTutorial; a live assignment activates, sets priority and saves at once.
    /// </summary>
    public void AssignQuest(QuestTree tree, Quest tutorialQuest, bool fromData = false)
    {
        if (fromData)
        {
            // When loading from save data the assets are always reloaded, even if this quest will
            // not be assigned.
            LoadTutorialInfo(tree, tutorialQuest);
        }

        //Only allow if another isn't already assigned and this quest has a tutorial
        if (currentTutorialQuest == null && tutorialQuest.ExecuteTutorialSteps)
        {
            // Requires at least one objective, since Objectives[0] is read next.
            currentTutorialQuest = tutorialQuest;

            if (tutorialQuest.Objectives[0].TutorialInfo == null)
            {
                // Assets are loaded only when the first objective has no step data yet, so a
                // repeated assignment reuses them.
                LoadTutorialInfo(tree, tutorialQuest);
            }

            // A first objective with no steps leaves the quest held but not started and the
            // tutorial inactive.
            if (currentTutorialQuest.Objectives[0].TutorialInfo.TutorialSteps.IsEmpty())
            {
                return;
            }

            currentTutorialQuest.TutorialStarted = true;

            if (!fromData)
            {
                isTutorialActive = true;
                FindNewPriority();
                // Saves so the started tutorial survives a restart; the fromData path skips this
                // because it is restoring that state.
                HandleData.SaveGame();
            }
        }    
    }

    /// <summary>
    /// Loads the quest's optional last-step asset and one asset per objective, wiring each execute
    /// step back to its owning TutorialInfo.
    /// </summary>
    public void LoadTutorialInfo(QuestTree tree, Quest tutorialQuest)
    {
        Log("Load tutorial on play " + tutorialQuest.Title);

        // Trailing slash lets the file names below be appended directly, e.g.
        // base/<giver>/<title>/TutorialInfoLastStep.
        string basePath = string.Format("{0}/{1}/{2}/", tutorialInfoBasePath, tree.QuestGiver, tutorialQuest.Title);
        string resourcesString = basePath + "TutorialInfoLastStep";
        TutorialInfo tutorialInfo;

        //last step
        tutorialInfo = Resources.Load(resourcesString, typeof(TutorialInfo)) as TutorialInfo;

        // A missing last step is allowed; the quest then ends after its objectives without an
        // extra step.
        if (tutorialInfo == null)
        {
            Debug.Log("This tutorial has no last step: " + basePath + "/TutorialInfoObjective.asset");
        }
        else
        {
            // The loaded asset becomes the quest's last step, and the loop below works on it in
            // place.
            tutorialQuest.LastStep = tutorialInfo;

            for (int i = 0; i < tutorialInfo.TutorialSteps.Count; i++)
            {
                if (tutorialInfo.TutorialSteps[i].TutorialStepType == TutorialStep.TutorialStepTypes.Check)
                {
                    TutorialStepCheck tutorialStepCheck = (TutorialStepCheck)tutorialInfo.TutorialSteps[i];

                    for (int y = 0; y < ((TutorialStepCheck)tutorialInfo.TutorialSteps[i]).TutorialStepParts.Count; y++)
                    {
                        ((TutorialStepCheck)tutorialQuest.LastStep.TutorialSteps[i]).TutorialStepParts[y] = ((TutorialStepCheck)tutorialInfo.TutorialSteps[i]).TutorialStepParts[y];
                    }
                }
                else if (tutorialInfo.TutorialSteps[i].TutorialStepType == TutorialStep.TutorialStepTypes.Execute)
                {
                    TutorialStepExecute tutorialStepExecute = (TutorialStepExecute)tutorialInfo.TutorialSteps[i];

                    tutorialQuest.LastStep.TutorialSteps[i] = tutorialStepExecute;
                    // Gives the execute step a reference back to the TutorialInfo that owns it.
                    tutorialQuest.LastStep.TutorialSteps[i].TutorialInfo = tutorialInfo;

                    //Get stuff from inspector
                    ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).CompleteCondition = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).CompleteCondition;
                    ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).CompleteCondition.Step = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).CompleteCondition.Step;
                    ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).CleanCondition = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).CleanCondition;
                    ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).CleanCondition.Step = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).CleanCondition.Step;
                    for (int y = 0; y < ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).FailedConditions.Count; y++)
                    {
                        ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).FailedConditions[y] = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).FailedConditions[y];
                    }

                    for (int y = 0; y < ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).TutorialStepParts.Count; y++)
                    {
                        ((TutorialStepExecute)tutorialQuest.LastStep.TutorialSteps[i]).TutorialStepParts[y] = ((TutorialStepExecute)tutorialInfo.TutorialSteps[i]).TutorialStepParts[y];
                    }
                }

                // Runs after each step inside the loop, so the last step is reset once per step.
                tutorialQuest.LastStep.Reset();
            }
        }

        //Load objectives
        for (int i = 0; i < tutorialQuest.Objectives.Count; i++)
        {
            // Objective asset names use the zero-based objective index: TutorialInfoObjective0,
            // TutorialInfoObjective1 and so on.
            resourcesString = basePath + string.Format("TutorialInfoObjective{0}", i);
            tutorialInfo = Resources.Load(resourcesString, typeof(TutorialInfo)) as TutorialInfo;

            if (tutorialInfo == null)
            {
                Debug.LogWarning(resourcesString);
                // Stops at the first missing asset, so later objectives keep whatever TutorialInfo
                // they had.
                return;
            }

            tutorialQuest.Objectives[i].TutorialInfo = tutorialInfo;

            for (int y = 0; y < tutorialInfo.TutorialSteps.Count; y++)
            {
                if (tutorialInfo.TutorialSteps[y].TutorialStepType == TutorialStep.TutorialStepTypes.Check)
                {
                    TutorialStepCheck tutorialStepCheck = (TutorialStepCheck)tutorialInfo.TutorialSteps[y];

                    for (int x = 0; x < ((TutorialStepCheck)tutorialInfo.TutorialSteps[y]).TutorialStepParts.Count; x++)
                    {
                        ((TutorialStepCheck)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).TutorialStepParts[x] = ((TutorialStepCheck)tutorialInfo.TutorialSteps[y]).TutorialStepParts[x];
                    }
                }
                else if (tutorialInfo.TutorialSteps[y].TutorialStepType == TutorialStep.TutorialStepTypes.Execute)
                {
                    TutorialStepExecute tutorialStepExecute = (TutorialStepExecute)tutorialInfo.TutorialSteps[y];

                    tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y] = tutorialStepExecute;
                    tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y].TutorialInfo = tutorialInfo;

                    //Get stuff from inspector
                    ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).CompleteCondition = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).CompleteCondition;
                    ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).CompleteCondition.Step = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).CompleteCondition.Step;
                    ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).CleanCondition = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).CleanCondition;
                    ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).CleanCondition.Step = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).CleanCondition.Step;
                    for (int x = 0; x < ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).FailedConditions.Count; x++)
                    {
                        ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).FailedConditions[x] = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).FailedConditions[x];
                    }

                    for (int x = 0; x < ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).TutorialStepParts.Count; x++)
                    {
                        ((TutorialStepExecute)tutorialQuest.Objectives[i].TutorialInfo.TutorialSteps[y]).TutorialStepParts[x] = ((TutorialStepExecute)tutorialInfo.TutorialSteps[y]).TutorialStepParts[x];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the active quest of the first active tree whose quest is a tutorial, or null if
    /// none.
    /// </summary>
    public Quest ActiveTutorialQuest()
    {
        foreach (QuestTree questTree in Manager<QuestManager>.Instance.ActiveQuestTrees)
        {
            if (questTree.ActiveQuest != null && questTree.ActiveQuest.Tutorial)
            {
                return questTree.ActiveQuest;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as ActiveTutorialQuest, returning the tree's quest giver; Baboon is returned
    /// when no tutorial quest is active.
    /// </summary>
    public NPC.NPCType ActiveTutorialQuestGiver()
    {
        foreach (QuestTree questTree in Manager<QuestManager>.Instance.ActiveQuestTrees)
        {
            if (questTree.ActiveQuest != null && questTree.ActiveQuest.Tutorial)
            {
                return questTree.QuestGiver;
            }
        }
        return NPC.NPCType.Baboon;
    }

    public void UpdateTextBar(TutorialStepPartTextBox textBox, TextBar.MoveTextBar moveTextBar = TextBar.MoveTextBar.UpAndDown, float delay = 0)
    {
        // Runs on this manager's coroutine runner, so the text update stops if this object is
        // disabled.
        StartCoroutine(LastTextBar.UpdateText(textBox, moveTextBar, delay));
    }

    public void UpdateActionAndProperty(string action, Entity.Properties property)
    {
        CurrentAction = action;
        // Appends rather than replaces, so properties build up until the list is reassigned
        // through CurrentProperties.
        CurrentProperties.Add(property);
    }

    /// <summary>
    /// Waits the given seconds, then runs UpdateTargetEntity with no path-finding correction and
    /// waits for it to finish.
    /// </summary>
    public IEnumerator DelayedUpdateTargetEntity(float time, string action, Entity.Properties property, Entity target, bool addArrow, bool removeLastArrow)
    {
        yield return new WaitForSeconds(time);
        yield return StartCoroutine(UpdateTargetEntity(target, Vector3.zero, action, property, addArrow, removeLastArrow));
    }

    public IEnumerator UpdateTargetEntity(Entity target, Vector3 direction, string action, Entity.Properties property, bool AddArrow, bool RemoveLastArrow, float showNextHintDelay = 0.0f)
    {
        // Pure removal (remove arrow, add none, no target) only clears the last floater and
        // touches no objective data.
        if (RemoveLastArrow && !AddArrow && target == null)
        {
            lastFloater.UpdateFloater(null, Vector3.zero);
            yield break;
        }

        // From here the target must not be null, because its transform position is read below.
        TutorialInfo.CurrentTargetEntity = target;
        // Reads the objective at the quest's Progress, while the line above writes through
        // TutorialInfo at priority; both must point at the same objective for the target read
        // below to find the entity.
        currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.PathFindCorrection = direction;
        UpdateActionAndProperty(action, property);
        currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTarget = currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTargetEntity.CachedTransform.position;

        if (AddArrow)
        {
            // A new arrow floater is added when there is none or it follows another entity;
            // otherwise the existing one is moved.
            if (LastFloater == null || (LastFloater != null && LastFloater.Entity != currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTargetEntity))
            {
                lastFloater = currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTargetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action, false, false) as TutorialFloater;
            }
            else
            {
                LastFloater.UpdateFloater(currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTargetEntity, currentTutorialQuest.Objectives[currentTutorialQuest.Progress].TutorialInfo.CurrentTarget);
            }
        }

        Manager<GameManager>.Instance.Player.UpdateTargetEntities();

        // Refreshes the player's target list and area indicators so they reflect the new target at
        // once.
        Manager<GameManager>.Instance.Player.AreaIndicators.UpdateIndicators(true);
    }

    public void CleanupObjective()
    {
        if (isTutorialActive && currentTutorialQuest != null)
        {
            // Iterates a copy so RemoveWatcher can change the arrow manager's watcher list without
            // breaking the enumeration.
            new List<TutorialFloaterArrowWatcher>(Manager<TutorialArrowManager>.Instance.FloaterArrowWatchers).ForEach(delegate(TutorialFloaterArrowWatcher f) { Manager<TutorialArrowManager>.Instance.RemoveWatcher(f.TargetEntity); });
            Manager<TutorialArrowManager>.Instance.PauseInterfaceArrow();
        }
    }

    public void ObjectiveCompleted(Objective objective)
    {
        Log("Objective completed");

        if (isTutorialActive && currentTutorialQuest != null)
        {
            // Analytics record steps only for the intro tutorial.
            if (IntroTutorial)
            {
                Manager<AnalyticsManager>.Instance.CompleteTutorialStep(objective.ObjectiveID);
            }

            // Runs before FindNewPriority, so it acts on the objective that just finished.
            TutorialInfo.ObjectiveCompleted();
            FindNewPriority();

            Log("Progress " + currentTutorialQuest.Progress);
            Log("Objective progress " + currentTutorialQuest.Objectives[currentTutorialQuest.Progress].Progress);
            Log("Priority " + priority);
            Log("Tutorialquest progress " + currentTutorialQuest.Progress);

            //For those objectives with steps that don't clean themselves
            if (TutorialInfo.Started)
            {
                TutorialInfo.CleanupStep();
                TutorialInfo.Progress = 0;
                TutorialInfo.StartObjectiveSteps(false);
            }
        }
    }

    /// <summary>
    /// Walks the objectives in order and gives priority to the first incomplete one, starting the
    /// quest's last step once the final objective is complete.
    /// </summary>
    public void FindNewPriority()
    {
        Log("FindNewPriority");

        if (currentTutorialQuest != null)
        {
            Log("Current quest != null");

            // Reset each call, so priority is rebuilt from the objectives' completion flags.
            priority = 0;

            foreach (Objective objective in currentTutorialQuest.Objectives)
            {
                if (!objective.Complete)
                {
                    Log("Objective not completed yet " + currentTutorialQuest.Objectives.IndexOf(objective));
                    objective.TutorialInfo.Priority = true;
                    break;
                }
                else
                {
                    Log("Objective already complete" + currentTutorialQuest.Objectives.IndexOf(objective));
                    // Priority only advances while a later objective exists, so it stays on the
                    // last index. With 3 objectives all complete it goes 0, 1, 2 and then the last
                    // step starts.
                    if (currentTutorialQuest.Objectives.Count > priority + 1)
                    {
                        priority++;
                    }
                    else if (currentTutorialQuest.LastStep != null)
                    {
                        currentTutorialQuest.LastStep.Priority = true;

                        currentTutorialQuest.LastStep.StartObjectiveSteps(false);
                    }
                }
            }

            Log(priority);
            Log(currentTutorialQuest.Objectives.Count);

            // Priority only reaches the objective count when the quest has no objectives at all (0
            // >= 0), which starts the last step directly.
            if (Priority >= currentTutorialQuest.Objectives.Count)
            {
                Log("All objectives are completed");

                if (currentTutorialQuest.LastStep != null)
                {
                    currentTutorialQuest.LastStep.StartObjectiveSteps(false);
                }
            }
        }
    }

    public void QuestCompleted()
    {
        // Does nothing when no tutorial quest is held.
        if (currentTutorialQuest != null)
        {
            CleanupQuest();
        }
    }

    public void CheckForNextQuest()
    {
        if (StartNextQuest)
        {
            Debug.Log("CheckForNextQuest");
            // Indices come from NextQuestTree and NextQuest and must be in range for QuestTrees
            // and that tree's Quests.
            Manager<QuestManager>.Instance.LastRequestedTree = Manager<QuestManager>.Instance.QuestTrees[nextQuestTree];
            Manager<QuestManager>.Instance.LastRequestedQuest = Manager<QuestManager>.Instance.QuestTrees[nextQuestTree].Quests[nextQuest];
            Manager<QuestManager>.Instance.StartQuest(true, true);
            // Cleared after starting, so each request starts a quest only once.
            startNextQuest = false;
        }
    }

    /// <summary>
    /// Ends the intro: awards XP, shows a fixed chain of popups and waits for each to close, hands
    /// the player to the guide's dialog, then unlocks the full interface.
    /// </summary>
    private IEnumerator IntroTutorialCompleted()
    {
        Manager<LevelManager>.Instance.AddXP(20, false, true);

        Manager<GameManager>.Instance.UpdateNPCs();

        NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];

        allowedUIObject = string.Empty;
        // Clearing the UI restriction first lets the player use the popups shown below.
        ignoreScrollView = false;
        yield return StartCoroutine(HandlePopup("LevelUpPopup"));

        Manager<StoreManager>.Instance.FillStores(World3D.Worlds.World);

        Manager<StarterPackManager>.Instance.StartStarterPack("STARTER_PACK");

        // The gift and invite popups only appear when logged in; invites also need InviteEnabled.
        if (Manager<FacebookManager>.Instance.IsLoggedIn)
        {
            ((FacebookSendGiftsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookSendGiftsPopup")).UpdateInformation();
            yield return StartCoroutine(HandlePopup("FacebookSendGiftsPopup"));

            if (Manager<FacebookManager>.Instance.InviteEnabled)
            {
                ((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(true);
                yield return StartCoroutine(HandlePopup("FacebookInviteFriendsPopup"));
            }
        }

        Manager<DailyRewardManager>.Instance.HandleRewards(true);
        yield return StartCoroutine(HandlePopup("DailyRewardPopup"));

        if (Manager<FacebookManager>.Instance.FirstTimeLogin && Manager<FacebookManager>.Instance.HasLoginReward)
        {
            Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            yield return StartCoroutine(HandlePopup("VoucherRedeemedPopup"));
        }

        Manager<StartOfGameMessageManager>.Instance.Clear(); // no sense having data on disk when we can clear it
        Manager<DailyRewardManager>.Instance.Clear();

        // Delay for sanityCheckEmptyQuests
        yield return new WaitForSeconds(Time.deltaTime);

        Manager<TutorialArrowManager>.Instance.QuestCompleted();


        // Cleared before the guide interaction, so AssignQuest, which only accepts a quest when
        // none is held, can take one before the check below.
        currentTutorialQuest = null;
        guide.Interact(null);
        // During the guide's dialog only UI objects whose names contain DialogMenu are accepted.
        allowedUIObject = "DialogMenu";

        // Polled once per frame until the dialog is closed and no camera or talk transition is
        // running.
        while (Manager<MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || Manager<GameManager>.Instance.Player.IsMovingInTalkTransition)
        {
            yield return null;
        }

        introTutorial = false;
        // The tutorial stays active only if a new tutorial quest was assigned while the dialog
        // ran.
        isTutorialActive = currentTutorialQuest != null;

        Manager<GameManager>.Instance.PlantSystem.NewGame();

        allowedUIObject = string.Empty;

        HandleData.SaveGame(); //To store introTutorialCompleted

        Manager<FacebookManager>.Instance.GetRequests(true, true);
        guide.IsUpdatingBehaviour = true;
        guide.IgnoreInteraction = false;
        guide.SetBehaviour(NPC.BehaviourType.IdleHold);
        questDialogOnly = false;

        // Restores full controls now that the intro no longer limits movement.
        UpdateControls(false, true);

        // The speed-ups button follows the build profile; the other buttons are simply enabled.
        Manager<MenuManager>.Instance.BaseObjects.SpeedUpsButton.gameObject.SetActive(BuildProfile.Instance.SpeedupsActive);
        Manager<MenuManager>.Instance.InGameMenu.InventoryButton.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.BaseObjects.CreditsButton.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.InGameMenu.CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton").gameObject.SetActive(true);
        Manager<MenuManager>.Instance.BaseObjects.CreditsButton.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.InGameMenu.UpdateFeedback();
        Manager<MenuManager>.Instance.BaseObjects.UpdateRecording();

        StartCoroutine(Manager<InAppPurchaseManager>.Instance.GetSteamDLC());
    }

    public void TutorialChainCompleted()
    {
        // Ends the tutorial chain, so chain quests stop being playable, then shows the XP bar and
        // saves the change.
        tutorialChainActive = false;

        Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateOffset(false);
        Manager<MenuManager>.Instance.InGameMenu.XPBar.Enable();

        HandleData.SaveGame();
    }

    /// <summary>
    /// The intro tutorial ends through a coroutine, which leaves the tutorial flagged active only
    /// while a tutorial quest is assigned. Other quests are finished here directly, after which the
    /// next tutorial quest found among the active trees is assigned and resumed.
    /// </summary>
    public void CleanupQuest()
    {
        if (introTutorial)
        {
            StartCoroutine(IntroTutorialCompleted());
        }
        else
        {
            // Requires lastTextBar to be set, normally by Initialize.
            lastTextBar.Disable();

            Manager<TutorialArrowManager>.Instance.QuestCompleted();

            UpdateControls(false, true);

            isTutorialActive = false;
            currentTutorialQuest = null;
            // Runs after the quest is cleared, so a requested follow-up quest starts with no
            // tutorial quest held.
            CheckForNextQuest();

            foreach (QuestTree questTree in Manager<QuestManager>.Instance.ActiveQuestTrees)
            {
                if (questTree.ActiveQuest != null && questTree.ActiveQuest != currentTutorialQuest && questTree.ActiveQuest.Tutorial && questTree.ActiveQuest.ExecuteTutorialSteps)
                {
                    Debug.Log("Assign new tutorial");

                    // Cleared before each assignment because AssignQuest ignores a quest while
                    // another one is held.
                    currentTutorialQuest = null;
                    AssignQuest(questTree, questTree.ActiveQuest);
                    ResumeTutorial();
                }
            }
        }
    }

    public void SetEvent(Entity[] entities)
    { 
    }

    public void FruitDropped(Entity fruit)
    {
        // Kept so tutorial steps can read the most recently dropped fruit through
        // LastDroppedFruit.
        lastDroppedFruit = fruit;
    }

    /// <summary>
    /// Opens the popup and then yields each frame until no popup is assigned and no camera or talk
    /// transition is running.
    /// </summary>
    public override IEnumerator HandlePopup(string id)
    {
        Manager<MenuManager>.Instance.Set<Popup>(id, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        while (Manager<MenuManager>.Instance.Popups.Assigned || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || Manager<GameManager>.Instance.Player.IsMovingInTalkTransition)
        {
            yield return null;
        }
    }

    /// <summary>
    /// With a non-empty hide list during a tutorial, ShowItems shows only listed IDs and HideItems
    /// shows only unlisted ones; with neither flag nothing is shown. Otherwise every item is shown.
    /// </summary>
    public bool ShowItem(Item item)
    {
        return (IsTutorialActive && !TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty()) ? (((IsTutorialActive && TutorialInfo.ShowItems && TutorialInfo.HideQuickInventoryObjectIDs.Contains(item.ID))) || (IsTutorialActive && TutorialInfo.HideItems && !TutorialInfo.HideQuickInventoryObjectIDs.Contains(item.ID))) : true;
    }

    public bool IsTutorialItem(Item item)
    {
        // True only for a non-null item listed in the hide list while the active objective is in
        // ShowItems mode.
        return item != null && IsTutorialActive && TutorialInfo.ShowItems && !TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty() && TutorialInfo.HideQuickInventoryObjectIDs.Contains(item.ID);
    }

    public bool IsItemAllowed(Item item)
    {
        // Everything is allowed outside a tutorial and during the intro; otherwise only tutorial
        // items are.
        return !IsTutorialActive || IntroTutorial || IsTutorialItem(item);
    }

    /// <summary>
    /// During a tutorial a click passes only when allowedUIObject is empty or is a substring of the
    /// name; each accepted click is reported as ClickLimitedUIObject.
    /// </summary>
    public bool IsUIObjectAllowed(string targetName)
    {
        bool isNameAllowed = true;
        if (isTutorialActive && currentTutorialQuest != null)
        {
            if (string.IsNullOrEmpty(allowedUIObject) || targetName.Contains(allowedUIObject))
            {
                switch (targetName)
                {
                    default: CheckConditions(new object[] { TutorialStep.Condition.ClickLimitedUIObject }); break;
                }
                return true;
            }
            // Rejected clicks return false without reporting any condition.
            return false;
        }
        return isNameAllowed;
    }

    public void CheckDistanceFromTarget()
    {
        // Skipped while movement is restricted, since the player is not walking freely then.
        if (isTutorialActive && !restrictedMovement)
        {
            if (TutorialInfo != null && TutorialInfo.CurrentStep != null)
            {
                // Reports an IsNear check carrying the current distance to the target.
                Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.IsNear, Manager<TutorialManager>.Instance.TutorialInfo.GetDistanceFromTarget());
            }
        }
    }

    public void CheckConditions(params object[] parameters)
    {
        // A quest held while the tutorial is inactive queues the check for ResumeTutorial; the
        // first parameter must be a TutorialStep.Condition for the log cast.
        if (currentTutorialQuest != null && !isTutorialActive)
        {
            Log("CheckCondition while not ingame.." + (TutorialStep.Condition)parameters[0]);

            queuedConditionChecks.Add(parameters);
        }

        // Returns after queuing too, so a queued check is not also run now.
        if (!isTutorialActive || currentTutorialQuest == null)
        {
            return;
        }

        foreach (Objective currentQuestObjective in CurrentTutorialQuest.Objectives)
        {
            if (currentQuestObjective.TutorialInfo == null)
            {
                continue;
            }

            // Every objective with a started current step gets the check, not only the priority
            // one.
            if (currentQuestObjective.TutorialInfo.CurrentStep != null && currentQuestObjective.TutorialInfo.Started)
            {
                currentQuestObjective.TutorialInfo.CurrentStep.CheckCompletion(parameters);
            }
        }

        // The last step gets the check only after FindNewPriority has given it priority.
        if (currentTutorialQuest.LastStep != null && currentTutorialQuest.LastStep.Priority)
        {
            currentTutorialQuest.LastStep.CurrentStep.CheckCompletion(parameters);
        }
    }

    protected override void SetData()
    {
        // Only the chain flag is restored here; quest state is rebuilt through AssignQuest with
        // fromData.
        tutorialChainActive = HandleData.StringToBool(false, Manager<TutorialManager>.saveData.Get("TutorialChainActive"));
    }

    public override void GetData(Hashtable data)
    {
        // Writes the chain flag into the save data before the base manager collects it.
        Manager<TutorialManager>.saveData.SetIf("TutorialChainActive", tutorialChainActive, tutorialChainActive);

        base.GetData(data);   
    }

    public void Log(object message)
    {
        // Logs go to the console only when debugMode is set in the inspector or through DebugMode.
        if (debugMode)
        {
            Debug.Log(message);
        }
    }
}
