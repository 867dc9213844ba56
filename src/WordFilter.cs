/*
 * Masks listed words in chat text with replacementText. Initialize compiles the words into one
 * whole-word regex and one match-anywhere regex, both case-insensitive. Process runs the partial
 * regex and then the whole-word one, and ContainsBadLanguage tests both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class WordFilter : BaseClass 
{
	[SerializeField]
	private int numberOfWords = 1;
	[SerializeField]
	private List<FilteredWord> filteredWords = new List<FilteredWord>();
	[SerializeField]
	private string replacementText = "****";

	private Regex fullFilterRegex;
	private Regex partialFilterRegex;

	public override void Initialize ()
	{
		base.Initialize ();

		List<string> fullFilterWords = new List<string>();
		List<string> partialFilterWords = new List<string>();

		foreach( FilteredWord fw in this.filteredWords )
		{
			// Letters are joined by \s*, so "bad" becomes b\s*a\s*d and also matches "b a d".
			string letterChecking = string.Join("\\s*", GetLetters(fw.Word));
			
			if( fw.PartialMatch )
			{
				partialFilterWords.Add (letterChecking);
			}
			else
			{
				fullFilterWords.Add (letterChecking);
			}
		}

		if( fullFilterWords.IsFilled() )
		{
			// The \b anchors require word boundaries, so "bad" is caught in "so bad" but not in
			// "badge".
			fullFilterRegex = new Regex("\\b(" + string.Join("|", fullFilterWords.ToArray()) + ")\\b", RegexOptions.IgnoreCase);
			Debug.LogWarning (fullFilterRegex);
		}

		if( partialFilterWords.IsFilled() )
		{
			partialFilterRegex = new Regex("(" + string.Join("|", partialFilterWords.ToArray()) + ")", RegexOptions.IgnoreCase);
		}
	}

	private string[] GetLetters(string word)
	{
		char[] chars = word.ToCharArray();
		string[] result = new string[chars.Length];

		for( int i = 0; i < chars.Length; i++)
		{
			result[i] = chars[i].ToString();
		}

		return result;
	}

	public string Process(string text)
	{
		text = Filter(text, partialFilterRegex);
		text = Filter(text, fullFilterRegex);
		return text;
	}

	public bool ContainsBadLanguage(string text)
	{
		return (partialFilterRegex != null && partialFilterRegex.IsMatch(text)) || (fullFilterRegex != null && fullFilterRegex.IsMatch(text));
	}

	private string Filter(string text, Regex regex)
	{
		// When a kind of word has no entries, its regex stays null and the text passes through
		// unchanged.
		if( regex == null )
		{
			return text;
		}

		// Each whole match, spaces included, becomes one replacementText. With the default, "b a d
		// day" gives "**** day".
		text = regex.Replace (text, (match) => {
			return replacementText;
		});

		return text;
	}
}
