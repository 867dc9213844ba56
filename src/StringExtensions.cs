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

	/// <summary>
	/// Puts the NPCs' names in the text: an NPC's type in brackets, e.g. "[Moose]", becomes that
	/// NPC's localized display name.
	/// </summary>
	public static string ProcessNPCs(this string text)
	{
		if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0)
			return text;

		foreach (string npcType in Manager<GameManager>.Instance.NPCsByString.Keys)
		{
			if (text.Contains("[" + npcType + "]"))
				text = text.Replace("[" + npcType + "]", Manager<GameManager>.Instance.NPCsByString[npcType].LocalizedDisplayName);
		}

		return text;
	}

	/// <summary>
	/// Puts a dynamic quest's rolled objectives in the text. For the first objective "[i]" becomes
	/// the amount, "[target]" what is asked for (singular or plural to match the amount) and
	/// "[npc]" whom it goes to; a later objective adds its number: "[i2]", "[target2]", "[npc2]".
	/// Text without a dynamic quest stays as it is.
	/// </summary>
	public static string ProcessDynamicQuest(this string text, DynamicQuest dynamicQuest)
	{
		if (string.IsNullOrEmpty(text) || dynamicQuest == null || dynamicQuest.Quest == null || text.IndexOf('[') < 0)
			return text;

		for (int i = 0; i < dynamicQuest.Objectives.Count && i < dynamicQuest.Quest.Objectives.Count; i++)
		{
			string number = i == 0 ? string.Empty : (i + 1).ToString();
			int amount = dynamicQuest.Quest.Objectives[i].Amount;

			text = text.Replace("[i" + number + "]", amount.ToString());
			if (text.Contains("[target" + number + "]"))
				text = text.Replace("[target" + number + "]", amount == 1 ? dynamicQuest.Objectives[i].TargetID() : dynamicQuest.Objectives[i].TargetPlural());
			if (text.Contains("[npc" + number + "]"))
				text = text.Replace("[npc" + number + "]", dynamicQuest.Objectives[i].TargetNPC());
		}

		return text;
	}

	/// <summary>
	/// Puts a starter pack's contents and prices in the text: "[gems]", "[pearls]" and
	/// "[speedUps]" become the amounts its reward gives, "[price]" and "[previousPrice]" the prices
	/// of its current and previous tier.
	/// </summary>
	public static string ProcessStarterPack(this string text, StarterPack starterPack)
	{
		if (string.IsNullOrEmpty(text) || starterPack == null || text.IndexOf('[') < 0)
			return text;

		text = text.Replace("[gems]", starterPack.Reward.GemRewardProcessed.ToString());
		text = text.Replace("[pearls]", starterPack.Reward.PearlReward.ToString());
		text = text.Replace("[speedUps]", starterPack.Reward.SpeedUpReward.ToString());
		if (starterPack.CurrentPurchase != null)
			text = text.Replace("[price]", starterPack.CurrentPurchase.Price);
		if (starterPack.PreviousPurchase != null)
			text = text.Replace("[previousPrice]", starterPack.PreviousPurchase.Price);

		return text;
	}

	/// <summary>
	/// Gets whether the text can be sent as a chat message: it holds more than white space. Bad
	/// language does not make it invalid; the chat's WordFilter masks it when it is sent.
	/// </summary>
	public static bool IsValidMessage(this string text)
	{
		return !string.IsNullOrEmpty(text) && text.Trim().Length > 0;
	}
}
