/*
 * Serializable calendar date kept as separate day, week, zero-based Months value and year, with a
 * cached display string. SetDate derives the week through TimeData, and every change through a
 * setter refreshes displayName. In Advanced mode, changing Week, Year or FirstDayOfWeek rewrites
 * day and month from the week and year.
 */
using System;
using UnityEngine;

[Serializable]
public class Date
{
	public enum DateTypes
	{
		Specific,
		Advanced
	}
	public enum Months
	{
		January,
		February,
		March,
		April,
		May,
		June,
		July,
		August,
		September,
		October,
		November,
		December
	}

	[Flags]
	public enum AdvancedDateTypes
	{
		Day = 1,
		Week = 2,
		Month = 4,
		Year = 8
	}

	/// <summary>
	/// Decides whether Week, Year and FirstDayOfWeek changes recompute day and month in
	/// UpdateValue.
	/// </summary>
	[SerializeField] private DateTypes dateType = DateTypes.Specific;
	[SerializeField] private Months month = Months.January;
	/// <summary>
	/// Only stored and copied by the code here.
	/// </summary>
	[SerializeField] private AdvancedDateTypes selectedDateTypes = AdvancedDateTypes.Day | AdvancedDateTypes.Month | AdvancedDateTypes.Year;
	[SerializeField] private int day = 1;
	[SerializeField] private int week = 1;
	[SerializeField] private int year = 2014;
	[SerializeField] private DayOfWeek firstDayOfWeek = DayOfWeek.Monday;
	[SerializeField] private string displayName = string.Empty;

	public Date()
	{
		// Silence is golden
	}
	public Date(string date)
	{
		// Null or empty text falls back to TimeData.Epoch; other text goes through DateTime.Parse,
		// which throws on text it cannot read. DateTime month 1 becomes Months.January (0).
		DateTime dt = !string.IsNullOrEmpty(date) ? DateTime.Parse(date) : TimeData.Epoch;

		SetDate((Months)(dt.Month - 1), dt.Day, dt.Year);
	}
	public Date(Months _month, int _day, int _year)
	{
		SetDate(_month, _day, _year);
	}
	/// <summary>
	/// Fields are copied directly rather than through setters, so nothing is recomputed;
	/// FirstDayOfWeek is not copied and keeps this instance's default.
	/// </summary>
	public Date(Date reference, bool includeTypes = false)
	{
		day = reference.Day;
		week = reference.Week;
		month = reference.Month;
		year = reference.Year;

		if (includeTypes)
		{
			dateType = reference.DateType;
			selectedDateTypes = reference.SelectedDateTypes;
		}

		UpdateDisplayName();
	}

	public DateTypes DateType
	{
		get { return dateType; }
		set { dateType = value; }
	}
	public AdvancedDateTypes SelectedDateTypes
	{
		get { return selectedDateTypes; }
		set { selectedDateTypes = value; }
	}
	public int Day
	{
		get { return day; }
		// Day and Month pass false, so they change only their own field and the display name; the
		// week is not recomputed from them.
		set { UpdateValue<int>(ref day, value); }
	}
	public int Week
	{
		get { return week; }
		set { UpdateValue<int>(ref week, value, true); }
	}
	public Months Month
	{
		get { return month; }
		set { UpdateValue<Months>(ref month, value); }
	}
	public int Year
	{
		get { return year; }
		set { UpdateValue<int>(ref year, value, true); }
	}
	public DayOfWeek FirstDayOfWeek
	{
		get { return firstDayOfWeek; }
		set { UpdateValue<DayOfWeek>(ref firstDayOfWeek, value, true); }
	}
	public string DisplayName
	{
		get { return displayName; }
	}

	public void SetDate(Months _month, int _day, int _year)
	{
		month = _month;
		day = _day;
		year = _year;
		// Runs after month, day and year are set because ToDateTime reads them; an impossible day
		// such as 30 for February makes the DateTime constructor throw.
		week = TimeData.GetWeekByDate(ToDateTime(), firstDayOfWeek);

		UpdateDisplayName();
	}

	public void UpdateValue<T>(ref T original, T target, bool handleSelectedDateTypes = false)
	{
		// Unchanged values return early, skipping both the recompute and the display name refresh.
		if (original.Equals(target))
			return;

		original = target;

		if (handleSelectedDateTypes && dateType == DateTypes.Advanced)
		{
			DateTime dt = TimeData.GetDateByWeekAndYear(week, year, firstDayOfWeek);

			day = dt.Day;
			month = (Months)(dt.Month - 1);
		}

		UpdateDisplayName();
	}
	public void UpdateDisplayName()
	{
		// Uses the enum name, so day 5 with Months.March and year Y gives "5 March Y".
		displayName = string.Format("{0} {1} {2}", day, month, year);
	}

	public DateTime ToDateTime()
	{
		// Adds 1 to turn the zero-based Months value into DateTime's 1 to 12 range.
		return new DateTime(year, (int)month + 1, day);
	}

	public override string ToString()
	{
		// ToShortDateString follows the current culture's date format.
		return ToDateTime().ToShortDateString();
	}
}
