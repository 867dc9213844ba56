/*
 * A timed event that lasts duration seconds. Progress is the sum of three parts: baseElapsed, the
 * seconds from the stored date to now according to TimeData; the real time since initTime; and
 * enhanced, the seconds added by speed-ups. Update must be called regularly, and it advances only
 * while the game is connected and the event is unfinished. Update completes the event once elapsed
 * reaches duration. The Enhance methods charge speed-ups, a rewarded ad, pearls or gems and add
 * seconds to enhanced, then save the game and notify the event manager. GetData writes the date,
 * duration and optional fields.
 */
using UnityEngine;
using System.Collections;

public class TimeEvent : GameEvent
{
	public enum TimeEventTypes
	{
		Evolve,
		RegenerateStamina,
		SpawnFruit,
		Upgrade,
        Banking,
        StarterPack
	}

	private TimeEventTypes timeEventType;
	protected int duration;
	protected float baseElapsed;
	protected float initTime;
	protected float elapsed;
	protected float enhanced;
	protected EnhancersProgressBarFloater enhancersProgressBarFloater;
	protected string date = string.Empty;
	protected bool isActive = true;

	public TimeEvent(string _date, int _duration)
	{
		date = _date;
		// With the instant-evolve build profile the duration is 0, so the first connected Update
		// completes the event.
		duration = BuildProfile.Instance.InstantEvolve ? 0 : _duration;
		GameEventType = GameEventTypes.TimeEvent;

		// initTime marks the moment baseElapsed is measured from the date, so the two parts do not
		// overlap.
		initTime = Time.realtimeSinceStartup;
		UpdateBaseElapsed();
	}

	public TimeEventTypes TimeEventType { get { return timeEventType; } }
	/// <summary>
	/// Changing the date recomputes baseElapsed straight away.
	/// </summary>
	public string Date { set { date = value; UpdateBaseElapsed(); } }
	public int Duration { get { return duration; } set { duration = value; } }
	public bool IsActive { get { return isActive; } set { isActive = value; } }
	public EnhancersProgressBarFloater EnhancersProgressBarFloater { get { return enhancersProgressBarFloater; } }
    /// <summary>
    /// Example: with duration 60 and elapsed 10.2, ceil gives 11 and TimeLeft is 49. Once complete,
    /// elapsed is clamped to duration, so TimeLeft is 0.
    /// </summary>
    public int TimeLeft { get { return duration - Mathf.CeilToInt(elapsed); } }
    public string TimeFormatted { get { return TimeLeft.ToTime(true); } }

	public void UpdateBaseElapsed()
	{
		// Inactive events keep their earlier baseElapsed.
		if (!string.IsNullOrEmpty(date) && isActive)
		{
			baseElapsed = TimeData.GetSecondsElapsed(date, TimeData.DateAndTime);
		}
	}

	/// <summary>
	/// Re-syncs both time parts after a reconnect, whether or not the event is active.
	/// </summary>
	public void HandleReconnect()
	{
		baseElapsed = TimeData.GetSecondsElapsed(date, TimeData.DateAndTime);
		initTime = Time.realtimeSinceStartup;
	}

	public virtual void SetEvent(TimeEventTypes timeEventType, params Entity[] entities)
	{
		this.timeEventType = timeEventType;

		if (Manager<TutorialManager>.Instance.IsTutorialActive == true)
		{
			Manager<TutorialManager>.Instance.SetEvent(entities);
		}
	}

	protected void InitializeProgressBar(Entity entity)
	{
		// enhancersProgressBarFloater stays null if the floater returned is not an
		// EnhancersProgressBarFloater, and then no bar is linked.
		enhancersProgressBarFloater = entity.FloaterData.Add(FloaterObjects.FloaterTypes.EnhancersProgressBarFloater, "ENHANCERSPROGRESSBAR", ButtonFloater.ButtonFloaterTypes.Action, false, false) as EnhancersProgressBarFloater;

		if (enhancersProgressBarFloater != null)
		{
			enhancersProgressBarFloater.TimeEvent = this;
			UpdateProgressBar();
		}
	}

	public virtual void HandleComplete()
	{
		// Runs only once. It completes automatically when clearOnComplete is set, and otherwise
		// leaves the progress bar to show completion.
		if (complete == false)
		{
			complete = true;

			if (clearOnComplete == true)
			{
				AutomaticComplete();
			}
			else if (enhancersProgressBarFloater != null)
			{
				enhancersProgressBarFloater.HandleComplete();
			}
		}
	}

	public virtual void AutomaticComplete()
	{
	}

	public virtual void ManualComplete()
	{
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ManualComplete, this);
	}

	public virtual void HandleLevelUp()
	{
	}

	public void Start()
	{
		// Stamps the current date and realtime only when the event was inactive.
		if (isActive == false)
		{
			isActive = true;
			date = TimeData.DateAndTime;
			initTime = Time.realtimeSinceStartup;
		}
	}

	public void Reset()
	{
		baseElapsed = 0f;
		initTime = Time.realtimeSinceStartup;
	}

	public override void Update(bool isEnhanced = false)
	{
		if (complete == false && Manager<ConnectionManager>.Instance.IsConnected == true)
		{
			// While inactive, each Update resets the timer, so only enhanced seconds count.
			if (isActive == false)
			{
				Reset();
			}

			elapsed = baseElapsed + (Time.realtimeSinceStartup - initTime) + enhanced;

			UpdateProgressBar();

			if (elapsed >= duration)
			{
				// An enhanced completion forces clearOnComplete on, so HandleComplete takes the
				// automatic path.
				if (isEnhanced == true)
				{
					clearOnComplete = true;
				}

				HandleComplete();
				elapsed = duration;
			}
		}
	}

	public virtual void UpdateProgressBar()
	{
		if (enhancersProgressBarFloater != null)
		{
			enhancersProgressBarFloater.UpdateTime(Mathf.CeilToInt(elapsed), duration);
		}
	}

	public virtual void EnhanceWithSpeedUps()
	{
		int speedUpsCost = SpeedUpsRequired(true);

		if (speedUpsCost <= Constants.REWARDED_VIDEO_SPEEDUPS && Manager<AdvertisementManager>.Instance.HasRewardedVideo(true, true, true) == true)
		{
			// Duration + 1 seconds is captured before the ad, so the reward added in the callback
			// covers the whole duration.
			float cachedDuration = this.Duration + 1;

			Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, () => 
			{
                Enhance(cachedDuration, false);
			});

			Manager<AnalyticsManager>.Instance.EnhanceProgress("Ads", System.Enum.GetName(typeof(TimeEventTypes), this.timeEventType));
		}
		else
		{
			int amountOwned = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount;
			int amountToUse = amountOwned.Max(speedUpsCost).Min(1);
			// The fraction of the cost being paid scales the remaining time; for example, paying 2
			// of a cost of 4 with TimeLeft 100 adds 100 × 0.5 + 1 = 51 seconds.
			float secondsDecay = (float)amountToUse / (float)speedUpsCost;

			// Time is added only if the currency transaction succeeds.
			if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.SpeedUps, amountToUse) == true)
			{
				Enhance(TimeLeft * secondsDecay + 1f, false);

                Manager<AnalyticsManager>.Instance.EnhanceProgress("Speedups", System.Enum.GetName(typeof(TimeEventTypes), this.timeEventType));
            }
		}
	}

	public virtual void EnhanceWithPearls()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Pearls, PearlsRequired(true)) == true)
		{
			Enhance(duration, false);

            Manager<AnalyticsManager>.Instance.EnhanceProgress("Pearls", System.Enum.GetName(typeof(TimeEventTypes), this.timeEventType));
        }
	}

	public virtual void EnhanceWithGems()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Gems, GemsRequired(true)) == true)
		{
			Enhance(duration, false);

            Manager<AnalyticsManager>.Instance.EnhanceProgress("Gems", System.Enum.GetName(typeof(TimeEventTypes), this.timeEventType));
        }
	}

	/// <summary>
	/// Seconds accumulate. fromData true skips the save and the event-manager update, so restoring
	/// saved data has no side effects.
	/// </summary>
	public void Enhance(float _enhanced, bool fromData = false)
	{
		enhanced += _enhanced;

		if (fromData == false)
		{
			HandleData.SaveGame();
			Manager<EventManager>.Instance.UpdateEvent(this, true);;
		}
	}

	/// <summary>
	/// The base costs are zero; subclasses override them.
	/// </summary>
	public virtual int SpeedUpsRequired(bool processed = false)
	{
		return 0;
	}

	public virtual int PearlsRequired(bool processed = false)
	{
		return 0;
	}

	public virtual int GemsRequired(bool processed = false)
	{
		return 0;
	}

	/// <summary>
	/// The stage's full cost, or when processed the share of it for the time still left.
	/// </summary>
	protected int ProcessCost(int cost, bool processed)
	{
		if (!processed)
		{
			return cost;
		}
		// Example: cost 10, duration 60 and TimeLeft 15 give ceil(150 / 60) = 3. A negative
		// TimeLeft counts as 0, and a zero duration costs 0.
		return duration > 0 ? Mathf.CeilToInt(cost * Mathf.Max(0, TimeLeft) / (float)duration) : 0;
	}

	public override void Clear()
	{
		if (enhancersProgressBarFloater != null)
		{
			// Removes the floater from its entity so that no progress bar outlives the event.
			enhancersProgressBarFloater.Entity.FloaterData.Remove(enhancersProgressBarFloater.ID, true);
			enhancersProgressBarFloater = null;
		}

		base.Clear();
	}

	public override Hashtable GetData()
	{
		// The base call writes the ID into saveData, which is then extended and returned.
		base.GetData();

		saveData.Set("Date", date);
		saveData.Set("Duration", duration);
		// Optional fields are passed with a condition: IsActive when false, Type when not the
		// first member, and Enhanced when positive.
		saveData.SetIf("IsActive", isActive, !isActive);
		saveData.SetIf("Type", (int)timeEventType, (int)timeEventType > 0);
		saveData.SetIf("Enhanced", enhanced, enhanced > 0);

		return saveData;
	}
}
