/*
 * Builds, claims and saves a streak of daily rewards. On load, SetData reads the saved start date
 * and resets the streak when more than one day passed since the last load or the clock went
 * backwards. It then rebuilds the claimed history and runs HandleRewards, which fills a window of
 * days and gives every bigRewardDayIndex-th day a pick from the shared big reward pool.
 * visibleRewards holds the history entries first and then the window entries, so the entry at
 * visibleRewardHistory.Count is today's reward. HandleReward claims that entry, and GetData saves
 * it as CurrentReward until it is claimed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DailyRewardManager : Manager<DailyRewardManager>
{
    #region Fields

    /// <summary>
    /// Regular reward tiers; AddReward picks a tier by the day index minus the number of big days
    /// already passed.
    /// </summary>
    [SerializeField]
    private List<DailyReward> dailyRewards = new List<DailyReward>();

    /// <summary>
    /// Pool for big days; each HandleRewards call appends one entry per unlockable theme event to
    /// its Rewards.
    /// </summary>
    [SerializeField]
    private DailyReward bigReward = new DailyReward();

    /// <summary>
    /// Number of day slots HandleRewards walks, counted from sequenceStartedIndex, so the history
    /// days are part of the window.
    /// </summary>
    [SerializeField]
    private int daysVisible = 20;

    /// <summary>
    /// Used by GetRewardHistoryList to bound how many past entries are written to the save.
    /// </summary>
    [SerializeField]
    private int historyVisible = 1;

    /// <summary>
    /// A day index i is a big day when (i + 1) is divisible by this, e.g. 5 marks indices 4, 9 and
    /// 14; it is also a divisor, so it must not be zero.
    /// </summary>
    [SerializeField]
    private int bigRewardDayIndex = 5;

    /// <summary>
    /// Selection index that AddDailyReward and RemoveDailyReward keep in step with the list.
    /// </summary>
    [SerializeField]
    private int selectedDailyReward;

    private string[] dailyRewardNames;

    /// <summary>
    /// Empty means no streak is running; HandleRewards stamps the current date when it starts one.
    /// </summary>
    private string sequenceStartedDate = string.Empty;

    /// <summary>
    /// Days since sequenceStartedDate, which is also today's index in the sequence.
    /// </summary>
    private int numberOfSequencedDays;
    /// <summary>
    /// Day index of the first slot in the window, equal to today's index minus the number of
    /// history entries.
    /// </summary>
    private int sequenceStartedIndex;

    private bool hasRewards;
    /// <summary>
    /// True once today's reward is claimed; GetData writes CurrentReward only while this is false.
    /// </summary>
    private bool isRewarded;

    /// <summary>
    /// Plain future days are added as null, so every position matches one day of the window.
    /// </summary>
    private List<DailyRewardData> visibleRewards = new List<DailyRewardData>();
    private List<DailyRewardData> visibleRewardHistory = new List<DailyRewardData>();

    /// <summary>
    /// Day index to chosen big reward ID, saved so a big day shows the same reward after a reload.
    /// </summary>
    private Dictionary<int, string> bigRewards = new Dictionary<int, string>();

    /// <summary>
    /// Buffers reused by the save methods, cleared and refilled on each GetData.
    /// </summary>
    private ArrayList dailyRewardList = new ArrayList();
    private ArrayList rewardHistoryList = new ArrayList();
    private ArrayList bigRewardList = new ArrayList();

    #endregion

    #region Properties

    public int DaysVisible
    {
        get { return daysVisible; }
        set { daysVisible = value; }
    }

    public int HistoryVisible
    {
        get { return historyVisible; }
        set { historyVisible = value; }
    }
    public List<DailyReward> DailyRewards
    {
        get { return dailyRewards; }
    }

    public DailyReward BigReward
    {
        get { return bigReward; }
    }

    public int BigRewardDayIndex
    {
        get { return bigRewardDayIndex; }
        set { bigRewardDayIndex = value; }
    }

    public int SelectedDailyReward
    {
        get { return selectedDailyReward;  }
        set { selectedDailyReward = value; }
    }

    /// <summary>
    /// Labels are rebuilt on every read, e.g. a second tier with ID "gems" becomes "2) gems"; the
    /// array is reallocated only when the tier count changes.
    /// </summary>
    public string[] DailyRewardNames
    {
        get
        {
            if (dailyRewardNames == null || dailyRewardNames.Length != dailyRewards.Count)
            {
                dailyRewardNames = new string[dailyRewards.Count];
            }

            for (int i = 0; i < dailyRewards.Count; i++)
            {
                dailyRewardNames[i] = (i + 1) + ") " + dailyRewards[i].ID;
            }

            return dailyRewardNames;
        }
    }

    public int NumberOfSequencedDays
    {
        get { return numberOfSequencedDays; }
    }

    public string SequenceStartedDate
    {
        get { return sequenceStartedDate; }
    }

    public List<DailyRewardData> VisibleRewards
    {
        get { return visibleRewards; }
    }

    public List<DailyRewardData> VisibleRewardHistory
    {
        get { return visibleRewardHistory; }
    }

    public int SequenceStartedIndex
    {
        get { return sequenceStartedIndex; }
    }

    public bool HasRewards
    {
        get { return hasRewards; }
    }

    public bool IsRewarded
    {
        set { isRewarded = value; }
    }

    #endregion

    #region Methods

    public void AddDailyReward(int index)
    {
        dailyRewards.Insert(index, new DailyReward());
        selectedDailyReward = index;
    }

    /// <summary>
    /// Finds the tier whose ID matches the saved "ID" and hands it the data; saved tiers with no
    /// matching ID are ignored.
    /// </summary>
    public void SetDailyReward(Hashtable data)
    {
        DailyReward reward = dailyRewards.Find (delegate(DailyReward d) {
            return d.ID == data.Get("ID");
        });
        if (reward != null)
        {
            reward.SetData(data);
        }
    }

    /// <summary>
    /// The selection is moved only when the removed element was the last one.
    /// </summary>
    public void RemoveDailyReward(int index)
    {
        dailyRewards.RemoveAt(index);

        if (index >= dailyRewards.Count)
        {
            selectedDailyReward = (index - 1).Min(0);
        }
    }

    /// <summary>
    /// Needs the history from SetRewardHistoryList, because sequenceStartedIndex is derived from
    /// visibleRewardHistory.Count.
    /// </summary>
    public void HandleRewards(bool handlePopup = false)
    {
        if (dailyRewards.IsEmpty())
        {
            return;
        }

        hasRewards = true;

        if (string.IsNullOrEmpty(sequenceStartedDate))
        {
            sequenceStartedDate = TimeData.DateAndTime;
        }

        List<ThemeEvent> unlockedEvents = Manager<ThemeEventManager>.Instance.Events.FindAll(delegate(ThemeEvent e) {
            return e.IsUnlockable;
        });

        for (int i = 0; i < unlockedEvents.Count; i++)
        {
            bigReward.Rewards.Add(new DailyRewardData(unlockedEvents[i].Theme));
        }

        sequenceStartedIndex = numberOfSequencedDays - visibleRewardHistory.Count;
        // Big days before the window still count, e.g. a window starting at index 12 with
        // bigRewardDayIndex 5 has already passed the big days at indices 4 and 9.
        int numberOfBigRewards = sequenceStartedIndex / bigRewardDayIndex;
        // Indices below numberOfSequencedDays are already in visibleRewards from the history and
        // are only counted here. Counting their big days keeps the tier offset right, e.g. index 7
        // with one big day passed uses tier 6.
        for (int i = sequenceStartedIndex; i < sequenceStartedIndex + daysVisible; i++)
        {
            bool inRewardHistory = i < numberOfSequencedDays;
            bool isToday = i == numberOfSequencedDays;
            bool isBigReward = (i + 1) % bigRewardDayIndex == 0;
            if (!inRewardHistory)
            {
                AddReward(i, numberOfBigRewards, isBigReward, isToday);
            }

            if (isBigReward)
            {
                numberOfBigRewards++;
            }
        }

        // Only the caller decides whether the popup opens; the calls from SetData and NewGame
        // leave it closed.
        if (handlePopup)
        {
            Manager<MenuManager>.Instance.Set<Popup>("DailyRewardPopup");
        }
    }

    /// <summary>
    /// Today and big days get a reward object, while plain future days add null. The lookup order
    /// is: the saved CurrentReward for today, then the big reward stored for this index if not yet
    /// active, then a fresh pick from GetReward.
    /// </summary>
    private void AddReward(int index, int numberOfBigRewards, bool isBigReward, bool isToday)
    {
        DailyRewardData dailyRewardData = null;
        if (isBigReward || isToday)
        {
            // Big days use the shared pool; other days index the tier list by day index minus big
            // days passed.
            DailyReward dailyReward = isBigReward ? bigReward : dailyRewards[(index - numberOfBigRewards).Max(dailyRewards.Count - 1)];
            
            if (isToday)
            {
                string savedID = saveData.Get("CurrentReward");
                if (!string.IsNullOrEmpty(savedID))
                {
                    dailyRewardData = isBigReward ? bigReward.Rewards.Find(delegate(DailyRewardData r) {
                        return r.ID == savedID;
                    }) : dailyReward.Rewards.Find(delegate(DailyRewardData r) {
                        return r.ID == savedID;
                    });
                }
            }

            if (dailyRewardData == null)
            {
                dailyRewardData = bigReward.Rewards.Find(delegate(DailyRewardData r) {
                    return r.ID == bigRewards.Get(index) && !r.HasBeenActive;
                });
            }
            if (dailyRewardData == null)
            {
                dailyRewardData = dailyReward.GetReward(isBigReward);
            }

            if (dailyRewardData != null)
            {
                dailyRewardData.DailyReward = dailyReward;
                // Marked active so the stored-pick lookup above will not return it again.
                dailyRewardData.HasBeenActive = true;
                dailyRewardData.IsBigReward = isBigReward;

                if (isBigReward)
                {
                    // Remembers the pick so SetBigRewardList can restore it for this day index.
                    bigRewards.Set(index, dailyRewardData.ID);
                }
            }
        }
        
        visibleRewards.Add(dailyRewardData);
    }

    /// <summary>
    /// Claims today's entry, which comes right after the history entries in visibleRewards, then
    /// saves at once.
    /// </summary>
    public void HandleReward()
    {
        visibleRewards[visibleRewardHistory.Count].HandleReward();
        isRewarded = true;
        HandleData.SaveGame();
    }

    /// <summary>
    /// The streak is started only when no save exists for the active slot and no tutorial is
    /// running.
    /// </summary>
    public override void NewGame()
    {
        base.NewGame();
        if (!HandleData.HasKey(HandleData.ActiveSaveId) && !Manager<TutorialManager>.Instance.IsTutorialActive)
        {
            HandleRewards();
        }
    }

    protected override void SetData()
    {
        sequenceStartedDate = saveData.Get("SequenceStartedDate");

        int daysElapsed = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime);
        // A new day drops the unclaimed CurrentReward so a fresh one is chosen.
        if (daysElapsed.IsPositive())
        {
            saveData.SafelyRemove("CurrentReward");
        }

        // A gap of more than one day, or a negative span from a clock change, ends the streak and
        // its history.
        if (daysElapsed > 1 || daysElapsed.IsNegative())
        {
            numberOfSequencedDays = 0;
            sequenceStartedDate = string.Empty;
            saveData.SafelyRemove("RewardHistory");
        }
        else if (!string.IsNullOrEmpty(sequenceStartedDate))
        {
            numberOfSequencedDays = TimeData.GetDaysElapsed(sequenceStartedDate, TimeData.DateAndTime);
        }

        // Tiers come first so the history lookups find them. The history comes before
        // HandleRewards, which derives the window start from it. The big picks come before
        // HandleRewards so stored choices are reused.
        SetDailyRewardList(saveData.GetArrayList("DailyRewards"));
        SetRewardHistoryList(saveData.GetArrayList("RewardHistory"), daysElapsed);
        SetBigRewardList(saveData.GetArrayList("BigRewards"));

        // The window is rebuilt when no streak is running, when the last load was not today, or
        // when an unclaimed reward is pending; otherwise today counts as claimed.
        if (string.IsNullOrEmpty(sequenceStartedDate) || !TimeData.IsToday(HandleData.LastLoadDate) || saveData.ContainsKey("CurrentReward"))
        {
            HandleRewards();
        }
        else
        {
            isRewarded = true;
        }
    }

    private void SetDailyRewardList(ArrayList _dailyRewardList)
    {
        dailyRewardList = _dailyRewardList;

        foreach (object item in dailyRewardList)
        {
            SetDailyReward(item.ToHashtable());
        }
    }

    /// <summary>
    /// Each entry is "tierID,rewardID". The day index is worked back from the end of the list, e.g.
    /// with 3 sequenced days and 2 entries, entry 0 is day 1, plus one when
    /// _daysElapsed.IsNeutral() holds. Entries whose tier or reward cannot be found are skipped.
    /// </summary>
    private void SetRewardHistoryList(ArrayList _rewardHistoryList, int _daysElapsed)
    {
        rewardHistoryList = _rewardHistoryList;

        for (int i = 0; i < rewardHistoryList.Count; i++)
        {
            int currentDay = numberOfSequencedDays - (rewardHistoryList.Count - i) + (_daysElapsed.IsNeutral() ? 1 : 0);
            bool isBigReward = (currentDay + 1) % bigRewardDayIndex == 0;

            string[] data = rewardHistoryList[i].ToString().Split(',');

            DailyReward dailyReward = isBigReward ? bigReward : dailyRewards.Find(delegate(DailyReward r) {
                return r.ID == data[0];
            });
            if (dailyReward != null)
            {
                DailyRewardData dailyRewardData = dailyReward.Rewards.Find(delegate(DailyRewardData r) {
                    return r.ID == data[1];
                });
                if (dailyRewardData != null)
                {
                    dailyRewardData.DailyReward = dailyReward;
                    dailyRewardData.HasBeenActive = true;
                    dailyRewardData.IsBigReward = isBigReward;
                    visibleRewardHistory.Add(dailyRewardData);
                    visibleRewards.Add(dailyRewardData);
                }
            }
        }
    }

    /// <summary>
    /// Each entry is "dayIndex,rewardID", restored into bigRewards.
    /// </summary>
    private void SetBigRewardList(ArrayList _bigRewardList)
    {
        bigRewardList = _bigRewardList;

        foreach (var item in bigRewardList)
        {
            string[] data = item.ToString().Split(',');
            bigRewards.Set(data[0].Parse(bigRewardDayIndex), data[1]);
        }
    }

    public override void GetData(Hashtable data)
    {
        saveData.SetIf("SequenceStartedDate", sequenceStartedDate, !string.IsNullOrEmpty(sequenceStartedDate));
        if (visibleRewards.IsFilled() && !isRewarded)
        {
            // Saves today's pick while it is unclaimed, so a reload offers the same reward.
            saveData.Set("CurrentReward", visibleRewards[visibleRewardHistory.Count].ID);
        }
        else
        {
            saveData.SafelyRemove("CurrentReward");
        }

        saveData.Set("BigReward", bigReward.GetData());
        saveData.Set("DailyRewards", GetDailyRewardList());
        saveData.Set("RewardHistory", GetRewardHistoryList());
        saveData.Set("BigRewards", GetBigRewardList());

        base.GetData(data);
    }

    private ArrayList GetDailyRewardList()
    {
        dailyRewardList.Clear();

        Hashtable data;
        for (int i = 0; i < dailyRewards.Count; i++)
        {
            data = dailyRewards[i].GetData();
            if (data != null)
            {
                dailyRewardList.Add(data);
            }
        }

        return dailyRewardList;
    }

    private ArrayList GetRewardHistoryList()
    {
        rewardHistoryList.Clear();

        // The full list is used once the window is built; otherwise only the restored history.
        List<DailyRewardData> rewards = (visibleRewards.IsFilled() ? visibleRewards : visibleRewardHistory);

        // Starting at 1 drops the oldest entry when today is claimed, history exists and the
        // window reaches past it, e.g. with one history entry the saved entry moves to today's
        // reward.
        int visibleReward = (rewards.IsFilled() && isRewarded && visibleRewardHistory.Count.IsPositive() && visibleRewards.Count > visibleRewardHistory.Count) ? 1 : 0;
        for (int i = visibleReward, e = (visibleReward + historyVisible).Max(numberOfSequencedDays + (isRewarded ? 1 : 0)).Max(rewards.Count); i < e; i++)
        {
            rewardHistoryList.Add(rewards[i].DailyReward.ID + "," + rewards[i].ID);
        }

        return rewardHistoryList;
    }

    /// <summary>
    /// Keeps only picks for today or later that still fall on a big day, so past days and picks
    /// made under another bigRewardDayIndex are not saved.
    /// </summary>
    private ArrayList GetBigRewardList()
    {
        bigRewardList.Clear();

        foreach (var item in bigRewards)
        {
            if (item.Key >= numberOfSequencedDays && (item.Key + 1) % bigRewardDayIndex == 0)
            {
                bigRewardList.Add(item.Key + "," + item.Value);
            }
        }

        return bigRewardList;
    }

    public override void Clear()
    {
        dailyRewards.HandleAction(delegate(DailyReward r) {
            r.Clear();
        });
        bigReward.Clear();

        Manager<MenuManager>.Instance.Popups.Remove("DailyRewardPopup");
    }

    #endregion
}
