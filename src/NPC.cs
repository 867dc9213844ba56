/*
 * Runs a non-player character: its speeds, a small set of behaviour states, nearness to the
 * player, face meshes, dialog and save data. Awake resolves the home world, starts an on-screen
 * polling coroutine, builds three behaviour objects starting in IdleHold, then creates the Dialog
 * and collects the face children. Each Update measures the squared distance to the player and
 * refreshes nearPlayer, which adds or removes the NPC from the player's colliding lists. It then
 * lets the current behaviour run unless forced navigation is active. Talk and StopTalking drive
 * coroutines that move the player, switch camera transitions, stow and restore equipment and swap
 * between the dialog and in-game menus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPC : Character {
	public enum NPCRole {
		Main,
		Side
	};

	public enum NPCType {
		Moose,
		Goat,
		Baboon,
		Duck,
		Squirrel,
		Llama,
		Weasel,
		Bulldog,
		PigFemale,
		RacoonFemale,
		GeckoFemale,
		GeckoMale,
		Puffin,
		Platypus,
		Corgi,
		PigMale,
		RacoonMale
	}

	public enum FacialAnimations {
		Neutral,
		Angry,
		Excited,
		Raging,
		Sad,
		Sleepy
	}

	/// <summary>
	/// Holds one head child object per FacialAnimations value, filled by
	/// InitializeFacialAnimations; UpdateFaceAnimation keeps exactly one of them active.
	/// </summary>
	private Dictionary<FacialAnimations, GameObject> faceObjects = new Dictionary<FacialAnimations, GameObject>();

	/// <summary>
	/// Maps animation names to face meshes; any name not listed here, such as "talk" or "idle",
	/// falls back to Neutral in UpdateFaceAnimation.
	/// </summary>
	private Dictionary<string, FacialAnimations> animationEmotions = new  Dictionary<string, FacialAnimations>() {
		{ "angry", FacialAnimations.Angry },
		{ "angrystomp", FacialAnimations.Raging },
		{ "curious", FacialAnimations.Neutral },
		{ "happy", FacialAnimations.Neutral },
		{ "happyclap", FacialAnimations.Excited },
		{ "happywave", FacialAnimations.Excited },
		{ "sad", FacialAnimations.Sad },
		{ "scared", FacialAnimations.Sad },
		{ "sleepy", FacialAnimations.Sleepy },
		{ "stubborn", FacialAnimations.Angry },
		{ "wave", FacialAnimations.Neutral },
	};

	[SerializeField]
	private NPCRole role = NPCRole.Side;
	public NPCRole Role { get { return role; } }

	[SerializeField]
	private bool repeatIntroduction = false;
	public bool RepeatIntroduction { get { return repeatIntroduction; } }

	[HideInInspector]
	public string InGameName = "defaultName";
	/// <summary>
	/// Lazily cached upper-case type name used as the localization key, for example Corgi becomes
	/// "CORGI"; the lookup itself still runs on every access.
	/// </summary>
	private string npcTypeString = string.Empty;
	public string LocalizedDisplayName { get {
			if (string.IsNullOrEmpty(npcTypeString)) {
				npcTypeString = npcType.ToString().ToUpper();
			}

			return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "NPCElements", npcTypeString, InGameName); } }

	public World3D.Worlds HomeWorldType;

	public NPC.NPCType npcType;
	private Dialog dialog;
	public Dialog Dialog { get { return dialog; } }

	private World3D homeWorld;
	public World3D HomeWorld { get { return homeWorld; } }

	private string lastQuestDate = string.Empty;
	public string LastQuestDate { get{ return lastQuestDate; } set { lastQuestDate = value; } }

	/// <summary>
	/// Value of AlwaysShowFloater seen by the previous SetnearPlayer call, so that call can detect
	/// the public flag being switched on or off.
	/// </summary>
	private bool _alwaysShowFloater = false;
	public bool AlwaysShowFloater = false;

	private QuestTree dialogQuestTree;
	public QuestTree DialogQuestTree { get { return dialogQuestTree; } set { dialogQuestTree = value; } }

	public enum BehaviourType {
		IdleHold,
		IdleWander,
		Wander
	}

	private NPCBehaviour currentBehaviour;
	private Dictionary<NPC.BehaviourType, NPCBehaviour> behaviours;

	/// <summary>
	/// Squared distance, refreshed in Update and also used to space out the on-screen polling.
	/// </summary>
	private float distanceFromPlayer = 0;

	private bool isUpdatingBehaviour = true; public bool IsUpdatingBehaviour { get { return isUpdatingBehaviour; } set { isUpdatingBehaviour = value; } }

	private bool ignoreInteraction; public bool IgnoreInteraction { get { return ignoreInteraction; } set { ignoreInteraction = value; } }

	private Timer lookAtTimer;
	private bool wasNearPlayer;
	private bool nearPlayer; public bool NearPlayer { get{ return nearPlayer; } }

	private Vector3 lookAtPlayerPosition;

	/// <summary>
	/// Compared with the squared distance, so 5 means roughly 2.24 world units.
	/// </summary>
	private float lookAtPlayerDistanceSquared = 5;
	/// <summary>
	/// Delay before turning toward a player who has just come close.
	/// </summary>
	private float lookAtPlayerDelay = 0.5f;
	private float lookAtPlayerPreviousTime;
	/// <summary>
	/// A new approach within this many seconds of the last look turns the NPC at once, without the
	/// delay.
	/// </summary>
	private float lookAtPlayerRememberLength = 3;
	/// <summary>
	/// Seconds after which the cached look-at position is dropped and re-read from the player.
	/// </summary>
	private float lookAtPlayerUpdateTime = 2;

	[SerializeField]
	private float minIdleTime = 1.0f; public float MinIdleTime { get{ return minIdleTime; } }
	[SerializeField]
	private float maxIdleTime = 5.0f; public float MaxIdleTime { get{ return maxIdleTime; } }

	private bool canSell; public bool CanSell { get { return canSell; } set { canSell = value; } }

	public bool ignorePlayer;

	[SerializeField]
	private bool alwaysIdle = false;

	[SerializeField] private GameObject questHeadPrefab; public GameObject QuestHeadPrefab { get { return questHeadPrefab; } }
	[SerializeField] private GameObject popupPrefab;
	/// <summary>
	/// Instantiated from popupPrefab on first access and reused afterwards; Unity's null check also
	/// recreates it if the object was destroyed.
	/// </summary>
	private Transform popupObject; public Transform PopupObject { get { if ( popupObject == null ) popupObject = ( Instantiate( popupPrefab ) as GameObject ).transform; return popupObject; } }

	[SerializeField] private Vector3 screenPos;

	private bool outOfScreen; public bool OutOfScreen { get { return outOfScreen; } }

	/// <summary>
	/// Weasel and Platypus NPCs, and any NPC whose home is not the main World, count as
	/// unreachable.
	/// </summary>
	public bool IsReachable { get { return (npcType != NPCType.Weasel && npcType != NPCType.Platypus && HomeWorldType == World3D.Worlds.World); } }

	protected override void Awake () {
		// Speeds and the npc reference are set before base.Awake runs; behaviours, dialog and
		// faces are built after it.
		baseSpeed = 1;
		
		runStart = 1.25f;
		maxSpeed = 1.75f;

		lookAtTimer = new Timer(0.5f);

		homeWorld = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(HomeWorldType);

		npc = this;
		base.Awake();

		// ActivateNPC starts another copy of this loop each time the NPC is activated.
		StartCoroutine( CheckIfOutOfScreen() );

		behaviours = new Dictionary<NPC.BehaviourType, NPCBehaviour>();
		behaviours.Add(BehaviourType.IdleHold, new NPCBehaviourIdleHold(this));
		behaviours.Add(BehaviourType.IdleWander, new NPCBehaviourIdleWander(this));
		behaviours.Add(BehaviourType.Wander, new NPCBehaviourWander(this));

		// IdleHold's StartBehaviour resets navigation and arms a random idle timer.
		currentBehaviour = behaviours[BehaviourType.IdleHold];
		currentBehaviour.StartBehaviour();

		InitializeDialog();
		InitializeFacialAnimations();
	}

	public void InitializeDialog() {
		dialog = new Dialog( this );
	}

	public void InitializeFacialAnimations() {
		foreach ( FacialAnimations f in System.Enum.GetValues(typeof(NPC.FacialAnimations))) {
			// Each of the six values needs a child named head_ plus the lower-case name, such as
			// head_sleepy; if one is missing, reading gameObject on the null result throws.
			faceObjects.Add(f, cachedTransform.FindChild( "PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/head_" + f.ToString().ToLower() ).gameObject );
		}
	}

	void Start () {
		if (alwaysIdle) {
			// Always-idle NPCs get an obstacle collider and turn to face 180 degrees once;
			// SetBehaviour ignores them afterwards.
			MakeObstacleColliderForMe(Vector3.zero, false);
			cachedTransform.eulerAngles = new Vector3(0, 180, 0);
		}
	}

	public void SetBehaviour( BehaviourType behaviour) {
		// Requests are dropped for always-idle NPCs, while behaviour updating is off, and for a
		// Platypus that has not introduced itself yet.
		if ( alwaysIdle || !isUpdatingBehaviour || ( npcType == NPCType.Platypus && !dialog.HasIntroduced ) ) return;

		// Asking for the current type does nothing, so per-frame calls do not restart timers;
		// otherwise the old state stops before the new one starts and the animation is reset.
		if (currentBehaviour.ThisBehaviourType != behaviour) {
			currentBehaviour.StopBehaviour();
			currentBehaviour = behaviours[behaviour];
			currentBehaviour.StartBehaviour();
			ResetAnimation(true);
		}
	}

	public void StartAfterTutorial() {
		ActivateNPC(true);
	}

	public void ActivateNPC( bool isActive = true) {
		gameObject.SetActive(isActive);

		if ( isActive ) StartCoroutine( CheckIfOutOfScreen() );
	}

	private IEnumerator CheckIfOutOfScreen() {
		while( enabled ) {
			outOfScreen = Manager<GameManager>.Instance.CameraSystem.GameCamera.isWorldPointOutsideScreen( cachedTransform.position );

			// Poll interval is the squared distance divided by 50, clamped to 1–10 seconds: 250
			// gives 5 seconds, and anything under 50 polls every second.
			yield return new WaitForSeconds( Mathf.Clamp( distanceFromPlayer / 50, 1, 10 ) );
		}
	}

	public override string GetID() {
		return npcType.ToString();
	}
	
	protected override void Update() {
		base.Update();

		// While the world map is open the NPC is held idle, and no distance, floater or behaviour
		// update happens.
		if ( Manager<MenuManager>.Instance.WorldMapMenu.Enabled ) {
			SetBehaviour(BehaviourType.IdleHold);
			return;
		}

		distanceFromPlayer = (Manager<GameManager>.Instance.Player.CachedTransform.position - cachedTransform.position).sqrMagnitude;

		SetnearPlayer();

		if ( mode == Modes.Navigating ) {
			FloaterData.UpdateFloaterPositions();
		}

		// Behaviours are skipped while the path handler runs a forced navigation.
		if (HandlePath.CurrentSettings == null || !HandlePath.CurrentSettings.ForcedNavigation) {
			currentBehaviour.UpdateBehaviour();
		}
	}

	protected override void Talk() {
		SetBehaviour(BehaviourType.IdleHold);
		StartCoroutine(TalkTransition());
		Manager<GameManager>.Instance.Player.IsTalking = true;
		base.Talk();
	}

	protected override void StopTalking() {
		StartCoroutine(StopTalkingTransition());
		Manager<GameManager>.Instance.Player.IsTalking = false;
		base.StopTalking();
	}

	protected override void UpdateNavigation () {
		base.UpdateNavigation ();
	}

	public override void ResetAnimation( bool setIdle = true ) {
		// The base is always called with true, whatever setIdle holds.
		base.ResetAnimation(true);

		// Talk animation and face are used only when the dialog menu is enabled and its dialog's
		// NPC is this one; otherwise idle is played.
		if ( Manager<MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled && ((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).Dialog.NPC == this ) {
			animationComponent.Current = "talk";
			UpdateFaceAnimation( "talk");
		} else {
			animationComponent.Current = "idle";
			UpdateFaceAnimation( "idle" );
		}

		UpdateEmotionParticle();
	}

	private IEnumerator TalkTransition() {
		// move the player to the npc
		Manager<GameManager>.Instance.Player.IsMovingInTalkTransition = true;
		yield return StartCoroutine( MoveBeforeTalking(Manager<GameManager>.Instance.Player, this) );
		Manager<GameManager>.Instance.Player.IsMovingInTalkTransition = false;

		// look at npc
		Manager<GameManager>.Instance.Player.LookAtPoint(cachedTransform.position);

		// camera transition
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		// Follow is disabled so the transition, index 2 on layer 0 and 8 otherwise, controls the
		// camera.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;

		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[ World3D.Layer == 0 ? 2 : 8 ], Manager<GameManager>.Instance.Player.CachedTransform);

		// unequip all equipment
		if ( Manager<GameManager>.Instance.Player.EquipedItem != null ) {
			// Remembered so StopTalkingTransition can equip it again.
			Manager<GameManager>.Instance.Player.DisabledEquipment = Manager<GameManager>.Instance.Player.EquipedItem;
			Manager<GameManager>.Instance.Player.DisabledEquipment.Unequip();

			// Waits until the unequip has finished, then another 0.4 seconds before the dialog
			// menu opens.
			while ( Manager<GameManager>.Instance.Player.EquipedItem != null ) {
				yield return new WaitForSeconds( Time.deltaTime );
			}

			yield return new WaitForSeconds( 0.4f );
		}

		// Set dialog menu
		((DialogMenu)Manager<MenuManager>.Instance.Get<Menu>("DialogMenu")).Dialog = dialog;
		// The dialog is assigned before the menu is shown so the menu opens on this NPC's dialog.
		Manager<MenuManager>.Instance.Set<Menu>("DialogMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	public override float StartEmotionAnimation(string emotionName) {
		UpdateFaceAnimation( emotionName );
		return base.StartEmotionAnimation (emotionName);
	}

	public void UpdateFaceAnimation( string emotionName ) {
        // Chooses the mesh for the emotion, or Neutral for unknown names, and enables only that
        // one.
        GameObject faceMesh = animationEmotions.ContainsKey(emotionName) ? faceObjects[animationEmotions[emotionName]] : faceObjects[FacialAnimations.Neutral];

		foreach ( GameObject emo in faceObjects.Values ) {
			emo.gameObject.SetActive(emo == faceMesh);
		}
	}

	private IEnumerator StopTalkingTransition() {
		SetIdle(false);
		StartEmotionAnimation("idle");
		UpdateEmotionParticle();

		Manager<GameManager>.Instance.Player.StartEmotionAnimation("idle");
		Manager<GameManager>.Instance.Player.SetIdle(false);
		Manager<GameManager>.Instance.Player.UpdateEmotionParticle();
		
		// Return transition is index 3 on layer 0 and 9 otherwise; the coroutine waits its full
		// time before the in-game menu comes back.
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[ World3D.Layer == 0 ? 3 : 9 ], Manager<GameManager>.Instance.Player.CachedTransform);
		yield return new WaitForSeconds( Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime );

		Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		
		// reequip all equipment
		if ( Outside && Manager<GameManager>.Instance.Player.DisabledEquipment != null ) {
			Manager<GameManager>.Instance.Player.DisabledEquipment.Equip(false);
			Manager<GameManager>.Instance.Player.DisabledEquipment = null;
		}
		
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();

		ResetAnimation(true);
		SetBehaviour(BehaviourType.IdleWander);

		Manager<GameManager>.Instance.Player.UpdateEmotionParticle();

		// Tells the tutorial that talking finished, together with this NPC's type.
		Manager<TutorialManager>.Instance.CheckConditions(new object[2] { TutorialStep.Condition.FinishedTalking, npcType });
	}
	
	// If npc is in range of the lookAtPlayerDistance and npc has not looked at the player for a while he will rotate towards the player
	public void LookAtPlayer() {
		// The timer starts only when the player is near and it is not already running. Its limit
		// is 0 if the NPC looked within the last 3 seconds, else 0.5: leaving and returning after
		// 1 second turns at once, after 10 seconds waits half a second.
		if ( nearPlayer && !lookAtTimer.Started ) {
			if (Time.time - lookAtPlayerPreviousTime < lookAtPlayerRememberLength ) {
				lookAtTimer.Limit = 0;
			} else {
				lookAtTimer.Limit = lookAtPlayerDelay;
			}
			lookAtTimer.Start(true);
			lookAtPlayerPreviousTime = Time.time;
		}

		if (lookAtTimer.Complete()) {
			if (nearPlayer) {
				// Vector3.zero marks no cached position. The player position is captured once and
				// held, then cleared after 2 seconds so it is read again.
				if (lookAtPlayerPosition == Vector3.zero) {
					lookAtPlayerPosition = Manager<GameManager>.Instance.Player.CachedTransform.position;
				}

				RotateTowardsPoint(lookAtPlayerPosition, rotationSpeed, 0);
					
				if ( Time.time - lookAtPlayerPreviousTime > lookAtPlayerUpdateTime ) { 
					lookAtPlayerPosition = Vector3.zero;
					lookAtPlayerPreviousTime = Time.time;
				}
			} else {
				// Stopping here lets the next approach restart the timer.
				lookAtTimer.Stop(false);
			}
		}
	}

	private void SetnearPlayer() {
		if ( Manager<GameManager>.Instance.Player != null ) {
			wasNearPlayer = nearPlayer;
			// Entering range adds the NPC to the player's colliding entity and NPC lists, and
			// leaving range removes it. Switching AlwaysShowFloater on adds and switching it off
			// removes. While the flag stays on, range changes are ignored.
			nearPlayer = (distanceFromPlayer < lookAtPlayerDistanceSquared );
			if ( ( nearPlayer && !wasNearPlayer && !_alwaysShowFloater ) || ( !_alwaysShowFloater && AlwaysShowFloater ) ) {
				Manager<GameManager>.Instance.Player.CollidingEntities.SafelyAdd(this);
				Manager<GameManager>.Instance.Player.CollidingNPCs.SafelyAdd(this);
			} else if ( ( !nearPlayer && wasNearPlayer && !_alwaysShowFloater ) || ( _alwaysShowFloater && !AlwaysShowFloater ) ) {
				Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(this);
				Manager<GameManager>.Instance.Player.CollidingNPCs.SafelyRemove(this);
			}
			_alwaysShowFloater = AlwaysShowFloater;
		}
	}

	protected override void SetData() {
		// Restores dialog state from the saved "DialogData" table and the last quest date.
		dialog.SetData( saveData.GetHashtable( "DialogData" ) );
		lastQuestDate = saveData.Get( "QuestDate" );
	}

	public override Hashtable GetData () {
		Hashtable dialogData = dialog.GetData();

		// Type is always saved as its int value; dialog data and quest date are written only when
		// non-empty.
		saveData.Set( "Type", ( int )npcType );
		saveData.SetIf( "DialogData", dialogData, dialogData.IsFilled() );
		saveData.SetIf( "QuestDate", lastQuestDate, !string.IsNullOrEmpty( lastQuestDate ) );
		return saveData;
	}
}

/// <summary>
/// Base state: its hooks only log when debug is set. Subclasses set ThisBehaviourType, which
/// SetBehaviour compares to skip switching to the same state.
/// </summary>
public class NPCBehaviour {
	private NPC npc;
	public NPC Npc { get { return npc; } }

	private NPC.BehaviourType thisBehaviourType;
	public NPC.BehaviourType ThisBehaviourType { get { return thisBehaviourType; } set { thisBehaviourType = value; } }

	private bool debug = false;

	public NPCBehaviour(NPC _npc ) {
		npc = _npc;
	}

	public virtual void StartBehaviour() {
		if ( debug ) Debug.Log("StartBehaviour");
	}

	public virtual void StopBehaviour() {
		if ( debug ) Debug.Log("StopBehaviour");
	}

	public virtual void UpdateBehaviour() {
		if ( debug ) Debug.Log("UpdateBehaviour");
	}
}

public class NPCBehaviourIdleHold : NPCBehaviour {
	/// <summary>
	/// True while the player was near on the previous update, so the wave chance is rolled once per
	/// approach.
	/// </summary>
	private bool isNear = false;

	private Timer idleTimer;
	private bool outOfScreenLastFrame;

	public NPCBehaviourIdleHold(NPC _npc) : base(_npc) {
		ThisBehaviourType = NPC.BehaviourType.IdleHold;
	}

	public override void StartBehaviour() {
		base.StartBehaviour();

		Npc.ResetNavigation(true);

		// Idle time is random between MinIdleTime and MaxIdleTime, 1 to 5 seconds by default.
		idleTimer = new Timer(Random.Range(Npc.MinIdleTime, Npc.MaxIdleTime));
		idleTimer.Start(false);
	}

	public override void UpdateBehaviour() {
		base.UpdateBehaviour();
		
		if ( Npc.NearPlayer ) {
			if ( !isNear ) {
				// The integer Random.Range excludes its maximum, giving 0, 1 or 2: a one-in-three
				// chance to wave.
				if ( Random.Range( 0, 3 ) == 0 )
					Npc.StartEmotionAnimation( "happywave" );
			}

			isNear = true;
			Npc.LookAtPlayer();
		} else {
			// Random.Range(0, 1) on integers always returns 0, so an NPC that has just come back
			// on screen switches to Wander at once.
			if ( outOfScreenLastFrame && !Npc.OutOfScreen && Random.Range( 0, 1 ) == 0 ) {
				Npc.SetBehaviour( NPC.BehaviourType.Wander );
			}

			isNear = false;
			if (idleTimer.Complete()) {
				// When the idle time runs out, an off-screen NPC goes to IdleWander and a visible
				// one to Wander.
				if ( Npc.OutOfScreen ) {
					Npc.SetBehaviour(NPC.BehaviourType.IdleWander);
				} else {
					Npc.SetBehaviour(NPC.BehaviourType.Wander);
				}
			}
		}

		outOfScreenLastFrame = Npc.OutOfScreen;
	}
}
