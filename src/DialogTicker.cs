/*
 * Types a string into a UILabel one character at a time using a coroutine. Initialize must be
 * called with the label before StartTicker. StopTicker ends typing early by showing the full text.
 * Complete turns true once all characters are shown, whether by the ticker or by StopTicker.
 */
using UnityEngine;
using System.Collections;

public class DialogTicker : MonoBehaviour
{
	private UILabel tickerLabel;

	private int currentLetterCount;
	private int targetLetterCount;
	private string targetText = string.Empty;
	private bool complete;
	/// <summary>
	/// Seconds between characters, roughly 30 characters per second.
	/// </summary>
	private float letterTime = 0.033f;

	public bool Complete { get { return complete; } }

	public void Initialize(UILabel _tickerLabel)
	{
		tickerLabel = _tickerLabel;
	}

	public void StartTicker(string _targetText)
	{
		targetText = _targetText;

		currentLetterCount = 0;

		targetLetterCount = targetText.Length;

		tickerLabel.text = string.Empty;

		complete = false;

		// Started by name so that StopTicker can stop it with StopCoroutine("HandleTicker").
		StartCoroutine("HandleTicker");
	}

	public void StopTicker()
	{
		if (currentLetterCount != targetLetterCount)
		{
			StopCoroutine("HandleTicker");
			tickerLabel.text = targetText;
			currentLetterCount = targetLetterCount;
		}

		complete = true;
	}

	IEnumerator HandleTicker()
	{
		while (currentLetterCount < targetLetterCount)
		{
			tickerLabel.text += targetText[currentLetterCount];
			currentLetterCount++;

			if (currentLetterCount == targetLetterCount)
			{
				// On the last character the counts are equal, so StopTicker only sets complete.
				StopTicker();
			}
            else
            {
			    yield return new WaitForSeconds(letterTime);
            }
		}
	}
}
