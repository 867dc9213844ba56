// Stands in for NGUI's UIScrollView: moves its panel's content, keeps drag state and momentum, and measures the content.
using UnityEngine;

/// <summary>
/// Scrolls the content of the panel on the same object by moving the panel and countering its
/// clip offset. Press and drag state and momentum are set by the host's input.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// The axes the content may move along.
	/// </summary>
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	/// <summary>
	/// The axes the content may move along.
	/// </summary>
	public Movement movement = Movement.Horizontal;

	/// <summary>
	/// How fast momentum dies away once the content is let go.
	/// </summary>
	public float momentumAmount = 35f;

	/// <summary>
	/// Speed of the content, in local units per second, that carries on after a drag.
	/// </summary>
	public Vector3 currentMomentum = Vector3.zero;

	private UIPanel mPanel;
	private Bounds mBounds;
	private bool mCalculatedBounds;

	/// <summary>
	/// Whether a touch is holding the content.
	/// </summary>
	public bool isPressed { get; set; }

	/// <summary>
	/// Whether the held content is being dragged.
	/// </summary>
	public bool isDragging { get; set; }

	/// <summary>
	/// The panel on the same object.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (this.mPanel == null)
			{
				this.mPanel = this.GetComponent<UIPanel>();
			}
			return this.mPanel;
		}
	}

	/// <summary>
	/// Bounds of the content in the scroll view's local space, measured again after InvalidateBounds.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!this.mCalculatedBounds)
			{
				this.mCalculatedBounds = true;
				this.mBounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
			}
			return this.mBounds;
		}
	}

	/// <summary>
	/// Whether the content is taller than the visible area.
	/// </summary>
	public bool shouldMoveVertically
	{
		get { return Mathf.RoundToInt(this.bounds.size.y - this.panel.height) > 0; }
	}

	/// <summary>
	/// Makes the next read of the bounds measure the content again.
	/// </summary>
	public void InvalidateBounds()
	{
		this.mCalculatedBounds = false;
	}

	/// <summary>
	/// Drops the press, drag and momentum state and the measured bounds.
	/// </summary>
	public void ResetData()
	{
		this.isPressed = false;
		this.isDragging = false;
		this.currentMomentum = Vector3.zero;
		this.InvalidateBounds();
	}

	/// <summary>
	/// Moves the content by an offset, keeping the clip region where it is on screen.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		this.transform.localPosition += relative;
		Vector2 offset = this.panel.clipOffset;
		offset.x -= relative.x;
		offset.y -= relative.y;
		this.panel.clipOffset = offset;
	}

	/// <summary>
	/// Scrolls back so the content's top-left corner meets the clip region's, along the allowed axes.
	/// </summary>
	public void ResetPosition()
	{
		this.InvalidateBounds();
		Bounds content = this.bounds;
		Vector4 clip = this.panel.baseClipRegion;
		Vector2 offset = this.panel.clipOffset;
		float clipLeft = clip.x + offset.x - clip.z * 0.5f;
		float clipTop = clip.y + offset.y + clip.w * 0.5f;
		Vector3 relative = new Vector3(clipLeft - content.min.x, clipTop - content.max.y, 0f);
		if (this.movement == Movement.Vertical)
		{
			relative.x = 0f;
		}
		else if (this.movement == Movement.Horizontal)
		{
			relative.y = 0f;
		}
		this.MoveRelative(relative);
		this.currentMomentum = Vector3.zero;
	}

	private void LateUpdate()
	{
		if (this.isPressed || this.currentMomentum == Vector3.zero)
		{
			return;
		}
		this.MoveRelative(this.currentMomentum * Time.deltaTime);
		this.currentMomentum *= Mathf.Clamp01(1f - this.momentumAmount * 0.25f * Time.deltaTime);
		if (this.currentMomentum.magnitude < 0.0001f)
		{
			this.currentMomentum = Vector3.zero;
		}
	}
}
