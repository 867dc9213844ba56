using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the player.
/// </summary>
public class Player : Character
{
    #region Declarations

    #region Public

    /// <summary>
    /// Handles the collision.
    /// </summary>
    private HandleCollision handleCollision;
    public HandleCollision HandleCollision { get { return this.handleCollision; } }

    /// <summary>
    /// The area indicators.
    /// </summary>
    private AreaIndicators areaIndicators;
    public AreaIndicators AreaIndicators { get { return this.areaIndicators; } }

    /// <summary>
    /// List of all closest entities.
    /// </summary>
    private List<string> targetKeys = new List<string>();
    private Dictionary<string, Entity> targetEntities = new Dictionary<string, Entity>();
    public Dictionary<string, Entity> TargetEntities { get { return this.targetEntities; } }

    private List<Entity> collidingEntities = new List<Entity>();
    public List<Entity> CollidingEntities { get { return this.collidingEntities; } }

    private List<Entity> collidingNPCs = new List<Entity>();
    public List<Entity> CollidingNPCs { get { return this.collidingNPCs; } }



    /// <summary>
    /// Determines the distance between the player and the navigation target in which the player switches to running animation.
    /// </summary>
    [SerializeField]
    private float startRunDistance = 12.5f; // 0.5f * 25 = 12.5f
    public float StartRunDistance { get { return this.startRunDistance; } }

    /// <summary>
    /// If the navigation target has a distance greater than 40 units the running animation will be used no matter what.
    /// </summary>
    [SerializeField]
    private float alwaysRunDistance = 40; // 25 * 1.6f = 40
   
    /// <summary>
    /// Determines the distance from the navigation target at which the item holding position will change.
    /// </summary>
    [SerializeField]
    private float dropAnimationDistance = 30; // 25 * 1.2f = 30
    public float DropAnimationDistance { get { return this.dropAnimationDistance; } }

    /// <summary>
    /// The controls.
    /// </summary>
    [SerializeField]
    private Controls controls;
    public Controls Controls { get { return this.controls; } set { this.controls = value; } }

    /// <summary>
    /// Is the player currently talking.
    /// </summary>
    [SerializeField]
    private bool isTalking = false;
    public bool IsTalking { get { return this.isTalking; } set { this.isTalking = value; } }

    /// <summary>
    /// Is the player moving while talking.
    /// </summary>
    public bool IsMovingInTalkTransition { get; set; }

    /// <summary>
    /// Is the player sneaking.
    /// </summary>
    public bool Sneaking { get { return characterState != CharacterStates.Running; } }

    /// <summary>
    /// Is the player fishing.
    /// </summary>
    public bool IsFishing { get { return this.mode == Modes.UsingEquipment && equipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing && (this.animationComponent.Current == "fishingidle" || this.animationComponent.Current == "fishbiteidle"); } }

    /// <summary>
    /// The rotatable object.
    /// </summary>
    public Entity RotatableObject { get { return this.GetRotatable(Entity.Properties.PickUp, Entity.Properties.Read); } }

    #endregion

    #region Private

    /// <summary>
    /// Is the player directly hitting any UI Element.
    /// </summary>
    private bool hitThisFrame;

    private bool wasPopupActive;

    private Vector3 lastCharPos;
    private Vector3 lastClickPos;

    private bool updateQuickInventory;

    #endregion

    #endregion

    #region Methods

    #region Init / Update

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.handleCollision = new HandleCollision(this, this.transform);
        this.areaIndicators = new AreaIndicators(this);
        this.characterActions = new CharacterActions(this);

        this.controls = new FullTouchControls(this);
        Manager<TutorialManager>.Instance.FullTouchControls = this.controls as FullTouchControls;

        this.gameObject.AddComponent<Teleportable>();

        // Find Child Bones needed to attach and animate items.
        this.leftHandChild = this.cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGLArmCollarbone/PlayerRIGLArmUpper/PlayerRIGLArmLower/LEFT_HAND");
        this.rightHandChild = this.cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGRArmCollarbone/PlayerRIGRArmUpper/PlayerRIGRArmLower/RIGHT_HAND");

        this.rightArmChild = this.cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGRArmCollarbone");
        this.leftArmChild = this.cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGLArmCollarbone");
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update()
    {
        // Player logic only runs while the in-game menu is shown and the camera is not
        // transitioning; otherwise the character is slowed without clearing indicators.
        if (!Manager<GameManager>.Instance.CameraSystem.IsTransitioning && Manager<MenuManager>.Instance.InGameMenu.Enabled)
        {
            if (!Manager<MenuManager>.Instance.PopupActive)
            {
                // Skip one frame after a popup has been closed.
                if (this.wasPopupActive)
                {
                    this.wasPopupActive = false;
                    return;
                }

                // First we handle sliding and keyboard controls.
                this.controls.HandleScrolling();

                // If we can apply keyboard input, this overwrites mobile input.
                if (!this.controls.HandleKeyboard())
                {
                    // Check if the touch is hitting a UI Element.
                    if (Manager<GameManager>.Instance.InputSystem.TouchBegan())
                        this.hitThisFrame = UICamera.Raycast(Input.mousePosition);

                    // We only check mouse-down input if we are currently navigating, starting a navigation (which involves a grid check), or not hitting a UI Element at all.
                    if ((this.IsMoving && (this.mode != Modes.Navigating && this.hitThisFrame) || !this.hitThisFrame))
                        this.controls.HandleInput();
                }

                // Update placable indicator, but only if no mouse action is currently happening, since UICamera.Raycast slows down the game significantly.
                if (this.IsMoving && Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
                    Manager<MenuManager>.Instance.InGameMenu.ToolBar.CheckPlacableItem();

                // If we have no linear or grid walk we can also update all other things about the character.
                if (!this.linearWalk && !this.walkToGridPoint)
                {
                    // Makes sure no information gets lost, because we can't open the quick inventory wile moving.
                    this.UpdateQuickInventory();

                    // First we handle the interaction - which includes checking deceleration.
                    this.UpdateInteraction();

                    // Then we actually update the character.
                    base.Update();
                }
            }
            // If a popup is active we decelerate the character.
            else
            {
                this.wasPopupActive = true;
                this.ForceDecelerate(true);
            }
        }
        else
            this.ForceDecelerate(false);
    }

    /// <summary>
    /// Camera follow runs in LateUpdate so it sees the position after this frame's movement.
    /// </summary>
    protected void LateUpdate()
    {
        if (!Manager<GameManager>.Instance.CameraSystem.IsTransitioning && Manager<MenuManager>.Instance.InGameMenu.Enabled)
            Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
    }

    private void UpdateQuickInventory()
    {
        // Fishing counts as active here even though the player is inactive while fishing.
        if (!this.IsInactive || this.IsFishing)
        {
            if (!Manager<GameManager>.Instance.Player.IsMoving)
            {
                if (Manager<MenuManager>.Instance.QuickInventory.Open)
                    Manager<MenuManager>.Instance.QuickInventory.UpdateQuickMenu(false);
                // Safety check, so GetFilterType doesn't get called every frame - reason for performance optimization.
                else if (this.lastCharPos != this.CenterPosition || this.lastClickPos != Manager<GameManager>.Instance.InputSystem.MouseDownPosition || this.updateQuickInventory)
                {
                    this.lastCharPos = this.CenterPosition;
                    this.lastClickPos = Manager<GameManager>.Instance.InputSystem.MouseDownPosition;

                    this.updateQuickInventory = false;

                    QuickInventory.FilterTypes filterType = Manager<MenuManager>.Instance.QuickInventory.GetFilterType(true);
                    // Opens the quick menu only when a filter type appears or changes, so the same
                    // type does not reopen it.
                    if (filterType > QuickInventory.FilterTypes.None && filterType != Manager<MenuManager>.Instance.QuickInventory.AutomaticFilterType)
                    {
                        Manager<MenuManager>.Instance.QuickInventory.AutomaticFilterType = filterType;

                        if (filterType > QuickInventory.FilterTypes.None && !Manager<MenuManager>.Instance.QuickInventory.Open)
                        {
                            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenQuickInventory);

                            Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
                        }
                    }
                    else if (filterType <= QuickInventory.FilterTypes.None && !Manager<MenuManager>.Instance.QuickInventory.Open)
                        Manager<MenuManager>.Instance.QuickInventory.AutomaticFilterType = QuickInventory.FilterTypes.None;
                }
            }
        }
    }

    /// <summary>
    /// Create an overwrite for forced deceleration while a popup is open or if the player position is overwritten.
    /// </summary>
    private void ForceDecelerate(bool resetIndicators = false)
    {
        if (!this.linearWalk && !this.walkToGridPoint)
        {
            // Only non-forced navigation is cancelled; forced paths such as the walk to a door
            // keep going.
            if (this.mode == Modes.Navigating && this.HandlePath.CurrentSettings != null && !this.HandlePath.CurrentSettings.ForcedNavigation)
            {
                resetIndicators = true;
                this.ResetNavigation(true);
            }

            if (resetIndicators)
            {
                this.areaIndicators.ClearIndicators();
                this.controls.LastClickedTile = Vector3.zero;
            }

            this.Decelerate();
        }
    }

    /// <summary>
    /// Updates the navigating state.
    /// </summary>
    protected override void UpdateNavigation()
    {
        if (!Manager<TutorialManager>.Instance.IntroTutorial && this.mode == Modes.Navigating && this.HandlePath.CurrentPathNode != Vector3.zero)
        {
            // Should we switch to running animations (engine settings for navigation distance are used) or is the path to the destination to long (global path travel distance)?
            if (this.HandlePath.TotalDistance > this.alwaysRunDistance || this.controls.AspectCorrectDistance < this.startRunDistance)
                this.SetRunning();
        }

        base.UpdateNavigation();
    }

    /// <summary>
    /// Called as soon as the grid point is reached.
    /// </summary>
    public override void DestinationReached()
    {
        if (this.HandlePath.LastSettings != null)
        {
            // A tool use deferred until arrival is started here by walking to the target tile
            // within the object's range.
            if (this.HandlePath.LastSettings.UseEquipmentOnDestination && this.equipedItem != null)
            {
                this.characterActions.SetTargetGridPosition(this.equipedItem, this.WorldLayer, this.HandlePath.LastSettings.TargetTile);

                ObjectTileData objectTileData = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(this.WorldLayer).GetObjectTileDataLayer(this.characterActions.TargetPosition, this.WorldLayer);
                this.WalkToGridPoint(Modes.UsingEquipment, this.characterActions.TargetPosition, objectTileData != null && objectTileData.EntityObject != null ? objectTileData.EntityObject.CollisionData.FormattedRange : this.minGridPointRange);
            }

            if (this.HandlePath.LastSettings.LookAtOnComplete)
                this.LookAtPoint(this.HandlePath.LastSettings.LookAtOnCompletePosition);
        }

        if (Manager<TutorialManager>.Instance.IsTutorialActive && Manager<TutorialManager>.Instance.RestrictedMovement)
            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.IsNear);
    }

    /// <summary>
    /// Changes character speed.
    /// </summary>
    public void UpdateSpeed(float _speed = 0f)
    {
        Accelerate(_speed);
        this.speed = this.UpdateMovementState(_speed);
    }

    /// <summary>
    /// Updates all interaction..
    /// </summary>
    public void UpdateInteraction()
    {
        // Update interaction indicators.
        if (this.characterState != CharacterStates.Inactive || this.IsFishing)
        {
            if (!this.IsMoving)
            {
                if (!this.hasDecelerated)
                {
                    this.UpdateTargetEntities();
                    this.areaIndicators.UpdateIndicators(true);
                }
            }
            else
                this.areaIndicators.UpdateIndicator(this.areaIndicators.ActionIndicator);
        }

        // If inactive, clear all indicators.
        if ((this.IsInactive && !this.IsFishing) || Manager<MenuManager>.Instance.PopupActive)
            this.areaIndicators.ClearIndicators();
    }

    /// <summary>
    /// Clears the closest entities.
    /// </summary>
    public void ClearInteraction()
    {
        // Clears the dictionary, but releases no memory only for making the next assignment faster on expansion.
        this.targetKeys.Clear();
        this.targetKeys.AddRange(this.targetEntities.Keys);
        foreach (string key in this.targetKeys)
        {
            // We need to remove entities that are no longer colliding, properties that can't be shown, or entities that are destroyed.
            if (Manager<GameManager>.Instance.CameraSystem.IsTransitioning || this.IsTalking ||
                this.targetEntities[key] == null || !this.collidingEntities.Contains(this.targetEntities[key]) || key != this.targetEntities[key].PropertyName ||
                !this.targetEntities[key].Interactable || (Manager<TutorialManager>.Instance.IsTutorialActive && Manager<TutorialManager>.Instance.HideFloaters && !(Manager<TutorialManager>.Instance.CurrentProperties.Contains(this.targetEntities[key].Property))))
            {
                this.targetEntities.Remove(key);
                continue;
            }
            // This stores the same squared distance from GetDistanceFromPlayer that UpdateTargetEntity compares.
            this.targetEntities[key].DistanceToPlayer = this.GetDistanceFromPlayer(this.targetEntities[key].CachedTransform.position);
        }
    }

    /// <summary>
    /// Updates the closest entities.
    /// </summary>
    public void UpdateTargetEntities()
    {
        // Clear all first.
        this.ClearInteraction();

        // Updates all needed entities.
        foreach (Entity entity in this.collidingEntities.FindAll(delegate(Entity e) { return e.Interactable; }))
            this.UpdateTargetEntity(entity);
    }

    /// <summary>
    /// Updates the target entity, called when this player enters a new entity.
    /// </summary>
    public void UpdateTargetEntity(Entity entity)
    {
        if(entity != null)
        {
            float entityDistance = this.GetDistanceFromPlayer(entity.CachedTransform.position);

            this.UpdateTargetEntity(entity, entity.PropertyName, entityDistance);
        }
    }

    /// <summary>
    /// Updates the target entity, called when this player enters a new entity.
    /// </summary>
    public void UpdateTargetEntity(Entity entity, string propertyName, float distanceToEntity)
    {
        if (!this.targetEntities.ContainsKey(propertyName))
        {
            this.targetEntities.Add(propertyName, entity);
            entity.DistanceToPlayer = distanceToEntity;
        }
        else if (distanceToEntity < this.targetEntities[propertyName].DistanceToPlayer)
        {
            this.targetEntities[propertyName] = entity;
            entity.DistanceToPlayer = distanceToEntity;
        }
    }

    /// <summary>
    /// Gets the distance from player.
    /// </summary>
    public float GetDistanceFromPlayer(Vector3 targetPosition)
    {
        // Measures from the last clicked tile when one is set, else from the player; the result is
        // squared, e.g. an offset of (3, 0, 4) gives 25.
        return this.controls.LastClickedTile != Vector3.zero ? (this.controls.LastClickedTile - targetPosition).sqrMagnitude : (this.cachedTransform.position - targetPosition).sqrMagnitude;
    }

    /// <summary>
    /// Gets the first rotatable decoration among the target entities with one of the given properties.
    /// </summary>
    public Entity GetRotatable(params Entity.Properties[] properties)
    {
        foreach (Entity.Properties property in properties)
        {
            // Keys are upper case property names, matching the keys used in targetEntities.
            string key = property.ToString().ToUpper();
            if (this.targetEntities.ContainsKey(key) && this.targetEntities[key].Item != null &&
                this.targetEntities[key].Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Decoration && !this.targetEntities[key].Item.CurrentStage.InformationData.Deployable)
            {
                // A flat surface with a linked item returns the linked item instead, so the item
                // on top is the one rotated.
                if (!this.targetEntities[key].Item.CurrentStage.WorldData.IsFlatSurface || this.targetEntities[key].Item.CurrentStage.WorldData.LinkedItem == null)
                    return this.targetEntities[key];

                if (this.targetEntities[key].Item.CurrentStage.WorldData.IsFlatSurface && this.targetEntities[key].Item.CurrentStage.WorldData.LinkedItem != null)
                    return this.targetEntities[key].Item.CurrentStage.WorldData.LinkedItem;
            }
        }
        return null;
    }

    #endregion

    #region Inputted Actions

    /// <summary>
    /// Interacts with the given entity.
    /// </summary>
    public void InteractWithEntity(Entity _targetEntity)
    {
        this.targetEntity = _targetEntity;

        if (!this.IsInactive && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
        {
            // Doors have a special handling, to prevent NPC colliders blocking the navigation to the target
            if (this.targetEntity.Property == Entity.Properties.Door)
                StartCoroutine(this.MoveTowardsDoor());
            else
            {
                if (!VectorExtensions.WithinSquareRange(this.cachedTransform.position, this.targetEntity.CachedTransform.position, this.minGridPointRange) && !this.targetEntity.IgnoreDistance)
                    this.WalkToGridPoint(Modes.Interacting, this.targetEntity.CachedTransform.position, this.targetEntity.CollisionData.FormattedRange);
                else
                    this.HandleAction(Modes.Interacting);
            }
        }
    }

    private IEnumerator MoveTowardsDoor()
    {
        // The tile in front of the door along its forward axis, rounded to the grid on x and z.
        Vector3 target = new Vector3(Mathf.RoundToInt(this.targetEntity.CachedTransform.position.x + this.targetEntity.CachedTransform.forward.x), this.targetEntity.CachedTransform.position.y + this.targetEntity.CachedTransform.forward.y, Mathf.RoundToInt(this.targetEntity.CachedTransform.position.z + this.targetEntity.CachedTransform.forward.z));
        HandlePath.PathSettings settings = new HandlePath.PathSettings();
        settings.ForcedNavigation = true;
        this.SetNavigating(target, settings);

        float timePassed = 0;
        while (!this.HandlePath.ReachedTarget)
        {
            timePassed += Time.deltaTime;
            // Gives up after 1.5 seconds and walks to the door anyway, so a blocked path cannot
            // stall the coroutine.
            if (timePassed > 1.5f)
                break;

            yield return new WaitForSeconds(Time.deltaTime);
        }

        this.WalkToGridPoint(Modes.Interacting, this.targetEntity.CachedTransform.position, this.targetEntity.CollisionData.FormattedRange);
    }

    /// <summary>
    /// Called as soon as the grid point is reached.
    /// </summary>
    protected override void GridPointReached()
    {
        base.GridPointReached();
        this.HandleAction(this.postponedMode);
    }

    /// <summary>
    /// Handles the specified mode.
    /// </summary>
    private void HandleAction(Modes _mode)
    {
        // Check if entity is in one of the allowed ranges.
        switch (_mode)
        {
            case Modes.Interacting:
                this.mode = Modes.Interacting;

                this.StartSmoothRotateTowardsPoint(this.targetEntity.CenterPosition);

                this.targetEntity.Interact(this.gameObject);
                break;
            case Modes.UsingEquipment:
                // Check if a player action can be performed with the equiped item. If not try to drop it in case of a watering can or store it in your pocket in case of a rake.
                this.characterActions.StartAction(this.equipedItem, false);
                Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.UseEquipment, this.equipedItem);
                break;
            case Modes.HandlingAction:
                this.characterActions.StartAction(this.action, this.targetEntity.Item, false);
                this.targetEntity = null;
                break;
        }

        this.UpdateInteraction();
    }

    /// <summary>
    /// Use the current equipment.
    /// </summary>
    public void UseEquipment()
    {
        if (this.equipedItem != null)
        {
            if (!this.IsInactive || this.IsFishing)
            {
                // Throw animation if watering can is out of stamina.
                if (this.mode == Modes.Idle && this.equipedItem.CurrentStage.EquipmentData.HasStamina && this.equipedItem.CurrentStage.StaminaData.Stamina == 0)
                {
                    if (!this.equipedItem.CurrentStage.StaminaData.HasBeenEmpty)
                    {
                        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(this.equipedItem.CurrentStage.StaminaData.RegenerationData.MessageType, IntExtensions.ToTime(this.equipedItem.CurrentStage.StaminaData.RegenerationData.Interval, false), this.equipedItem.CurrentStage.StaminaData.RegenerationData.Count);
                        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                        this.equipedItem.CurrentStage.StaminaData.HasBeenEmpty = true;
                    }

                    switch (this.equipedItem.CurrentStage.EquipmentData.Action)
                    {
                        case ItemEquipmentData.Actions.Watering:
                            this.SetInactive(this.animationComponent.Length("nowater"), "nowater");
                            this.UpdateMixing();
                            break;
                        default:
                            this.Cancel();
                            break;
                    }

                    return;
                }

                // If we can, we look at the target position.
                if (this.characterActions.TargetPosition != Vector3.zero)
                    this.LookAtPoint(this.characterActions.TargetPosition);

                // If the player is wearing a watering can or a rake, we first have to check if the target position is within the range of 0.9f (should only count for the watering can).
                if (this.equipedItem.CurrentStage.EquipmentData.WalkToGridPoint && this.characterActions.TargetPosition != Vector3.zero &&
                    !VectorExtensions.WithinSquareRange(this.cachedTransform.position, this.characterActions.TargetPosition, this.minGridPointRange))
                {
                    // While already navigating, the current path is only marked to use the tool on
                    // arrival instead of being restarted.
                    if (this.mode == Modes.Navigating)
                        this.HandlePath.CurrentSettings.UseEquipmentOnDestination = true;
                    else
                    {
                        HandlePath.PathSettings settings = new HandlePath.PathSettings();
                        settings.UseEquipmentOnDestination = true;
                        this.SetNavigating(this.characterActions.TargetPosition, settings);
                    }
                }
                else
                    this.HandleAction(Modes.UsingEquipment);
            }
        }
    }

    public float OpenDoor(string animation)
    {
        this.SetInactive(this.animationComponent.Length(animation), animation);
        return this.animationComponent.Length(animation);
    }

    public void FishNibble()
    {
        this.equipedItem.GetAnimation().Play("nibble");
    }

    public void FishBite()
    {
        this.characterActions.SetAnimation("fishbiteidle", this.animationComponent.Length("fishbiteidle"), false, true);

        this.equipedItem.GetAnimation().CrossFade("fishbiteidle", animationComponent.Blending);
    }

    public override void EquipItem(Item item, bool instant = false)
    {
        base.EquipItem(item, instant);

        ((SuggestionIndicator)this.areaIndicators.SuggestionIndicator).UpdateSuggestions();
    }

    public override void UnequipItem(Item item)
    {
        this.UpdateMixing();

        base.UnequipItem(item);
    }

    public override void ResetAnimation(bool setIdle = true)
    {
        // Adds the equip animation back as an arm mix held at its last frame, so the arm keeps
        // holding the item.
        if (!string.IsNullOrEmpty(equipAnimation) && !this.animationComponent.ContainsMix(equipAnimation))
        {
            this.animationComponent.AddMixing(equipAnimation, rightArmChild, 1);
            this.animationComponent.SetTime(equipAnimation, this.animationComponent.Length(equipAnimation));
        }

        // While fishing, the idle animation is not set, so the fishing loop is not interrupted.
        base.ResetAnimation(!this.IsFishing ? setIdle : false);
    }

    public void UpdateMixing()
    {
        if (!string.IsNullOrEmpty(equipAnimation))
        {
            this.animationComponent.RemoveMixing(equipAnimation, rightArmChild);
        }
    }

    public void ExtraUpdateQuickInventory()
    {
        this.updateQuickInventory = true;
    }
    #endregion

    #endregion
}
