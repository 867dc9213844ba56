/*
 * Places a screen-space marker over a world point that belongs to an entity, with an optional
 * arrow on one of four sides. Initialize stores the id, type, entity and world point, then builds
 * bounds from a "Bounds" child and side offsets from an "Arrows" child. Each UpdateFloater or
 * UpdatePosition call checks the hide rules, projects the world point through the game camera into
 * viewport space, maps that onto the floater camera, rescales, and adds the chosen side's offset.
 * A floater that fails the hide or viewport test is disabled, and disabling also turns its arrow
 * back to Down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FloaterObject : UIObject
{
    public enum TargetDirections { Down, Left, Up, Right }
    public enum TargetUIs { InGameMenu, WorldMapMenu, All, Hidden }
    public static FloaterObject MovingFloaterObject = null;

    /// <summary>
    /// On the world map, the scale moves from one toward this value as the floater's local y rises
    /// toward the root's manualHeight.
    /// </summary>
    [SerializeField] protected Vector3 minimumScale = new Vector3(0.75f, 0.75f, 0.75f);
    /// <summary>
    /// The x part builds the Left and Right side offsets and the y part builds Up, Down and
    /// basePosition.
    /// </summary>
    [SerializeField] protected Vector2 baseOffset = new Vector2(200f, 200f);
    /// <summary>
    /// targetDirection is the side that was asked for, and currentDirection is the side whose arrow
    /// is showing; UpdateDirection brings them into line.
    /// </summary>
    [SerializeField] protected TargetDirections targetDirection;
    protected TargetDirections currentDirection;
    [SerializeField] protected TargetUIs targetUI;
    /// <summary>
    /// Captured in Initialize so that ShowObject can restore it after HideObject has set Hidden.
    /// </summary>
    protected TargetUIs originalUI;
    [SerializeField] private bool hiddenByTutorial;
    private int positionsChecked;
    private bool hasBeenChecked;

    protected string id = string.Empty;
    protected FloaterObjects.FloaterTypes type;
    protected Entity entity;
    protected Bounds bounds;
    /// <summary>
    /// The Bounds child's local scale at creation; GetBounds multiplies it by the current scale.
    /// </summary>
    protected Vector3 originalBoundsScale;
    protected int collisionCount;
    protected float distanceToPlayer;
    /// <summary>
    /// Only y is ever written, as 20 times the current x scale.
    /// </summary>
    private Vector3 arrowHeight = Vector3.zero;
    protected Vector3 basePosition;
    /// <summary>
    /// Stays null when there is no Arrows child; GetPosition then falls back to
    /// CurrentBasePosition.
    /// </summary>
    protected Dictionary<TargetDirections, FloaterSide> floaterSides;

    /// <summary>
    /// uiPosition is the floater-camera world point with z forced to 0, and localUIPosition is the
    /// local position before any side offset is added.
    /// </summary>
    private Vector3 uiPosition = Vector3.zero;
    private Vector3 localUIPosition = Vector3.zero;
    protected Vector3 worldPosition = Vector3.zero;
    protected Vector3 viewportPosition = Vector3.zero;
    private bool isVisible;

    public TargetDirections TargetDirection
    {
        get { return targetDirection; }
        set { targetDirection = value; OnValueChange(); }
    }

    public TargetUIs TargetUI
    {
        set { targetUI = value; }
    }

    public int PositionsChecked
    {
        get { return positionsChecked; }
        set { positionsChecked = value; }
    }

    public bool HasBeenChecked
    {
        get { return hasBeenChecked; }
        set { hasBeenChecked = value; }
    }

    public Vector2 CurrentBaseOffset
    {
        // On the world map the offset follows the floater's scale, so (200, 200) at scale 0.8
        // becomes (160, 160).
        get { return Manager<MenuManager>.Instance.WorldMapMenu.Enabled ? baseOffset * CachedTransform.localScale.x : baseOffset; }
    }

    public string ID
    {
        get { return id; }
    }

    public FloaterObjects.FloaterTypes Type
    {
        get { return type; }
    }

    public Entity Entity
    {
        get { return entity; }
    }

    public int CollisionCount
    {
        get { return collisionCount; }
        set { collisionCount = value; }
    }

    public Vector3 CurrentBasePosition
    {
        get { return Manager<MenuManager>.Instance.WorldMapMenu.Enabled ? basePosition * CachedTransform.localScale.x : basePosition; }
    }

    public Vector3 ArrowHeight
    {
        get { return arrowHeight; }
    }

    public Vector3 LocalUIPosition
    {
        get { return localUIPosition; }
    }

    public Vector3 WorldPosition
    {
        get { return worldPosition; }
        set { worldPosition = value; }
    }

    public bool IsButtonFloaterType
    {
        get { return type == FloaterObjects.FloaterTypes.AnimatedButtonFloater || type == FloaterObjects.FloaterTypes.StaticButtonFloater || type == FloaterObjects.FloaterTypes.FishingButtonFloater || type == FloaterObjects.FloaterTypes.DropFloater || type == FloaterObjects.FloaterTypes.ToolModeFloater || type == FloaterObjects.FloaterTypes.EquipmentButtonFloater; }
    }

    public bool IsMovableButtonFloaterType
    {
        // The four movable types are a subset of IsButtonFloaterType, leaving out the animated and
        // static button floaters.
        get { return type == FloaterObjects.FloaterTypes.FishingButtonFloater || type == FloaterObjects.FloaterTypes.DropFloater || type == FloaterObjects.FloaterTypes.ToolModeFloater || type == FloaterObjects.FloaterTypes.EquipmentButtonFloater; }
    }

    public virtual bool IsMoving
    {
        get { return false; }
    }

    public virtual bool HasMoved
    {
        get { return true; }
    }

    protected virtual bool FloaterAllowed
    {
        get { return true; }
    }

    public bool HideFloater
    {
        get
        {
            if (!FloaterAllowed)
            {
                return true;
            }

            return GetHideFloater();
        }
    }

    public bool IsSolo
    {
        // True for non-button types, for an entity with at most one button floater, or when
        // exactly one of the entity's button floaters sits at this world position.
        get { return !IsButtonFloaterType || entity.FloaterData.ButtonFloaters.Count <= 1 || entity.FloaterData.ButtonFloaters.FindAll(b => b.WorldPosition == worldPosition).Count == 1; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
    }

    /// <summary>
    /// Reading this has side effects: it refreshes viewportPosition and isVisible. The point counts
    /// as on screen for x in [-0.2, 1.2], y in [-0.2, 1.0] and z at or above 0, so (1.1, 0.5, 5) is
    /// visible but (0.5, 1.05, 5) is not.
    /// </summary>
    public virtual bool Visible
    {
        get
        {
            if (HideFloater)
            {
                isVisible = false;
            }
            else
            {
                UpdateViewportPosition();

                isVisible = !(viewportPosition.x < -0.2f || viewportPosition.x > 1.2f || viewportPosition.y < -0.2f || viewportPosition.y > 1.0f || viewportPosition.z < 0);
            }

            return isVisible;
        }
    }
    public void UpdateViewportPosition()
    {
        viewportPosition = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(worldPosition);
    }

    public virtual void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        // Taken before anything else so that originalUI holds the serialized target menu.
        originalUI = targetUI;

        id = _id;
        type = _type;
        entity = _entity;
        worldPosition = _worldPosition;

        // The base initialization runs before the bounds and sides are read from child transforms.
        InitializeBase();
        basePosition = new Vector3(0, baseOffset.y, 0);
        InitializeBounds();
        InitializeSides();
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// The sides are rebuilt because their offsets are computed once, from baseOffset, when they
    /// are created.
    /// </summary>
    public void SetBaseHeight(float y)
    {
        baseOffset.y = y;
        basePosition.y = y;
        InitializeSides();
    }

    public virtual void InitializeBounds()
    {
        bounds = CreateBounds(ref originalBoundsScale);
    }

    /// <summary>
    /// Looks for "path/Bounds", or just "Bounds" when no path is given. If that child is missing it
    /// returns an empty Bounds and leaves originalBoundsScale as it was.
    /// </summary>
    protected Bounds CreateBounds(ref Vector3 originalBoundsScale, string path = null)
    {
        Transform boundsTransform = CachedTransform.FindChild((string.IsNullOrEmpty(path) ? string.Empty : path + "/") + "Bounds");
        if (boundsTransform == null)
        {
            return new Bounds();
        }

        if (!cachedTransforms.ContainsKey(path + "Bounds"))
        {
            cachedTransforms.Add(path + "Bounds", boundsTransform);
        }

        originalBoundsScale = boundsTransform.localScale;
        return new Bounds(boundsTransform.localPosition, boundsTransform.localScale);
    }

    public virtual void InitializeSides()
    {
        floaterSides = CreateSides();
    }

    /// <summary>
    /// Returns null when the Arrows child is missing, and otherwise expects Down, Up, Left and
    /// Right children under it. The offsets push the floater away from the side the arrow points
    /// to: with a (200, 200) offset, Down gives (0, 200, 0) and Right gives (-200, 0, 0).
    /// CurrentBaseOffset is read now, so the world-map scale at this moment is built into the
    /// offsets.
    /// </summary>
    protected Dictionary<TargetDirections, FloaterSide> CreateSides(string path = null)
    {
        path = (string.IsNullOrEmpty(path) ? string.Empty : path + "/") + "Arrows";
        if (CachedTransform.FindChild(path) == null)
        {
            return null;
        }

        var temp = new Dictionary<TargetDirections, FloaterSide>();
        temp.Add(TargetDirections.Down, new FloaterSide(new Vector3(0, CurrentBaseOffset.y, 0), CachedTransform.FindChild(path + "/" + "Down").gameObject));
        temp.Add(TargetDirections.Up, new FloaterSide(new Vector3(0, -CurrentBaseOffset.y, 0), CachedTransform.FindChild(path + "/" + "Up").gameObject));
        temp.Add(TargetDirections.Left, new FloaterSide(new Vector3(CurrentBaseOffset.x, 0, 0), CachedTransform.FindChild(path + "/" + "Left").gameObject));
        temp.Add(TargetDirections.Right, new FloaterSide(new Vector3(-CurrentBaseOffset.x, 0, 0), CachedTransform.FindChild(path + "/" + "Right").gameObject));

        return temp;
    }

    public void UpdateFloater(Entity _entity = null, Vector3 _worldPosition = default(Vector3))
    {
        // When the floater moves to a different entity, or to none, it first removes itself by id
        // from the old entity's FloaterData.
        if (entity != null && entity != _entity)
        {
            entity.FloaterData.Remove(id);
        }

        entity = _entity;
        worldPosition = _worldPosition;
        // If another button floater shares this world point, this one copies its direction so that
        // stacked floaters point the same way.
        if (entity != null && !IsSolo && HasMoved)
        {
            ButtonFloater TempObj = entity.FloaterData.ButtonFloaters.Find(f => f != this && f.WorldPosition == worldPosition);
            if (TempObj != null && TempObj.TargetDirection != this.TargetDirection)
            {
                this.TargetDirection = TempObj.TargetDirection;
            }
        }
        UpdatePosition();
    }

    public void UpdatePosition(bool handleActive = true)
    {
        // Tutorial arrows and static workers always enable themselves, whatever the caller passes.
        if (type == FloaterObjects.FloaterTypes.TutorialArrowFloater || type == FloaterObjects.FloaterTypes.StaticWorker)
        {
            handleActive = true;
        }

        if (Visible)
        {
            isVisible = true;
            UpdateDistanceToPlayer();
            // The viewport point from the game camera becomes a world point of the floater camera,
            // and z is cleared so the UI stays on its plane.
            uiPosition = Manager<MenuManager>.Instance.FloaterObjects.FloaterCamera.ViewportToWorldPoint(viewportPosition);
            uiPosition.z = 0;

            UpdateScale();
            UpdateFloaterPosition();

            // Name banners and world map buttons enable themselves even when handleActive is
            // false.
            if (type == FloaterObjects.FloaterTypes.NameBannerFloater || type == FloaterObjects.FloaterTypes.WorldMapButtonFloater)
            {
                if (!Enabled)
                {
                    Enable();
                }
            }

            if (handleActive && !Enabled)
            {
                Enable();
            }
            else if (!handleActive)
            {
                Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.Add(this);
            }
        }
        else if (Enabled)
        {
            Disable();
        }
    }

    /// <summary>
    /// A zero position means the current local position is used. On the world map, scaleFactor = y
    /// / manualHeight, so y 384 with manualHeight 768 gives 0.5 and a scale of 0.875 for the
    /// default minimum; Lerp clamps values outside 0..1. Elsewhere the scale is the inverse of the
    /// zoom, so zoom 2 gives 0.5.
    /// </summary>
    public void UpdateScale(Vector3 position = new Vector3())
    {
        if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
        {
            if (position == Vector3.zero)
            {
                position = CachedTransform.localPosition;
            }

            float scaleFactor = position.y > 0 ? position.y / Manager<MenuManager>.Instance.Root.manualHeight : 0;
            CachedTransform.localScale = Vector3.Lerp(Vector3.one, minimumScale, scaleFactor);
        }
        else
        {
            CachedTransform.localScale = Vector3.one / BuildProfile.Instance.CurrentZooming;
        }

        arrowHeight.y = 20f * CachedTransform.localScale.x;
    }

    public void UpdateFloaterPosition()
    {
        CachedTransform.position = uiPosition;
        if (entity != null)
        {
            // The direction is updated first so that GetPosition reads the side whose arrow is now
            // showing.
            UpdateDirection();
            // Stored before the offsets are added, so it holds the projected anchor point.
            localUIPosition = CachedTransform.localPosition;
            CachedTransform.localPosition += GetPosition();
            UpdatePositionOffset();
        }
    }

    public float GetDistanceToPlayer(bool updateDistance = false)
    {
        // A moving floater always reports a distance of 0; otherwise the cached value is returned
        // unless updateDistance is set.
        if (IsMoving)
        {
            return 0;
        }

        if (updateDistance)
        {
            UpdateDistanceToPlayer();
        }

        return distanceToPlayer;
    }

    public void UpdateDistanceToPlayer()
    {
        distanceToPlayer = Manager<GameManager>.Instance.Player.GetDistanceFromPlayer(worldPosition);
    }

    public override void Disable()
    {
        base.Disable();
        isVisible = false;
        // A hidden floater goes back to the Down arrow.
        ResetSides();
    }

    /// <summary>
    /// This calls UpdateScale, so on the world map it also changes the transform's scale. The size
    /// is originalBoundsScale times the x scale, so (100, 50, 1) at scale 0.5 gives (50, 25, 0.5).
    /// </summary>
    public virtual Bounds GetBounds(Vector3 position = new Vector3())
    {
        UpdateScale(position);
        bounds.center = position != Vector3.zero ? position : CachedTransform.localPosition;
        bounds.size = originalBoundsScale * CachedTransform.localScale.x;

        return bounds;
    }

    private void ResetSides()
    {
        if (currentDirection != TargetDirections.Down)
        {
            // Set through the property so OnValueChange runs, then applied right away so the
            // arrows switch.
            TargetDirection = TargetDirections.Down;
            UpdateDirection();
        }
    }

    /// <summary>
    /// The side offset is multiplied by the x scale and, for Down only, by entity.FloaterOffset. A
    /// Down offset of (0, 200, 0) with FloaterOffset 1.5 at scale 0.5 gives (0, 150, 0). An entity
    /// is needed.
    /// </summary>
    public virtual Vector3 GetPosition()
    {
        return (floaterSides.IsFilled() ? floaterSides[currentDirection].PositionOffset : CurrentBasePosition) * ((currentDirection == TargetDirections.Down ? entity.FloaterOffset : 1) * CachedTransform.localScale.x);
    }

    /// <summary>
    /// Works like the overload above, but for any direction rather than the one currently showing.
    /// </summary>
    public virtual Vector3 GetPosition(TargetDirections direction)
    {
        return (floaterSides.IsFilled() ? floaterSides[direction].PositionOffset : CurrentBasePosition) * ((direction == TargetDirections.Down ? entity.FloaterOffset : 1) * CachedTransform.localScale.x);
    }

    public virtual void UpdateDirection()
    {
        // Swaps the active arrow object only when the sides exist and the direction has changed.
        if (floaterSides.IsFilled() && targetDirection != currentDirection)
        {
            floaterSides[currentDirection].Disable();
            currentDirection = targetDirection;
            floaterSides[currentDirection].Enable();
        }
    }

    public virtual void UpdatePositionOffset()
    {
        // Uses targetDirection rather than currentDirection; the base offset here is zero and
        // subclasses override it.
        CachedTransform.localPosition += GetPositionOffset(targetDirection);
    }

    /// <summary>
    /// Called after every TargetDirection assignment.
    /// </summary>
    protected virtual void OnValueChange()
    {

    }

    public virtual Vector3 GetPositionOffset(TargetDirections _targetDirection = TargetDirections.Down)
    {
        return Vector3.zero;
    }

    public void ShowObject()
    {
        targetUI = originalUI;
    }

    public void HideObject()
    {
        targetUI = TargetUIs.Hidden;
    }

    /// <summary>
    /// The floater is hidden when any of these holds: there is no entity, the camera is
    /// transitioning, neither the in-game nor the world map menu is on, targetUI is Hidden,
    /// targetUI names a menu other than the enabled one (All passes both), the player is talking,
    /// or the intro tutorial is running and the floater is marked hiddenByTutorial. For example,
    /// WorldMapMenu while the in-game menu is on gives hidden.
    /// </summary>
    public virtual bool GetHideFloater()
    {
        return entity == null || Manager<GameManager>.Instance.CameraSystem.IsTransitioning ||
            !(Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<MenuManager>.Instance.WorldMapMenu.Enabled) ||
            targetUI == TargetUIs.Hidden ||
            targetUI != TargetUIs.All && Manager<MenuManager>.Instance.InGameMenu.Enabled && targetUI != TargetUIs.InGameMenu ||
            targetUI != TargetUIs.All && Manager<MenuManager>.Instance.WorldMapMenu.Enabled && targetUI != TargetUIs.WorldMapMenu ||
             Manager<GameManager>.Instance.Player.IsTalking ||
             Manager<TutorialManager>.Instance.IntroTutorial && hiddenByTutorial;
    }
}
