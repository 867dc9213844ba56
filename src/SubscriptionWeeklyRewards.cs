/*
 * Keeps an ordered list of weekly rewards, where entry i covers seven days starting i weeks after
 * initialDate, and decides whether a weekly reward is due. HandleWeeklyRewards compares the week
 * of the current time with the week of the last received date. If they differ, it re-dates all
 * entries, finds the one covering today and hands it to the weekly reward popup.
 * HandleWeeklyReward later grants that entry and stores the date. Only the received date is saved,
 * and loading it reruns the weekly check without the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class SubscriptionWeeklyRewards : SavableHashtable
{
    public List<SubscriptionWeeklyReward> WeeklyRewards
    {
        get
        {
            return weeklyRewards;
        }
    }
    public int WeeksVisible
    {
        get
        {
            return weeksVisible;
        }
        set
        {
            weeksVisible = value;
        }
    }
    public int HistoryVisible
    {
        get
        {
            return historyVisible;
        }
        set
        {
            historyVisible = value;
        }
    }
    public DayOfWeek FirstDayOfWeek
    {
        get
        {
            return firstDayOfWeek;
        }
        set
        {
            // Only a real change is copied into initialDate, which keeps its week setting in step
            // with this one.
            if (firstDayOfWeek != value)
            {
                firstDayOfWeek = value;
                initialDate.FirstDayOfWeek = firstDayOfWeek;
            }
        }
    }
    public Date InitialDate
    {
        get
        {
            return initialDate;
        }
    }
    public int SelectedWeeklyReward
    {
        get
        {
            return selectedWeeklyReward;
        }
        set
        {
            selectedWeeklyReward = value;
        }
    }
    public string[] WeeklyRewardNames
    {
        get
        {
            // The array is reused while its length matches the list, but its entries are rebuilt
            // on every read from position, week number and year of each start date.
            if (weeklyRewardNames == null || weeklyRewardNames.Length != weeklyRewards.Count)
            {
                weeklyRewardNames = new string[weeklyRewards.Count];
            }
            for (int i = 0; i < weeklyRewards.Count; i++)
            {
                weeklyRewardNames[i] = (i + 1) + ") Week " + weeklyRewards[i].StartDate.Week + " - " + weeklyRewards[i].StartDate.Year;
            }
            return weeklyRewardNames;
        }
    }
    public int FirstWeeklyReward
    {
        get
        {
            return firstWeeklyReward;
        }
        set
        {
            firstWeeklyReward = value;
        }
    }
    public int CurrentWeeklyReward
    {
        get
        {
            return currentWeeklyReward;
        }
        set
        {
            currentWeeklyReward = value;
        }
    }
    public List<SubscriptionWeeklyReward> VisibleWeeklyRewards
    {
        get
        {
            return visibleWeeklyRewards;
        }
    }
    public bool HasRewards
    {
        get
        {
            return hasRewards;
        }
    }
    public bool IsRewarded
    {
        get
        {
            return isRewarded;
        }
        set
        {
            isRewarded = value;
        }
    }
    public string WeeklyRewardReceivedDate
    {
        get
        {
            return weeklyRewardReceivedDate;
        }
    }
    [SerializeField]
    private int selectedWeeklyReward;
    [SerializeField]
    private List<SubscriptionWeeklyReward> weeklyRewards = new List<SubscriptionWeeklyReward>();
    [SerializeField]
    private int weeksVisible = 4;
    [SerializeField]
    private int historyVisible = 1;
    [SerializeField]
    private DayOfWeek firstDayOfWeek = DayOfWeek.Monday;
    [SerializeField]
    private Date initialDate = new Date();
    private string[] weeklyRewardNames;
    private List<SubscriptionWeeklyReward> visibleWeeklyRewards = new List<SubscriptionWeeklyReward>();
    private int firstWeeklyReward = 0;
    private int currentWeeklyReward = 0;
    private bool hasRewards = false;
    private bool isRewarded = false;
    private string weeklyRewardReceivedDate = string.Empty;
    /// <summary>
    /// initialDate is set up to work in weeks and years, the parts the reward names show.
    /// </summary>
    public SubscriptionWeeklyRewards()
    {
        initialDate.DateType = Date.DateTypes.Advanced;
        initialDate.SelectedDateTypes = Date.AdvancedDateTypes.Week | Date.AdvancedDateTypes.Year;
    }
    /// <summary>
    /// The new entry is dated from index, but later entries keep their old dates until
    /// RecalculateWeeklyRewardDates runs. index must lie between 0 and Count for List.Insert.
    /// </summary>
    public void AddWeeklyReward(int index)
    {
        //Add new entry
        weeklyRewards.Insert(index, new SubscriptionWeeklyReward(initialDate, index));
        //Update selected index
        selectedWeeklyReward = index;
    }
    /// <summary>
    /// Removes the weekly reward.
    /// </summary>
    /// <param name="index">Index.</param>
    public void RemoveWeeklyReward(int index)
    {
        //Remove this entry
        weeklyRewards.RemoveAt(index);
        //Update selected index
        if (index >= weeklyRewards.Count)
        {
            // The selection moves only when the removed entry was the last one.
            selectedWeeklyReward = (index - 1).Min(0);
        }
        //Recalculate weekly reward dates
        RecalculateWeeklyRewardDates();
    }
    /// <summary>
    /// Recalculates the weekly reward dates.
    /// </summary>
    public void RecalculateWeeklyRewardDates()
    {
        // Dates follow position alone, e.g. entry 2 starts 14 days after initialDate and ends 20
        // days after it. After a removal, every later entry moves one week earlier.
        for (int i = 0; i < weeklyRewards.Count; i++)
        {
            weeklyRewards[i].UpdateDates(initialDate, i);
        }
    }
    public void HandleWeeklyRewards(bool handlePopup = false)
    {
        bool setWeeklyReward = false;
        //Check if we should run freebie
        if (string.IsNullOrEmpty(weeklyRewardReceivedDate) == false)
        {
            // Only the week numbers from GetWeekByDate are compared; a reward is due when they
            // differ or when no date is stored.
            int currentWeek = TimeData.GetWeekByDate(TimeData.LocalTime, firstDayOfWeek);
            int prevReceivedWeek = TimeData.GetWeekByDate(DateTime.Parse(weeklyRewardReceivedDate), firstDayOfWeek);
            setWeeklyReward = (currentWeek == prevReceivedWeek) == false;
        }
        else
        {
            setWeeklyReward = true;
        }
        if (setWeeklyReward == true)
        {
            //Recalculate weekly rewards dates
            RecalculateWeeklyRewardDates();
            //Get current  reward
            SubscriptionWeeklyReward weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
            {
                return TimeData.IsWithinDates(r.StartDate, r.EndDate);
            });
            // The second search repeats the first with an extra true argument and runs only when
            // the first finds nothing.
            if (weeklyReward == null)
                weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
                {
                    return TimeData.IsWithinDates(r.StartDate, r.EndDate, true);
                });
            // The popup receives the entry whether or not it is shown now; hasRewards is set to
            // true only here.
            if (weeklyReward != null)
            {
                hasRewards = true;
                //Set weekly reward popup
                (Manager<MenuManager>.Instance.Get<Popup>("SubscriptionWeeklyRewardPopup") as SubscriptionWeeklyRewardPopup).WeeklyReward = weeklyReward;
                //Check if we should handle popup
                if (handlePopup == true)
                    Manager<MenuManager>.Instance.Set<Popup>("SubscriptionWeeklyRewardPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            }
            else
            {
                // With no entry for today, the method returns without rebuilding the visible list.
                return;
            }
        }
        else
        {
            // Same week as the last claim, so the reward counts as already taken.
            isRewarded = true;
        }
        //Update visible weekly rewards
        UpdateVisibleWeeklyRewards();
    }
    /// <summary>
    /// Rebuilds the display window from scratch, locating today's entry with the same two-pass
    /// search.
    /// </summary>
    private void UpdateVisibleWeeklyRewards()
    {
        visibleWeeklyRewards.Clear();
        //Get current  reward
        SubscriptionWeeklyReward weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
        {
            return TimeData.IsWithinDates(r.StartDate, r.EndDate);
        });
        if (weeklyReward == null)
            weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
            {
                return TimeData.IsWithinDates(r.StartDate, r.EndDate, true);
            });
        //Set current weekly reward
        currentWeeklyReward = weeklyRewards.IndexOf(weeklyReward);
        firstWeeklyReward = currentWeeklyReward - historyVisible;
        // targetIndex works out to i minus historyVisible. With historyVisible 1 and weeksVisible
        // 4, the day offsets are -7, 0, 7 and 14: last week, this week and the next two. It is
        // declared inside the loop, so each lambda sees its own value.
        for (int i = 0; i < weeksVisible; i++)
        {
            //Calculate current weekly reward
            int targetIndex = (firstWeeklyReward - currentWeeklyReward) + i;
            //Get current  reward
            weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
            {
                int daysOffset = targetIndex * 7;
                return TimeData.IsWithinDates(r.StartDate, r.EndDate, false, daysOffset);
            });
            // When neither search matches, a null is still added, so the list always holds
            // weeksVisible items.
            if (weeklyReward == null)
                weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
                {
                    return TimeData.IsWithinDates(r.StartDate, r.EndDate, true, targetIndex * 7);
                });
            //Set visible weekly reward
            visibleWeeklyRewards.Add(weeklyReward);
        }
    }
    /// <summary>
    /// Handles the weekly reward.
    /// </summary>
    public void HandleWeeklyReward()
    {
        //Save time
        weeklyRewardReceivedDate = TimeData.DateAndTime;
        //Get current  reward
        SubscriptionWeeklyReward weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
        {
            // An entry covering today must exist when this runs, because the result is used
            // directly. The received date is stored before the reward is handled.
            return TimeData.IsWithinDates(r.StartDate, r.EndDate);
        });
        if (weeklyReward == null)
            weeklyReward = weeklyRewards.Find((SubscriptionWeeklyReward r) =>
            {
                return TimeData.IsWithinDates(r.StartDate, r.EndDate, true);
            });
        //Handle reward
        weeklyReward.Reward.HandleReward();
        //Mark as rewarded
        isRewarded = true;
        //Save game
        HandleData.SaveGame();
    }
    /// <summary>
    /// Reruns the weekly check with no popup, so hasRewards, isRewarded and the visible window are
    /// ready after loading.
    /// </summary>
    protected override void SetData()
    {
        weeklyRewardReceivedDate = saveData.Get("WeeklyRewardReceivedDate");
        HandleWeeklyRewards();
    }
    /// <summary>
    /// The date key is written only when a date exists.
    /// </summary>
    public override Hashtable GetData()
    {
        saveData.SetIf("WeeklyRewardReceivedDate", weeklyRewardReceivedDate, string.IsNullOrEmpty(weeklyRewardReceivedDate) == false);
        return base.GetData();
    }
}
