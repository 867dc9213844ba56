/*
 * Provides a game clock and date helpers. The first value assigned to ServerTime becomes the base
 * time, and LocalTime adds the seconds since startup to it. Later assignments leave the base
 * unchanged and instead run HandleReconnect on game events of type TimeEvent. Until a server time
 * arrives, LocalTime uses the device clock. The date, week and elapsed-time helpers work from
 * LocalTime or from date strings parsed with the current culture.
 */
using UnityEngine;
using System;
using System.Globalization;

public class TimeData
{
	public const int SECONDS_PER_MINUTE = 60;
	public const int MINUTES_PER_HOUR = 60;
	public const int SECONDS_PER_HOUR = 60 * MINUTES_PER_HOUR;
	public const int HOURS_PER_DAY = 24;
	public const int MINUTES_PER_DAY = HOURS_PER_DAY * MINUTES_PER_HOUR;
	public const int SECONDS_PER_DAY = HOURS_PER_DAY * SECONDS_PER_HOUR;
	
	/// <summary>
	/// MinValue means that no server time has been received yet.
	/// </summary>
	static DateTime serverTime = DateTime.MinValue;
	
	public static DateTime Epoch = new DateTime(1970,1,1,0,0,0,0);
	
	public static DateTime ServerTime
	{
		set
		{
			if(serverTime == DateTime.MinValue)
			{
				serverTime = value;
			}
			else // This is a re-connect handle the time event.
			{
				Manager<EventManager>.Instance.GameEvents.HandleAction(e => e.GameEventType == GameEvent.GameEventTypes.TimeEvent, e => ((TimeEvent)e).HandleReconnect());
			}
		}
	}
	
	public static DateTime LocalTime
	{
		get
		{
			// With a base of 12:00:00 and 90.5 seconds since startup, the result is 12:01:30.5.
			return serverTime != DateTime.MinValue ? serverTime.AddSeconds(Time.realtimeSinceStartup) : DateTime.Now.ToLocalTime();
		}
	}

	/// <summary>
	/// Gives something like "MON 9:30 AM". The time part follows the current culture's short time
	/// format.
	/// </summary>
	public static string DayAndTimeShort { get { return LocalTime.DayOfWeek.ToString().Substring(0,3).ToUpper() + " " + LocalTime.ToShortTimeString(); } }
	
	public static DayOfWeek Today 			{ get { return LocalTime.DayOfWeek; } }
	public static int Day(int addedDays = 0) 		{ return LocalTime.AddDays(addedDays).Day; }
	/// <summary>
	/// Date.Months is zero based here, so month 3 from DateTime maps to value 2.
	/// </summary>
	public static Date.Months Month(int addedDays = 0) 	{ return (Date.Months)LocalTime.AddDays(addedDays).Month - 1; }
	public static int Year(int addedDays = 0) 		{ return LocalTime.AddDays(addedDays).Year; }
	public static Date Date 	{ get { return new Date(Month(), Day(), Year()); } }
	public static string DateAndTime { get { return LocalTime.ToString(); } }

	public static bool IsWithinDates(string startDate, string endDate) { return IsWithinDates(new Date(startDate), new Date(endDate)); }
	public static bool IsToday(string date) { return DateTime.Parse(date).Date == LocalTime.Date; }

	public static int GetWeekByDate(DateTime date, DayOfWeek firstDayOfWeek)
	{
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
	}
	
	public static DateTime GetDateByWeekAndYear(int week, int year, DayOfWeek firstDayOfWeek)
	{
		DateTime dateTime = new DateTime(year, 1, 1);
		// Finds the Thursday nearest 1 January, which may lie in December. If 1 January is a
		// Saturday (6), daysToThursday is -2.
		int daysToThursday = 4 - (int)dateTime.DayOfWeek;
		DateTime firstThursday = dateTime.AddDays(daysToThursday);

		int weekOfYear = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
		// If that Thursday is in week 1, week is reduced by one, so week 1 adds no whole weeks.
		if (weekOfYear <= 1)
			week -= 1;
		// Steps back from Thursday to firstDayOfWeek. In a year starting on a Thursday, week 10
		// with Monday gives 9 * 7 - 3 = 60 days after 1 January, a Monday.
		return firstThursday.AddDays(week * 7 - (4 - (int)firstDayOfWeek));
	}
	
	public static int NumberOfWeeks(int year)
	{
		// The year has 53 weeks only when 31 December falls in week 53.
		int last = WeekOfYearISO8601(year, 12, 31);

		return last == 53 ? 53 : 52;
	}
	
	public static bool IsWithinDates(Date startDate, Date endDate, bool ignoreYear = false, int addedDays = 0)
	{
		// Both bounds are inclusive. With ignoreYear, both bounds are placed in the year of the
		// checked date, so a range from 1 December to 31 January takes the wrap branch.
		return IsHigherDate(endDate, startDate, ignoreYear) ?
			(IsHigherDate(Month(addedDays), Day(addedDays), Year(addedDays), startDate.Month, startDate.Day, ignoreYear ? Year(addedDays) : startDate.Year)) && 
			 IsLowerDate(Month(addedDays), Day(addedDays), Year(addedDays), endDate.Month, endDate.Day, ignoreYear ? Year(addedDays) : endDate.Year) 
			// The range wraps around (end before start), so being after the start or before the end is enough.
			: (IsHigherDate(Month(addedDays), Day(addedDays), Year(addedDays), startDate.Month, startDate.Day, ignoreYear ? Year(addedDays) : startDate.Year)) 
			|| IsLowerDate(Month(addedDays), Day(addedDays), Year(addedDays), endDate.Month, endDate.Day, ignoreYear ? Year(addedDays) : endDate.Year);
	}
	
	public static bool IsHigherDate(Date originalDate, Date targetDate, bool ignoreYear = false) 
	{ 
		return IsHigherDate(originalDate.Month, originalDate.Day, ignoreYear ? Year() : originalDate.Year, targetDate.Month, targetDate.Day, ignoreYear ? Year() : targetDate.Year); 
	}
	
	public static bool IsHigherDate(Date.Months originalMonth, int originalDay, int originalYear, Date.Months targetMonth, int targetDay, int targetYear) 
	{ 
		// True when the original date is on or after the target, comparing year, then month, then
		// day.
		return (originalYear > targetYear) || (originalYear == targetYear && originalMonth > targetMonth) || (originalYear == targetYear && originalMonth == targetMonth && !(originalDay < targetDay)); 
	}

	public static bool IsLowerDate(Date originalDate, Date targetDate) 
	{ 
		return IsLowerDate(originalDate.Month, originalDate.Day, originalDate.Year, targetDate.Month, targetDate.Day, targetDate.Year); 
	}

	public static bool IsLowerDate(Date.Months originalMonth, int originalDay, int originalYear, Date.Months targetMonth, int targetDay, int targetYear) 
	{ 
		// True when the original date is on or before the target, using the same year, month and
		// day order.
		return (originalYear < targetYear) || (originalYear == targetYear && originalMonth < targetMonth) || (originalYear == targetYear && originalMonth == targetMonth && !(originalDay > targetDay)); 
	}
	
	public static int WeekOfYearISO8601(int year, int month, int day)
	{
		// Moves the date to the Thursday of its Monday-based week, counting Sunday as day 7, and
		// returns that Thursday's week. Sunday 3 January 2021 moves to Thursday 31 December 2020,
		// which is week 53.
		DateTime time = new DateTime(year, month, day);
		var dayOfWeek = (int)CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(time);
		
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(time.AddDays(4 - (dayOfWeek == 0 ? 7 : dayOfWeek)), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}
	
	public static int GetUnixTimestamp()
	{	
		// Convert.ToInt32 rounds to the nearest whole second and throws an OverflowException
		// beyond the Int32 range.
		return Convert.ToInt32((LocalTime - Epoch).TotalSeconds);
	}
	
	public static int GetSecondsElapsedEpoch(string currentDate) 
	{ 
		return Convert.ToInt32((DateTime.Parse(currentDate) - Epoch).TotalSeconds); 
	}
	
	public static int GetSecondsElapsed(string saveDate, string currentDate) 
	{ 
		// DateTime.Parse follows the current culture's date format. A later currentDate gives a
		// positive result, an earlier one a negative result.
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalSeconds); 
	}
	
	public static int GetMinutesElapsed(string saveDate, string currentDate) 
	{ 
		// Convert.ToInt32 rounds half to even, so 90 seconds (1.5 minutes) gives 2, while 150
		// seconds (2.5 minutes) also gives 2.
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalMinutes); 
	}
	
	public static int GetHoursElapsed(string saveDate, string currentDate) 
	{ 
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalHours);	
	}
	
	public static int GetDaysElapsed(string saveDate, string currentDate) 
	{ 
		// Each date is cut to its day through a round trip via the short date string, so 23:00 to
		// 01:00 the next day counts as 1 day.
		return Convert.ToInt32((DateTime.Parse(DateTime.Parse(currentDate).ToShortDateString()) - DateTime.Parse(DateTime.Parse(saveDate).ToShortDateString())).TotalDays);
	}
	
	public static int DaysInMonth(int month) 
	{
		return System.DateTime.DaysInMonth (2012, month); // Query sample year 2012 (leap), so February gives its longest length.
	}
	
	public static DateTime UnixTimeStampToDateTime( double unixTimeStamp )
	{
		// Epoch has an unspecified kind, so ToLocalTime treats the sum as UTC and converts it to
		// the device's time zone.
		return Epoch.AddSeconds( unixTimeStamp ).ToLocalTime();
	}
}
