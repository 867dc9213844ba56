/*
 * Coordinates the game's UI. Initialize finds the scene's UIRoot and registers one collection per
 * UI layer (menus, popups, messages, transitions, debug popups, debug messages) in uiCollections,
 * plus single helper components in uiObjects. Callers change a layer's current object through Set,
 * which finds the collection from the requested type. The swap happens either at once or, when a
 * screenshot is requested, at end of frame after capturing the screen. After each swap the
 * touchable layer list is rebuilt from which layers are occupied, with the highest-priority layer
 * winning. Update watches the screen aspect ratio and, when it changes, recomputes the resolution
 * factor and refreshes adjustments and the current views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class MenuManager : Manager<MenuManager>
{
    public enum TransitionTypes
    {
        None
    }

    public enum DisableTypes
    {
        Disable,
        Hide,
        Lock,
        None
    }

    public enum EnableTypes
    {
        Enable,
        Show,
        Unlock
    }

    /// <summary>
    /// Reference aspect ratio of 4:3. resolutionFactor is the current ratio divided by this, e.g.
    /// 1920x1080 gives 1.778 / 1.3333 ≈ 1.333.
    /// </summary>
    private const float DEFAULT_RESOLUTION = 1.3333334f;

    private InGameMenu inGameMenu;
    private WorldMapMenu worldMapMenu;
    /// <summary>
    /// Last aspect ratio handled by Update. It is 0 until the first frame, which forces one
    /// refresh.
    /// </summary>
    private float currentResolution;

    private UIRoot root;

    private Transform imageBackgroundTransform;
    private UITexture imageBackgroundTexture;

    [SerializeField] private float uiScaleFactor = 1.2f;
    [SerializeField] private List<ButtonColor> buttonColors = new List<ButtonColor>();
    [SerializeField] private List<TextColor> textColors = new List<TextColor>();

    /// <summary>
    /// Single helper components keyed by short id ("Floater", "Animation", "BaseObject"), filled
    /// only by AddObjects.
    /// </summary>
    private Dictionary<string, UIObject> uiObjects = new Dictionary<string, UIObject>();
    /// <summary>
    /// Values are UIObjects&lt;T&gt; with different T, so they are stored as object and cast back
    /// by the typed properties below.
    /// </summary>
    private Dictionary<string, object> uiCollections = new Dictionary<string, object>();

    private float resolutionFactor = 1.0f;

    /// <summary>
    /// Each entry has HandleAdjustments re-run by Update whenever the aspect ratio changes.
    /// </summary>
    private List<UIAdjustments> activeAdjustments = new List<UIAdjustments>();

    /// <summary>
    /// Layers allowed to receive touches, rebuilt by UpdateTouchableLayers after every Set.
    /// </summary>
    private List<int> touchableLayers = new List<int>();

    public float UIScaleFactor
	{
		get { return uiScaleFactor; }
		set { uiScaleFactor = value; }
	}

	public List<ButtonColor> ButtonColors
	{
        get { return buttonColors; }
	}

    public List<TextColor> TextColors
    {
        get { return textColors; }
    }

    public UIObjects<Menu> Menus
    {
        // The indexer throws KeyNotFoundException if "UI/Menus" was absent at Initialize, because
        // Add registers only collections whose object exists. The same holds for each collection
        // property below.
        get { return uiCollections["Menu"] as UIObjects<Menu>; }
    }

    public UIObjects<Popup> Popups
    {
        get { return uiCollections["Popup"] as UIObjects<Popup>; }
    }

    public UIObjects<Message> Messages
    {
        get { return uiCollections["Message"] as UIObjects<Message>; }
    }

    public UIObjects<Transition> Transitions
    {
        get { return uiCollections["Transition"] as UIObjects<Transition>; }
    }

    public UIObjects<Popup> DebugPopups
    {
        get { return uiCollections["DebugPopup"] as UIObjects<Popup>; }
    }

    public UIObjects<Message> DebugMessages
    {
        get { return uiCollections["DebugMessage"] as UIObjects<Message>; }
    }

    public FloaterObjects FloaterObjects
    {
        get { return uiObjects["Floater"] as FloaterObjects; }
    }

    public AnimationObjects AnimationObjects
    {
        get { return uiObjects["Animation"] as AnimationObjects; }
    }

    public BaseObjects BaseObjects
    {
        get { return uiObjects["BaseObject"] as BaseObjects; }
    }

    public InGameMenu InGameMenu
	{
		get
		{
			// Looked up on first access and cached. While no "InGameMenu" is found it stays null
			// and is searched again on the next access.
			if (inGameMenu == null)
			{
				inGameMenu = Get<Menu>("InGameMenu") as InGameMenu;
			}

			return inGameMenu;
		}
	}

	public WorldMapMenu WorldMapMenu
	{
		get
		{
			if (worldMapMenu == null)
			{
				worldMapMenu = Get<Menu>("WorldMapMenu") as WorldMapMenu;
			}
			
			return worldMapMenu;
		}
	}

    public float ResolutionFactor
    {
        get { return resolutionFactor; }
    }

    public float Resolution
	{
        // Width over height, rounded to three decimals. For example, 1920x1080 gives 1777.78
        // before rounding, 1778, and finally 1.778.
        get { return Mathf.Round(Screen.width * 1.0f / Screen.height * 1E03F) / 1E03F; }
	}

    public List<UIAdjustments> ActiveAdjustments
    {
        get { return activeAdjustments; }
    }

    public QuickEquipment QuickEquipment
    {
        get { return InGameMenu.EquipmentButton.QuickEquipment; }
    }

    public QuickInventory QuickInventory
    {
        get { return InGameMenu.InventoryButton.QuickInventory; }
    }

    public bool MessageActive
	{
		get { return Messages.Assigned || DebugMessages.Assigned; }
	}

	public bool PopupActive
	{
        // Menus are not counted, so a menu with no overlay leaves this false.
        get { return Popups.Assigned || Transitions.Assigned || Messages.Assigned || DebugPopups.Assigned || DebugMessages.Assigned; }
    }

    public List<int> TouchableLayers
    {
        get { return touchableLayers; }
    }

    public UIRoot Root
    {
        get { return root; }
    }

    public IEnumerator EnableObjectCoroutine { get; set; }

	public override void Initialize()
	{
		base.Initialize();

		// Add, AddObjects and the background lookups below all search under this same "UI" object.
		root = GameObject.Find("UI").GetComponent(typeof(UIRoot)) as UIRoot;

        // Update recomputes this on its first frame anyway, because currentResolution starts at 0.
        resolutionFactor = Resolution / DEFAULT_RESOLUTION;

        // Initialize UI objects
        Add<Menu>("Menu", UIObject.ObjectTypes.Menu);
        Add<Popup>("Popup", UIObject.ObjectTypes.Popup);
        Add<Message>("Message", UIObject.ObjectTypes.Message);
        Add<Transition>("Transition", UIObject.ObjectTypes.Transition);
        Add<Popup>("DebugPopup", UIObject.ObjectTypes.DebugPopup);
        Add<Message>("DebugMessage", UIObject.ObjectTypes.DebugMessage);

        // Each helper is a child named after its type, e.g. "UI/Floaters/FloaterObjects".
        AddObjects<FloaterObjects>("Floater");
        AddObjects<AnimationObjects>("Animation");
        AddObjects<BaseObjects>("BaseObject");

        // Holder for the popup background image, shown by ShowImageBackground and hidden by
        // RemoveImageBackground.
        imageBackgroundTransform = GameObject.Find("UI").transform.Find("Menus/PopupBackgroundImage");
        imageBackgroundTexture = GameObject.Find("UI").transform.Find("Menus/PopupBackgroundImage/Anchor_Center/Image").GetComponent<UITexture>();
    }

    /// <summary>
    /// The path is id plus "s", e.g. "Popup" looks for "UI/Popups". If that object is missing the
    /// key is never added. Registering the same id twice throws from Dictionary.Add.
    /// </summary>
    private void Add<T>(string id, UIObject.ObjectTypes type) where T : UIObject
    {
        string path = string.Format("UI/{0}s", id);

        if (GameObject.Find(path) != null)
        {
            UIObjects<T> objects = new UIObjects<T>();

            objects.Add(path, type);

            uiCollections.Add(id, objects);
        }
    }

    /// <summary>
    /// Finds "UI/&lt;id&gt;s/&lt;TypeName&gt;", stores its T component under id, then runs
    /// InitializeBase on it. Nothing is stored if either object is missing.
    /// </summary>
    private void AddObjects<T>(string id) where T : UIObject
    {
        string path = string.Format("UI/{0}s", id);

        GameObject ui = GameObject.Find(path);

        if (ui != null)
        {
            Transform uiObject = ui.transform.Find(typeof(T).ToString());

            if (uiObject != null)
            {
                uiObjects.Add(id, uiObject.GetComponent(typeof(T)) as T);
                uiObjects[id].InitializeBase();
            }
        }
    }

    /// <summary>
    /// A null or empty id clears the layer. Casting the collection to dynamic binds SetUI's type
    /// argument at runtime, because uiCollections holds collections as object and T may be a
    /// subclass resolved through GetCollection.
    /// </summary>
    public void Set<T>(string id, TransitionTypes transitionType = TransitionTypes.None, DisableTypes disableType = DisableTypes.Disable, EnableTypes enableType = EnableTypes.Enable, bool updateScreenshot = false) where T : UIObject
    {
        SetUI((dynamic)GetCollection(typeof(T)), string.IsNullOrEmpty(id) == true ? null : Get<T>(id), transitionType, disableType, enableType, updateScreenshot);
    }

    private void SetUI<T>(UIObjects<T> collection, T target, TransitionTypes transitionType, DisableTypes disableType, EnableTypes enableType, bool updateScreenshot) where T : UIObject
    {
        // Kept for the screenshot path, which disables the old object only after the capture.
        T previous = collection.Current;

        if (updateScreenshot == false)
        {
            // Immediate path: the old object is disabled before the switch. A transition type
            // other than None skips both disable and enable here.
            if (collection.Assigned == true && transitionType == TransitionTypes.None)
            {
                Disable(collection.Current, disableType);
            }
        }

        // The enable step below runs only if the collection reports Assigned after this
        // assignment.
        collection.Current = target;

        if (collection.Assigned == true)
        {
            if (transitionType == TransitionTypes.None)
            {
                if (updateScreenshot == true)
                {
                    // Both the disable of previous and the enable of the new object are deferred
                    // to the coroutine. Until the end of the frame the old object stays as it was.
                    StartCoroutine(UpdateScreenshot(collection, previous, disableType, collection.Current, enableType));
                }
                else
                {
                    Enable(collection.Current, enableType);
                }
            }
        }

        // Runs even when the layer was just cleared, so touch routing always matches the occupied
        // layers.
        UpdateTouchableLayers();
    }

    /// <summary>
    /// The collection's base object is hidden during the capture if it is active and nothing keeps
    /// it visible: previous is null, disabled, or has IgnoreBase set. It is reactivated at the end.
    /// </summary>
    public IEnumerator UpdateScreenshot<T>(UIObjects<T> collection, UIObject previous, DisableTypes disableType, UIObject current, EnableTypes enableType) where T : UIObject
    {
        bool ignoreBaseUi = collection.BaseObject.activeSelf == true && (previous == null || previous.Enabled == false || previous.IgnoreBase == true);

        if (ignoreBaseUi == true)
        {
             collection.BaseObject.SetActive(false);
        }

        // ReadPixels reads the rendered frame, so capture waits until rendering of this frame is
        // finished.
        yield return new WaitForEndOfFrame();
        
        int width = Screen.width;
        int height = Screen.height;

        // Full-screen RGB copy with no mipmaps, handed to the incoming object before the swap.
        Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshot.Apply();

        current.UpdateScreenshot(screenshot);

        if (previous != null)
        {
            Disable(previous, disableType);
        }

        Enable(current, enableType);

        if (ignoreBaseUi == true)
        {
            collection.BaseObject.SetActive(true);
        }
    }

    /// <summary>
    /// Looks up T's collection (walking up base types) and asks it for id. The "as T" cast yields
    /// null if the stored object is not a T.
    /// </summary>
    public T Get<T>(string id) where T : UIObject
    {
        return ((dynamic)GetCollection(typeof(T))).Get(id) as T;
    }

    /// <summary>
    /// The collection registered under the type's name or, for a subclass such as InventoryPopup,
    /// under the nearest base type's name (Popup).
    /// </summary>
    private object GetCollection(System.Type type)
    {
        object collection;

        // type.ToString() gives the full name including any namespace. For example, InventoryPopup
        // misses and then Popup hits. If no ancestor matches, the loop stops at System.Object and
        // collection is null, because TryGetValue clears it on a miss.
        while (uiCollections.TryGetValue(type.ToString(), out collection) == false && type.BaseType != null)
        {
            type = type.BaseType;
        }

        return collection;
    }

    /// <summary>
    /// Each enum value maps to its typed Get. Any value without a case returns null.
    /// </summary>
    public UIObject Get(UIObject.ObjectTypes objectType, string id)
    {
        switch (objectType)
        {
            case UIObject.ObjectTypes.Menu: return Get<Menu>(id);
            case UIObject.ObjectTypes.Popup: return Get<Popup>(id);
            case UIObject.ObjectTypes.Message: return Get<Message>(id);
            case UIObject.ObjectTypes.Transition: return Get<Transition>(id);
            case UIObject.ObjectTypes.DebugPopup: return Get<DebugPopup>(id);
            case UIObject.ObjectTypes.DebugMessage: return Get<DebugMessage>(id);
        }

        return null;
    }

    private void Enable(UIObject uiObject, EnableTypes enableType)
    {
        switch (enableType)
        {
            case EnableTypes.Enable: uiObject.Enable(); break;
            case EnableTypes.Show: uiObject.Show(); break;
            case EnableTypes.Unlock: uiObject.Unlock(); break;
        }
    }

    /// <summary>
    /// DisableTypes.None has no case, so the object is left untouched; Set uses this to keep the
    /// old object as it is.
    /// </summary>
    private void Disable(UIObject uiObject, DisableTypes disableType)
    {
        switch (disableType)
        {
            case DisableTypes.Disable: uiObject.Disable(); break;
            case DisableTypes.Hide: uiObject.Hide(); break;
            case DisableTypes.Lock: uiObject.Lock(); break;
        }
    }

    /// <summary>
    /// Starts a coroutine so the work can wait for camera transitions.
    /// </summary>
    public void HandleImageBackground(bool isActive, bool forceUpdate = false)
	{
        StartCoroutine(UpdateImageBackground(isActive, forceUpdate));
    }

    private IEnumerator UpdateImageBackground(bool isActive, bool forceUpdate = false)
    {
        Camera camera = Manager<GameManager>.Instance.GetCamera;

        // Waits about one frame's duration, so popup changes made in the same frame are visible to
        // the check below.
        yield return new WaitForSeconds(Time.deltaTime);

        // Cancel if a popup is still open and there is no new request
        if (isActive == false && Popups.Current != null)
        {
            yield break;
        }
        
        // Polls once per frame until the camera system stops transitioning.
        while (Manager<GameManager>.Instance.CameraSystem.IsTransitioning == true)
        {
            yield return null;
        }

        if (Manager<MenuManager>.Instance.Menus.Assigned == true && Manager<TutorialManager>.Instance.IntroTutorial == false)
        {
            Manager<MenuManager>.Instance.Menus.Current.UpdateVisibility(false);
        }
    }

    /// <summary>
    /// The new background is sized to the root's default width scaled by resolutionFactor and to
    /// the root's manual height. The camera is then disabled, so the static image replaces the live
    /// view.
    /// </summary>
    private void ShowImageBackground(Camera camera)
    {
        if (camera == null)
        {
            return;
        }

        // The previous image is destroyed first, so repeated calls do not pile up textures.
        if (imageBackgroundTexture.mainTexture != null)
        {
            Object.DestroyImmediate(imageBackgroundTexture.mainTexture);
            imageBackgroundTexture.mainTexture = null;
        }

        if (Manager<MenuManager>.Instance.Menus.Assigned == true && Manager<TutorialManager>.Instance.IntroTutorial == false)
        {
            Manager<MenuManager>.Instance.Menus.Current.UpdateVisibility(true);
        }

        Texture2D image = camera.GetCameraImage(Constants.POPUP_BACKGROUND_DOWNSCALE_RATIO, Constants.POPUP_BACKGROUND_MINIMUM_SIZE);

        imageBackgroundTexture.width = Mathf.RoundToInt(root.DefaultWidth * resolutionFactor);
        imageBackgroundTexture.height = root.manualHeight;
        imageBackgroundTexture.mainTexture = image;

        camera.enabled = false;

        imageBackgroundTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses ShowImageBackground: hides the image, re-enables the camera and unloads the
    /// texture.
    /// </summary>
    private void RemoveImageBackground(Camera camera)
    {
        if (Manager<MenuManager>.Instance.Menus.Assigned == true && Manager<TutorialManager>.Instance.IntroTutorial == false)
        {
            Manager<MenuManager>.Instance.Menus.Current.UpdateVisibility(false);
        }

        imageBackgroundTransform.gameObject.SetActive(false);

        camera.enabled = true;

        Resources.UnloadAsset(imageBackgroundTexture.mainTexture);

        imageBackgroundTexture.mainTexture = null;
    }

    /// <summary>
    /// Layer 5 is the fallback unless a transition is active. Then at most one override group is
    /// added, in priority order: debug message, debug popup, message, transition, popup, menu. For
    /// example, a popup over a menu gives [5, 17, 23, 29].
    /// </summary>
    private void UpdateTouchableLayers()
    {
        touchableLayers.Clear();

        // Back up layer, last UI option to handle touch event
        if (Transitions.Assigned == false)
        {
            touchableLayers.Add(5);
        }


        // Override layers, first UI options to handle touch events
        if (DebugMessages.Assigned == true)
        {
            touchableLayers.Add(25);
        }
        else if (DebugPopups.Assigned == true)
        {
            touchableLayers.Add(24);
        }
        else if (Messages.Assigned == true)
        {
            touchableLayers.Add(20);
        }
        else if (Transitions.Assigned == true)
        {
            touchableLayers.Add(19);
            // The start-game transition also admits layer 17, giving [19, 17] with no fallback.
            if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition") == true)
            {
                touchableLayers.Add(17);
            }
        }
        else if (Popups.Assigned == true)
        {
            touchableLayers.AddMultiple(new int[] { 17, 23, 29 });
        }
        else if (Menus.Assigned == true)
        {
            touchableLayers.AddMultiple(new int[] { 16, 18, 21, 22 });
        }
    }

    public void OpenWebPage(string url, bool showControls = false)
    {
        // The Steam overlay browser is used when the overlay is enabled; otherwise the system
        // browser opens the URL.
        if (SteamUtils.IsOverlayEnabled())
        {
            SteamFriends.ActivateGameOverlayToWebPage(url);
        }
        else
        {
            Application.OpenURL(url);
        }
    }

	private void Update()
	{
        // Comparing with Equals is workable because Resolution is already rounded to three
        // decimals.
        if (currentResolution != 0.0f && currentResolution.Equals(Resolution) == true)
        {
            return;
        }

        resolutionFactor = Resolution / DEFAULT_RESOLUTION;
        currentResolution = Resolution;

        for (int i = 0; i < activeAdjustments.Count; i++)
        {
            activeAdjustments[i].HandleAdjustments();
        }

        if (Manager<MenuManager>.Instance.Popups.Assigned == true)
        {
            Manager<MenuManager>.Instance.Popups.Current.UpdateDragCamera();

            // An open popup also has its background refreshed with forceUpdate set.
            HandleImageBackground(true, true);
        }

        if (Manager<MenuManager>.Instance.Menus.Assigned == true)
        {
            Manager<MenuManager>.Instance.Menus.Current.UpdateDragCamera();
        }

        // Only the start-game transition's splash is refreshed. Other transitions are left as they
        // are.
        if (Manager<MenuManager>.Instance.Transitions.Assigned == true && Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition") == true)
        {
            (Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition).UpdateSplash();
        }
    }
}
