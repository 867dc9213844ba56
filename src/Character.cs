/*
 * Moves a character, turns it, picks its animation state and handles equipping items on top of
 * Entity. Update keeps forced navigation in Navigating mode, follows the path by turning toward
 * the current node and accelerating, and slows the character down when it is Idle or at FullStop.
 * FixedUpdate then moves the controller by only one of these: a linear walk, a grid-point walk or
 * ordinary movement. While the state is Inactive it ticks the equipment and animation timers
 * instead. The speed field is shared: Accelerate, Decelerate and UpdateMovementState all read and
 * write it, and its value decides between the idle, walk and run animations. Equipping and
 * unequipping play a timed animation while the character is Inactive. When the timers finish, the
 * item is enabled or detached, and the player's menu, targets and indicators are refreshed.
 */
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : Entity
{
    /// <summary>
    /// MoveBeforeTalking compares a squared distance against talkDistance plus or minus
    /// talkDistanceCorrection. With the defaults the speaker stays put while that value lies
    /// between 1.25 and 1.75.
    /// </summary>
    [SerializeField]
    private float talkDistance = 1.5f;
    [SerializeField]
    private float talkDistanceCorrection = 0.25f;

    /// <summary>
    /// Inactive stops Update from navigating and sends FixedUpdate to HandleInactive, unless a
    /// linear or grid walk is running.
    /// </summary>
    protected Character.CharacterStates characterState;
    protected Character.Modes mode;
    protected Character.Modes postponedMode;
    protected Character.Actions action;
    /// <summary>
    /// Speed is in units per second; UpdateMovement passes it to SimpleMove along the transform's
    /// forward vector.
    /// </summary>
    protected float speed;
    protected float baseSpeed = 1.5f;
    protected float maxSpeed = 2.7f;
    protected float rotationSpeed = 7f;
    /// <summary>
    /// Speed at which UpdateMovementState switches from Walking to Running. Decelerate switches to
    /// FullStop while speed is above this value.
    /// </summary>
    protected float runStart = 2.3f;
    /// <summary>
    /// Units per second gained per second; starting from 0, speed reaches baseSpeed 1.5 after about
    /// 0.05 s.
    /// </summary>
    protected float accel = 30f;
    /// <summary>
    /// Units per second lost per second; speed falls from maxSpeed 2.7 to zero in about 0.31 s.
    /// </summary>
    protected float decel = 8.65f;
    /// <summary>
    /// animationTimer limits how long an Inactive animation lasts. equipmentTimer fires
    /// UpdateEquipment part-way through an equip or unequip clip.
    /// </summary>
    protected Timer animationTimer = new Timer(1f);
    protected Timer equipmentTimer = new Timer(1f);
    protected bool hasDecelerated;
    /// <summary>
    /// Linear walk settings: the speed cap passed to Accelerate, and the distance after which
    /// UpdateLinearWalk stops.
    /// </summary>
    protected float linearWalkSpeed = 0.8f;
    protected float linearWalkMaxDistance = 0.6f;
    protected bool linearWalk;
    /// <summary>
    /// Distance covered so far in the current linear walk, summed from one physics step to the
    /// next.
    /// </summary>
    protected float linearWalkDistance;
    protected bool walkToGridPoint;
    /// <summary>
    /// Ends a grid-point walk after 1.5 s even if the point was never reached.
    /// </summary>
    protected Timer walkToGridPointTimer = new Timer(1.5f);
    protected Vector3 targetGridPoint = Vector3.zero;
    /// <summary>
    /// Distance from the target that counts as arrival; UpdateGridWalk compares it squared.
    /// </summary>
    protected float minGridPointRange = 0.6f;
    protected Transform rightArmChild;
    protected Transform leftArmChild;
    protected Transform leftHandChild;
    protected Transform rightHandChild;
    protected CharacterController controllerComponent;
    protected CharacterActions characterActions;
    private HandlePath handlePath;
    protected CharacterAnimation animationComponent;
    private Vector3 lookAtAfterNavigating = Vector3.zero;
    private GameObject leftGlove;
    private GameObject rightGlove;
    private Transform leftGloveTransform;
    private Transform rightGloveTransform;
    /// <summary>
    /// Name of the last emotion animation. UpdateEmotionParticle removes the particle once the
    /// current animation is no longer this one.
    /// </summary>
    protected string currentEmotion = "idle";
    private GameObject emotionParticle;
    /// <summary>
    /// disabledEquipment is read by IsInactive: being outside with disabled equipment counts as
    /// inactive.
    /// </summary>
    protected Item equipedItem;
    protected Item disabledEquipment;
    /// <summary>
    /// An empty value means an unequip is in progress. UpdateEquipment uses this to choose between
    /// enabling the item and detaching it.
    /// </summary>
    protected string equipAnimation = string.Empty;
    /// <summary>
    /// Item queued to be equipped once the current unequip animation ends. Whether it is set also
    /// selects which animation data ID is used.
    /// </summary>
    private Item itemToEquip;
    private bool isRotating;
    /// <summary>
    /// Position after the previous movement step, used to tell when the character did not move at
    /// all.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Coroutine of the running smooth rotation, kept so that starting a new rotation can stop the
    /// old one.
    /// </summary>
    private Coroutine rotateCoroutine;
    /// <summary>
    /// One obstacle object per character, created on first use and moved around afterwards.
    /// </summary>
    private Transform tempCollider;

    public float TalkDistance
    {
        get
        {
            return this.talkDistance;
        }
    }

    public float TalkDistanceCorrection
    {
        get
        {
            return this.talkDistanceCorrection;
        }
    }

    public Character.CharacterStates CharacterState
    {
        get
        {
            return this.characterState;
        }
        set
        {
            this.characterState = value;
        }
    }

    public Character.Modes Mode
    {
        get
        {
            return this.mode;
        }
        set
        {
            this.mode = value;
        }
    }

    public Character.Actions Action
    {
        get
        {
            return this.action;
        }
        set
        {
            this.action = value;
        }
    }

    public float BaseSpeed
    {
        get
        {
            return this.baseSpeed;
        }
    }

    public float MaxSpeed
    {
        get
        {
            return this.maxSpeed;
        }
    }

    public float Speed
    {
        get
        {
            return this.speed;
        }
        set
        {
            this.speed = value;
        }
    }

    public float RotationSpeed
    {
        get
        {
            return this.rotationSpeed;
        }
    }

    public Vector3 LookAtAfterNavigating
    {
        get
        {
            return this.lookAtAfterNavigating;
        }
        set
        {
            this.lookAtAfterNavigating = value;
        }
    }

    public Transform RightArmChild
    {
        get
        {
            return this.rightArmChild;
        }
    }

    public Transform LeftArmChild
    {
        get
        {
            return this.leftArmChild;
        }
    }

    public Transform LeftHandChild
    {
        get
        {
            return this.leftHandChild;
        }
    }

    public Transform RightHandChild
    {
        get
        {
            return this.rightHandChild;
        }
    }

    public CharacterActions CharacterActions
    {
        get
        {
            return this.characterActions;
        }
    }

    public HandlePath HandlePath
    {
        get
        {
            return this.handlePath;
        }
    }

    public CharacterAnimation AnimationComponent
    {
        get
        {
            return this.animationComponent;
        }
    }

    public Item EquipedItem
    {
        get
        {
            return this.equipedItem;
        }
        set
        {
            this.equipedItem = value;
        }
    }

    public Item DisabledEquipment
    {
        get
        {
            return this.disabledEquipment;
        }
        set
        {
            this.disabledEquipment = value;
        }
    }

    public string EquipAnimation
    {
        get
        {
            return this.equipAnimation;
        }
        set
        {
            this.equipAnimation = value;
        }
    }

    public Item ItemToEquip
    {
        get
        {
            return this.itemToEquip;
        }
        set
        {
            this.itemToEquip = value;
        }
    }

    public bool IsRotating
    {
        get
        {
            return this.isRotating;
        }
    }

    public Transform TempCollider
    {
        get
        {
            return this.tempCollider;
        }
    }

    public bool CanRun
    {
        get
        {
            // True when nothing is equipped; otherwise the equipped item's current stage decides.
            return this.equipedItem == null || !this.equipedItem.CurrentStage.EquipmentData.DisablesRunning;
        }
    }

    public bool IsMoving
    {
        get
        {
            // Covers scripted walks and Navigating mode as well as the Walking and Running states,
            // so it can be true even when speed is zero.
            return this.linearWalk || this.walkToGridPoint || (this.characterState == Character.CharacterStates.Walking || this.characterState == Character.CharacterStates.Running) || this.mode == Character.Modes.Navigating;
        }
    }

    public bool IsInactive
    {
        get
        {
            // Broader than the Inactive state. It is also true during camera transitions, while
            // the player is talking, during linear or grid walks, when outside with disabled
            // equipment, under forced navigation, or when the animation component reports
            // inactive.
            return this.characterState == Character.CharacterStates.Inactive || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || (Manager<GameManager>.Instance.Player).IsTalking || (this.linearWalk || this.walkToGridPoint || this.Outside && this.DisabledEquipment != null) || (this.handlePath.CurrentSettings != null && this.handlePath.CurrentSettings.ForcedNavigation || this.animationComponent.IsInactive);
        }
    }

    /// <summary>
    /// HandlePath and CharacterAnimation are added here at runtime and each gets Init before use.
    /// cachedTransform is set first because the animation Init takes it. CharacterController has to
    /// be on the object already.
    /// </summary>
    protected override void Awake()
    {
        this.cachedTransform = this.transform;
        this.controllerComponent = this.GetComponent<CharacterController>();
        this.handlePath = this.gameObject.AddComponent<HandlePath>();
        this.animationComponent = this.gameObject.AddComponent<CharacterAnimation>();
        this.handlePath.Init();
        this.animationComponent.Init(this.cachedTransform);
    }

    protected virtual void Update()
    {
        // This check runs before the Inactive return, so forced navigation keeps the mode at
        // Navigating even while the character is inactive.
        if (this.handlePath.CurrentSettings != null && this.handlePath.CurrentSettings.ForcedNavigation && this.mode != Character.Modes.Navigating)
            this.mode = Character.Modes.Navigating;
        if (this.characterState == Character.CharacterStates.Inactive)
            return;
        this.UpdateNavigation();
        // Only Idle and FullStop slow down here; while walking or running, speed is left to
        // navigation and the walk routines.
        if (this.characterState != Character.CharacterStates.FullStop && this.characterState != Character.CharacterStates.Idle)
            return;
        this.Decelerate();
    }

    protected virtual void FixedUpdate()
    {
        // Linear and grid walks come before the state checks, so they keep moving the character
        // even when it is Inactive.
        if (this.linearWalk)
            this.UpdateLinearWalk();
        else if (this.walkToGridPoint)
            this.UpdateGridWalk();
        else if (this.characterState != Character.CharacterStates.Inactive)
        {
            this.UpdateMovement();
        }
        else
        {
            HandleInactive();
        }
    }

    /// <summary>
    /// The order matters. Character actions tick first. When the equipment timer completes, it
    /// stops and runs UpdateEquipment. The character goes back to idle only once the equipment
    /// timer has stopped and the animation timer has completed. For example, during an unequip with
    /// an item queued, the detach runs part-way through the clip, and at the end of the clip the
    /// queued item's Equip is called.
    /// </summary>
    private void HandleInactive()
    {
        if (this.characterActions != null)
        {
            this.characterActions.FixedUpdate();
        }
        if (this.equipmentTimer.Complete(true))
        {
            this.equipmentTimer.Stop(false);
            UpdateEquipment(false);
        }
        if (this.equipmentTimer.Started || !this.animationTimer.Complete(true))
            return;
        this.ResetAnimation(true);
        if (!(this.itemToEquip != null))
            return;
        this.itemToEquip.Equip(false);
    }

    /// <summary>
    /// A non-empty equipAnimation, or instant, enables the equipped item. An empty one, as set by
    /// UnequipItem, re-enables its collider, disables it and clears the reference. The menu button,
    /// colliding entities, targets and area indicators are refreshed afterwards. This method casts
    /// itself to Player, so it expects the character to be one.
    /// </summary>
    public void UpdateEquipment(bool instant = false)
    {
        if (instant || !string.IsNullOrEmpty(this.equipAnimation))
        {
            this.equipedItem.Enable();
        }
        else
        {
            this.equipedItem.EnableCollider();
            this.equipedItem.Disable();
            this.equipedItem = null;
            Player player = (Player)this;
            player.UpdateInteraction();
        }
        Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateEquipment(this.equipedItem);
        ((Player)this).CollidingEntities.ForEach((System.Action<Entity>)(c => c.OverrideProperty()));
        ((Player)this).UpdateTargetEntities();
        ((Player)this).AreaIndicators.UpdateIndicators(true);
    }

    /// <summary>
    /// While a path node remains, the character turns toward it and accelerates to the cap for its
    /// current state. A zero node means there is nothing to follow, so it decelerates. Either way
    /// UpdateMovementState then reclassifies the state from the new speed.
    /// </summary>
    protected virtual void UpdateNavigation()
    {
        if (this.mode != Character.Modes.Navigating)
            return;
        this.handlePath.UpdateNavigation();
        if (this.handlePath.CurrentPathNode != Vector3.zero)
        {
            this.RotateTowardsPoint(this.handlePath.CurrentPathNode, this.rotationSpeed, 0.0f);
            this.Accelerate(this.characterState == Character.CharacterStates.Running ? this.maxSpeed : this.baseSpeed);
        }
        else
        {
            this.Decelerate();
            if (this.speed > this.runStart)
                this.SetFullStop();
        }
        this.speed = this.UpdateMovementState(this.characterState == Character.CharacterStates.Running ? this.maxSpeed : this.baseSpeed);
    }

    /// <summary>
    /// Pass idle false to clear the path without changing the state, mode or speed.
    /// </summary>
    public void ResetNavigation(bool idle = true)
    {
        if (idle)
            this.SetIdle(true);
        this.handlePath.ResetNavigation();
    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void DestinationReached()
    {
    }

    /// <summary>
    /// The character faces the target at once, and UpdateGridWalk then moves it forward along that
    /// fixed heading. The target's y is set to the current height so that a height difference
    /// cannot stop arrival.
    /// </summary>
    public void WalkToGridPoint(Character.Modes _postponedMode, Vector3 target, float range = 0.7f)
    {
        this.LookAtPoint(target);
        this.postponedMode = _postponedMode;
        this.minGridPointRange = range;
        this.targetGridPoint = target;
        this.targetGridPoint.y = this.cachedTransform.position.y;
        this.walkToGridPoint = true;
        this.walkToGridPointTimer.Start(true);
    }

    /// <summary>
    /// Clears the target and speed and goes idle. Stopping the timer lets a later WalkToGridPoint
    /// start it fresh.
    /// </summary>
    protected virtual void GridPointReached()
    {
        this.targetGridPoint = Vector3.zero;
        this.walkToGridPoint = false;
        this.speed = 0.0f;
        this.SetIdle(false);
        this.walkToGridPointTimer.Stop(true);
    }

    /// <summary>
    /// Always sets mode to Idle as well as the state; speed is zeroed only on request.
    /// </summary>
    public void SetIdle(bool resetSpeed = false)
    {
        this.SetState(Character.CharacterStates.Idle, "idle");
        this.mode = Character.Modes.Idle;
        if (!resetSpeed)
            return;
        this.speed = 0.0f;
    }

    public void SetWalking()
    {
        this.SetState(Character.CharacterStates.Walking, "walk");
    }

    /// <summary>
    /// When running is not allowed the state is left as it was, so UpdateMovementState tries again
    /// each step.
    /// </summary>
    public void SetRunning()
    {
        if (!this.CanRun)
            return;
        this.SetState(Character.CharacterStates.Running, "run");
    }

    public void SetFullStop()
    {
        this.SetState(Character.CharacterStates.FullStop, "fullstop");
    }

    /// <summary>
    /// Does nothing when the state is unchanged, so calling it every frame does not restart the
    /// animation.
    /// </summary>
    private void SetState(Character.CharacterStates state, string animation)
    {
        if (this.characterState == state)
            return;
        this.characterState = state;
        this.animationComponent.Current = animation;
        this.UpdateEmotionParticle();
    }

    /// <summary>
    /// The animation and timer are applied only when entering Inactive, unless animateIfInactive is
    /// set, so repeated calls do not restart them.
    /// </summary>
    public void SetInactive(float time = 0, string _animation = "", bool animateIfInactive = false)
    {
        if (this.characterState != Character.CharacterStates.Inactive || animateIfInactive)
            this.SetAnimation(time, _animation);
        this.characterState = Character.CharacterStates.Inactive;
    }

    /// <summary>
    /// A time of zero or less leaves the timer alone. An empty name, or the clip already playing,
    /// leaves the animation running. Otherwise the clip starts from the beginning.
    /// </summary>
    public void SetAnimation(float time = 0, string _animation = "")
    {
        if (time > 0f)
        {
            this.animationTimer.Limit = time;
            this.animationTimer.Start(true);
        }
        if (string.IsNullOrEmpty(_animation) || this.animationComponent.Current == _animation)
            return;
        this.animationComponent.Current = _animation;
        this.animationComponent.SetTime(_animation, 0.0f);
        this.UpdateEmotionParticle();
    }

    public void SetTeleport(Vector3 target)
    {
        this.handlePath.TeleportPath(this.cachedTransform.position, target);
    }

    /// <summary>
    /// A null settings value is replaced with defaults. ClickPosition is always overwritten with
    /// the target.
    /// </summary>
    public virtual void SetNavigating(Vector3 target, HandlePath.PathSettings settings = null)
    {
        if (settings == null)
            settings = new HandlePath.PathSettings();
        settings.ClickPosition = target;
        this.handlePath.InitPath(this.cachedTransform.position, target, settings);
    }

    /// <summary>
    /// Clamps a non-positive speed to zero and sets Idle. Speed below runStart means Walking,
    /// otherwise Running. For example, 2.0 gives Walking and 2.5 gives Running if CanRun allows it.
    /// </summary>
    protected float UpdateMovementState(float _speed)
    {
        if (this.speed <= 0f)
        {
            this.speed = 0.0f;
            this.SetIdle(false);
        }
        else if (this.speed < this.runStart)
            this.SetWalking();
        else
            this.SetRunning();
        return this.speed;
    }

    public void Cancel()
    {
        // Inactive for exactly the length of the cancel clip.
        this.SetInactive(this.animationComponent.Length("cancel"), "cancel", false);
    }

    /// <summary>
    /// Only one smooth rotation runs at a time; a new call replaces the old one.
    /// </summary>
    public void StartSmoothRotateTowardsPoint(Vector3 lookAt)
    {
        if (this.rotateCoroutine != null)
            this.StopCoroutine(this.rotateCoroutine);
        this.rotateCoroutine = this.StartCoroutine(this.SmoothRotateTowardsPoint(lookAt, this.rotationSpeed, 0.0f));
    }

    public void LookAtTargetPoint(Vector3 targetPoint, float rotationOffset = 0)
    {
        this.RotateTowardsPoint(targetPoint, this.rotationSpeed, rotationOffset);
    }

    /// <summary>
    /// Gets the target's heading from Atan2 of x and z, converted to degrees and offset. It turns
    /// by the signed shortest difference times rotationSpeed times deltaTime. With rotationSpeed 7
    /// at 60 fps, that closes about 11.7% of the remaining angle per frame.
    /// </summary>
    public virtual void RotateTowardsPoint(Vector3 lookAt, float rotationSpeed, float rotationOffset = 0)
    {
        Vector3 vector3 = lookAt - this.cachedTransform.position;
        this.cachedTransform.Rotate(0.0f, Mathf.DeltaAngle(this.cachedTransform.eulerAngles.y, rotationOffset + Mathf.Atan2(vector3.x, vector3.z) * 57.29578f) * rotationSpeed * Time.deltaTime, 0.0f, Space.Self);
    }

    /// <summary>
    /// Turns instantly, then zeroes pitch and roll so the character stays upright.
    /// </summary>
    public virtual void LookAtPoint(Vector3 lookAt)
    {
        this.cachedTransform.LookAt(lookAt);
        this.cachedTransform.eulerAngles = new Vector3(0.0f, this.cachedTransform.eulerAngles.y, 0.0f);
    }

    /// <summary>
    /// The target angle is computed once at the start. The loop ends when the remaining angle is
    /// within 1 degree or a touch begins, and clears isRotating and rotateCoroutine either way.
    /// </summary>
    public IEnumerator SmoothRotateTowardsPoint(Vector3 lookAt, float rotationSpeed, float rotationOffset = 0)
    {
        this.isRotating = true;
        Vector3 targetDirection = lookAt - this.cachedTransform.position;
        float targetAngle = rotationOffset + Mathf.Atan2(targetDirection.x, targetDirection.z) * 57.29578f;
        float deltaAngle = Mathf.DeltaAngle(this.cachedTransform.eulerAngles.y, targetAngle);
        while (Mathf.Abs(deltaAngle) > 1f)
        {
            if (Manager<GameManager>.Instance.InputSystem.TouchBegan())
                break;
            this.RotateTowardsPoint(lookAt, rotationSpeed, 0.0f);
            deltaAngle = Mathf.DeltaAngle(this.cachedTransform.eulerAngles.y, targetAngle);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        this.isRotating = false;
        this.rotateCoroutine = null;
    }

    /// <summary>
    /// Places the obstacle at the character's position plus offset and asks for a 1-unit graph
    /// update there. With resetNav the current target and path settings are passed along with
    /// SetNavigating as a callback, so navigation starts again after the update. That path expects
    /// CurrentSettings to be non-null.
    /// </summary>
    public void MakeObstacleColliderForMe(Vector3 offset = default(Vector3), bool resetNav = false)
    {
        if ((UnityEngine.Object)this.tempCollider == (UnityEngine.Object)null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Manager<AstarManager>.Instance.ObstaclePrefab);
            this.tempCollider = gameObject.transform;
            this.tempCollider.name = "ObstacleCollider " + this.name;
        }
        this.tempCollider.position = this.cachedTransform.position + offset;
        if (!this.tempCollider.gameObject.activeInHierarchy)
            this.tempCollider.gameObject.SetActive(true);
        if (resetNav)
            Manager<AstarManager>.Instance.UpdateGraph(this.World3D.World, this.tempCollider.position, new Vector3(1f, 1f, 1f), new AstarManager.navigationAfterGraphUpdate(this.SetNavigating), this.handlePath.CurrentSettings.Target, this.handlePath.CurrentSettings, 0.05f);
        else
            Manager<AstarManager>.Instance.UpdateGraph(this.World3D.World, this.tempCollider.position, new Vector3(1f, 1f, 1f), 0.05f);
    }

    /// <summary>
    /// Zero speed means no move, no stuck check and no animation speed update. The stuck check runs
    /// only when the position matches the previous step exactly and a path is active.
    /// </summary>
    private void UpdateMovement()
    {
        if (this.speed <= 0f)
            return;
        this.controllerComponent.SimpleMove(this.cachedTransform.forward * this.speed);
        if (this.cachedTransform.position == this.lastPosition && this.handlePath.CurrentSettings != null)
            this.handlePath.StuckCheck();
        this.lastPosition = this.cachedTransform.position;
        this.UpdateWalkAnimation();
        if (this.type != Entity.Types.Player)
            return;
        Manager<TutorialManager>.Instance.CheckDistanceFromTarget();
    }

    /// <summary>
    /// Walks the speaker toward the NPC, or steps it back, until its squared distance falls inside
    /// the talk band. The speaker turns to face the NPC on every step. Both loops share one timer,
    /// so the whole adjustment lasts about 2 seconds at most, and it ends on the idle animation.
    /// </summary>
    public IEnumerator MoveBeforeTalking(
          Character startedTalking,
          NPC talkingTo)
    {
        float sqrMagnitude = (startedTalking.CachedTransform.position - talkingTo.cachedTransform.position).sqrMagnitude;
        // Example: the speaker 2 units away gives a squared distance of 4, which is above 1.75, so
        // it walks forward.
        bool moveTowards = (double)sqrMagnitude > (double)this.talkDistance + (double)this.talkDistanceCorrection;
        bool moveAway = (double)sqrMagnitude < (double)this.talkDistance - (double)this.talkDistanceCorrection;
        if (moveTowards)
        {
            startedTalking.animationComponent.SetSpeed("walk", 1f);
            startedTalking.animationComponent.Current = "walk";
        }
        else if (moveAway)
            startedTalking.animationComponent.Current = "stepback";
        float timePassed = 0.0f;
        Vector3 oldPos = this.cachedTransform.position;
        while (moveTowards)
        {
            sqrMagnitude = (startedTalking.CachedTransform.position - talkingTo.cachedTransform.position).sqrMagnitude;
            moveTowards = (double)sqrMagnitude > (double)this.talkDistance + (double)this.talkDistanceCorrection;
            startedTalking.LookAtPoint(talkingTo.cachedTransform.position);
            startedTalking.controllerComponent.SimpleMove(startedTalking.cachedTransform.forward * startedTalking.BaseSpeed);
            timePassed += Time.deltaTime;
            float oldDistance = (oldPos - startedTalking.cachedTransform.position).sqrMagnitude;
            // The coroutine runs on the NPC, so oldPos is the NPC's position and oldDistance is the
            // player's squared distance to it. Stepping toward the NPC stops after 2 seconds, or
            // once that squared distance is no longer above 1.5 (talkDistance's default).
            if (timePassed <= 2f && oldDistance > 1.5f)
            {
                oldPos = this.cachedTransform.position;
                yield return null;
            }
            else
                break;
        }

        while (moveAway)
        {
            sqrMagnitude = (startedTalking.CachedTransform.position - talkingTo.cachedTransform.position).sqrMagnitude;
            moveAway = (double)sqrMagnitude < (double)this.talkDistance - (double)this.talkDistanceCorrection;
            startedTalking.LookAtPoint(talkingTo.cachedTransform.position);
            startedTalking.controllerComponent.SimpleMove(-startedTalking.cachedTransform.forward * startedTalking.BaseSpeed);
            timePassed += Time.deltaTime;
            float oldDistance = (oldPos - startedTalking.cachedTransform.position).sqrMagnitude;
            // Stepping back has the opposite condition from stepping toward: it continues only
            // while the player's squared distance to the NPC stays at or below 1.5.
            if (timePassed <= 2f && oldDistance <= 1.5f)
            {
                oldPos = this.cachedTransform.position;
                yield return null;
            }
            else
                break;
        }

        startedTalking.animationComponent.Current = "idle";
    }

    /// <summary>
    /// Never lowers a speed that is already at or above the cap. For example, speed 1.4 with cap
    /// 1.5 and a 0.02 s step gains 0.6, and the result of 2.0 is clamped to 1.5.
    /// </summary>
    public void Accelerate(float _maxSpeed)
    {
        if (this.speed >= _maxSpeed)
            return;
        this.speed += this.accel * Time.deltaTime;
        if (this.speed <= _maxSpeed)
            return;
        this.speed = _maxSpeed;
    }

    /// <summary>
    /// hasDecelerated records whether speed was positive when this call began. Reaching zero sets
    /// Idle, except while Inactive, so an inactive animation is not cut short.
    /// </summary>
    public void Decelerate()
    {
        this.hasDecelerated = false;
        if (this.speed <= 0f)
            return;
        this.hasDecelerated = true;
        if (this.speed > this.runStart)
            this.SetFullStop();
        this.speed -= this.decel * Time.deltaTime;
        if (this.speed > 0f)
            return;
        this.speed = 0.0f;
        if (this.characterState == Character.CharacterStates.Inactive)
            return;
        this.SetIdle(false);
    }

    /// <summary>
    /// Walks along the current heading until maxDistance has been covered or movement stalls.
    /// </summary>
    public void StartLinearWalk(float maxDistance)
    {
        this.linearWalkMaxDistance = maxDistance;
        this.linearWalk = true;
        this.linearWalkDistance = 0.0f;
        this.SetWalking();
    }

    /// <summary>
    /// Adds each step's real distance to the total. Overshoot is undone by a backward SimpleMove
    /// and the total is clamped. For example, with max 0.6 and a total of 0.62, it moves back by
    /// 0.02 and then stops. The walk also stops when a step moved almost nothing, which is how a
    /// blocked path ends it.
    /// </summary>
    private void UpdateLinearWalk()
    {
        this.Accelerate(this.linearWalkSpeed);
        this.speed = this.UpdateMovementState(this.characterState == Character.CharacterStates.Running ? this.maxSpeed : this.baseSpeed);
        Vector3 position = this.cachedTransform.position;
        this.UpdateMovement();
        this.linearWalkDistance += Vector3.Distance(position, this.cachedTransform.position);
        if (this.linearWalkDistance > this.linearWalkMaxDistance)
        {
            this.controllerComponent.SimpleMove(this.cachedTransform.forward * (this.linearWalkMaxDistance - this.linearWalkDistance));
            this.linearWalkDistance = this.linearWalkMaxDistance;
        }
        if ((double)this.linearWalkDistance < (double)this.linearWalkMaxDistance && (double)Math.Abs((position - this.cachedTransform.position).sqrMagnitude) > 9.99999974737875E-06)
            return;
        this.StopLinearWalk();
    }

    public void StopLinearWalk()
    {
        if (!this.linearWalk)
            return;
        this.linearWalk = false;
        this.linearWalkDistance = 0.0f;
        this.SetIdle(true);
    }

    /// <summary>
    /// Arrival means the squared distance is below the squared range, so the default 0.7 gives
    /// 0.49. The walk also ends when the timer completes.
    /// </summary>
    private void UpdateGridWalk()
    {
        this.Accelerate(this.linearWalkSpeed);
        this.speed = this.UpdateMovementState(this.baseSpeed);
        this.UpdateMovement();
        if ((double)(this.targetGridPoint - this.cachedTransform.position).sqrMagnitude >= (double)this.minGridPointRange * (double)this.minGridPointRange && !this.walkToGridPointTimer.Complete(true))
            return;
        this.GridPointReached();
    }

    /// <summary>
    /// The mode is set to Idle even when setIdle is false. Stopping the animation timer keeps
    /// HandleInactive from firing it again.
    /// </summary>
    public virtual void ResetAnimation(bool setIdle = true)
    {
        if (setIdle)
            this.SetIdle(false);
        this.mode = Character.Modes.Idle;
        this.animationTimer.Stop(false);
    }

    /// <summary>
    /// Scripted walks play the walk clip at normal speed. Otherwise the clip speed follows movement
    /// speed, for example 2.3 / 2.7, about 0.85, for run.
    /// </summary>
    private void UpdateWalkAnimation()
    {
        switch (this.characterState)
        {
            case Character.CharacterStates.Walking:
                this.animationComponent.SetSpeed("walk", this.linearWalk || this.walkToGridPoint ? 1f : this.speed / this.baseSpeed);
                break;
            case Character.CharacterStates.Running:
                this.animationComponent.SetSpeed("run", this.speed / this.maxSpeed);
                break;
        }
    }

    /// <summary>
    /// Two emotion groups share one particle resource; any other name uses its upper-case form. The
    /// character is Inactive for the clip's length, and that length is returned.
    /// </summary>
    public virtual float StartEmotionAnimation(string emotionName)
    {
        this.currentEmotion = emotionName;
        switch (emotionName)
        {
            case "angrystomp":
                this.CreateEmotionParticle("ANGRY");
                break;
            case "happyclap":
            case "happywave":
                this.CreateEmotionParticle("HAPPY");
                break;
            default:
                this.CreateEmotionParticle(emotionName.ToUpper());
                break;
        }
        this.SetInactive(this.animationComponent.Length(emotionName), emotionName, false);
        return this.animationComponent.Length(emotionName);
    }

    /// <summary>
    /// Only one particle exists at a time: the old one is destroyed even when the new resource is
    /// missing.
    /// </summary>
    public void CreateEmotionParticle(string resourceName)
    {
        if ((UnityEngine.Object)this.emotionParticle != (UnityEngine.Object)null)
            UnityEngine.Object.Destroy((UnityEngine.Object)this.emotionParticle);
        if (!GameResources.HasObject("EMOTION_" + resourceName))
            return;
        this.emotionParticle = UnityEngine.Object.Instantiate<GameObject>(GameResources.GetGameObject("EMOTION_" + resourceName));
        this.emotionParticle.transform.position = this.cachedTransform.position;
    }

    /// <summary>
    /// Called on every animation change through SetState and SetAnimation, so the particle lasts
    /// only while its emotion clip is current.
    /// </summary>
    public void UpdateEmotionParticle()
    {
        if (!((UnityEngine.Object)this.emotionParticle != (UnityEngine.Object)null) || !(this.animationComponent.Current != this.currentEmotion))
            return;
        UnityEngine.Object.Destroy((UnityEngine.Object)this.emotionParticle);
    }

    /// <summary>
    /// The item is attached to the right hand at zero local position and rotation before its
    /// animation starts.
    /// </summary>
    public virtual void EquipItem(Item item, bool instant = false)
    {
        this.equipedItem = item;
        item.CachedTransform.parent = this.rightHandChild;
        item.CachedTransform.localPosition = Vector3.zero;
        item.CachedTransform.localEulerAngles = Vector3.zero;
        this.SetEquipAnimation(item, instant);
        Manager<TutorialManager>.Instance.CheckConditions((object)TutorialStep.Condition.EquipItem, (object)item);
    }

    /// <summary>
    /// Non-instant equips set the clip speed and play the clip while Inactive. The equipment timer
    /// is set to clip length times the data interval. For example, with length 1.2 and interval
    /// 0.5, the item is enabled at 0.6 s and the character goes idle at 1.2 s. Either way the
    /// queued item is cleared.
    /// </summary>
    private void SetEquipAnimation(Item item, bool instant = false)
    {
        string dataID = item.CurrentStage.EquipmentAnimationData.ID(true, this.itemToEquip != null);
        this.equipAnimation = item.CurrentStage.EquipmentAnimationData.Animation(dataID);
        if (!instant)
        {
            this.animationComponent.GetComponent<UnityEngine.Animation>()[this.equipAnimation].speed = item.CurrentStage.EquipmentAnimationData.Speed(dataID);
            this.equipmentTimer.Limit = this.animationComponent.Length(this.equipAnimation) * item.CurrentStage.EquipmentAnimationData.Interval(dataID);
            this.SetInactive(this.animationComponent.Length(this.equipAnimation), this.equipAnimation, false);
            this.equipmentTimer.Start(false);
        }
        else
            this.UpdateEquipment(instant);
        this.itemToEquip = null;
    }

    /// <summary>
    /// Clearing equipAnimation before the animation starts is what makes the later UpdateEquipment
    /// detach the item.
    /// </summary>
    public virtual void UnequipItem(Item item)
    {
        this.equipAnimation = string.Empty;
        this.SetUnequipAnimation(item);
    }

    /// <summary>
    /// Unlike the equip path, itemToEquip is kept here, so HandleInactive can equip it after this
    /// clip ends.
    /// </summary>
    private void SetUnequipAnimation(Item item)
    {
        string dataID = item.CurrentStage.EquipmentAnimationData.ID(false, this.itemToEquip != null);
        string animation = item.CurrentStage.EquipmentAnimationData.Animation(dataID);
        this.animationComponent.GetComponent<UnityEngine.Animation>()[animation].speed = item.CurrentStage.EquipmentAnimationData.Speed(dataID);
        this.equipmentTimer.Limit = this.animationComponent.Length(animation) * item.CurrentStage.EquipmentAnimationData.Interval(dataID);
        this.SetInactive(this.animationComponent.Length(animation), animation, false);
        this.equipmentTimer.Start(false);
    }

    /// <summary>
    /// Each glove is instantiated from resources and parented to its matching hand child.
    /// </summary>
    public void EquipTutorialGloves()
    {
        this.leftGlove = UnityEngine.Object.Instantiate<GameObject>(GameResources.GetGameObject("GLOVE_SEAWEED_LEFT"));
        this.rightGlove = UnityEngine.Object.Instantiate<GameObject>(GameResources.GetGameObject("GLOVE_SEAWEED_RIGHT"));
        this.leftGloveTransform = this.leftGlove.transform;
        this.rightGloveTransform = this.rightGlove.transform;
        this.leftGloveTransform.parent = this.leftHandChild;
        this.rightGloveTransform.parent = this.rightHandChild;
        TransformExtensions.ResetLocal(this.leftGloveTransform);
        TransformExtensions.ResetLocal(this.rightGloveTransform);
    }

    /// <summary>
    /// Destroys the glove objects; their cached transforms stay assigned.
    /// </summary>
    public void RemoveTutorialGloves()
    {
        UnityEngine.Object.Destroy((UnityEngine.Object)this.leftGlove);
        UnityEngine.Object.Destroy((UnityEngine.Object)this.rightGlove);
    }

    public enum CharacterStates
    {
        Idle,
        Walking,
        Running,
        FullStop,
        Inactive,
    }

    public enum Modes
    {
        Idle,
        Navigating,
        Interacting,
        UsingEquipment,
        HandlingAction,
    }

    public enum Actions
    {
        None,
        Shaking,
        PickingUp,
        Dropping,
        Burying,
        Farming,
        Destroying,
        Harvesting,
        Deploying,
    }
}
