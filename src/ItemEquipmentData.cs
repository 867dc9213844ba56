/*
 * Holds the serialized settings of an equipment item (the action it performs, upgrade links, XP,
 * stamina, animation and sound) plus runtime state read by IsSuggestable. Derived properties
 * combine these settings. CharacterAction builds an action object by name from the Actions value,
 * XPFormatted scales XP by damage, and HasStamina turns stamina off for subscribers during play.
 * The copy constructor duplicates settings but not runtime fields. Initialize prepares stamina
 * data only when stamina is on, and HandleSound plays the configured sound when it is called with
 * the matching timing.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemEquipmentData : ItemBaseData
{
	#region Field Members

	/// <summary>
	/// Runtime flag, not serialized; IsSuggestable requires it to be false.
	/// </summary>
	private bool equiped;

	[SerializeField]
	private ItemEquipmentData.Actions action;
	[SerializeField]
	private string floaterID = string.Empty;
	[SerializeField]
	private string upgradeID = string.Empty;
	[SerializeField]
	private string requiredEquipmentID = string.Empty;
	[SerializeField]
	private bool isFloaterDraggable;
	[SerializeField]
	private bool upgradable;
	[SerializeField]
	private bool isUpgrade;
	[SerializeField]
	private int actionXP;
	[SerializeField]
	private int damagePerHit = 1;
	[SerializeField]
	private bool usableIndoors;
	[SerializeField]
	private bool disablesRunning;
	[SerializeField]
	private bool stamina;
	[SerializeField]
	private ItemStaminaData staminaData = new ItemStaminaData();
	[SerializeField]
	private ItemEquipmentAnimationData animationData = new ItemEquipmentAnimationData();
	[SerializeField]
	private bool producesSound;
	[SerializeField]
	private string soundId;
	[SerializeField]
	private ItemEquipmentData.PlaySoundAt soundTiming;
	[SerializeField]
	private float soundDelay;

	[SerializeField]
	private bool useIfSuggested = true;

	/// <summary>
	/// Runtime state where -1 means no priority is assigned; IsSuggestable requires 0 or more
	/// together with a non-zero AvailableTarget.
	/// </summary>
	private int priorityIndex = -1;
	/// <summary>
	/// Vector3.zero doubles as no target, so a target lying exactly at the world origin counts as
	/// absent in IsSuggestable.
	/// </summary>
	private Vector3 availableTarget = Vector3.zero;

	[SerializeField]
	private float pathfindingOffset;
	/// <summary>
	/// Cache filled lazily by the CharacterAction getter.
	/// </summary>
	private CharacterAction characterAction;

	#endregion

	#region Properties

	public ItemEquipmentData.Actions Action { get { return action; } set { action = value; } }
	public string FloaterID { get { return floaterID; } set { floaterID = value; } }
	public bool IsFLoaterDraggable { get { return isFloaterDraggable; } set { isFloaterDraggable = value; } }

	public bool Upgradable { get { return upgradable; } set { upgradable = value; } }
	public string UpgradeID { get { return upgradeID; } set { upgradeID = value; } }
	public bool IsUpgrade { get { return isUpgrade; } set { isUpgrade = value; } }
	public string RequiredEquipmentID { get { return requiredEquipmentID; } set { requiredEquipmentID = value; } }
	public int ActionXP { get { return actionXP; } set { actionXP = value; } }
	public bool UsableIndoors { get { return usableIndoors; } set { usableIndoors = value; } }
	public bool DisablesRunning { get { return disablesRunning; } set { disablesRunning = value; } }
	public int DamagePerHit { get { return damagePerHit; } set { damagePerHit = value; } }
	public bool Stamina { get { return stamina; } set { stamina = value; } }
	public ItemStaminaData StaminaData { get { return staminaData; } }
	public ItemEquipmentAnimationData AnimationData { get { return animationData; } }

	public bool ProducesSound { get { return producesSound; } set { producesSound = value; } }
	public string SoundId { get { return soundId; } set { soundId = value; } }
	public ItemEquipmentData.PlaySoundAt SoundTiming { get { return soundTiming; } set { soundTiming = value; } }
	public float SoundDelay { get { return soundDelay; } set { soundDelay = value; } }

	public bool UseIfSuggested { get { return useIfSuggested; } set { useIfSuggested = value; } }

	public float PathfindingOffset { get { return pathfindingOffset; } set { pathfindingOffset = value; } }

	public bool Equiped { get { return equiped; } set { equiped = value; } }
	public int PriorityIndex { get { return priorityIndex; } set { priorityIndex = value; } }
	public Vector3 AvailableTarget { get { return availableTarget; } set { availableTarget = value; } }

	public CharacterAction CharacterAction
	{
		get
		{
			// Built on first access from the class named "Action" plus the enum name, so Digging
			// resolves ActionDigging, which needs a parameterless constructor. If the created
			// object isn't a CharacterAction, the cast gives null and creation is tried again on
			// the next read; None never creates anything and returns null.
			if (this.characterAction == null)
			{
				if(this.action != ItemEquipmentData.Actions.None)
				{
					this.characterAction = Activator.CreateInstance(Type.GetType("Action" + action)) as CharacterAction;
				}
			}
			return this.characterAction;
		}
	}

	/// <summary>
	/// Reads as (isPlaying &amp;&amp; subscribed) ? false : stamina, so subscribers have no stamina
	/// limit during play, while outside play mode the manager is never queried and the serialized
	/// flag is returned.
	/// </summary>
	public bool HasStamina { get { return Application.isPlaying && Manager<SubscriptionManager>.Instance.IsSubscribed ? false : stamina; } }
	public int XPFormatted
	{
		get
		{
			// Hit-based actions multiply XP by hits: actionXP 10 with damagePerHit 3 gives 30 for
			// Cutting, Cleaning or Damaging, but 10 for Digging.
			return actionXP * (((action == ItemEquipmentData.Actions.Cleaning || action == ItemEquipmentData.Actions.Damaging || action == ItemEquipmentData.Actions.Cutting) ? damagePerHit : 1));
		}
	}

	public bool StaminaRegeneration { get { return HasStamina ? staminaData.Regeneration : false; } }

	public bool IsSuggestable { get { return (!equiped && priorityIndex >= 0 && availableTarget != Vector3.zero); } }
	/// <summary>
	/// Fishing and Catching are the only actions that don't walk to a grid point.
	/// </summary>
	public bool WalkToGridPoint { get { return action != ItemEquipmentData.Actions.Fishing && action != ItemEquipmentData.Actions.Catching; } }

	#endregion

	#region Constructor

	public ItemEquipmentData()
	{
	}

	/// <summary>
	/// Copies the serialized settings only; runtime state and the cached
	/// CharacterAction are not carried over.
	/// </summary>
	public ItemEquipmentData(ItemEquipmentData originalData)
	{
		this.action = originalData.Action;
		this.floaterID = originalData.FloaterID;
		this.isFloaterDraggable = originalData.IsFLoaterDraggable;
		this.upgradable = originalData.Upgradable;
		this.upgradeID = originalData.UpgradeID;
		this.isUpgrade = originalData.IsUpgrade;
		this.requiredEquipmentID = originalData.RequiredEquipmentID;
		this.actionXP = originalData.ActionXP;
		this.usableIndoors = originalData.UsableIndoors;
		this.disablesRunning = originalData.DisablesRunning;
		this.damagePerHit = originalData.DamagePerHit;
		this.stamina = originalData.Stamina;
		this.producesSound = originalData.ProducesSound;
		this.soundId = originalData.SoundId;
		this.soundTiming = originalData.SoundTiming;
		this.soundDelay = originalData.SoundDelay;
		this.useIfSuggested = originalData.UseIfSuggested;
		this.pathfindingOffset = originalData.PathfindingOffset;

		// Stamina data is deep-copied only when stamina is on; otherwise the field keeps the fresh
		// default instance from its initializer.
		if (this.stamina)
		{
			this.staminaData = new ItemStaminaData(originalData.StaminaData);
		}
		this.animationData = new ItemEquipmentAnimationData(originalData.AnimationData);
	}

	#endregion

	#region Methods

	public override void Initialize()
	{
		if (this.stamina)
		{
			this.staminaData.Initialize();
		}
	}

	public void HandleSound(ItemEquipmentData.PlaySoundAt soundTiming)
	{
		// Only a sound whose configured timing matches the caller's phase plays, and an empty or
		// null id plays nothing.
		if(this.soundTiming == soundTiming)
		{
			if (!string.IsNullOrEmpty(soundId))
			{
				// A positive delay schedules the sound; zero or a negative value plays it at once.
				if(soundDelay > 0)
				{
					Manager<AudioManager>.Instance.PlayDelayed(soundId, soundDelay);
				}
				else
				{
					Manager<AudioManager>.Instance.Play(soundId);
				}
			}
		}
	}

	public override void Optimize()
	{
		// The sub-objects are passed by ref so the inherited helper can replace the fields
		// themselves, before the base step runs.
		this.Optimize<ItemStaminaData>(ref this.staminaData);
		this.Optimize<ItemEquipmentAnimationData>(ref this.animationData);

		base.Optimize();
	}

	[Serializable]
	public enum Actions
	{
		None,
		Digging,
		Ploughing,
		Watering,
		Fishing,
		ToolMode,
		Catching,
		Cleaning,
		Damaging,
		Cutting
	}

	[Serializable]
	public enum PlaySoundAt
	{
		Initialize,
		Handle
	}
	#endregion

}
