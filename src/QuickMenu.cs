/*
 * Generic sliding bar of item buttons that a subclass fills by overriding GetItems. InitializeBase
 * expects the subclass to have set buttonsVisible and buttonCount and cached a Bar transform; it
 * then creates the buttons and records panel, camera and size baselines. ToggleQuickMenu flips the
 * open state and either resets the bar or calls UpdateQuickMenu, which closes the menu again when
 * GetItems yields nothing. UpdateQuickMenuButtons assigns items to buttons by index and sizes the
 * clip region and drag camera to the visible count.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickMenu<T> : UIObject where T : QuickButton
{
	#region Serialized Variables
	
	[SerializeField]
	private GameObject quickButtonPrefab;
	
	[SerializeField]
	protected float objectPanelSize = 135.0f;
	
	#endregion
	
	#region Protected Variables
	
	/// <summary>
	/// The size of the quick menu camera.
	/// </summary>
	protected float objectCameraSize;
	
	protected Vector4 baseClipRegion;
	
	/// <summary>
	/// The amount of buttons visible at once.
	/// </summary>
	protected float buttonsVisible;
	/// <summary>
	/// Visible slots for the current list: the item count, or buttonsVisible plus half a button
	/// when more items exist than fit.
	/// </summary>
	protected float itemsVisible;
	protected float buttonWidth;
	protected float buttonCollider;
	protected float barWidth;
	protected float maxBarWidth;
	
	/// <summary>
	/// Indicates if the quick menu is open.
	/// </summary>
	protected bool open;
	
	/// <summary>
	/// Indicates if the menu can't be opened at the moment.
	/// </summary>
	protected bool ignoreOpen;
	
	protected UIGrid itemGrid;
	protected UIPanel itemPanel;
	protected Camera itemCamera;
	protected Rect cameraRect;
	
	/// <summary>
	/// Default count; a subclass may change it before InitializeBase creates the buttons.
	/// </summary>
	protected int buttonCount = 15;
	
	protected List<Item> items = new List<Item>();
	protected Vector3 buttonOffset = new Vector3(0.0f, 0.0f, -10.0f);
	
	protected List<T> buttons = new List<T>();
	
	protected Vector3 itemPanelPosition = Vector3.zero;
	
	#endregion
	
	#region Public Properties
	
	public bool Open
	{
		get
		{
			return open;
		}
	}

	public bool IgnoreOpen
	{
		get
		{
			return ignoreOpen;
		}
		set
		{
			ignoreOpen = value;
		}
	}
	
	#endregion
	
	#region Public Event Methods
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Items", cachedTransforms["Bar"].FindChild("Items"));
		cachedTransforms.Add("Camera", cachedTransforms["Items"].FindChild("DragCamera"));
		cachedTransforms.Add("Grid", cachedTransforms["Items"].FindChild("ItemsPanel/Grid"));
		
		itemGrid = cachedTransforms["Grid"].GetComponent<UIGrid>();
		itemPanel = cachedTransforms["Items"].FindChild("ItemsPanel").GetComponent<UIPanel>();
		itemPanelPosition = itemPanel.cachedTransform.localPosition;
		itemCamera = cachedTransforms["Camera"].GetComponent<Camera>();
		
		// Initialize item buttons.
		InitializeObjects<T>(buttons, buttonCount, quickButtonPrefab, cachedTransforms["Grid"], buttonOffset);
		// Each button is given its own index in the list.
		buttons.ForEach(b => b.Initialize(buttons.IndexOf(b)));
		
		baseClipRegion = itemPanel.baseClipRegion;
		
		// Width is read from the first button, so at least one button must exist.
		buttonWidth = buttons[0].GetComponent<BoxCollider>().size.x;
		buttonCollider = buttons[0].transform.FindChild("Collision").GetComponent<UISprite>().width;
		maxBarWidth = buttonWidth * (buttonsVisible + 0.5f);	
		
		cameraRect = itemCamera.rect;
		
		UpdateDragCamera();
	}
	
	public override void UpdateDragCamera()
	{
		itemPanel.baseClipRegion = new Vector4(baseClipRegion.x, baseClipRegion.y, objectPanelSize * buttonsVisible, baseClipRegion.w);
				
		// Camera width per visible button; a width of 0.6 with 5 visible and factor 1 gives 0.12.
		objectCameraSize = cameraRect.width / buttonsVisible;
		objectCameraSize /= Manager<MenuManager>.Instance.ResolutionFactor;
		
		if (open)
		{
			UpdateQuickMenu(true);
		}
	}
	
	public virtual void ToggleQuickMenu()
	{
		// While ignoreOpen is set, the menu can be neither opened nor closed.
		if (ignoreOpen)
		{
			return;
		}
		
		open = !open;
		
		cachedTransforms["ExpandIcon"].gameObject.SetActive(!open);
		cachedTransforms["CloseIcon"].gameObject.SetActive(open);

		UpdateScale();
		
		Manager<AudioManager>.Instance.IgnoreAudioByOneFrame("button");
		Manager<AudioManager>.Instance.Play(open? "quick-menu-uitschuiven" : "quick-menu-inschuiven");
		
		if (!open)
		{
			ResetQuickMenu();
		}
		else
		{
			UpdateQuickMenu();
		}
	}

	protected virtual void UpdateScale()
	{

	}
	
	public virtual void UpdateQuickMenu(bool forceUpdate = false)
	{
		// If GetItems returns 0 while items still has entries, the menu stays as it is.
		if (GetItems() > 0)
		{
			UpdateQuickMenuButtons(forceUpdate);
		}
		else if (items.IsEmpty())
		{
			ToggleQuickMenu();
		}
	}
	
	public virtual void ResetQuickMenu()
	{
		cachedTransforms["Bar"].localPosition = Vector3.zero;
		cachedTransforms["Items"].gameObject.SetActive(false);
		
		buttons.ForEach(b => b.Disable());
	}
	
	protected virtual void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		// Button i gets items[i]; buttons beyond the end of the list get null.
		buttons.ForEach(b => b.UpdateButton(items.Count > buttons.IndexOf(b) ? items[buttons.IndexOf(b)] : null));
		
		// Example: 8 items with 5 visible give 5.5 slots; 3 items give 3.
		itemsVisible = items.Count > buttonsVisible ? buttonsVisible + 0.5f : items.Count;
		barWidth = buttonWidth * itemsVisible;
		
		itemPanel.baseClipRegion = new Vector4(itemPanel.baseClipRegion.x, itemPanel.baseClipRegion.y, objectPanelSize * itemsVisible, itemPanel.baseClipRegion.w);
		itemCamera.rect = new Rect(itemCamera.rect.x, itemCamera.rect.y, objectCameraSize * itemsVisible, itemCamera.rect.height);
		
		cachedTransforms["Items"].gameObject.SetActive(true);
		itemPanel.cachedTransform.localPosition = itemPanelPosition;
		itemPanel.clipOffset = Vector2.zero;
		itemGrid.Reposition();
	}
	
	protected virtual int GetItems(Item suggestedItem = null)
	{
		// With the default 0, the menu closes itself right after opening.
		return 0;
	}
	
	#endregion
}
