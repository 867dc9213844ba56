/// <summary>
/// Runs a character's timed actions. A start call records the mode, plays the action's animation
/// and starts actionTimer. Later, FixedUpdate calls HandleAction once the character is Inactive and
/// the timer reports complete. An instant start calls HandleAction right away instead. Actions
/// chosen by Character.Actions are built by reflection, cached one per enum value and
/// re-initialized on each start. All of these share targetPosition: it is set before a start,
/// passed into the action, and reset to zero after each handled action, where zero means no target.
/// </summary>
public class CharacterActions
{
	private Character character;

	private Timer actionTimer = new Timer(1f);

	private UnityEngine.Vector3 targetPosition = UnityEngine.Vector3.zero;

	private System.Collections.Generic.Dictionary<Character.Actions, CharacterAction> actions = new System.Collections.Generic.Dictionary<Character.Actions, CharacterAction>();

	public UnityEngine.Vector3 TargetPosition
	{
		get
		{
			return targetPosition;
		}
		set
		{
			targetPosition = value;
		}
	}

	public CharacterActions(Character _character)
	{
		character = _character;
	}

	public UnityEngine.Vector3 SetTargetGridPosition(Item item)
	{
		return SetTargetGridPosition(item, character.WorldLayer, character.CachedTransform.position);
	}

	public UnityEngine.Vector3 SetTargetGridPosition(Item item, int layer, UnityEngine.Vector3 position)
	{
		targetPosition = GridData.UpdateActionLocation(layer, position, UnityEngine.Vector3.zero, item, false);
		return targetPosition;
	}

	public void StartAction(Character.Actions action, Entity targetEntity, bool instant = false)
	{
		// An Inactive character is already in a timed action, so a new start request is ignored
		// rather than queued.
		if (character.CharacterState != Character.CharacterStates.Inactive)
		{
			character.SetIdle(true);
			character.Action = action;
			if (!actions.ContainsKey(action))
			{
				// The type is looked up by the name "Action" plus the enum value name. Each value
				// therefore needs a matching CharacterAction class. GetType returns null when no
				// such type exists.
				actions.Add(action, System.Activator.CreateInstance(System.Type.GetType("Action" + action)) as CharacterAction);
			}
			actions[action].Initialize(character, targetPosition, targetEntity);
			StartAction(actions[action], Character.Modes.HandlingAction, instant);
		}
	}

	public void StartAction(Item item, bool instant = false)
	{
		// When not already fishing, idle the character and close an open quick equipment menu for
		// a fishing item.
		if (!((Player)character).IsFishing)
		{
			character.SetIdle(true);
			if (item.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing && Manager<MenuManager>.Instance.QuickEquipment.Open)
			{
				Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
			}
		}
		// A zero targetPosition means no target was set, so the use is cancelled. A fishing player
		// goes ahead without one.
		if (targetPosition != UnityEngine.Vector3.zero || ((Player)character).IsFishing)
		{
			item.CurrentStage.EquipmentData.CharacterAction.Initialize(character, targetPosition, true);
			// The cost is read from the currently equipped item's stage, not from the item
			// argument.
			item.CurrentStage.EquipmentData.CharacterAction.StaminaCost = character.EquipedItem.CurrentStage.StaminaData.StaminaGiven;
			StartAction(item.CurrentStage.EquipmentData.CharacterAction, Character.Modes.UsingEquipment, instant);
		}
		else
		{
			character.Cancel();
		}
	}

	public void StartAction(CharacterAction action, Character.Modes mode, bool instant = false)
	{
		// An action with an empty animation name does nothing here: no mode change, no timer, and
		// no HandleAction.
		if (!string.IsNullOrEmpty(action.Animation))
		{
			SetMode(mode, action.Animation, action.Length, action.UpdateMixing, action.Endless, instant);
			if (action.StopTimer)
			{
				// When StopTimer is set, the timer that SetAnimation just started is stopped
				// again.
				actionTimer.Stop(false);
			}
		}
	}

	public void SetMode(Character.Modes mode, string animation, float limit, bool updateMixing = true, bool endlessInactive = false, bool instant = false)
	{
		character.Mode = mode;
		// A non-instant start only plays the animation and leaves HandleAction to FixedUpdate. An
		// instant start skips the animation and timer.
		if (!instant)
		{
			SetAnimation(animation, limit, updateMixing, endlessInactive);
			return;
		}
		HandleAction();
	}

	public void SetAnimation(string animation, float limit, bool updateMixing = true, bool endlessInactive = false)
	{
		// Inactive time is the clip length adjusted for playback speed. Endless actions pass 0.
		character.SetInactive((!endlessInactive) ? character.AnimationComponent.Length(animation) : 0f, animation, true);
		// The timer limit is the action's own Length, which can differ from the clip length used
		// just above.
		actionTimer.Limit = limit;
		actionTimer.Start(false);
		if (updateMixing)
		{
			((Player)character).UpdateMixing();
		}
	}

	public void FixedUpdate()
	{
		if (character.CharacterState == Character.CharacterStates.Inactive && actionTimer.Complete(true))
		{
			// Stopping the timer before handling makes each completed timer fire HandleAction
			// once.
			actionTimer.Stop(false);
			HandleAction();
		}
	}

	public void HandleAction()
	{
		switch (character.Mode)
		{
		case Character.Modes.UsingEquipment:
			Manager<AchievementsManager>.Instance.HandleEquipmentAction(character.EquipedItem.CurrentStage.EquipmentData.Action, false);
			character.EquipedItem.CurrentStage.EquipmentData.CharacterAction.Handle();
			// A fishing action has run Handle, but XP, stamina, target reset, menu refresh and
			// saving wait until the animation is "fishingidle".
			if (character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing && character.AnimationComponent.Current != "fishingidle")
			{
				return;
			}
			if (character.EquipedItem.CurrentStage.EquipmentData.CharacterAction.StaminaCost > 0)
			{
				// XP scales with the stamina spent. For example, XPFormatted 5 with a cost of 3
				// adds 15.
				Manager<LevelManager>.Instance.AddXP(character.EquipedItem.CurrentStage.EquipmentData.XPFormatted * character.EquipedItem.CurrentStage.EquipmentData.CharacterAction.StaminaCost, true, false);
				if (character.EquipedItem.CurrentStage.EquipmentData.HasStamina)
				{
					character.EquipedItem.CurrentStage.StaminaData.Stamina -= character.EquipedItem.CurrentStage.EquipmentData.CharacterAction.StaminaCost;
					Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(character.EquipedItem);
				}
				// Clearing the cost means a later HandleAction without a new StartAction(Item)
				// takes the flat-XP branch.
				character.EquipedItem.CurrentStage.EquipmentData.CharacterAction.StaminaCost = 0;
			}
			else
			{
				Manager<LevelManager>.Instance.AddXP(character.EquipedItem.CurrentStage.EquipmentData.XPFormatted, true, false);
			}
			break;
		case Character.Modes.HandlingAction:
			actions[character.Action].Handle();
			if (Manager<MenuManager>.Instance.QuickInventory.SelectedButton != null)
			{
				Manager<MenuManager>.Instance.QuickInventory.SelectedButton.UpdateButton(Manager<MenuManager>.Instance.QuickInventory.SelectedButton.Item);
			}
			break;
		}
		// Returning to the zero sentinel forces the next equipment use to get a fresh target.
		targetPosition = UnityEngine.Vector3.zero;
		if (Manager<MenuManager>.Instance.QuickInventory.Open)
		{
			Manager<MenuManager>.Instance.QuickInventory.UpdateQuickMenu(false);
		}
		// Saving is skipped while fishing continues.
		if (!((Player)character).IsFishing)
		{
			HandleData.SaveGame();
		}
	}
}
