// Stands in for NGUI's UILabel: keeps the text, wraps it and measures it with a fixed-pitch font.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A widget that prints text. Glyphs are measured as half the font size wide, markup takes no
/// room, and lines wrap at the widget's width on word boundaries.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 16;
	[SerializeField] private int mSpacingY = 0;
	[SerializeField] private int mMaxLineCount = 0;

	/// <summary>
	/// The text, NGUI markup included; null is kept as an empty string.
	/// </summary>
	public string text
	{
		get { return this.mText; }
		set { this.mText = value ?? ""; }
	}

	/// <summary>
	/// Size of the text as printed, without markup, in the label's local units.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			List<string> lines = this.WrapLines(this.mText);
			if (lines.Count == 0)
			{
				return Vector2.zero;
			}
			int longest = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				longest = Mathf.Max(longest, NGUIText.StripSymbols(lines[i]).Length);
			}
			return new Vector2(longest * this.GlyphWidth, lines.Count * this.mFontSize + (lines.Count - 1) * this.mSpacingY);
		}
	}

	/// <summary>
	/// Breaks the text into the lines this label prints it in. With a line limit set, only the
	/// lines within it are kept and the result is false when some were cut.
	/// </summary>
	public bool Wrap(string text, out string final)
	{
		List<string> lines = this.WrapLines(text);
		bool fits = this.mMaxLineCount <= 0 || lines.Count <= this.mMaxLineCount;
		if (!fits)
		{
			lines.RemoveRange(this.mMaxLineCount, lines.Count - this.mMaxLineCount);
		}
		final = string.Join("\n", lines);
		return fits;
	}

	private float GlyphWidth
	{
		get { return this.mFontSize * 0.5f; }
	}

	private List<string> WrapLines(string text)
	{
		List<string> lines = new List<string>();
		if (string.IsNullOrEmpty(text))
		{
			return lines;
		}
		int perLine = Mathf.Max(1, Mathf.FloorToInt(this.mWidth / this.GlyphWidth));
		foreach (string paragraph in text.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length == 0 || NGUIText.StripSymbols(candidate).Length <= perLine)
				{
					line = candidate;
				}
				else
				{
					lines.Add(line);
					line = word;
				}
			}
			lines.Add(line);
		}
		return lines;
	}
}
