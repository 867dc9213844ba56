/*
 * Debug helpers that drive other managers directly. They force a quest to start, add currency,
 * finish every timer, refill stamina, and unlock or upgrade structures based on build profile
 * flags. A coroutine loads save text from a file into the "SaveData" key.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class DebugManager : Manager<DebugManager> 
{
    #region Fields

    private string saveGame = string.Empty;

    #endregion

    #region Properties

    public bool IsEditor
    {
        get { return Application.isEditor; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// LastRequestedTree and LastRequestedQuest are set before each call because CancelQuest and
    /// StartQuest take no arguments; the tree's active quest is cancelled before the new one
    /// starts.
    /// </summary>
    public void StartQuest(QuestTree tree, Quest quest)
    {
        Manager<QuestManager>.Instance.LastRequestedTree = tree;
        if (tree.ActiveQuest != null)
        {
            Manager<QuestManager>.Instance.LastRequestedQuest = tree.ActiveQuest;
            Manager<QuestManager>.Instance.CancelQuest();
        }
        Manager<QuestManager>.Instance.LastRequestedQuest = quest;
        Manager<QuestManager>.Instance.StartQuest();
    }

    public void AddCurrency(Currency.Types currencyType, int amount)
    {
        Manager<DataManager>.Instance.PlayerData.Currency.Add(currencyType, amount);
    }

    /// <summary>
    /// Calls HandleComplete on every event whose type is TimeEvent, on a copy made by FindAll.
    /// </summary>
    public void CompleteTimers()
    {
        Manager<EventManager>.Instance.GameEvents.FindAll(delegate(GameEvent g) {
            return g.GameEventType == GameEvent.GameEventTypes.TimeEvent;
        }).ForEach(delegate(GameEvent g) {
            (g as TimeEvent).HandleComplete();
        });
    }

    public void RegenerateStamina()
    {
        Manager<EventManager>.Instance.GameEvents.FindAll(delegate(GameEvent g) {
            return g.GameEventType == GameEvent.GameEventTypes.TimeEvent && (g as TimeEvent).TimeEventType == TimeEvent.TimeEventTypes.RegenerateStamina;
        }).ForEach(delegate(GameEvent g) {
            (g as TimeEventRegenerateStamina).HandleLevelUp();
        });
    }

    /// <summary>
    /// Selects unlockable structures not at their last stage; unlocking goes through Upgrade, and
    /// lastStage is passed on.
    /// </summary>
    public void UnlockStructures(bool lastStage = false)
    {
        Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(delegate(Structure s) {
            return s.Data.State == StructureData.States.Unlockable && !s.LastStage;
        }).ForEach(delegate(Structure s) {
            UnlockStructure(s, lastStage);
        });
    }

    public void UnlockStructure(Structure structure, bool lastStage = false)
    {
        structure.Upgrade(lastStage);
    }

    public void UpgradeStructures(bool lastStage = false)
    {
        Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(delegate(Structure s) {
            return s.Data.State == StructureData.States.Upgradable && !s.LastStage;
        }).ForEach(delegate(Structure s) {
            UpgradeStructure(s, lastStage);
        });
    }

    public void UpgradeStructure(Structure structure, bool lastStage = false)
    {
        structure.Upgrade(lastStage);
    }

    /// <summary>
    /// Upgrading runs before unlocking, and both pass true for lastStage.
    /// </summary>
    public void StartDebugging()
    {
        if (BuildProfile.Instance.StructuresUpgraded)
        {
            UpgradeStructures(true);
        } 
        
        if (BuildProfile.Instance.StructuresUnlocked)
        {
            UnlockStructures(true);
        }
    }

    /// <summary>
    /// On success the downloaded text is stored under "SaveData"; an error is only logged.
    /// </summary>
    private IEnumerator SetSaveGame(string file)
    {
        Debug.Log("Trying to load " + file);
        WWW www = new WWW(file);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("#1 SetSaveGame with data length = " + www.text.Length);
            HandleData.SetString("SaveData", www.text);

        }
        else
        {
            Debug.Log("#2 SetSaveGame Error: " + www.error);
        }
    }

    #endregion
}
