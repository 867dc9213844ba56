// Stands in for NGUI's NGUIText: its colour and style markup.
using UnityEngine;

/// <summary>
/// NGUI's text markup: [RRGGBB] and [RRGGBBAA] colours, [-] to end one, [b] [i] [u] [s] [c]
/// [sub] [sup] [url=...] and their closing tags.
/// </summary>
public static class NGUIText
{
	/// <summary>
	/// The text without its markup; null stays null.
	/// </summary>
	public static string StripSymbols(string text)
	{
		if (text == null)
		{
			return null;
		}
		for (int i = 0; i < text.Length;)
		{
			int length = text[i] == '[' ? SymbolLength(text, i) : 0;
			if (length > 0)
			{
				text = text.Remove(i, length);
			}
			else
			{
				++i;
			}
		}
		return text;
	}

	/// <summary>
	/// The colour as six upper-case hex digits, RRGGBB, for use in [RRGGBB] markup.
	/// </summary>
	public static string EncodeColor(Color c)
	{
		int r = Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, 255);
		int g = Mathf.Clamp(Mathf.RoundToInt(c.g * 255f), 0, 255);
		int b = Mathf.Clamp(Mathf.RoundToInt(c.b * 255f), 0, 255);
		return ((r << 16) | (g << 8) | b).ToString("X6");
	}

	private static int SymbolLength(string text, int index)
	{
		string[] tags = { "[-]", "[b]", "[i]", "[u]", "[s]", "[c]", "[/b]", "[/i]", "[/u]", "[/s]", "[/c]", "[sub]", "[sup]", "[/sub]", "[/sup]", "[/url]" };
		foreach (string tag in tags)
		{
			if (string.CompareOrdinal(text, index, tag, 0, tag.Length) == 0)
			{
				return tag.Length;
			}
		}
		if (string.CompareOrdinal(text, index, "[url=", 0, 5) == 0)
		{
			int close = text.IndexOf(']', index + 5);
			return close < 0 ? 0 : close - index + 1;
		}
		if (IsColorTag(text, index, 6))
		{
			return 8;
		}
		if (IsColorTag(text, index, 8))
		{
			return 10;
		}
		return 0;
	}

	private static bool IsColorTag(string text, int index, int digits)
	{
		if (index + digits + 1 >= text.Length || text[index + digits + 1] != ']')
		{
			return false;
		}
		for (int i = index + 1; i <= index + digits; i++)
		{
			if (!System.Uri.IsHexDigit(text[i]))
			{
				return false;
			}
		}
		return true;
	}
}
