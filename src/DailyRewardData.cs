using System;
using System.Collections;
using Prime31;
using UnityEngine;

/// <summary>
/// The <see cref="DailyRewardData"/> class.
/// </summary>
[Serializable]
public class DailyRewardData : SavableHashtable
{
	/// <summary>
	/// The reward types.
	/// </summary>
	public enum RewardTypes
	{
		Reward,
		UnlockTheme
	}
	
	/// <summary>
	/// The id.
	/// </summary>
	[SerializeField]
	private string id = string.Empty;
	
	/// <summary>
	/// The reward.
	/// </summary>
	[SerializeField]
	private Reward reward = new Reward();
	
	/// <summary>
	/// The is repeatable.
	/// </summary>
	[SerializeField]
	private bool isRepeatable;
	
	/// <summary>
	/// The type.
	/// </summary>
	private RewardTypes type;
	
	/// <summary>
	/// The theme.
	/// </summary>
	private ItemInformationData.Themes theme;
	
	/// <summary>
	/// The daily reward.
	/// </summary>
	private DailyReward dailyReward;

	/// <summary>
	/// The big reward.
	/// </summary>
	private bool isBigReward;
	
	/// <summary>
	/// The has been active.
	/// </summary>
	private bool hasBeenActive;
	
	/// <summary>
	/// The is rewarded.
	/// </summary>
	private bool isRewarded;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DailyRewardData"/> class.
	/// </summary>
	public DailyRewardData()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DailyRewardData"/> class.
	/// </summary>
	/// <param name="_theme">Theme.</param>
	public DailyRewardData(ItemInformationData.Themes _theme)
	{
		theme = _theme;
		// Theme rewards use the upper-case theme name as ID, which is what save matching in
		// DailyReward relies on.
		id = theme.ToString().ToUpper();
		type = RewardTypes.UnlockTheme;
	}
	
	/// <summary>
	/// Gets or sets the id.
	/// </summary>
	/// <value>The id.</value>
	public string ID
	{
		get
		{
			return id;
		}
		
		set
		{
			id = value;
		}
	}
	
	/// <summary>
	/// Gets the reward.
	/// </summary>
	/// <value>The reward.</value>
	public Reward Reward
	{
		get
		{
			return reward;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this instance is repeatable.
	/// </summary>
	/// <value><c>true</c> if this instance is repeatable; otherwise, <c>false</c>.</value>
	public bool IsRepeatable
	{
		get
		{
			return isRepeatable;
		}
		
		set
		{
			isRepeatable = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the type.
	/// </summary>
	/// <value>The type.</value>
	public RewardTypes Type
	{
		get
		{
			return type;
		}
		
		set
		{
			type = value;
		}
	}

	/// <summary>
	/// Gets or sets the theme.
	/// </summary>
	/// <value>The theme.</value>
	public ItemInformationData.Themes Theme
	{
		get
		{
			return theme;
		}
		
		set
		{
			theme = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the daily reward.
	/// </summary>
	/// <value>The daily reward.</value>
	public DailyReward DailyReward
	{
		get
		{
			return dailyReward;
		}
		
		set
		{
			dailyReward = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this instance is big reward.
	/// </summary>
	/// <value><c>true</c> if this instance is big reward; otherwise, <c>false</c>.</value>
	public bool IsBigReward
	{
		get
		{
			return isBigReward;
		}
		
		set
		{
			isBigReward = value;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this instance has been active.
	/// </summary>
	/// <value><c>true</c> if this instance has been active; otherwise, <c>false</c>.</value>
	public bool HasBeenActive
	{
		get
		{
			return hasBeenActive;
		}
		
		set
		{
			hasBeenActive = value;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is rewarded.
	/// </summary>
	/// <value><c>true</c> if this instance is rewarded; otherwise, <c>false</c>.</value>
	public bool IsRewarded
	{
		get
		{
			return isRewarded;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is unlockable.
	/// </summary>
	/// <value><c>true</c> if this instance is unlockable; otherwise, <c>false</c>.</value>
	public bool IsUnlockable
	{
		get
		{
			// Asks the theme event manager each time, so the result can change while the game
			// runs.
			return type == RewardTypes.UnlockTheme && Manager<ThemeEventManager>.Instance.GetEvent(theme).IsUnlockable;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is available.
	/// </summary>
	/// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
	public bool IsAvailable
	{
		get
		{
			// A reward is offered if it can still be given (repeatable, or never active) and is
			// either a plain reward or a theme that can currently be unlocked.
			return (isRepeatable || !hasBeenActive) && (type == RewardTypes.Reward || IsUnlockable);
		}
	}

	/// <summary>
	/// Handles the reward.
	/// </summary>
	public void HandleReward()
	{
		switch (type)
		{
		case RewardTypes.Reward:
			// Only plain rewards set isRewarded; theme unlocks never do, so GetData never saves
			// them.
			isRewarded = true;
			reward.HandleReward();
			break;
		case RewardTypes.UnlockTheme:
			Manager<ThemeEventManager>.Instance.UnlockTheme(theme);
			break;
		}
	}
	
	/// <summary>
	/// Sets the data.
	/// </summary>
	protected override void SetData()
	{
		// Loading any saved entry marks it both active and rewarded, which takes non-repeatable
		// ones out of the available pool.
		Debug.Log("SET: " + id);
		hasBeenActive = true;
		isRewarded = true;
	}
	
	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	public override Hashtable GetData()
	{
		// Only non-repeatable rewards already granted are written; null tells DailyReward to skip
		// the entry.
		if (!isRepeatable && isRewarded)
		{
			saveData.Set("ID", id);
			return base.GetData();
		}
		
		return null;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		reward.Clear();
		// After this, Reward is null and HandleReward would fail for plain rewards.
		reward = null;
	}
}
