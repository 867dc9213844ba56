using UnityEngine;

/// <summary>
/// A countdown of a fixed length in game seconds. A started timer registers itself with the
/// game's TimerSystem, which advances it every frame through Update.
/// </summary>
public class Timer
{
	/// <summary>
	/// The length of the timer in seconds.
	/// </summary>
	private float limit;
	/// <summary>
	/// The seconds counted since the timer was last started from zero.
	/// </summary>
	private float elapsed;
	/// <summary>
	/// If the timer is running.
	/// </summary>
	private bool started;
	/// <summary>
	/// If the timer is in the TimerSystem's list.
	/// </summary>
	private bool registered;

	/// <summary>
	/// Initializes a new, stopped instance of the <see cref="Timer"/> class.
	/// </summary>
	/// <param name="limit">
	///		The length of the timer in seconds.
	/// </param>
	public Timer(float limit)
	{
		this.limit = limit;
	}

	/// <summary>
	/// Gets or sets the length of the timer in seconds. A running timer keeps its elapsed time.
	/// </summary>
	public float Limit
	{
		get { return this.limit; }
		set { this.limit = value; }
	}

	/// <summary>
	/// Gets if the timer is running.
	/// </summary>
	public bool Started
	{
		get { return this.started; }
	}

	/// <summary>
	/// Starts the timer.
	/// </summary>
	/// <param name="restart">
	///		True to count from zero even when the timer is already running; false to let a running
	///		timer go on. A stopped timer always counts from zero.
	/// </param>
	public void Start(bool restart = true)
	{
		if (restart || !this.started)
			this.elapsed = 0f;

		this.started = true;
		this.Register();
	}

	/// <summary>
	/// Stops the timer and takes it out of the TimerSystem.
	/// </summary>
	/// <param name="reset">
	///		True to clear the elapsed time as well; false to keep it, so Complete(false) still
	///		reports a timer that had run out.
	/// </param>
	public void Stop(bool reset = true)
	{
		this.started = false;

		if (reset)
			this.elapsed = 0f;

		if (this.registered)
		{
			TimerSystem timerSystem = GetTimerSystem();
			if (timerSystem != null)
				timerSystem.RemoveTimer(this);
			this.registered = false;
		}
	}

	/// <summary>
	/// Starts the timer again from zero.
	/// </summary>
	public void Reset()
	{
		this.Start(true);
	}

	/// <summary>
	/// Gets if the timer has run its length.
	/// </summary>
	/// <param name="whileStarted">
	///		True to answer true only while the timer is running; false to also count a stopped timer
	///		whose elapsed time was kept.
	/// </param>
	/// <returns>
	///		True if the elapsed time reached the limit; false if not.
	/// </returns>
	public bool Complete(bool whileStarted = false)
	{
		// A timer started before the TimerSystem existed joins it now.
		if (this.started)
			this.Register();

		return (this.started || !whileStarted) && this.elapsed >= this.limit;
	}

	/// <summary>
	/// Advances a running timer by the frame's time. Called by the TimerSystem every frame.
	/// </summary>
	public void Update()
	{
		if (this.started)
			this.elapsed += Time.deltaTime;
	}

	/// <summary>
	/// Adds the timer to the TimerSystem once.
	/// </summary>
	private void Register()
	{
		if (this.registered)
			return;

		TimerSystem timerSystem = GetTimerSystem();
		if (timerSystem != null)
		{
			timerSystem.AddTimer(this);
			this.registered = true;
		}
	}

	/// <summary>
	/// Gets the game's timer system, or null before the game manager has created it.
	/// </summary>
	private static TimerSystem GetTimerSystem()
	{
		GameManager gameManager = Manager<GameManager>.Instance;
		return gameManager != null ? gameManager.TimerSystem : null;
	}
}
