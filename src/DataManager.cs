/*
 * Loads and saves the top-level player state: options, player data, NPC data, rating and review
 * counters, and a per-day count of digging events. SetData reads each value from saveData with a
 * default, and GetData writes them back before base.GetData.
 */
using System.Collections;

using UnityEngine;

public class DataManager : Manager<DataManager>
{
    #region Fields

    private Options options = new Options();

    private PlayerData playerData = new PlayerData();
    
    private NPCData npcData = new NPCData();

    private bool hasBeenRated = false;

    /// <summary>
    /// Review counters, restored with defaults 1 and 0 when absent.
    /// </summary>
    private int lastReviewIndex = 1;
    private int reviewAttempts = 0;
    /// <summary>
    /// Digging events granted today, capped by Constants.MAX_DIGGING_EVENTS.
    /// </summary>
    private int diggingEvents = 0;

    #endregion

    #region Properties

    public Options Options
    {
        get { return options; }
    }

    public PlayerData PlayerData
    {
        get { return playerData; }
    }

    public NPCData NPCData
    {
        get { return npcData; }
    }

    public bool HasBeenRated
    {
        get { return hasBeenRated; }
        set { hasBeenRated = true; }
    }

    public int ReviewAttempts
    {
        get { return reviewAttempts; }
        set { reviewAttempts = value; }
    }

    public int LastReviewIndex
    {
        get { return lastReviewIndex; }
        set { lastReviewIndex = value; }
    }

    public int DiggingEvents
    {
        get { return diggingEvents; }
    }

    /// <summary>
    /// False during the intro tutorial or once today's cap is reached.
    /// </summary>
    public bool DiggingEventAvailable
    {
        get { return !Manager<TutorialManager>.Instance.IntroTutorial && diggingEvents < Constants.MAX_DIGGING_EVENTS; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// An insect spawn is tried first, and a shell only if no insect spawned. The counter rises and
    /// the game saves only when one of them spawned.
    /// </summary>
    public void HandleDiggingEvent(Vector3 targetPosition)
    {
        if (DiggingEventAvailable && (Manager<GameManager>.Instance.InsectSystem.SpawnInsectWhileDigging(targetPosition) || Manager<GameManager>.Instance.ItemSystem.SpawnShellWhileDigging(targetPosition)))
        {
            diggingEvents++;
            HandleData.SaveGame();
        }
    }

    public bool CanReview
    {
        get
        {
            return false;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void NewGame()
    {
        // Player data is reset before the base NewGame runs.
        playerData.NewGame();
        base.NewGame();
    }

    protected override void SetData()
    {
        hasBeenRated  = HandleData.StringToBool(false, saveData.Get("HasBeenRated"));
        lastReviewIndex = HandleData.StringToInt(1, saveData.Get("ReviewIndex"));
        reviewAttempts = HandleData.StringToInt(0, saveData.Get("ReviewAttempts"));

        // The count is restored only when the last load was today, so it starts at zero each new
        // day.
        if (TimeData.IsToday(HandleData.LastLoadDate))
        {
            diggingEvents = HandleData.StringToInt(0, saveData.Get("DiggingEvents"));
        }

        options.SetData(saveData.GetHashtable("Options"));
        playerData.SetData(saveData.GetHashtable("PlayerData"));
        npcData.SetList(saveData.GetArrayList("NPCData"));
    }

    public override void GetData(Hashtable data)
    {
        saveData.SetIf("HasBeenRated", hasBeenRated, hasBeenRated);
        // Review fields are written only while not rated, and the digging count only when
        // positive.
        saveData.SetIf("ReviewIndex", lastReviewIndex, !hasBeenRated);
        saveData.SetIf("ReviewAttempts", reviewAttempts, !hasBeenRated);

        saveData.SetIf("DiggingEvents", diggingEvents, diggingEvents.IsPositive());

        options.GetData(saveData);
        playerData.GetData(saveData);
        saveData.Set("NPCData", npcData.GetList());

        base.GetData(data);
    }

    #endregion
}
