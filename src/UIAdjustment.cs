/*
 * Adapts one UI element to the current screen by widening it, recentring it or rescaling it,
 * depending on adjustment flags. The element is a plain transform, an NGUI widget, grid, camera,
 * panel or table, chosen by the type field. HandleAdjustments sends the call to the handler for
 * that type. On the first call the handler records the element's original width, position and
 * scale. Every later call computes from those saved values, so repeated calls do not stack.
 * AdjustWidth also records the widening it applied in difference, which the recentring step then
 * uses. Id gives a readable label that is rebuilt whenever the type or the referenced object
 * changes.
 */
using UnityEngine;
using System;

[Serializable]
public class UIAdjustment
{
    /// <summary>
    /// Bit flags, so several adjustments can be combined on one entry and are applied in the order
    /// width, reposition, scale.
    /// </summary>
    [Flags]
    public enum AdjustmentTypes
    {
        AdjustWidth = 1 << 0,
        RepositionObject = 1 << 1,
        ScaleObject = 1 << 2
    };

	public enum ObjectTypes
	{
		Transform = 0,
		UIWidget,
		UIGrid,
		UICamera,
        UIPanel,
		UITable
	}
	
	[SerializeField]
	private AdjustmentTypes adjustments;
	[SerializeField]
	private ObjectTypes type;

	[SerializeField]
	private Transform transform;
	[SerializeField]
	private UIWidget widget;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UICamera camera;
    [SerializeField]
    private UIAnchor anchor;
    [SerializeField]
    private UIPanel panel;
	[SerializeField]
	private UITable table;

	[SerializeField]
	private Transform alternateCenterTransform;
	[SerializeField]
	private float scaleFactor;
	[SerializeField]
	private float cameraPositionOffset;

	[SerializeField]
	private bool specificDevices;
	[SerializeField]
	DeviceData.Devices devices;

	/// <summary>
	/// Snapshot values filled in on the first HandleAdjustments call only; all later calls are
	/// computed from them.
	/// </summary>
	private Vector3 originalPosition = Vector3.zero;
	private Vector3 alternatePosition = Vector3.zero;
	private Vector3 originalScale;

	private int originalWidth = 0;
	private float originalCellWidth = 0;
    private Rect originalRect;
    private Vector4 originalClipRegion;

    /// <summary>
    /// Widening produced by the latest AdjustWidth call, in the element's local units. The
    /// recentring steps shift the element by half of it.
    /// </summary>
    private float difference = 0;

    private string id = "";
	private string objectId = "";

    /// <summary>
    /// Cleared at the end of every HandleAdjustments call, even when the handler returned early, so
    /// only the first call records the originals.
    /// </summary>
    private bool firstAdjustment = true;

    public AdjustmentTypes Adjustments
    {
        get
        {
            return adjustments;
        }
        set
        {
            adjustments = value;
        }
    }

	public ObjectTypes Type
	{
		get {
			return type;
		}
		set {
			// Rebuilds the Id only on an actual change of type.
			if (type != value)
			{
				type = value;
				
				UpdateId();
			}
		}
	}

	public Transform Transform
	{
		get {
			return transform;
		}
		set {
			this.UpdateValue(ref transform, value);
		}
	}

	public UIWidget Widget
	{
		get {
			return widget;
		}
		set {
			this.UpdateValue(ref widget, value);
		}
	}

	public UIGrid Grid
	{
		get {
			return grid;
		}
		set {
			this.UpdateValue(ref grid, value);
		}
	}

	public UICamera Camera
	{
		get {
			return camera;
		}
		set {
			this.UpdateValue(ref camera, value);
		}
	}
	
	/// <summary>
	/// Set directly without refreshing the Id, since the anchor is not part of the label.
	/// </summary>
	public UIAnchor Anchor
	{
		get {
			return anchor;
		}
		set {
			anchor = value;
		}
	}

    public UIPanel Panel
    {
        get
        {
            return panel;
        }
        set
        {
			this.UpdateValue(ref panel, value);
        }
    }

	public UITable Table
	{
		get {
			return table;
		}
		set {
			this.UpdateValue(ref table, value);
		}
	}

	public Transform AlternateCenterTransform
	{
		get {
			return alternateCenterTransform;
		}
		set {
			alternateCenterTransform = value;
		}
	}

	public float ScaleFactor
	{
		get {
			return scaleFactor;
		}
		set {
			scaleFactor = value;
		}
	}

	public float CameraPositionOffset
	{
		get {
			return cameraPositionOffset;
		}
		set {
			cameraPositionOffset = value;
		}
	}

	public bool SpecificDevices
	{
		get {
			return specificDevices;
		}
		set {
			specificDevices = value;
		}
	}

	public DeviceData.Devices Devices
	{
		get {
			return devices;
		}
		set {
			devices = value;
		}
	}

	/// <summary>
	/// A positive ScaleFactor overrides the menu manager's global UIScaleFactor; zero or a negative
	/// value falls back to it.
	/// </summary>
	public float CurrentScaleFactor
	{
		get {
			return scaleFactor > 0 ? scaleFactor : Manager<MenuManager>.Instance.UIScaleFactor;
		}
	}

	/// <summary>
	/// Built lazily on first read, for example "OkButton [UIWidget]".
	/// </summary>
	public string Id
	{
		get {
			if (string.IsNullOrEmpty(id)) UpdateId();

			return id;
		}
	}

	public string ObjectId
	{
		get {
			if (string.IsNullOrEmpty(objectId)) UpdateObjectId();
			
			return objectId;
		}
	}

    /// <summary>
    /// Does nothing when device restriction is on and the current device is not among the selected
    /// flags.
    /// </summary>
    public void HandleAdjustments()
    {
		if (specificDevices && !DeviceData.HasFlag(devices)) return;

		switch(type)
		{
			case ObjectTypes.Transform:
				HandleTransform();
				break;
			case ObjectTypes.UIWidget:
				HandleWidget();
				break;
			case ObjectTypes.UIGrid:
				HandleGrid();
				break;
			case ObjectTypes.UICamera:
				HandleCamera();
				break;
            case ObjectTypes.UIPanel:
                HandlePanel();
                break;
			case ObjectTypes.UITable:
				HandleTable();
				break;
		}

        firstAdjustment = false;
    }

	private void HandleTransform()
	{
		if (transform == null) return;

		if (firstAdjustment)
		{
			originalPosition = transform.localPosition;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
			originalScale = transform.localScale;
		}

		if (adjustments.HasFlag(AdjustmentTypes.AdjustWidth))
		{
			// Only the x scale is widened; AdjustWidth accounts for the parent's x scale so the
			// result matches the screen width.
			transform.localScale = new Vector3(AdjustWidth(originalScale.x, transform.parent.localScale.x), originalScale.y, originalScale.z);
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
			// Shifting by half the widening keeps the element centred as it grows. For example,
			// 200 extra units move x by 100.
			CenterObject(transform, originalPosition.x + (difference * 0.5f));
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			transform.localScale = originalScale * CurrentScaleFactor;
		}
	}

    private void HandleWidget()
    {
        if (widget == null) return;

        if (firstAdjustment)
        {
            originalWidth = widget.width;
			originalPosition = widget.cachedTransform.localPosition;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
            originalScale = widget.cachedTransform.localScale;
        }
		
		// Width is recomputed on every call, which also refreshes the difference that the
		// reposition step below reads.
		widget.width = Mathf.RoundToInt(AdjustWidth(originalWidth, widget.cachedTransform.parent.localScale.x));
        
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
			CenterObject(widget.cachedTransform, originalPosition.x + (difference * 0.5f));
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			widget.cachedTransform.localScale = originalScale * CurrentScaleFactor;
		}
    }

    private void HandleGrid()
    {
        if (grid == null) return;
        
        Transform cachedTransform = grid.transform;

        if (firstAdjustment)
        {
            originalCellWidth = grid.cellWidth;
			originalPosition = cachedTransform.localPosition;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
			originalScale = cachedTransform.localScale;
        }
		
		if (adjustments.HasFlag(AdjustmentTypes.AdjustWidth))
		{
			// Cells widen in proportion to the resolution factor, and Reposition lays the children
			// out again with the new width.
			grid.cellWidth = originalCellWidth * Manager<MenuManager>.Instance.ResolutionFactor;

			grid.Reposition();
        }
		
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
			// Grids and tables scale their x position by the resolution factor instead of using
			// the width difference.
			CenterObject(cachedTransform, originalPosition.x * Manager<MenuManager>.Instance.ResolutionFactor);
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			cachedTransform.localScale = originalScale * CurrentScaleFactor;
		}
    }

	private void HandleCamera()
	{
		if (camera == null) return;
		
		if (firstAdjustment)
		{
			originalRect = camera.cachedCamera.rect;
			originalPosition = camera.transform.localPosition;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.AdjustWidth))
		{
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
		}

		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			// The x origin of the viewport comes from the anchor's HandleScale, and the width is
			// multiplied by the scale factor. The camera is then lowered by cameraPositionOffset.
			camera.cachedCamera.rect = new Rect(anchor.HandleScale(originalRect.x, CurrentScaleFactor), originalRect.y, originalRect.width * CurrentScaleFactor, originalRect.height);

			camera.transform.localPosition = new Vector3(originalPosition.x, originalPosition.y - cameraPositionOffset, originalPosition.z);
		}
	}

    private void HandlePanel()
    {
        if (panel == null) return;

        if (firstAdjustment)
        {
            originalClipRegion = panel.baseClipRegion;
            originalPosition = panel.cachedTransform.localPosition;
			originalScale = panel.cachedTransform.localScale;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
        }
        
		if (adjustments.HasFlag(AdjustmentTypes.AdjustWidth))
		{
			// The z component of a panel clip region is its width.
			var cacheWidth = AdjustWidth(originalClipRegion.z);

			panel.baseClipRegion = new Vector4(originalClipRegion.x, originalClipRegion.y, cacheWidth, originalClipRegion.w);
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
			// Panels move by minus half the difference, the opposite direction to widgets and
			// transforms.
			CenterObject(panel.cachedTransform, originalPosition.x - difference * 0.5f);
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			panel.cachedTransform.localScale = originalScale * CurrentScaleFactor;
		}
    }

	private void HandleTable()
	{
		if (table == null) return;

		Transform cachedTransform = table.transform;
		
		if (firstAdjustment)
		{
			originalPosition = cachedTransform.localPosition;
			originalScale = cachedTransform.localScale;
			alternatePosition = AlternateCenterTransform ? AlternateCenterTransform.localPosition : Vector3.zero;
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.AdjustWidth))
		{
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.RepositionObject))
		{
			CenterObject(cachedTransform, originalPosition.x * Manager<MenuManager>.Instance.ResolutionFactor);
		}
		
		if (adjustments.HasFlag(AdjustmentTypes.ScaleObject))
		{
			cachedTransform.localScale = originalScale * CurrentScaleFactor;
		}

		// Runs on every call, so children are laid out again after any move or rescale.
		table.Reposition();
	}

    /// <summary>
    /// Returns the width w plus DefaultWidth times (ResolutionFactor - 1), divided by the scale s,
    /// and stores the applied widening in difference. Example: DefaultWidth 1000, factor 1.2, w
    /// 800, s 1 gives a first difference of 200, a result of (1200 - 200) / 1 = 1000 and a final
    /// difference of 200. With w 400 and s 2 the result is 500 and the difference is 100.
    /// </summary>
    private float AdjustWidth(float originalWidth, float originalScale = 1)
	{
        float resultScale = originalWidth;
        float resultWidth = resultScale;

		difference = Manager<MenuManager>.Instance.Root.DefaultWidth - (originalWidth * originalScale);

        resultWidth = (Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor - difference) / originalScale;
		
		difference = resultWidth - originalWidth;

        return resultWidth;
    }

    /// <summary>
    /// Moves the alternate transform instead when one is set. It turns the requested shift into the
    /// alternate's space through the parent's x scale. Example: original x 10, target 110, parent
    /// scale 0.5 and alternate x 0 give 50.
    /// </summary>
    private void CenterObject(Transform cachedTransform, float targetX)
    {
		Transform transform = AlternateCenterTransform ? AlternateCenterTransform : cachedTransform;

		targetX = AlternateCenterTransform ? alternatePosition.x + ((targetX - originalPosition.x) * cachedTransform.parent.localScale.x) : targetX;

		transform.localPosition = new Vector3(targetX, transform.localPosition.y, transform.localPosition.z);
	}

	private void UpdateId()
	{
		UpdateObjectId();

		id = string.Format("{0} [{1}]", ObjectId, type);
	}

	private void UpdateObjectId()
	{
		switch(type)
		{
			case ObjectTypes.Transform:
				if (transform != null) objectId = transform.name;
				break;
			case ObjectTypes.UIWidget:
				if (widget != null) objectId = widget.name;
				break;
			case ObjectTypes.UIGrid:
				if (grid != null) objectId = grid.name;
				break;
			case ObjectTypes.UICamera:
				if (camera != null) objectId = camera.name;
				break;
			case ObjectTypes.UIPanel:
				if (panel != null) objectId = panel.name;
				break;
		}

		// A missing reference shows as "null" in the label, and also keeps the lazy getter from
		// rebuilding it on every read.
		if (string.IsNullOrEmpty(objectId)) objectId = "null";
	}
	
	/// <summary>
	/// Assigns and refreshes the Id when the stored reference is null or differs from the new one.
	/// </summary>
	public void UpdateValue<T>(ref T refObject, T value) where T : UnityEngine.Object
	{
		if (refObject == null || !refObject.Equals(value))
		{
			refObject = value;

			UpdateId();
		}
	}

	public void Clear() {
		transform = null;
		widget = null;
		grid = null;
	}
}
