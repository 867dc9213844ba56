using System.Globalization;

/// <summary>
/// Extension methods for text.
/// </summary>
public static class StringExtensions
{
	/// <summary>
	/// English words that are the same in the plural.
	/// </summary>
	private static readonly string[] unchangedPlurals = { "fish", "sheep", "deer", "miscellaneous" };

	/// <summary>
	/// Gets the English plural of a word: "tree" gives "trees", "butterfly" gives "butterflies",
	/// "seedbox" gives "seedboxes", and "fish" stays "fish".
	/// </summary>
	public static string Pluralize(this string word)
	{
		if (string.IsNullOrEmpty(word))
			return word;

		string lower = word.ToLowerInvariant();
		foreach (string unchanged in unchangedPlurals)
		{
			if (lower.EndsWith(unchanged))
				return word;
		}

		if (lower.Length > 1 && lower.EndsWith("y") && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
			return word.Substring(0, word.Length - 1) + "ies";

		if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
			return word + "es";

		return word + "s";
	}

	/// <summary>
	/// Breaks the text into the lines the label would show it in, so that a ticker writing it out
	/// letter by letter never moves a word to the next line halfway.
	/// </summary>
	/// <param name="text">
	///		The text.
	/// </param>
	/// <param name="label">
	///		The label whose width, font and line limit decide the breaks.
	/// </param>
	/// <returns>
	///		The text with line breaks where the label wraps it.
	/// </returns>
	public static string WordWrap(this string text, UILabel label)
	{
		if (string.IsNullOrEmpty(text) || label == null)
			return text;

		string wrapped;
		label.Wrap(text, out wrapped);
		return wrapped;
	}

	/// <summary>
	/// Reads the text as a whole number.
	/// </summary>
	/// <returns>
	///		The number; the fallback when the text is empty or not a whole number.
	/// </returns>
	public static int Parse(this string text, int fallback)
	{
		int value;
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}

	/// <summary>
	/// Reads the text as a number.
	/// </summary>
	/// <returns>
	///		The number; the fallback when the text is empty or not a number.
	/// </returns>
	public static double Parse(this string text, double fallback)
	{
		double value;
		return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}
}
