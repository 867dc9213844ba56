/*
 * Serializable pairing of a localization ID with its loaded text and a casing rule;
 * LocalizedTextFormatted applies the rule on every read and returns null or empty text unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class LocalizedString
{
	public enum StringFormats
	{
		Default,
		ToLower,
		ToUpper,
		StartWithCapital
	}

	[SerializeField] private StringFormats stringFormat = StringFormats.Default;
	[SerializeField] private string id = string.Empty;
	[SerializeField] private string localizedText = string.Empty;

	public string ID
	{
		get { return id; }
		set { id = value; }
	} 
	public string LocalizedText
	{
		get { return localizedText; }
		set { localizedText = value; }
	}
	public StringFormats StringFormat
	{
		get { return stringFormat; }
		set { stringFormat = value; }
	}
	public string LocalizedTextFormatted
	{
		get
		{
			if (string.IsNullOrEmpty(localizedText))
				return localizedText;

			switch (stringFormat)
			{
				case StringFormats.ToLower:
					return localizedText.ToLower();

				case StringFormats.ToUpper:
					return localizedText.ToUpper();

				case StringFormats.StartWithCapital:
					// Only the first character is upper-cased and the rest lowered, so "gOOD
					// mORNING" becomes "Good morning".
					return localizedText[0].ToString().ToUpper() + localizedText.Substring(1).ToLower();

				default:
					return localizedText;
			}
		}
	}
}
