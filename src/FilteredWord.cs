using System;
using UnityEngine;

/// <summary>
/// A word the chat's WordFilter masks, either as a whole word or wherever it appears.
/// </summary>
[Serializable]
public class FilteredWord
{
	[SerializeField]
	private string word = string.Empty;
	[SerializeField]
	private bool partialMatch = false;

	/// <summary>
	/// The word to mask.
	/// </summary>
	public string Word { get { return this.word; } }

	/// <summary>
	/// True to mask the word inside longer words too; false to mask whole words only.
	/// </summary>
	public bool PartialMatch { get { return this.partialMatch; } }
}
