/*
 * Tracks the player's XP against a list of levels, each adding its own RequiredXP, so level bounds
 * are running sums. SetData loads XP, and SetLevel walks the list once to place the level. After
 * that, AddXP only raises XP, and HandleLevelUp advances one level at a time with a popup for
 * each.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LevelManager : Manager<LevelManager>
{
	public List<LevelData> data = new List<LevelData>();

	/// <summary>
	/// Zero-based index into data; previousXP and requiredXP are the running totals at the start
	/// and end of this level.
	/// </summary>
	private int level = 0;
	private int xp = 0;
	private int previousXP = 0;
	private int requiredXP = 0;

	public int Level
	{
		get
		{
			return level == 0 ? 1 : level;
		}
	}
	public int XP
	{
		get
		{
			return xp;
		}
	}
	public int XPNeeded
	{
		get
		{
			return requiredXP - xp;
		}
	}
	public bool ReachedCap
	{
		get
		{
			return level == data.Count - 1;
		}
	}
	public bool LevelComplete
	{
		get
		{
			return xp >= requiredXP;
		}
	}

	public override void Initialize()
	{
		base.Initialize();

		if (!BuildProfile.Instance.PearlsActive)
		{
			data.HandleAction(l => {
				l.Reward.PearlReward = 0;
			});
		}
	}

	public float XPPercentage(int _xp = 0)
	{
		// With previousXP 100, requiredXP 250 and xp 175, the result is 75 / 150 = 0.5. A _xp of 0
		// or less uses the stored xp.
		return ReachedCap ? 1 : (float)((_xp > 0 ? _xp : xp) - previousXP) / (float)(requiredXP - previousXP);
	}
	public void AddLevel(int index)
	{
		data.Insert(index, new LevelData());
	}
	public void RemoveLevel(int index)
	{
		data.RemoveAt(index);
	}
	public void AddXP(int _xp, bool handleAnimation = true, bool ignoreTutorial = false)
	{
		if (_xp <= 0) 
			return;

		if (!Manager<TutorialManager>.Instance.IntroTutorial || ignoreTutorial)
		{
			if (Manager<MenuManager>.Instance.InGameMenu.Enabled && handleAnimation)
				((XPAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.XPAnimation)).StartAnimation(xp, _xp);

			xp += _xp;
			
			Manager<NotificationManager>.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.Levelup, 172800);
			
			if (!handleAnimation)
				Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0f);

			Manager<AudioManager>.Instance.PlayQueue("xp");
		}
	}
	public void HandleLevelUp()
	{
		if (!ReachedCap && LevelComplete)
		{
			((LevelUpPopup)Manager<MenuManager>.Instance.Get<Popup>("LevelUpPopup")).UpdateLevel(data[level], level + 1);
			Manager<MenuManager>.Instance.Set<Popup>("LevelUpPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			
			level++;

			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Level);

			previousXP = requiredXP;
			requiredXP += data[level].RequiredXP;

			Manager<AnalyticsManager>.Instance.LevelUp();

			Manager<StarterPackManager>.Instance.UpdateStarterPacks();

			// Recursion repeats the step while XP still covers the next bound, so one large gain
			// can raise several levels; it stops at the cap.
			HandleLevelUp();
			
			Manager<AudioManager>.Instance.Play("levelup");
		}
	}

	/// <summary>
	/// Returns the first index whose running total exceeds _xp, or data.Count when _xp covers every
	/// level. RequiredXP values 100, 200, 300 with _xp 250 give 1.
	/// </summary>
	public int GetLevelFromXP(int _xp)
	{
		int i = 0;
		int _previous = 0;
		int _requiredXP = 0;

		for (; i < data.Count; i++)
		{
			_previous = _requiredXP;
			_requiredXP += data[i].RequiredXP;

			if (_xp < _requiredXP)
				break;
		}

		return i;
	}
	public void SetLevel()
	{
		// Adds onto the current totals, so both must still be zero, as they are after a fresh
		// load.
		for (int i = 0; i < data.Count; i++)
		{
			level = i;
			
			previousXP = requiredXP;
			requiredXP += data[i].RequiredXP;
			
			if (!LevelComplete) 
				break;
		}

		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateLevel();
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0f);
	}
	public void HandleRewards(LevelData _level)
	{
		_level.Reward.HandleReward();
		Manager<EventManager>.Instance.HandleLevelUp();
	}

	protected override void SetData()
	{
		xp = HandleData.StringToInt(0, saveData.Get("XP"));
		SetLevel();
	}
	public override void GetData(Hashtable data)
	{
		saveData.Set("XP", xp);
		base.GetData(data);
	}
}
