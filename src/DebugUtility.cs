using UnityEngine;

/// <summary>
/// Debugging helpers: measures how long a step takes and writes it to the log.
/// </summary>
public static class DebugUtility
{
	/// <summary>
	/// The name of the step being measured.
	/// </summary>
	private static string timerLabel = string.Empty;
	/// <summary>
	/// Measures the real time of the step.
	/// </summary>
	private static readonly System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

	/// <summary>
	/// Starts measuring a step, replacing any measurement still running.
	/// </summary>
	/// <param name="label">
	///		The name of the step, written in the log line.
	/// </param>
	public static void StartTimer(string label)
	{
		timerLabel = label;
		stopwatch.Reset();
		stopwatch.Start();
	}

	/// <summary>
	/// Stops measuring and logs the step's name with the milliseconds it took.
	/// </summary>
	public static void StopTimer()
	{
		if (!stopwatch.IsRunning)
			return;

		stopwatch.Stop();
		Debug.Log(string.Format("{0}: {1} ms", timerLabel, stopwatch.ElapsedMilliseconds));
	}
}
