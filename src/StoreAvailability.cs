/*
 * Holds the editor-set rules for when an entry is available in one month: always, on chosen dates,
 * or on chosen weekdays. IsAvailable checks these rules against TimeData's current date. Changing
 * the rule type resets the data of the rule being left.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class StoreAvailability
{
    public enum AvailabilityType
    {
        Always,
        SpecificDate,
        SpecificDayOfWeek
    };

    [SerializeField]
    private AvailabilityType availability;
    [SerializeField]
    private Date.Months month;
    [SerializeField]
    private List<bool> dateAvailable = new List<bool>();
    [SerializeField]
    private DayOfWeek availableAt = DayOfWeek.Monday;
    [SerializeField]
    private List<DayOfWeek> daysAvailable = new List<DayOfWeek>();
    [SerializeField]
    private bool forcedAvailable = false;
    [SerializeField]
    private bool foldOut = true;

    // Properties
    public AvailabilityType Availability { get { return availability; } set
        {
            if(availability != value)
            {
                // The switch reads the old value, before the assignment, so only the data of the
                // rule being left is reset.
                switch(availability)
                {
                    case AvailabilityType.SpecificDate:
                        dateAvailable.UpdateAll(true);
                        break;
                    case AvailabilityType.SpecificDayOfWeek:
                        daysAvailable.Clear();
                        break;
                }
                availability = value;
            }
        }
    }
    public Date.Months Month { get { return month; } set { month = value; } }
    public List<bool> DateAvailable { get { return dateAvailable; } }
    public DayOfWeek AvailableAt { get { return availableAt; } set { availableAt = value; } }
    public List<DayOfWeek> DaysAvailable { get { return daysAvailable; } }
    public bool ForcedAvailable { get { return forcedAvailable; } set { forcedAvailable = value; } }
    public bool FoldOut { get { return foldOut; } set { foldOut = value; } }

    // Constructor
    public StoreAvailability(Date.Months _month)
    {
        month = _month;
        // Sized from TimeData.DaysInMonth, so IsAvailable can index the flags by day of month
        // minus one.
        dateAvailable.Update(true, TimeData.DaysInMonth((int)month + 1));
    }

    /// <summary>
    /// Keeps daysAvailable sorted and without duplicates. Adding Wednesday to [Monday, Friday]
    /// inserts it before Friday. A day with no later entry is appended. DayOfWeek starts at Sunday,
    /// so Sunday sorts first.
    /// </summary>
    public void AddDayOfWeek(DayOfWeek dayOfWeek)
    {
        if (daysAvailable.IsFilled())
        {
            if(daysAvailable.Contains(dayOfWeek)) { return; }
            foreach (DayOfWeek laterDay in daysAvailable.FindAll(delegate (DayOfWeek d) { return d > dayOfWeek; }))
            {
                daysAvailable.Insert(daysAvailable.IndexOf(laterDay), dayOfWeek);
                // Only the first later day matters, so the loop exits after one insert.
                return;
            }
        }
        daysAvailable.Add(dayOfWeek);
    }

    public bool IsAvailable
    {
        get
        {
            // Any month other than the current one is never available, whatever the rule.
            if(month == TimeData.Month(0))
            {
                switch (Availability)
                {
                    case AvailabilityType.Always:
                        return true;
                    case AvailabilityType.SpecificDate:
                        // Day 1 reads index 0.
                        return DateAvailable[TimeData.Day(0) - 1];
                    case AvailabilityType.SpecificDayOfWeek:
                        return DaysAvailable.Contains(TimeData.Today);
                }
            }
            return false;
        }
    }

    public void CopyData(StoreAvailability originalData)
    {
        // Sets the field directly, so the setter's reset is not run.
        availability = originalData.Availability;
        month = originalData.Month;
        // Copies the lists, so later edits to either object do not reach the other. FoldOut is not
        // copied.
        dateAvailable = new List<bool>(originalData.DateAvailable);
        availableAt = originalData.AvailableAt;
        daysAvailable = new List<DayOfWeek>(originalData.DaysAvailable);
        forcedAvailable = originalData.ForcedAvailable;
    }

    public void Clear()
    {
        dateAvailable.Clear();
        daysAvailable.Clear();
        dateAvailable = null;
        daysAvailable = null;
    }
    
}
