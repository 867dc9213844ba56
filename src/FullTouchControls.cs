/*
 * Turns touch, mouse wheel and keyboard input into player movement, camera zoom, equipment use and
 * item selection for tool mode. In HandleInput, a new touch resets snapTimer, a held touch steers
 * the player toward the touched ground point at a speed from UpdateDistanceSpeed, and a release
 * before snapTimer completes counts as a tap that either picks an item or walks the player there
 * through HandleNavigate. snapTimer, firstFrameSnapTimer and draggingFloater carry the state of
 * one touch from its start to its release. camPos is refreshed at the start of HandleInput, before
 * any distance math reads it. HandleKeyboard moves the player in fixed diagonal half-unit steps.
 */
using UnityEngine;

public class FullTouchControls : Controls
{
#region Variables
    /// <summary>
    /// Dead-zone thresholds compared against AspectCorrectDistance: 20 while the quick inventory is
    /// open, 35 otherwise, and 5 when the player stands on farm ground.
    /// </summary>
    private float deadZoneDistanceInventoryOpen = 20;
    private float deadZoneDistance = 35;
    private float deadZoneDistanceFarmGround = 5;

    /// <summary>
    /// Speed chosen by the latest drag or keyboard step; it follows player.Speed while no touch is
    /// held.
    /// </summary>
    private float distanceSpeed;

    /// <summary>
    /// distanceStart is the camera-to-player distance ratio below which running is possible, and
    /// distanceFactor divides the resulting speed; walkStart is the ratio below which the player
    /// walks at BaseSpeed.
    /// </summary>
    private float distanceStart = 7f;
    private float distanceFactor = 0.85f;

    private float walkStart = 60f;

    private LayerMask layerMask;

    private LayerMask moveableObjectLayerMask;

    private Vector3 camPos;

    /// <summary>
    /// Separates a tap (released within 0.3 s) from a drag or hold; it is reset on every new touch.
    /// </summary>
    private Timer snapTimer = new Timer(0.3f);

    /// <summary>
    /// Makes the hold-start cleanup in UpdateDragMovement run only once per touch.
    /// </summary>
    private bool firstFrameSnapTimer;

    private Timer toolmodeNavigateTimer;

    /// <summary>
    /// Minimum 0.2 s between tap navigations; restarted only when HandleNavigate actually starts a
    /// path.
    /// </summary>
    private Timer tapCooldownTimer = new Timer(0.2f);

    /// <summary>
    /// Latched true when a touch begins over a floater and cleared on release, so the end of that
    /// touch is not treated as a tool-mode tap.
    /// </summary>
    private bool draggingFloater;
    /// <summary>
    /// Set by any movement key this frame; it blocks the equip and use keys and is returned by
    /// HandleKeyboard.
    /// </summary>
    private bool keyPressed;
#endregion

#region Default Methods
    public FullTouchControls(Player _player)
    {
        Init(_player);
        layerMask.value = 512;
        moveableObjectLayerMask.value = 8192;
        tapCooldownTimer.Start(true);
    }
#endregion

#region Class Specific Methods
    public override void HandleScrolling()
    {
        float scroll = -Input.GetAxis("Mouse ScrollWheel");
        if (!scroll.IsNeutral())
        {
            // Negated wheel delta is added, then clamped between Zooming.y (lower bound via Max)
            // and Zooming.x (upper bound via Min); with TargetZooming 5, scrolling up by 0.1 gives
            // 4.9.
            BuildProfile.Instance.TargetZooming = Mathf.Min(BuildProfile.Instance.TargetZooming + scroll, BuildProfile.Instance.Zooming.x).Max(BuildProfile.Instance.Zooming.y);
        }

        if (BuildProfile.Instance.TargetZooming != BuildProfile.Instance.CurrentZooming)
        {
            // Eases toward the target each frame; with current 4, target 6 and deltaTime 0.02, t
            // is 0.06 and the value becomes 4.12.
            BuildProfile.Instance.CurrentZooming = Mathf.Lerp(BuildProfile.Instance.CurrentZooming, BuildProfile.Instance.TargetZooming, Time.deltaTime * 3);
        }
    }

    public override void HandleInput()
    {
        if (player.IsInactive || Manager<MenuManager>.Instance.PopupActive)
        {
            return;
        }

        camPos = Manager<GameManager>.Instance.CameraSystem.GameCameraTransform.position;

        if (Manager<GameManager>.Instance.InputSystem.TouchBegan())
        {
            HandleTouchBegan();
        }
        else if (Manager<GameManager>.Instance.InputSystem.TouchingScreen())
        {
            HandleTouchingScreen();
        }
        else
        {
            // With no touch, the player slows down and distanceSpeed tracks the decaying speed so
            // a new drag starts from it.
            player.Decelerate();
            distanceSpeed = player.Speed;
        }

        // Checked separately from the branches above, so a touch can begin and end in the same
        // frame.
        if (Manager<GameManager>.Instance.InputSystem.TouchEnded())
        {
            HandleTouchEnded();
        }
    }

    void HandleTouchBegan()
    {
        snapTimer.Reset();
        firstFrameSnapTimer = false;

        // The inherited DraggingFloater state is copied into the field so it survives until
        // HandleTouchEnded.
        if (DraggingFloater)
        {
            draggingFloater = true;
        }

        if (Manager<GameManager>.Instance.InputSystem.DoubleTapped && !DraggingFloater)
        {
            // Double-tap item moving is allowed with no active tutorial quest, or when the quest
            // enables tool mode.
            if (Manager<TutorialManager>.Instance.ActiveTutorialQuest() == null || Manager<TutorialManager>.Instance.ActiveTutorialQuest().ToolModeEnabled)
            {
                Item itemToMove = GetClickedItem();

                if (itemToMove != null)
                {
                    // The reachability check calls UpdateMovingItem with the item as its callback.
                    player.HandlePath.IsItemReachable(itemToMove, UpdateMovingItem);
                }
            }
        }
    }

    void HandleTouchingScreen()
    {
        if (!DraggingFloater)
        {
            // In tool mode, dragging starts only after the 0.3 s hold, so a short press stays
            // available as a tap for selecting items.
            if (Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode || snapTimer.Complete())
            {
                UpdateDragMovement();
            }
        }
    }

    public override bool HandleKeyboard()
    {
        // Keyboard is ignored while a floater is being moved, during a popup, or when the player
        // is inactive and not fishing.
        if (FloaterObject.MovingFloaterObject != null || (player.IsInactive && !player.IsFishing) || Manager<MenuManager>.Instance.PopupActive)
        {
            return false;
        }

        keyPressed = false;
        if (!player.IsFishing)
        {
            // Each held key overwrites targetPoint, so with several keys down the last one in A,
            // D, W, S order wins; W plus D moves along the W offset.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                UpdateKeyboardMovement(new Vector3(-0.5f, 0, -0.5f));
            }

            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                UpdateKeyboardMovement(new Vector3(0.5f, 0, 0.5f));
            }

            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                UpdateKeyboardMovement(new Vector3(-0.5f, 0, 0.5f));
            }

            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                UpdateKeyboardMovement(new Vector3(0.5f, 0, -0.5f));
            }
        }

        if (!keyPressed)
        {
            if (!player.IsFishing)
            {
                // 48 + i maps to the top-row digit keys Alpha1 to Alpha8 in Unity's KeyCode enum,
                // and i is cast to an ItemEquipmentData.Actions value to find its quick-equipment
                // button.
                for (int i = 1; i < 9; i++)
                {
                    if (Input.GetKeyUp((KeyCode)(48 + i)))
                    {
                        Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton((ItemEquipmentData.Actions)i));
                    }
                }

                if (Input.GetKeyUp(KeyCode.E))
                {
                    Item itemToEquip = Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
                    if (itemToEquip != null)
                    {
                        // Items flagged UseIfSuggested are equipped through the equipment button's
                        // coroutine; other items only select the quick-equipment button for their
                        // action.
                        if (itemToEquip.CurrentStage.EquipmentData.UseIfSuggested)
                        {
                            Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(itemToEquip));
                        }
                        else
                        {
                            Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton(itemToEquip.CurrentStage.EquipmentData.Action));
                        }
                    }
                }
            }

            // Space still works while fishing, unlike the movement, digit and E keys.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                player.UseEquipment();
            }
        }

        return keyPressed;
    }

    void UpdateKeyboardMovement(Vector3 offset)
    {
        // No keyboard steering while an item reachability check is pending.
        if (player.HandlePath.IsItemReachableChecking)
        {
            return;
        }

        // Keyboard input cancels ordinary tap navigation but leaves forced navigation running.
        if (player.Mode == Character.Modes.Navigating && player.HandlePath.CurrentSettings != null && !player.HandlePath.CurrentSettings.ForcedNavigation)
        {
            player.ResetNavigation(true);
        }

        keyPressed = true;

        bool isRunning = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        // The options flag swaps the meaning of Shift, so Shift walks when running is the default.
        if (Manager<DataManager>.Instance.Options.DefaultIsRunning)
        {
            isRunning = !isRunning;
        }

        if (!snapTimer.Started)
        {
            snapTimer.Start(true);
        }
        player.AreaIndicators.ClearIndicators();

        targetPoint = player.CachedTransform.position + offset;
        targetDirection = (targetPoint - player.CachedTransform.position).normalized;
        targetDirection.y = player.CachedTransform.position.y;
        // The heading is measured around the Y axis in degrees; W's offset (-0.5, 0, 0.5) gives
        // atan2(-0.707, 0.707) = -45°.
        targetAngle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
        DistanceFromPlayer = (player.CenterPosition - targetPoint).sqrMagnitude;
        DistanceFromCamera = (camPos - targetPoint).sqrMagnitude;
        player.LookAtTargetPoint(targetPoint, 0);
        distanceSpeed = isRunning ? player.MaxSpeed : player.BaseSpeed;
        player.Speed = distanceSpeed;
        player.UpdateSpeed(distanceSpeed);

        // Reports the tile one unit in front of the player, not the offset target, to the
        // tutorial.
        LastClickedTile = player.CachedTransform.position + player.CachedTransform.forward;
        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);
    }

    void UpdateDragMovement()
    {
        if (!snapTimer.Started)
        {
            snapTimer.Start(true);
        }

        // Runs once when a hold passes the snap time while the player is moving: the tapped tile,
        // indicators and any non-forced navigation are cleared so dragging takes over.
        if (!firstFrameSnapTimer && snapTimer.Complete() && player.IsMoving)
        {
            LastClickedTile = Vector3.zero;
            player.AreaIndicators.ClearIndicators();
            if (player.Mode == Character.Modes.Navigating && !player.HandlePath.CurrentSettings.ForcedNavigation)
            {
                player.HandlePath.RemoveLastClickedEntity();
                player.ResetNavigation(true);
            }
            firstFrameSnapTimer = true;
        }

        targetPoint = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
        targetDirection = (targetPoint - player.CachedTransform.position).normalized;
        targetDirection.y = targetDirection.z;
        targetAngle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
        DistanceFromPlayer = (player.CenterPosition - targetPoint).sqrMagnitude;
        DistanceFromCamera = (camPos - targetPoint).sqrMagnitude;

        // A zero intersection is treated as no ground hit, and the player is left untouched.
        if (targetPoint != Vector3.zero)
        {
            player.LookAtTargetPoint(targetPoint, 0);
            UpdateDistanceSpeed();
            // After the hold time, indicators are cleared while the player is standing but about
            // to move.
            if (snapTimer.Complete() && !player.IsMoving && distanceSpeed > 0)
            {
                player.AreaIndicators.ClearIndicators();
            }
            player.UpdateSpeed(distanceSpeed);

            LastClickedTile = targetPoint;
            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);
        }
    }

    void HandleTouchEnded()
    {
        player.HandlePath.ShowNavigationIndicator = true;
        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, LastClickedTile);
        if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
        {
            // A tool-mode tap that lands on an item selects it for moving; a tap on empty ground
            // navigates instead.
            if (!draggingFloater && !snapTimer.Complete())
            {
                Item itemToMove = GetClickedItem();
                if(itemToMove != null)
                {
                    player.HandlePath.IsItemReachable(itemToMove, UpdateMovingItem);
                } else
                {
                    HandleNavigate();
                }
            }
        }
        else if (!snapTimer.Complete())
        {
            HandleNavigate();
        }

        if (player.Speed > 0)
        {
            ResetClickedTile();
        }
        // Clears the first touch slot so the same touch is not read again.
        Manager<GameManager>.Instance.InputSystem.Touches[0] = null;
        draggingFloater = false;
    }

    void HandleNavigate()
    {
        // Taps within the cooldown are dropped.
        if (!tapCooldownTimer.Complete())
        {
            return;
        }

        Vector3 groundHit = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection(true, true);
        int[] clickWorldPosition = new int[] { Mathf.RoundToInt(groundHit.x), Mathf.RoundToInt(groundHit.z) };
        DistanceFromPlayer = (player.CenterPosition - groundHit).sqrMagnitude;
        DistanceFromCamera = (camPos - groundHit).sqrMagnitude;
        // Past the dead zone (more than 5 on farm ground, otherwise 20 or 35 depending on the
        // quick inventory), the player only turns toward the point and no path is set.
        if((Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.CachedTransform.position.x,
                    (int)Manager<GameManager>.Instance.Player.CachedTransform.position.z) &&
                    AspectCorrectDistance > deadZoneDistanceFarmGround) ||
            (AspectCorrectDistance > (Manager<MenuManager>.Instance.QuickInventory.Open ? deadZoneDistanceInventoryOpen : deadZoneDistance)))
        {
            player.LookAtPoint(groundHit);
            LastClickedTile = groundHit;
            return;
        }

        tapCooldownTimer.Start(true);
        HandlePath.PathSettings newSettings = new HandlePath.PathSettings();
        newSettings.LookAtOnComplete = true;
        newSettings.LookAtOnCompletePosition = groundHit;
        // A free cell is walked to exactly; otherwise the target is the rounded cell nudged 0.2
        // toward the player, so a hit at (3.4, 0, 5.6) with the player at (0, 0, 5.6) becomes
        // (2.8, 0, 6).
        if (GridData.CheckLocation("Free", player.WorldLayer, clickWorldPosition[0], clickWorldPosition[1], true))
        {
            if (groundHit != Vector3.zero)
            {
                player.SetNavigating(groundHit, newSettings);
            }
        }
        else
        {
            player.SetNavigating(new Vector3(Mathf.RoundToInt(groundHit.x), Mathf.RoundToInt(groundHit.y), Mathf.RoundToInt(groundHit.z)) + (player.CenterPosition - groundHit).normalized * 0.2f, newSettings);
        }
    }

    Item GetClickedItem()
    {
        Item itemToMove = null;
        RaycastHit hit;
        // First tries a 1000-unit ray against movable objects, taking the Item component from the
        // hit's parent transform.
        if (Physics.Raycast(Manager<GameManager>.Instance.CameraSystem.GameCamera.ScreenPointToRay(Manager<GameManager>.Instance.InputSystem.InputPosition), out hit, 1000, moveableObjectLayerMask))
        {
            if (hit.transform != null && hit.transform.parent != null)
            {
                Item item = hit.transform.parent.GetComponent<Item>();
                if (item != null)
                {
                    itemToMove = item;
                }
            }
        }

        // Falls back to the entity on the grid tile under the touch, checking IsValid before
        // indexing the tile layer.
        if (itemToMove == null)
        {
            Vector3 groundHit = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
            Vector3 clickWorldPosition = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, groundHit, true);

            ObjectTileData tileData = player.World3D.WorldData.IsValid((int)clickWorldPosition.x, (int)clickWorldPosition.z) ? player.World3D.WorldData.ObjectTileDataLayer[(int)clickWorldPosition.x, (int)clickWorldPosition.z] : null;
            if (tileData != null && tileData.EntityObject != null && tileData.EntityObject.Item != null)
            {
                itemToMove = tileData.EntityObject.Item;
            }
        }

        if (itemToMove != null)
        {
            // Items linked to a store are never returned; flat surfaces with a linked item hand
            // back that linked item instead.
            if (itemToMove.CurrentStage.StoreData.LinkedStore != null)
            {
                return null;
            }
            else if (itemToMove.CurrentStage.WorldData.IsFlatSurface && itemToMove.CurrentStage.WorldData.LinkedItem != null)
            {
                itemToMove = itemToMove.CurrentStage.WorldData.LinkedItem;
            }
        }

        return itemToMove;
    }

    void UpdateMovingItem(Item itemToMove)
    {
            // Selecting an item from the default menu switches to tool mode and reports it to the
            // tutorial.
            if(Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default)
            {
                Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.ToolMode;
                Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenToolMode);
            }
        LastClickedTile = Vector3.zero;
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(itemToMove);
            if (player.Mode == Character.Modes.Navigating)
            {
                player.HandlePath.ResetNavigation();
            }
    }

    void UpdateDistanceSpeed()
    {
        Vector3 playerPos = player.CachedTransform.position;
        Vector3 targetPos = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();

        // Both are squared distances: player to target and camera to target.
        float deltaDistSqrd = (playerPos - targetPos).sqrMagnitude;
        float targetDeltaDistSqrd = (camPos - targetPos).sqrMagnitude;

        // Inside the dead-zone rule (a short press on farm ground beyond 5, or any press beyond 20
        // or 35), the player only rotates toward the point and its speed drops to zero.
        if ((!snapTimer.Complete() && 
            Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.CachedTransform.position.x,
                (int)Manager<GameManager>.Instance.Player.CachedTransform.position.z) && 
                AspectCorrectDistance > deadZoneDistanceFarmGround) ||
            (AspectCorrectDistance > (Manager<MenuManager>.Instance.QuickInventory.Open ? deadZoneDistanceInventoryOpen : deadZoneDistance)))
        {
            player.RotateTowardsPoint(targetPoint, player.RotationSpeed, 0f);
            LastClickedTile = targetPos;
            player.Decelerate();
            distanceSpeed = 0;
            player.Speed = distanceSpeed;
            return;
        }

        // The ratio r is camera² over player²; when it is below 7 the speed is (BaseSpeed + r) /
        // 0.85, capped at MaxSpeed, so with BaseSpeed 2 and r 3 it is about 5.88. Touching the
        // player's own position makes r infinite and falls to the last branch.
        if (targetDeltaDistSqrd / deltaDistSqrd < distanceStart && player.CanRun)
        {
            distanceSpeed = (player.BaseSpeed + targetDeltaDistSqrd / deltaDistSqrd) / distanceFactor;
            if (distanceSpeed > player.MaxSpeed)
            {
                distanceSpeed = player.MaxSpeed;
            }
        }
        else if (targetDeltaDistSqrd / deltaDistSqrd < walkStart)
        {
            distanceSpeed = player.BaseSpeed;
        }
        else
        {
            // With larger ratios the player decelerates and keeps its decaying speed.
            player.Decelerate();
            distanceSpeed = player.Speed;
        }

        if (distanceSpeed < 0)
        {
            distanceSpeed = 0;
        }

        player.Speed = distanceSpeed;
    }
#endregion

}
