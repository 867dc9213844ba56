/*
 * The main in-game HUD. InitializeBase caches the anchors and initializes the equipment button,
 * inventory button, XP bar, text bar and toolbar. It then builds the quest, starter-pack and
 * social buttons from prefabs into two grids. Enable and UpdateVisibility refresh these through
 * UpdateFeedback, which fills the three quest buttons and the starter-pack button from their
 * managers before the grids are re-laid. MenuMode switches between the equipment button (Default)
 * and the toolbar (ToolMode). HandleFishing and UpdateVisibility toggle the same pieces, reading
 * menuMode or the player's world layer to decide what to show.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameMenu : Menu
{
    public enum MenuModes { Default, ToolMode }

    [SerializeField] private GameObject questButtonPrefab = null;
    [SerializeField] private GameObject starterPackButtonPrefab = null;
    [SerializeField] private GameObject facebookSendObjectButtonPrefab = null;
    [SerializeField] private GameObject facebookReceivedObjectButtonPrefab = null;
    [SerializeField] private GameObject facebookInviteFriendsObjectButtonPrefab = null;

    /// <summary>
    /// Starts in Default, so the setter reacts only to the first switch into ToolMode.
    /// </summary>
    private MenuModes menuMode = MenuModes.Default;
	private EquipmentButton equipmentButton;
    private InventoryButton inventoryButton;
    private ChatButton chatButton;
    private XPBar xpBar;
    private ToolBar toolBar;
    private TextBar textBar;
    private FacebookSendObjectButton facebookSendObjectButton;
    private FacebookReceivedObjectButton facebookReceivedObjectButton;
    private FacebookInviteFriendsObjectButton facebookInviteFriendsObjectButton;
    private UIGrid questButtonGrid;
    private UIGrid facebookButtonGrid;
    private List<QuestButton> questButtons = new List<QuestButton>();
    private List<StarterPackButton> starterPackButtons = new List<StarterPackButton>();

    public MenuModes MenuMode
    {
        get { return menuMode; }
        set
        {
            // Assigning the current mode again does nothing, so the ToolMode achievement action is
            // reported once per switch into it.
            if (menuMode != value)
            {
                menuMode = value;
                switch (menuMode)
                {
                    case MenuModes.Default:
                        equipmentButton.Enable();
                        ToolBar.Disable();
                        break;
                    case MenuModes.ToolMode:
                        Manager<AchievementsManager>.Instance.HandleEquipmentAction(ItemEquipmentData.Actions.ToolMode);
                        equipmentButton.Disable();
                        ToolBar.Enable();
                        break;
                }
            }
        }
    }
    public EquipmentButton EquipmentButton
    {
        get { return equipmentButton; }
    }
    public InventoryButton InventoryButton
    {
        get { return inventoryButton; }
    }
    public ChatButton ChatButton
    {
        get { return chatButton; }
    }
    public XPBar XPBar
    {
        get { return xpBar; }
    }
    public ToolBar ToolBar
    {
        get { return toolBar; }
    }
    public TextBar TextBar
    {
        get { return textBar; }
    }
    public List<QuestButton> QuestButtons
    {
        get { return questButtons; }
    }
    public List<StarterPackButton> StarterPackButtons
    {
        get { return starterPackButtons; }
    }

	public override void InitializeBase()
	{
		base.InitializeBase();

        // Components come first because they add the cached transforms that the rest of the menu
        // reads.
        InitializeComponents();
        InitializeButtons();
    }

    private void InitializeComponents()
    {
        cachedTransforms.Add("SpeedUps", CachedTransform.FindChild("Anchor_TopRight/SpeedUpsButton"));
        cachedTransforms.Add("EquipmentButton", CachedTransform.FindChild("Anchor_BottomRight/EquipmentButton"));
        cachedTransforms.Add("WorldMapButton", CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton"));
        cachedTransforms.Add("ToolBar", CachedTransform.FindChild("Anchor_BottomRight/ToolBar"));
        
        equipmentButton = CachedTransform.FindChild("Anchor_BottomRight/EquipmentButton").GetComponent<EquipmentButton>();
        inventoryButton = CachedTransform.FindChild("Anchor_TopLeft/InventoryButton").GetComponent<InventoryButton>();
       
        xpBar = CachedTransform.FindChild("Anchor_Top/XPBarPanel/XPBar").GetComponent<XPBar>();
        textBar = CachedTransform.FindChild("Anchor_Top/TextBarPanel/TextBar").GetComponent<TextBar>();
        toolBar = cachedTransforms["ToolBar"].GetComponent<ToolBar>();

        equipmentButton.InitializeBase();
        inventoryButton.InitializeBase();

        xpBar.InitializeBase();
        textBar.InitializeBase();
        toolBar.InitializeBase();
        // The chat button is deactivated, and no "ChatButton" key is ever added, so
        // UpdateVisibility's ContainsKey check skips it.
        CachedTransform.FindChild("Anchor_BottomLeft/ChatButton").gameObject.SetActive(false);
    }

	public void HandleFishing(bool isActive)
	{
		// Fishing hides the equipment and world map buttons, and ending it restores both whatever
		// the menu mode is.
		if (isActive)
		{
			equipmentButton.Disable();
			cachedTransforms["WorldMapButton"].gameObject.SetActive(false);
		}
		else
		{
			equipmentButton.Enable();
			cachedTransforms["WorldMapButton"].gameObject.SetActive(true);
		}
	}

    private void InitializeButtons()
    {
        cachedTransforms.Add("QuestButtonGrid", CachedTransform.FindChild("Anchor_Left/QuestButtonGrid"));
        cachedTransforms.Add("FacebookButtonGrid", CachedTransform.FindChild("Anchor_Right/FacebookButtonGrid"));

        questButtonGrid = cachedTransforms["QuestButtonGrid"].GetComponent<UIGrid>();
        facebookButtonGrid = cachedTransforms["FacebookButtonGrid"].GetComponent<UIGrid>();

        // Three quest buttons and one starter-pack button share the quest grid. These counts match
        // the indices used by UpdateQuests (2 down to 0) and UpdateStarterPacks (0 only).
        InitializeObjects<QuestButton>(questButtons, 3, questButtonPrefab, cachedTransforms["QuestButtonGrid"]);
        InitializeObjects<StarterPackButton>(starterPackButtons, 1, starterPackButtonPrefab, cachedTransforms["QuestButtonGrid"]);

        // The as casts yield null if InitializeObject returns a component of another type.
        facebookSendObjectButton = InitializeObject(facebookSendObjectButtonPrefab, "01_FacebookSendObjectButton", cachedTransforms["FacebookButtonGrid"]) as FacebookSendObjectButton;
        facebookReceivedObjectButton = InitializeObject(facebookReceivedObjectButtonPrefab, "02_FacebookReceivedObjectButton", cachedTransforms["FacebookButtonGrid"]) as FacebookReceivedObjectButton;
       facebookInviteFriendsObjectButton = InitializeObject(facebookInviteFriendsObjectButtonPrefab, "03_FacebookInviteFriendsObjectButton", cachedTransforms["FacebookButtonGrid"]) as FacebookInviteFriendsObjectButton;

       questButtonGrid.Reposition();

    }

    public override void Enable()
    {
        // Feedback is filled before base.Enable, and both grids are repositioned last, after the
        // buttons have changed.
        UpdateFeedback();

        Manager<MenuManager>.Instance.BaseObjects.UpdateRecording();
        base.Enable();
        UpdateDragCamera();
        starterPackButtons.HandleAction<StarterPackButton>(delegate(StarterPackButton b) { b.HandleFeedback(); });

        Manager<MenuManager>.Instance.FloaterObjects.Enable();

        questButtonGrid.Reposition();
        facebookButtonGrid.Reposition();
    }

    public void UpdateFeedback()
    {
        UpdateStarterPacks();
        UpdateSocial();
        UpdateQuests();

        xpBar.UpdateLevel();

        if (chatButton != null)
        {
            chatButton.Refresh();
        }
    }

    public void UpdateSocial()
    {

    }


    public void UpdateSocial(List<FBUser> sendRequests, List<FBUser> receiveRequests)
    {
        // Does nothing until the game is ready or during the intro tutorial. Past that check, the
        // invite-friends button is always disabled before the send and receive buttons get their
        // lists.
        if (!Manager<GameManager>.Instance.GameIsReady || Manager<TutorialManager>.Instance.IntroTutorial)
        {
            return;
        }

        if (facebookInviteFriendsObjectButton.Enabled)
        {
            facebookInviteFriendsObjectButton.Disable();
        }

        facebookSendObjectButton.UpdateInformation(sendRequests);
        facebookReceivedObjectButton.UpdateInformation(receiveRequests);

        facebookButtonGrid.Reposition();
    }

    public override void Disable()
    {
        // Open quick menus are closed before disabling; the inventory menu is also reset.
        if (Manager<MenuManager>.Instance.QuickInventory.Open)
        {
            Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenuWithReset(true);
        }

        if (Manager<MenuManager>.Instance.QuickEquipment.Open)
        {
            Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
        }

        base.Disable();
        Manager<MenuManager>.Instance.FloaterObjects.Disable();
    }

    public override void UpdateDragCamera()
    {
        inventoryButton.QuickInventory.UpdateDragCamera();    
        equipmentButton.QuickEquipment.UpdateDragCamera();
    }

    public void UpdateStarterPacks()
    {
        // The loop runs once, for index 0, matching the single starter-pack button. That button
        // gets the first active pack, or null when there are none or that pack is flagged as new.
        for (int i = 0; i >= 0; i--)
        {
            starterPackButtons[i].UpdateStarterPack(Manager<StarterPackManager>.Instance.ActiveStarterPacks.Count > i && !Manager<StarterPackManager>.Instance.ActiveStarterPacks[i].IsNewStarterPack ? Manager<StarterPackManager>.Instance.ActiveStarterPacks[i] : null);
        }

        questButtonGrid.Reposition();
    }

    public void UpdateQuests() 
    {
        // Quest tree i goes to button i, and null goes to any button past the active count. For
        // example, with one active tree, button 0 shows it and buttons 1 and 2 get null.
        for (int i = 2; i >= 0; i--)
        {
            questButtons[i].UpdateQuest(Manager<QuestManager>.Instance.ActiveQuestTrees.Count > i ? Manager<QuestManager>.Instance.ActiveQuestTrees[i] : null);
        }

        questButtonGrid.Reposition();
    }

	public override void UpdateVisibility(bool isHidden)
	{
        int playerWorldLayer = Manager<GameManager>.Instance.Player.WorldLayer;
        // The quick inventory is shown only when not hidden and the player's world layer is at
        // most 1 or exactly 13; at layer 5 it stays hidden even when the menu is visible.
        Manager<MenuManager>.Instance.QuickInventory.gameObject.SetActive(!isHidden && (playerWorldLayer <= 1 || playerWorldLayer == 13));

        if (cachedTransforms.ContainsKey("ChatButton"))
        {
            cachedTransforms["ChatButton"].gameObject.SetActive(!isHidden);
        }
        cachedTransforms["WorldMapButton"].gameObject.SetActive(!isHidden);
        cachedTransforms["QuestButtonGrid"].gameObject.SetActive(!isHidden);
        cachedTransforms["FacebookButtonGrid"].gameObject.SetActive(!isHidden);
		
		if (isHidden)
		{
			// Hiding turns off only the control that belongs to the current mode.
			if (menuMode == MenuModes.Default)
			{
				equipmentButton.Disable();
			}
			else if (menuMode == MenuModes.ToolMode)
			{
                toolBar.Disable();
			}
		}
		else
		{
            // Unhiding refreshes all feedback and re-lays both grids before restoring the mode's
            // control.
            UpdateFeedback();
            starterPackButtons.HandleAction<StarterPackButton>(delegate(StarterPackButton b) { b.HandleFeedback(); });
            questButtonGrid.Reposition();
            facebookButtonGrid.Reposition();

			if (menuMode == MenuModes.Default)
			{
				// In Default mode the equipment button returns only at world layer 1 or below,
				// while the toolbar returns at any layer.
				if (playerWorldLayer <= 1)
                {
					equipmentButton.Enable();
                }
			}
			else if (menuMode == MenuModes.ToolMode)
			{
                toolBar.Enable();
			}
		}
	}
}
