/*
 * Shows the daily reward strip: one badge for each day that DailyRewardManager reports as visible,
 * plus one shared reward icon. Enable refreshes every badge from the manager's visible rewards and
 * marks today's badge with a double-currency badge. Close always lets the manager handle the
 * reward and then either opens the theme-unlocked popup or closes normally. Share opens the
 * Facebook share popup when sharing is allowed and no theme was unlocked, and closes otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardPopup : Popup
{
    [SerializeField]
    private GameObject dailyRewardIconPrefab;

    [SerializeField]
    protected GameObject dailyRewardBadgePrefab;

    private DailyRewardIcon dailyRewardIcon;

    /// <summary>
    /// Write-only flag that makes Close open ThemeUnlockedPopup and stops Share from sharing.
    /// </summary>
    private bool unlockedTheme;

    protected List<DailyRewardBadge> dailyRewardBadges = new List<DailyRewardBadge>();

    public bool UnlockedTheme
    {
        set
        {
            this.unlockedTheme = value;
        }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();
        this.cachedTransforms.Add("RewardGrid", this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/RewardPanel/RewardGrid"));
        this.cachedTransforms.Add("DailyRewardIconHolder", this.cachedTransforms["PopupPanel"].FindChild("Content/DailyRewardIconHolder"));
        // A single icon instance is created here and passed to every badge in UpdateDailyRewards.
        this.dailyRewardIcon = (this.InitializeObject(this.dailyRewardIconPrefab, "DailyRewardIcon", this.cachedTransforms["DailyRewardIconHolder"], default(Vector3)) as DailyRewardIcon);
        this.UpdateDragCamera();
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The badge count is fixed to DaysVisible at this point, and UpdateDailyRewards indexes
        // the badges by that same count.
        this.InitializeObjects<DailyRewardBadge>(this.dailyRewardBadges, Manager<DailyRewardManager>.Instance.DaysVisible, this.dailyRewardBadgePrefab, this.cachedTransforms["RewardGrid"], default(Vector3));
    }

    public override void Enable()
    {
        base.Enable();
        this.UpdateDailyRewards();
    }

    private void UpdateDailyRewards()
    {
        for (int i = 0; i < Manager<DailyRewardManager>.Instance.DaysVisible; i++)
        {
            DailyRewardData dailyRewardData = Manager<DailyRewardManager>.Instance.VisibleRewards[i];
            // Each badge gets its absolute day number: SequenceStartedIndex + i.
            this.dailyRewardBadges[i].UpdateBadge(dailyRewardData, Manager<DailyRewardManager>.Instance.SequenceStartedIndex + i, this.dailyRewardIcon);
            if (this.dailyRewardBadges[i].IsToday)
            {
                // Only one double badge is shown, chosen in priority order: gems, then pearls,
                // then speed-ups.
                if (dailyRewardData.Reward.GemRewardExists)
                {
                    this.dailyRewardBadges[i].ShowDoubleCurrencyBadge(Currency.Types.Gems, dailyRewardData.Reward);
                }
                else if (dailyRewardData.Reward.PearlRewardExists)
                {
                    this.dailyRewardBadges[i].ShowDoubleCurrencyBadge(Currency.Types.Pearls, dailyRewardData.Reward);
                }
                else if (dailyRewardData.Reward.SpeedUpRewardExists)
                {
                    this.dailyRewardBadges[i].ShowDoubleCurrencyBadge(Currency.Types.SpeedUps, dailyRewardData.Reward);
                }
            }
        }
    }

    public void Share()
    {
        // When sharing is allowed but no badge is today's, the method does nothing and the popup
        // stays open.
        if (Manager<DataManager>.Instance.Options.ShareMessages && !this.unlockedTheme)
        {
            DailyRewardBadge dailyRewardBadge = this.dailyRewardBadges.Find((DailyRewardBadge b) => b.IsToday);
            if (dailyRewardBadge != null)
            {
                Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Receive, "DAILYREWARD", FacebookManager.ScreenshotType.TakeScreenshot, this, null));
            }
        }
        else
        {
            this.Close();
        }
    }

    public override void Close()
    {
        // The reward is handled before either path, so it happens whether or not the theme popup
        // follows.
        Manager<DailyRewardManager>.Instance.HandleReward();
        if (this.unlockedTheme)
        {
            // Replaces the normal close with a switch to ThemeUnlockedPopup.
            Manager<MenuManager>.Instance.Set<Popup>("ThemeUnlockedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
        else
        {
            base.Close();
        }
    }

    public void UpdateRewardBadge(RewardBadge badge)
    {
        DailyRewardBadge dailyRewardBadge = badge as DailyRewardBadge;
        if (dailyRewardBadge != null && dailyRewardBadge.IsToday)
        {
        }
    }
}
