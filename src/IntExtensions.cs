using System;

/// <summary>
/// Extension methods for whole numbers: sign checks, limits and formatting.
/// </summary>
public static class IntExtensions
{
	/// <summary>
	/// Gets if the value is above zero.
	/// </summary>
	public static bool IsPositive(this int value)
	{
		return value > 0;
	}

	/// <summary>
	/// Gets if the value is below zero.
	/// </summary>
	public static bool IsNegative(this int value)
	{
		return value < 0;
	}

	/// <summary>
	/// Gets if the value is zero.
	/// </summary>
	public static bool IsNeutral(this int value)
	{
		return value == 0;
	}

	/// <summary>
	/// Gets the value raised to the minimum when it is below it, such as a selection index that
	/// must not drop below zero: (index - 1).Min() gives 0 for an index of 0.
	/// </summary>
	public static int Min(this int value, int minimum = 0)
	{
		return Math.Max(value, minimum);
	}

	/// <summary>
	/// Gets the value lowered to the maximum when it is above it, such as an amount capped at a
	/// limit: 100.Max(5) gives 5.
	/// </summary>
	public static int Max(this int value, int maximum)
	{
		return Math.Min(value, maximum);
	}

	/// <summary>
	/// Formats an amount of seconds; a negative amount counts as zero.
	/// </summary>
	/// <param name="seconds">
	///		The amount of seconds.
	/// </param>
	/// <param name="clock">
	///		True for a clock reading such as "05:09" or "1:05:09" (hours only when there are any);
	///		false for units such as "1d 2h", "5m 9s" or "0s" (only the units that are not zero).
	/// </param>
	public static string ToTime(this int seconds, bool clock)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		int hours = (int)time.TotalHours;

		if (clock)
		{
			return hours > 0
				? string.Format("{0}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds)
				: string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
		}

		string text = string.Empty;
		if (time.Days > 0)
			text += time.Days + "d ";
		if (time.Hours > 0)
			text += time.Hours + "h ";
		if (time.Minutes > 0)
			text += time.Minutes + "m ";
		if (time.Seconds > 0 || text.Length == 0)
			text += time.Seconds + "s";
		return text.TrimEnd();
	}

	/// <summary>
	/// Formats an amount of seconds in its largest whole unit, such as "2h" for 9000 seconds or "45s".
	/// </summary>
	public static string ToSingleTime(this int seconds)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		if (time.TotalDays >= 1)
			return (int)time.TotalDays + "d";
		if (time.TotalHours >= 1)
			return (int)time.TotalHours + "h";
		if (time.TotalMinutes >= 1)
			return (int)time.TotalMinutes + "m";
		return time.Seconds + "s";
	}

	/// <summary>
	/// Gets the localization key for an amount: the ID with the singular suffix for exactly one, the
	/// plural suffix otherwise, for example "SUBSCRIPTION_DURATION_PLURAL" for 3.
	/// </summary>
	public static string LocalizationObjectID(this int amount, string id, string singular, string plural)
	{
		return string.Format("{0}_{1}", id, amount == 1 ? singular : plural);
	}

	/// <summary>
	/// English words for the amounts up to twenty.
	/// </summary>
	private static readonly string[] numberWords = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen", "twenty" };

	/// <summary>
	/// Writes the amount as a word, for example "three" for 3; amounts above twenty or below zero
	/// keep their digits.
	/// </summary>
	public static string ToWord(this int value)
	{
		return value >= 0 && value < numberWords.Length ? numberWords[value] : value.ToString();
	}

	/// <summary>
	/// Formats the value as a two-digit ID prefix, the form UIObject.InitializeObjects gives the
	/// objects it names, so that names sort in index order.
	/// </summary>
	public static string ToID(this int value)
	{
		return value.ToString("00");
	}

	/// <summary>
	/// Formats the value as an object name: the ID prefix and the type's name without its generic
	/// suffix, for example "07_ScrollViewObject".
	/// </summary>
	public static string FormatID(this int value, Type type)
	{
		string typeName = type.Name;
		int genericMark = typeName.IndexOf('`');
		if (genericMark >= 0)
			typeName = typeName.Substring(0, genericMark);

		return string.Format("{0}_{1}", value.ToID(), typeName);
	}
}
