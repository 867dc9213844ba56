using System;
using UnityEngine;

/// <summary>
/// One week in the subscription reward calendar: its reward, two highlight slots for display, and
/// the week's dates.
/// </summary>
[Serializable]
public class SubscriptionWeeklyReward
{
    public enum HighlightTypes
    {
        Single,
        Double
    }
    public enum HighlightableObjectTypes
    {
        Gems,
        Pearls,
        SpeedUps,
        XP,
        Item
    }
    /// <summary>
    /// Gets or sets the type of the highlight.
    /// </summary>
    /// <value>The type of the highlight.</value>
    public HighlightTypes HighlightType
    {
        get
        {
            return highlightType;
        }
        set
        {
            highlightType = value;
        }
    }
    /// <summary>
    /// Gets or sets the left highlight.
    /// </summary>
    /// <value>The left highlight.</value>
    public HighlightableObjectTypes LeftHighlight
    {
        get
        {
            return leftHighlight;
        }
        set
        {
            leftHighlight = value;
        }
    }
    /// <summary>
    /// Gets or sets the left item highlight.
    /// </summary>
    /// <value>The left item highlight.</value>
    public string LeftItemHighlight
    {
        get
        {
            return leftItemHighlight;
        }
        set
        {
            leftItemHighlight = value;
        }
    }
    /// <summary>
    /// Gets or sets the right highlight.
    /// </summary>
    /// <value>The right highlight.</value>
    public HighlightableObjectTypes RightHighlight
    {
        get
        {
            return rightHighlight;
        }
        set
        {
            rightHighlight = value;
        }
    }
    /// <summary>
    /// Gets or sets the right item highlight.
    /// </summary>
    /// <value>The right item highlight.</value>
    public string RightItemHighlight
    {
        get
        {
            return rightItemHighlight;
        }
        set
        {
            rightItemHighlight = value;
        }
    }
    /// <summary>
    /// Gets the reward.
    /// </summary>
    /// <value>The reward.</value>
    public Reward Reward
    {
        get
        {
            return reward;
        }
    }
    /// <summary>
    /// Gets the start date.
    /// </summary>
    /// <value>The start date.</value>
    public Date StartDate
    {
        get
        {
            return startDate;
        }
    }
    /// <summary>
    /// Gets the end date.
    /// </summary>
    /// <value>The end date.</value>
    public Date EndDate
    {
        get
        {
            return endDate;
        }
    }
    /// <summary>
    /// Gets the name of the display.
    /// </summary>
    /// <value>The name of the display.</value>
    public string DisplayName
    {
        get
        {
            return displayName;
        }
    }
    public SubscriptionWeeklyReward()
    {

    }
    /// <summary>
    /// Week index 0 starts on the initial date, and each later index starts 7 days on.
    /// </summary>
    public SubscriptionWeeklyReward(Date initialDate, int index)
    {
        UpdateDates(initialDate, index);
    }
    [SerializeField]
    private HighlightTypes highlightType;
    [SerializeField]
    private HighlightableObjectTypes leftHighlight;
    [SerializeField]
    private HighlightableObjectTypes rightHighlight;
    [SerializeField]
    private string leftItemHighlight = string.Empty;
    [SerializeField]
    private string rightItemHighlight = string.Empty;
    [SerializeField]
    private Reward reward = new Reward();
    [SerializeField]
    private Date startDate = new Date();
    [SerializeField]
    private Date endDate = new Date();
    [SerializeField]
    private string displayName = string.Empty;
    /// <summary>
    /// A week spans seven calendar days, start plus 6, e.g. index 2 from the 1st runs from the 15th
    /// to the 21st.
    /// </summary>
    public void UpdateDates(Date initialDate, int index)
    {
        // Dates go through short date strings, so any time of day is dropped and the string format
        // follows the current culture.
        startDate = new Date(initialDate.ToDateTime().AddDays(index * 7).ToShortDateString());
        endDate = new Date(startDate.ToDateTime().AddDays(6).ToShortDateString());
        displayName = string.Format("Week {0} from {1} till {2}", startDate.Week, startDate.DisplayName, endDate.DisplayName);
    }
}
