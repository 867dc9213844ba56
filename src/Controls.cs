using UnityEngine;

/// <summary>
/// Base input handler; its virtual methods do nothing, and HandleKeyboard returns false, so the
/// player falls through to touch input.
/// </summary>
public class Controls
{
    #region Declarations

    #region Public

    /// <summary>
    /// The player.
    /// </summary>
    protected Player player;

    /// <summary>
    /// Are we currently sliding.
    /// </summary>
    private bool sliding;
    public bool Sliding { get { return this.sliding; } set { this.sliding = value; } }

    /// <summary>
    /// The distance from the player (where the finger is down).
    /// </summary>
    private float distanceFromPlayer;
    public float DistanceFromPlayer { get { return this.distanceFromPlayer; } set { this.distanceFromPlayer = value; } }

    /// <summary>
    /// The distance from the camera (where the finger is down).
    /// </summary>
    private float distanceFromCamera;
    public float DistanceFromCamera { get { return this.distanceFromCamera; } set { this.distanceFromCamera = value; } }

    /// <summary>
    /// The distance from the camera compensated by the distance from the player in arc.
    /// </summary>
    public float AspectCorrectDistance { get { return this.distanceFromCamera / this.distanceFromPlayer; } }

    /// <summary>
    /// The sliding finger distance.
    /// </summary>
    private float slidingFingerDistance;
    public float SlidingFingerDistance { get { return this.slidingFingerDistance; } set { this.slidingFingerDistance = value; } }

    /// <summary>
    /// The last clicked tile.
    /// </summary>
    private Vector3 lastClickedTile = Vector3.zero;
    /// <summary>
    /// Snaps the value to the grid. A tile at x and z zero also gets y zero, so it equals
    /// Vector3.zero, which the code uses as "no tile". Setting it also checks the SelectTile
    /// tutorial condition.
    /// </summary>
    public Vector3 LastClickedTile { get { return this.lastClickedTile; } set { this.lastClickedTile = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, value); if (this.lastClickedTile.x == 0 && this.lastClickedTile.z == 0) this.lastClickedTile.y = 0; Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectTile, this.lastClickedTile); } }

    /// <summary>
    /// Stores the last navigation point.
    /// </summary>
    private Vector3 lastNavigationPoint;
    public Vector3 LastNavigationPoint { get { return this.lastNavigationPoint; } set { this.lastNavigationPoint = value; } }

    /// <summary>
    /// The target point.
    /// </summary>
    protected Vector3 targetPoint = Vector3.zero;
    public Vector3 TargetPoint { get { return this.targetPoint; } }

    /// <summary>
    /// The target direction.
    /// </summary>
    protected Vector3 targetDirection = Vector3.zero;
    
    /// <summary>
    /// The current direction.
    /// </summary>
    protected Vector3 currentDirection = Vector3.zero;

    /// <summary>
    /// The target angle.
    /// </summary>
    protected float targetAngle = 0;

    /// <summary>
    /// The object attached to the finger we are moving.
    /// </summary>
    private Item movingTarget;
    public Item MovingTarget { get { return this.movingTarget; } set { this.movingTarget = value; } }

    /// <summary>
    /// Is the player currently dragging a floater.
    /// </summary>
    private bool draggingFloater;
    public bool DraggingFloater { get { return this.draggingFloater; } set { this.draggingFloater = value; } }

    #endregion

    #endregion

    #region Methods

    public void Init(Player _player)
    {
        this.player = _player;
    }

    #region Input

    /// <summary>
    /// Handles the scrolling.
    /// </summary>
    public virtual void HandleScrolling() { }

    /// <summary>
    /// Handles the input.
    /// </summary>
    public virtual void HandleInput() { }

    /// <summary>
    /// Handles the keyboard.
    /// </summary>
    public virtual bool HandleKeyboard() { return false; }

    protected void HandleButtons(int touchIndex, bool touchEnded) { }

    /// <summary>
    /// Rotate the character slightly towards the target tile..
    /// </summary>
    protected void SnapToGrid(Vector3 targetIntersection)
    {
        // Looks at the grid tile one unit from the player toward the touch point, not at the touch
        // point itself.
        player.LookAtPoint(GridData.GetGridPosition(this.player.WorldLayer, this.player.CachedTransform.position + (targetIntersection - this.player.CachedTransform.position).normalized));
    }

    /// <summary>
    /// Resets the last clicked tile, so the client will always use the player position (needed for equipment, since we will use the target position).
    /// </summary>
    protected void ResetClickedTile()
    {
        this.lastClickedTile = Vector3.zero;
    }
    #endregion

    #endregion
}
