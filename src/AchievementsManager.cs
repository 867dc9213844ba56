/*
 * Tracks the player's game actions against a fixed table of Steam achievement IDs and mirrors the
 * matching counters to Steam user stats. Gameplay code calls the Handle methods, which bump
 * counters or add to sets, then feed UnlockProgressAchievement or UnlockAchievement and raise the
 * shared updateStats flag. Update first asks Steam for current stats, waits for
 * OnUserStatsReceived to set statsValid, and from then on calls UpdateSteamStats whenever
 * updateStats is raised. SetData and GetData move the counters and sets to and from save data.
 * UpdateData and UpdateAchievements replay every check with fromData true, so thresholds already
 * reached are unlocked without adding to counters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class AchievementsManager : Manager<AchievementsManager>
{
    #region Members

    /// <summary>
    /// Each key equals the ID passed to its Achievement. Both unlock paths log an error and ignore
    /// any ID missing from this table, and HandleStructureBuild relies on ContainsKey to skip
    /// structures that have no REBUILD_ entry.
    /// </summary>
    private Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>
    {
        { "ACQUIRED_COLLECTABLE", new Achievement("ACQUIRED_COLLECTABLE") },
        { "DONATED_COLLECTABLE", new Achievement("DONATED_COLLECTABLE") },
        { "DONATED_ALL_FISH", new Achievement("DONATED_ALL_FISH") },
        { "DONATED_ALL_BUGS", new Achievement("DONATED_ALL_BUGS") },
        { "DONATED_ALL_SHELLS", new Achievement("DONATED_ALL_SHELLS") },
        { "DONATED_EVERYTHING", new Achievement("DONATED_EVERYTHING") },
        { "USED_EVERY_TOOL", new Achievement("USED_EVERY_TOOL") },
        { "INTRODUCED_ALL_NPCS", new Achievement("INTRODUCED_ALL_NPCS") },
        { "VISITED_ALL_BUILDINGS", new Achievement("VISITED_ALL_BUILDINGS") },
        { "REBUILD_BAKERY", new Achievement("REBUILD_BAKERY") },
        { "REBUILD_PLANEHOUSE", new Achievement("REBUILD_PLANEHOUSE") },
        { "REBUILD_CONTRACTOR", new Achievement("REBUILD_CONTRACTOR") },
        { "REBUILD_MAYORMANSION", new Achievement("REBUILD_MAYORMANSION") },
        { "REBUILD_MUSEUM", new Achievement("REBUILD_MUSEUM") },
        { "REBUILD_PIRATESHACK", new Achievement("REBUILD_PIRATESHACK") },
        { "REBUILD_LIGHTHOUSE", new Achievement("REBUILD_LIGHTHOUSE") },
        { "REBUILD_A_BRIDGE", new Achievement("REBUILD_A_BRIDGE") },
        { "UNLOCKED_SECOND_ROOM", new Achievement("UNLOCKED_SECOND_ROOM") },
        { "UNLOCKED_A_GATE", new Achievement("UNLOCKED_A_GATE") },
        { "COMPLETED_TUTORIAL", new Achievement("COMPLETED_TUTORIAL") },
        { "GROW_EVERY_TYPE_OF_FRUIT", new Achievement("GROW_EVERY_TYPE_OF_FRUIT") },
        { "GROW_EVERY_TYPE_OF_FLOWER", new Achievement("GROW_EVERY_TYPE_OF_FLOWER") },
        { "GROW_EVERY_TYPE_OF_CROP", new Achievement("GROW_EVERY_TYPE_OF_CROP") },
        { "EVERY_TYPE_OF_OUTFIT", new Achievement("EVERY_TYPE_OF_OUTFIT") },
        { "CROSS_DRESSER", new Achievement("CROSS_DRESSER") },
        { "BECAME_A_VIP", new Achievement("BECAME_A_VIP") },
        { "DONATED_15_BUGS", new Achievement("DONATED_15_BUGS") },
        { "DONATED_15_FISH", new Achievement("DONATED_15_FISH") },
        { "DONATED_15_SHELLS", new Achievement("DONATED_15_SHELLS") },
        { "READ_50_CHITCHATS", new Achievement("READ_50_CHITCHATS") },
        { "COMPLETED_25_QUESTS", new Achievement("COMPLETED_25_QUESTS") },
        { "COMPLETED_100_QUESTS", new Achievement("COMPLETED_100_QUESTS") },
        { "STOCK_MARKET_PROFIT_500", new Achievement("STOCK_MARKET_PROFIT_500") },
        { "STOCK_MARKET_PROFIT_5000", new Achievement("STOCK_MARKET_PROFIT_5000") },
        { "BANK_PROFIT_2000", new Achievement("BANK_PROFIT_2000") },
        { "HARVEST_50_CROPS", new Achievement("HARVEST_50_CROPS") },
        { "REMOVED_50_WEEDS", new Achievement("REMOVED_50_WEEDS") },
        { "REMOVED_25_STONES", new Achievement("REMOVED_25_STONES") },
        { "REMOVED_25_COBWEBS", new Achievement("REMOVED_25_COBWEBS") },
        { "COLLECTED_25_GARBAGE", new Achievement("COLLECTED_25_GARBAGE") },
    };
    /// <summary>
    /// Distinct values seen for the set-based achievements. HandleSetValue compares their Count to
    /// a limit, and they are saved and restored under string keys in GetData and SetData.
    /// </summary>
    private HashSet<int> equipmentActionsUsed = new HashSet<int>();
    private HashSet<int> worldsVisited = new HashSet<int>();
    private HashSet<int> outfitPartsWorn = new HashSet<int>();
    private HashSet<string> cropsGrown = new HashSet<string>();
    private HashSet<string> flowersGrown = new HashSet<string>();
    private HashSet<string> fruitGrown = new HashSet<string>();

    /// <summary>
    /// Thresholds for the donation achievements. The half values feed the DONATED_15_ progress
    /// checks with a step of 5, and the max values feed the DONATED_ALL_ checks and
    /// DONATED_EVERYTHING; being serialized, they can be changed per instance.
    /// </summary>
    [SerializeField]
    private int halfFishCount = 15;
    [SerializeField]
    private int maxFishCount = 32;
    [SerializeField]
    private int halfBugsCount = 15;
    [SerializeField]
    private int maxBugsCount = 32;
    [SerializeField]
    private int halfShellsCount = 15;
    [SerializeField]
    private int maxShellsCount = 32;

    /// <summary>
    /// Each plain counter is the local value. Its stats twin holds what Steam reported in
    /// OnUserStatsReceived, and UpdateSteamStats only writes the local value when it is not below
    /// that twin. The donation counts are not saved here; UpdateData reloads them from the museum.
    /// </summary>
    private int fishDonated = 0;
    private int statsFishDonated = 0;
    private int bugsDonated = 0;
    private int statsBugsDonated = 0;
    private int shellsDonated = 0;
    private int statsShellsDonated = 0;
    private int chitChatsRead = 0;
    private int statsChitChatsRead = 0;
    private int questsCompleted = 0;
    private int statsQuestsCompleted = 0;
    private int stockMarketProfit = 0;
    private int statsStockMarketProfit = 0;
    private int bankProfit = 0;
    private int statsBankProfit = 0;
    private int cropsHarvested = 0;
    private int statsCropsHarvested = 0;
    private int weedsRemoved = 0;
    private int statsWeedsRemoved = 0;
    private int stonesRemoved = 0;
    private int statsStonesRemoved = 0;
    private int cobwebsRemoved = 0;
    private int statsCobwebsRemoved = 0;
    private int garbageCollected = 0;
    private int statsGarbageCollected = 0;

    /// <summary>
    /// updateStats requests a StoreStats on the next Update, requestedStats marks that
    /// RequestCurrentStats succeeded, and statsValid turns true once Steam's values have been read.
    /// </summary>
    private bool updateStats, requestedStats, statsValid;
    /// <summary>
    /// Built from the app ID in Initialize. Every callback compares it to the result's game ID so
    /// it ignores results for other games.
    /// </summary>
    private CGameID gameId;
    /// <summary>
    /// Held in fields so each registration stays referenced for as long as this manager exists.
    /// </summary>
    protected Callback<UserStatsReceived_t> userStatsReceived;
    protected Callback<UserStatsStored_t> userStatsStored;
    protected Callback<UserAchievementStored_t> userAchievementStored;

    #endregion

    #region Setup

    /// <summary>
    /// Returns after base setup when Steam is not running, so gameId and the callbacks are then
    /// never created.
    /// </summary>
    public override void Initialize()
    {
        // Base.
        base.Initialize();

        if (!SteamManager.Initialized)
            return;

        // Create an Id.
        gameId = new CGameID(SteamUtils.GetAppID());

        // Callbacks.
        userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    /// <summary>
    /// Runs when Steam delivers the stats that Update requested, and also when OnUserStatsStored
    /// calls it directly. On an OK result it copies each achievement's state and every stat into
    /// the local mirrors before setting statsValid, which lets Update begin storing stats.
    /// </summary>
    void OnUserStatsReceived(UserStatsReceived_t result)
    {
        // Return if Steam is not active.
        if (!SteamManager.Initialized)
            return;

        // Results for another game ID are ignored.
        if (((ulong)gameId).Equals(result.m_nGameID))
        {
            if (EResult.k_EResultOK.Equals(result.m_eResult))
            {
                // Achievements.
                foreach (var achievement in achievements.Values)
                {
                    // Get.
                    bool value = false;
                    // If the call cannot read the ID, value stays false and the achievement is
                    // marked not achieved.
                    SteamUserStats.GetAchievement(achievement.Id, out value);
                    // Set.
                    achievement.Achieved = value;
                }

                // Stats.
                SteamUserStats.GetStat("FISH_DONATED", out statsFishDonated);
                // Each stat name here must match the name UpdateSteamStats writes, or the
                // comparison there would use a stale baseline.
                SteamUserStats.GetStat("BUGS_DONATED", out statsBugsDonated);
                SteamUserStats.GetStat("SHELLS_DONATED", out statsShellsDonated);
                SteamUserStats.GetStat("CHITCHATS_READ", out statsChitChatsRead);
                SteamUserStats.GetStat("QUESTS_COMPLETED", out statsQuestsCompleted);
                SteamUserStats.GetStat("STOCK_MARKET_PROFIT", out statsStockMarketProfit);
                SteamUserStats.GetStat("BANK_PROFIT", out statsBankProfit);
                SteamUserStats.GetStat("CROPS_HARVESTED", out statsCropsHarvested);
                SteamUserStats.GetStat("WEEDS_REMOVED", out statsWeedsRemoved);
                SteamUserStats.GetStat("STONES_REMOVED", out statsStonesRemoved);
                SteamUserStats.GetStat("COBWEBS_REMOVED", out statsCobwebsRemoved);
                SteamUserStats.GetStat("GARBAGE_COLLECTED", out statsGarbageCollected);

                // Now we are valid.
                statsValid = true;
            }
            else
                Debug.LogError("[OnUserStatsReceived] Failed.");
        }
    }

    /// <summary>
    /// Handles the answer to StoreStats. An OK result is only logged, an invalid-param result
    /// re-reads values from Steam, and any other failure is logged.
    /// </summary>
    void OnUserStatsStored(UserStatsStored_t result)
    {
        // Return if Steam is not active.
        if (!SteamManager.Initialized)
            return;

        if (((ulong)gameId).Equals(result.m_nGameID))
        {
            // Success.
            if (EResult.k_EResultOK.Equals(result.m_eResult))
                Debug.Log("Stats Stored");

            // Revalidate.
            else if (EResult.k_EResultInvalidParam.Equals(result.m_eResult))
            {
                // Request stats again.
                Debug.LogError("[OnUserStatsStored] Failed. Revalidating stats.");
                // Builds a synthetic OK result for this game so OnUserStatsReceived re-reads
                // achievements and stats from SteamUserStats and refreshes the stats baselines
                // used by UpdateSteamStats.
                OnUserStatsReceived(new UserStatsReceived_t
                {
                    m_eResult = EResult.k_EResultOK,
                    m_nGameID = (ulong)gameId
                });
            }
            else
                Debug.LogError("[OnUserStatsStored] Failed.");
        }
    }

    /// <summary>
    /// Logs Steam's confirmation for one achievement. Its only role is diagnostics.
    /// </summary>
    void OnAchievementStored(UserAchievementStored_t result)
    {
        // Return if Steam is not active.
        if (!SteamManager.Initialized)
            return;

        // Only fire if its our game.
        if (((ulong)gameId).Equals(result.m_nGameID))
        {
            // A max progress of 0 is logged as a full unlock, and any other value as a progress
            // notice with current and max.
            if (result.m_nMaxProgress.Equals(0u))
                Debug.Log(string.Format("[AchievementUnlocked={0}]", result.m_rgchAchievementName));
            else
                Debug.Log(string.Format("[AchievementProgress={0}] {1},{2}", result.m_rgchAchievementName, result.m_nCurProgress, result.m_nMaxProgress));
        }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Opens the Steam overlay on its achievements page.
    /// </summary>
    public void ShowAchievementList(bool isPostponed = false)
    {
        // Show.
        SteamFriends.ActivateGameOverlay("Achievements");
    }

    #endregion

    #region Logic

    /// <summary>
    /// A live call always unlocks ACQUIRED_COLLECTABLE. A replay from data does so only when a
    /// donation count is positive.
    /// </summary>
    public void HandleCollectAchievement(bool fromData = false)
    {
        if (!fromData || fishDonated.IsPositive() || bugsDonated.IsPositive() || shellsDonated.IsPositive())
            UnlockAchievement("ACQUIRED_COLLECTABLE");
    }

    /// <summary>
    /// Called once per donation, or with fromData true during replay. It unlocks the
    /// first-collectable pair, then raises the type's count and checks that type's tiers, then
    /// checks DONATED_EVERYTHING against all three counts.
    /// </summary>
    public void HandleDonateAchievement(ItemCollectableData.CollectableTypes collectableType, bool fromData = false)
    {
        // First collectable.
        if (!fromData || fishDonated.IsPositive() || bugsDonated.IsPositive() || shellsDonated.IsPositive())
        {
            UnlockAchievement("ACQUIRED_COLLECTABLE");
            UnlockAchievement("DONATED_COLLECTABLE");
        }

        // Type.
        switch (collectableType)
        {
            // With fromData true the count is not incremented, and the progress call only unlocks
            // at the threshold without showing a popup. For example, fish 15 with halfFishCount 15
            // unlocks DONATED_15_FISH.
            case ItemCollectableData.CollectableTypes.Fish:

                // Add.
                if (!fromData)
                    fishDonated++;

                // Progress.
                bool isFromData = fromData;
                // At counts 5, 10 below the threshold of 15, a live donation shows progress
                // because they are multiples of the step 5.
                UnlockProgressAchievement("DONATED_15_FISH", fishDonated, halfFishCount, 5, false, 0, isFromData);

                // All.
                if (fishDonated >= maxFishCount)
                    UnlockAchievement("DONATED_ALL_FISH");
                break;

            // Same steps as the fish case, using the bug counters and thresholds.
            case ItemCollectableData.CollectableTypes.Bug:

                // Add.
                if (!fromData)
                    bugsDonated++;

                // Progress.
                isFromData = fromData;
                UnlockProgressAchievement("DONATED_15_BUGS", bugsDonated, halfBugsCount, 5, false, 0, isFromData);

                // All.
                if (bugsDonated >= maxBugsCount)
                    UnlockAchievement("DONATED_ALL_BUGS");
                break;

            // Same steps as the fish case, using the shell counters and thresholds.
            case ItemCollectableData.CollectableTypes.Shell:

                // Add.
                if (!fromData)
                    shellsDonated++;

                // Progress.
                isFromData = fromData;
                UnlockProgressAchievement("DONATED_15_SHELLS", shellsDonated, halfShellsCount, 5, false, 0, isFromData);

                // All.
                if (shellsDonated >= maxShellsCount)
                    UnlockAchievement("DONATED_ALL_SHELLS");
                break;
        }

        // Everything.
        if (fishDonated >= maxFishCount && bugsDonated >= maxBugsCount && shellsDonated >= maxShellsCount)
            UnlockAchievement("DONATED_EVERYTHING");

        // Update.
        updateStats = true;
    }

    /// <summary>
    /// Returns without unlocking as soon as Find yields an NPC whose dialog is not yet introduced,
    /// so the unlock needs every NPC in GameManager's list to be introduced.
    /// </summary>
    public void HandleIntroduceAchievement()
    {
        // Check for non-introduced NPC's.
        if (Manager<GameManager>.Instance.NPCList.Find(npc => !npc.Dialog.Introduced))
            return;

        // Unlock.
        UnlockAchievement("INTRODUCED_ALL_NPCS");
    }

    /// <summary>
    /// The limit is one fewer than the number of Actions values. On a replay the default action is
    /// never added, because fromData skips the add.
    /// </summary>
    public void HandleEquipmentAction(ItemEquipmentData.Actions action = ItemEquipmentData.Actions.Watering, bool fromData = false)
    {
        HandleSetValue<int>("EquipmentActionsUsed", (int)action, equipmentActionsUsed, Enum.GetValues(typeof(ItemEquipmentData.Actions)).Length - 1, "USED_EVERY_TOOL", fromData);
    }

    /// <summary>
    /// The limit equals the number of Worlds values, so each value must have been recorded.
    /// </summary>
    public void HandleWorldVisited(World3D.Worlds world = World3D.Worlds.World, bool fromData = false)
    {
        HandleSetValue<int>("WorldsVisited", (int)world, worldsVisited, Enum.GetValues(typeof(World3D.Worlds)).Length, "VISITED_ALL_BUILDINGS", fromData);
    }

    /// <summary>
    /// Shared body for set-based achievements. A live call adds the value once, and duplicates
    /// never raise Count. Each call, live or replayed, unlocks achievementId when Count reaches
    /// limit. With fromData true nothing is added, so null placeholder values from the replay never
    /// enter the set.
    /// </summary>
    public void HandleSetValue<T>(string id, T value, HashSet<T> set, int limit, string achievementId, bool fromData = false)
    {
        // Add value.
        if (!fromData && !set.Contains(value))
            set.Add(value);

        // Reached limit.
        if (set.Count >= limit)
            UnlockAchievement(achievementId);

        // Debug.
        if (BuildProfile.Instance.HandleDebugging)
        {
            List<string> debug = new List<string>();
            foreach (T s in set)
                debug.Add(s.ToString());
        }
    }

    /// <summary>
    /// Unlocks READ_50_CHITCHATS at 50 reads. Live reads at 10, 20, 30 and 40 show a progress
    /// popup.
    /// </summary>
    public void HandleChitChatRead(bool fromData = false)
    {
        if (!fromData)
            chitChatsRead++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("READ_50_CHITCHATS", chitChatsRead, 50, 10, false, 0, fD);

        // Update.
        updateStats = true;
    }

    /// <summary>
    /// Builds REBUILD_ plus the structure ID, for example REBUILD_MUSEUM. IDs with no table entry
    /// are skipped silently, without the error UnlockAchievement would log.
    /// </summary>
    public void HandleStructureBuild(Structure structure)
    {
        // Unlock.
        string id = string.Format("REBUILD_{0}", structure.ID);
        if (achievements.ContainsKey(id))
            UnlockAchievement(id);
    }

    /// <summary>
    /// The next four methods are direct unlocks with no counter behind them.
    /// </summary>
    public void HandleBridgeBuild()
    {
        UnlockAchievement("REBUILD_A_BRIDGE");
    }

    public void HandleUnlockedSecondRoom()
    {
        UnlockAchievement("UNLOCKED_SECOND_ROOM");
    }

    public void HandleUnlockedGate()
    {
        UnlockAchievement("UNLOCKED_A_GATE");
    }
    
    public void HandleFinishedTutorial()
    {
        UnlockAchievement("COMPLETED_TUTORIAL");
    }

    /// <summary>
    /// One counter drives two tiers. For example, a live count of 50 shows 50/100 on the second
    /// tier, since 50 is a multiple of 25, and it has already unlocked the 25 tier.
    /// </summary>
    public void HandleQuestComplete(bool fromData = false)
    {
        // Progress.
        if (!fromData)
            questsCompleted++;

        // 25
        bool fD = fromData;
        UnlockProgressAchievement("COMPLETED_25_QUESTS", questsCompleted, 25, 5, false, 0, fD);

        // 100
        fD = fromData;
        UnlockProgressAchievement("COMPLETED_100_QUESTS", questsCompleted, 100, 25, false, 0, fD);

        // Stat.
        updateStats = true;
    }

    /// <summary>
    /// previousProfit is taken before adding, so the rounded progress check can tell whether a 100
    /// or 500 boundary was crossed. Only positive profits are added. For example, 180 plus 150
    /// gives 330: 330 is not a multiple of 100, but floor(1.8)=1 rises to floor(3.3)=3, so 300/500
    /// is shown.
    /// </summary>
    public void HandleStockMarketProfit(int profit = 0, bool fromData = false)
    {
        // Log.
        int previousProfit = stockMarketProfit;
        if (!fromData && profit.IsPositive())
            stockMarketProfit += profit;

        // 500
        UnlockProgressAchievement("STOCK_MARKET_PROFIT_500", stockMarketProfit, 500, 100, true, previousProfit, fromData);

        // 5000
        UnlockProgressAchievement("STOCK_MARKET_PROFIT_5000", stockMarketProfit, 5000, 500, true, previousProfit, fromData);

        // Stat.
        updateStats = true;
    }

    /// <summary>
    /// Unlike stock profit, any live profit is added here, including a negative one. For example,
    /// 1900 plus 150 gives 2050, which reaches 2000 and unlocks.
    /// </summary>
    public void HandleBankProfit(int profit = 0, bool fromData = false)
    {
        // Log.
        int previousProfit = bankProfit;
        if (!fromData)
            bankProfit += profit;

        // 2000
        UnlockProgressAchievement("BANK_PROFIT_2000", bankProfit, 2000, 250, true, previousProfit, fromData);

        // Stat.
        updateStats = true;
    }

    /// <summary>
    /// A live outfit part of a gender other than neutral and other than the player's own unlocks
    /// CROSS_DRESSER. On a replay fromData short-circuits the check, so the null outfitData passed
    /// by UpdateAchievements is not dereferenced there.
    /// </summary>
    public void HandleOutfitPart(ItemOutfitData outfitData = null, bool fromData = false)
    {
        // Cross Dresser.
        if (!fromData && !outfitData.Gender.Equals(PlayerData.Genders.Neutral) && !outfitData.Gender.Equals(Manager<DataManager>.Instance.PlayerData.Gender))
            UnlockAchievement("CROSS_DRESSER");

        // Set.
        HandleSetValue<int>("OutfitParts", outfitData == null ? 0 : (int)outfitData.OutfitType, outfitPartsWorn, Enum.GetValues(typeof(ItemOutfitData.OutfitTypes)).Length, "EVERY_TYPE_OF_OUTFIT", fromData);
    }

    /// <summary>
    /// Also reached from UpdateAchievements on a lifetime premium subscription or a level of 15 or
    /// more.
    /// </summary>
    public void HandleVIPUnlocked()
    {
        UnlockAchievement("BECAME_A_VIP");
    }

    /// <summary>
    /// The next five counters share one pattern: they raise the counter on a live call, check one
    /// threshold with its popup step, and request a stats store.
    /// </summary>
    public void HandleWeedRemoved(bool fromData = false)
    {
        // Add.
        if (!fromData)
            weedsRemoved++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("REMOVED_50_WEEDS", weedsRemoved, 50, 10, false, 0, fD);

        // Update.
        updateStats = true;
    }

    public void HandleStoneRemoved(bool fromData = false)
    {
        // Add.
        if (!fromData)
            stonesRemoved++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("REMOVED_25_STONES", stonesRemoved, 25, 5, false, 0, fD);

        // Update.
        updateStats = true;
    }

    public void HandleCobwebRemoved(bool fromData = false)
    {
        // Add.
        if (!fromData)
            cobwebsRemoved++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("REMOVED_25_COBWEBS", cobwebsRemoved, 25, 5, false, 0, fD);

        // Update.
        updateStats = true;
    }

    public void HandleGarbageCollected(bool fromData = false)
    {
        // Add.
        if (!fromData)
            garbageCollected++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("COLLECTED_25_GARBAGE", garbageCollected, 25, 5, false, 0, fD);

        // Update.
        updateStats = true;
    }

    public void HandleCropHarvested(bool fromData = false)
    {
        // Add.
        if (!fromData)
            cropsHarvested++;

        // Show.
        bool fD = fromData;
        UnlockProgressAchievement("HARVEST_50_CROPS", cropsHarvested, 50, 10, false, 0, fD);

        // Update.
        updateStats = true;
    }

    /// <summary>
    /// The limit is two fewer than the number of entries in the plant system's crop category.
    /// </summary>
    public void HandleCropGrown(string id = null, bool fromData = false)
    {
        // Set.
        HandleSetValue<string>("CropsGrown", id, cropsGrown, Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].Count - 2, "GROW_EVERY_TYPE_OF_CROP", fromData);
    }

    /// <summary>
    /// The limit is the plant system's FruitCount.
    /// </summary>
    public void HandleFruitGrown(string id = null, bool fromData = false)
    {
        // Set.
        HandleSetValue<string>("FruitsGrown", id, fruitGrown, Manager<GameManager>.Instance.PlantSystem.FruitCount, "GROW_EVERY_TYPE_OF_FRUIT", fromData);
    }

    /// <summary>
    /// The limit is eight fewer than the number of entries in the flower category.
    /// </summary>
    public void HandleFlowerGrown(string id = null, bool fromData = false)
    {
        // Set.
        HandleSetValue<string>("FlowersGrown", id, flowersGrown, Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Flower].Count - 8, "GROW_EVERY_TYPE_OF_FLOWER", fromData);
    }

    /// <summary>
    /// Reloads donation counts from the museum's AmountDonated and replays every achievement check.
    /// The counts are set first because the donate checks inside UpdateAchievements read them.
    /// </summary>
    public void UpdateData()
    {
        // Count.
        fishDonated = Manager<GameManager>.Instance.MuseumSystem.Collectables[ItemCollectableData.CollectableTypes.Fish].AmountDonated;
        bugsDonated = Manager<GameManager>.Instance.MuseumSystem.Collectables[ItemCollectableData.CollectableTypes.Bug].AmountDonated;
        shellsDonated = Manager<GameManager>.Instance.MuseumSystem.Collectables[ItemCollectableData.CollectableTypes.Shell].AmountDonated;

        // Use saved data.
        if (questsCompleted.IsNeutral())
            questsCompleted = Manager<QuestManager>.Instance.QuestsCompleted;
        
        // Invalidate.
        UpdateAchievements();
        updateStats = true;
    }

    /// <summary>
    /// Replays each check with fromData true, so achievements earned before Steam was available, or
    /// kept only in save data, unlock now without changing counters or showing popups. The
    /// arguments other than fromData are placeholders that the replay path ignores.
    /// </summary>
    public void UpdateAchievements()
    {
        // Tutorial
        if (!Manager<TutorialManager>.Instance.TutorialChainActive)
            HandleFinishedTutorial();

        // VIP.
        if (Manager<SubscriptionManager>.Instance.IsPremiumLifeTimeSubscription || Manager<LevelManager>.Instance.Level >= 15)
            HandleVIPUnlocked();

        // Introduce.
        HandleIntroduceAchievement();

        // House.
        Manager<GameManager>.Instance.StructureSystem.Objects.HandleAction(new Action<Structure>(s => s.HandleAchievement(true)));

        // Collecting
        HandleDonateAchievement(ItemCollectableData.CollectableTypes.Fish, true);
        HandleDonateAchievement(ItemCollectableData.CollectableTypes.Bug, true);
        HandleDonateAchievement(ItemCollectableData.CollectableTypes.Shell, true);
        HandleCollectAchievement(true);
        HandleEquipmentAction(ItemEquipmentData.Actions.Watering, true);
        HandleWorldVisited(World3D.Worlds.World, true);
        HandleChitChatRead(true);
        HandleQuestComplete(true);
        HandleStockMarketProfit(0, true);
        HandleBankProfit(0, true);
        HandleOutfitPart(null, true);
        HandleWeedRemoved(true);
        HandleStoneRemoved(true);
        HandleCobwebRemoved(true);
        HandleGarbageCollected(true);
        HandleCropHarvested(true);
        HandleCropGrown(null, true);
        HandleFruitGrown(null, true);
        HandleFlowerGrown(null, true);
    }

    /// <summary>
    /// Unlocks once currentValue reaches limit. Below it, a live call at or above showEach shows
    /// progress on exact multiples of showEach. With showRounded, it also shows progress when a
    /// multiple was passed since previousValue, reporting the floored multiple. Replays never show
    /// progress.
    /// </summary>
    public void UnlockProgressAchievement(string id, int currentValue, int limit, int showEach = 5, bool showRounded = false, int previousValue = 0, bool fromData = false)
    {
        // Unlock.
        if (!achievements.ContainsKey(id))
        {
            Debug.LogError(string.Format("Achievement with id=[{0}] does not exist.", id));
            return;
        }

        // Should we show progress?
        if (currentValue >= limit)
            UnlockAchievement(id);
        else if (!fromData && currentValue >= showEach)
        {
            // Show each match.
            if (currentValue % showEach == 0)
                SteamUserStats.IndicateAchievementProgress(id, (uint)currentValue, (uint)limit);
            // Show on match or passed.
            else if (showRounded)
            {
                // The integer division is done through floats and floored, so for 480 to 530 with
                // step 100, prev is 4 and curr is 5, and 500 would be shown if the limit were
                // higher.
                int prev = Mathf.FloorToInt((float)previousValue / (float)showEach);
                int curr = Mathf.FloorToInt((float)currentValue / (float)showEach);

                if (curr > prev)
                    SteamUserStats.IndicateAchievementProgress(id, (uint)(curr * showEach), (uint)limit);
            }
        }
    }

    /// <summary>
    /// Delegates to the entry's Unlock and raises updateStats, so the next Update calls StoreStats.
    /// </summary>
    public void UnlockAchievement(string id)
    {
        // Unlock.
        if (!achievements.ContainsKey(id))
        {
            Debug.LogError(string.Format("Achievement with id=[{0}] does not exist.", id));
            return;
        }

        // Unlock.
        achievements[id].Unlock();
        updateStats = true;
    }

    #endregion

    #region Update Cycle

    /// <summary>
    /// Runs every frame. It requests current stats until that call returns true, waits until
    /// OnUserStatsReceived marks the stats valid, and only then stores pending changes.
    /// </summary>
    void Update()
    {
        // Return if we are not loaded.
        if (!initialized)
            return;

        // Steam is not active.
        if (!SteamManager.Initialized)
            return;

        // Request stats.
        if (!requestedStats)
            requestedStats = SteamUserStats.RequestCurrentStats();

        // Statistics are not valid, yet.
        if (!statsValid)
            return;

        // Update.
        if (updateStats)
            UpdateSteamStats();
    }

    /// <summary>
    /// Writes a stat only when the local value is at least Steam's recorded value, so a lower local
    /// count, such as from a fresh save, never lowers the Steam stat. For example, Steam 20 fish
    /// and local 5 fish means no write.
    /// </summary>
    void UpdateSteamStats()
    {
        // Just break if steam is not running.
        if (!SteamManager.Initialized)
            return;

        // Check values against to reference and correct.
        if (fishDonated >= statsFishDonated)
            SteamUserStats.SetStat("FISH_DONATED", fishDonated);
        if (bugsDonated >= statsBugsDonated)
            SteamUserStats.SetStat("BUGS_DONATED", bugsDonated);
        if (shellsDonated >= statsShellsDonated)
            SteamUserStats.SetStat("SHELLS_DONATED", shellsDonated);
        if (chitChatsRead >= statsChitChatsRead)
            SteamUserStats.SetStat("CHITCHATS_READ", chitChatsRead);
        if (questsCompleted >= statsQuestsCompleted)
            SteamUserStats.SetStat("QUESTS_COMPLETED", questsCompleted);
        if (stockMarketProfit >= statsStockMarketProfit)
            SteamUserStats.SetStat("STOCK_MARKET_PROFIT", stockMarketProfit);
        if (bankProfit >= statsBankProfit)
            SteamUserStats.SetStat("BANK_PROFIT", bankProfit);
        if (cropsHarvested >= statsCropsHarvested)
            SteamUserStats.SetStat("CROPS_HARVESTED", cropsHarvested);
        if (weedsRemoved >= statsWeedsRemoved)
            SteamUserStats.SetStat("WEEDS_REMOVED", weedsRemoved);
        if (stonesRemoved >= statsStonesRemoved)
            SteamUserStats.SetStat("STONES_REMOVED", stonesRemoved);
        if (cobwebsRemoved >= statsCobwebsRemoved)
            SteamUserStats.SetStat("COBWEBS_REMOVED", cobwebsRemoved);
        if (garbageCollected >= statsGarbageCollected)
            SteamUserStats.SetStat("GARBAGE_COLLECTED", garbageCollected);

        // Store.
        bool success = SteamUserStats.StoreStats();

        // We are retrying until getting an OK message.
        updateStats = !success;
    }

    #endregion

    #region Data

    /// <summary>
    /// Restores the sets and counters from save data, with a missing or unreadable count falling
    /// back to 0, and requests a stats store. The donation counts are not read here; UpdateData
    /// fills them.
    /// </summary>
    protected override void SetData()
    {
        // Values.
        FillIntHashSet(saveData.GetArrayList("EquipmentActionsUsed"), equipmentActionsUsed);
        FillIntHashSet(saveData.GetArrayList("WorldsVisited"), worldsVisited);
        FillIntHashSet(saveData.GetArrayList("OutfitPartsWorn"), outfitPartsWorn);
        FillStringHashSet(saveData.GetArrayList("CropsGrown"), cropsGrown);
        FillStringHashSet(saveData.GetArrayList("FruitGrown"), fruitGrown);
        FillStringHashSet(saveData.GetArrayList("FlowersGrown"), flowersGrown);

        // Counts.
        chitChatsRead = HandleData.StringToInt(0, saveData.Get("ChitChatsRead"));
        questsCompleted = HandleData.StringToInt(0, saveData.Get("QuestsCompleted"));
        stockMarketProfit = HandleData.StringToInt(0, saveData.Get("StockMarketProfit"));
        bankProfit =  HandleData.StringToInt(0, saveData.Get("BankProfit"));
        cropsHarvested = HandleData.StringToInt(0, saveData.Get("CropsHarvested"));
        weedsRemoved = HandleData.StringToInt(0, saveData.Get("WeedsRemoved"));
        stonesRemoved = HandleData.StringToInt(0, saveData.Get("StonesRemoved"));
        cobwebsRemoved = HandleData.StringToInt(0, saveData.Get("CobwebsRemoved"));
        garbageCollected = HandleData.StringToInt(0, saveData.Get("GarbageCollected"));

        // We have to update steam achievements because user maybe collected items before signing in.
        updateStats = true;
    }

    /// <summary>
    /// Each entry is converted to text and parsed with int.Parse, which throws on text that is not
    /// an integer.
    /// </summary>
    void FillIntHashSet(ArrayList values, HashSet<int> set)
    {
        foreach (var value in values)
            set.Add(int.Parse(value.ToString()));
    }

    /// <summary>
    /// Adds each entry's string form to the given set.
    /// </summary>
    void FillStringHashSet(ArrayList values, HashSet<string> set)
    {
        foreach (var value in values)
            set.Add(value.ToString());
    }

    /// <summary>
    /// Writes the sets under the same keys that SetData reads, including FruitGrown, before the
    /// base class copies saveData into data.
    /// </summary>
    public override void GetData(Hashtable data)
    {
        // Values.
        saveData.Set("EquipmentActionsUsed", GetArrayListFromHashSet(equipmentActionsUsed));
        saveData.Set("WorldsVisited", GetArrayListFromHashSet(worldsVisited));
        saveData.Set("OutfitPartsWorn", GetArrayListFromHashSet(outfitPartsWorn));
        saveData.Set("CropsGrown", GetArrayListFromHashSet(cropsGrown));
        saveData.Set("FruitGrown", GetArrayListFromHashSet(fruitGrown));
        saveData.Set("FlowersGrown", GetArrayListFromHashSet(flowersGrown));

        // Counts.
        saveData.Set("ChitChatsRead", chitChatsRead);
        saveData.Set("QuestsCompleted", questsCompleted);
        saveData.Set("StockMarketProfit", stockMarketProfit);
        saveData.Set("BankProfit", bankProfit);
        saveData.Set("CropsHarvested", cropsHarvested);
        saveData.Set("WeedsRemoved", weedsRemoved);
        saveData.Set("StonesRemoved", stonesRemoved);
        saveData.Set("CobwebsRemoved", cobwebsRemoved);
        saveData.Set("GarbageCollected", garbageCollected);
        
        // Data.
        base.GetData(data);
    }

    /// <summary>
    /// Copies the set into a new ArrayList in the set's enumeration order, which is what saveData
    /// stores.
    /// </summary>
    ArrayList GetArrayListFromHashSet<T>(HashSet<T> set)
    {
        ArrayList arrayList = new ArrayList();
        foreach (var value in set)
            arrayList.Add(value);
        return arrayList;
    }

    #endregion
}
