/*
 * Base for timed character actions. Initialize resets the per-action values and stores the
 * character and target, and subclasses then set the animation, length and stamina cost. Handle
 * relies on that state, so Initialize must run before it.
 */
using UnityEngine;

public class CharacterAction
{
	// Protected Variables
	protected Character character;
	protected Entity targetEntity;
	protected Vector3 targetPosition = Vector3.zero;
	
	protected int staminaCost;
	
	protected string animation = string.Empty;
	protected float length = 1;
	
	protected bool updateMixing = true;
	protected bool endless;
	protected bool stopTimer;

	public string Animation
	{
		get
		{
			return animation;
		}
	}
	
	public float Length
	{
		get
		{
			return length;
		}
	}
	
	public int StaminaCost
	{
		get
		{
			return staminaCost;
		}
		set
		{
			staminaCost = value;
		}
	}
	
	public bool UpdateMixing
	{
		get
		{
			return updateMixing;
		}
	}
	
	public bool Endless
	{
		get
		{
			return endless;
		}
	}
	
	public bool StopTimer
	{
		get
		{
			return stopTimer;
		}
	}
	
	// Public
	public virtual void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		// Reset runs first so that values from an earlier use of the same instance, such as
		// animation or staminaCost, do not carry over.
		Reset();
		
		character = _character;
		targetPosition = _targetPosition;
		
		// The cast throws if character is not a Player, so handleEquipment should be true only for
		// players.
		if (handleEquipment && ((Player)character).EquipedItem != null)
		{
			((Player)character).EquipedItem.CurrentStage.EquipmentData.HandleSound(ItemEquipmentData.PlaySoundAt.Initialize);
		}
	}
	
	/// <summary>
	/// This overload passes no handleEquipment, so it never plays the equipment's initialize sound.
	/// </summary>
	public virtual void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		Initialize(_character, _targetPosition);
		
		targetEntity = _targetEntity;
	}
	
	public virtual void Handle()
	{
		// Only the UsingEquipment mode treats the character as a Player and refreshes the sound,
		// suggestions and quick inventory.
		if (character.Mode == Character.Modes.UsingEquipment)
		{
			((Player)character).EquipedItem.CurrentStage.EquipmentData.HandleSound(ItemEquipmentData.PlaySoundAt.Handle);
			((SuggestionIndicator)((Player)character).AreaIndicators.SuggestionIndicator).UpdateSuggestions();
			((Player)character).ExtraUpdateQuickInventory();
		}
	}
	
	// Private Methods
	private void Reset()
	{
		animation = string.Empty;
		length = 1;
		staminaCost = 0;
		updateMixing = true;
		endless = false;
		stopTimer = false;
	}
}
