/*
 * Sets up the game at startup and holds the shared gameplay systems, NPC tables and game state.
 * Start applies app settings and runs InitializeData. InitializeData adds each system component,
 * initializes the sibling manager objects in two passes with two server requests between them,
 * then starts the start-game transition. InitializeGame loads resources into each system one step
 * at a time, raising the transition's percentage and yielding between steps, builds the world and
 * player, loads the save and frees memory before the state becomes INGAME. HandlePopups then shows
 * start-of-game popups one after another and sets GameIsReady.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameManager : Manager<GameManager>
{
    /// <summary>
    /// Set through the CurrentGameState setter, which runs the state hooks, or written straight by
    /// InitializeGame, which skips them.
    /// </summary>
    private GameManager.GameState currentGameState; // GAME STATE OF THE GAME //

    private InputSystem inputSystem; // SYSTEM CONTROLLOR //
    private WorldSystem worldSystem; // SYSTEM CONTROLLOR //
    private ItemSystem itemSystem; // SYSTEM CONTROLLOR //
    private PlantSystem plantSystem; // SYSTEM CONTROLLOR //
    private EntitySystem entitySystem; // SYSTEM CONTROLLOR //
    private StructureSystem structureSystem; // SYSTEM CONTROLLOR //
    private HoleSystem holeSystem; // SYSTEM CONTROLLOR //
    private TimerSystem timerSystem; // SYSTEM CONTROLLOR //
    private CameraSystem cameraSystem; // SYSTEM CONTROLLOR //
    private FishSystem fishSystem; // SYSTEM CONTROLLOR //
    private InsectSystem insectSystem; // SYSTEM CONTROLLOR //
    private BankSystem bankSystem;
    private MuseumSystem museumSystem;

    /// <summary>
    /// Read by the two GetNPC overloads. The type-keyed table is also the one UpdateNPCs and
    /// NPCList walk.
    /// </summary>
    private Dictionary<NPC.NPCType, NPC> npcs = new Dictionary<NPC.NPCType, NPC>();
    private Dictionary<string, NPC> npcsByString = new Dictionary<string, NPC>();
    private List<NPC> outsideNPCs = new List<NPC>();
    /// <summary>
    /// Built with 10f and started once, near the end of InitializeData.
    /// </summary>
    public Timer globalNPCTeleportCooldown = new Timer(10f);
    
    private Player player; // THE PLAYER //
    private WorldData exteriorWorldData; // EXTERIOR WORLD DATA //

    /// <summary>
    /// Becomes true at the end of HandlePopups, or right away when the intro tutorial is running.
    /// </summary>
    private bool gameIsReady; // SAVES IF THE GAME IS READY //

    public bool StartTutorial
    {
        // && binds tighter than ||. With save handling on, this is true only when no save exists
        // under ActiveSaveId. With it off, it follows the profile's StartTutorial flag. For
        // example, HandleData true and a save present gives false whatever StartTutorial says.
        get { return BuildProfile.Instance.HandleData && !HandleData.HasKey(HandleData.ActiveSaveId) || !BuildProfile.Instance.HandleData && BuildProfile.Instance.StartTutorial; }
    }

    public void ClearData()
    {
        // Deletes the active save entry and resets the two PlayerPrefs counters to 0.
        HandleData.DeleteKey(HandleData.ActiveSaveId);

        PlayerPrefs.SetInt("InAppPurchase_Count", 0);
        PlayerPrefs.SetInt("ADS_Sessions", 0);
    } // CLEAR DATA //
    
    /// <summary>
    /// Assigning the value already held does nothing. Otherwise the outgoing state's DeInit hook
    /// runs, then the value is stored, then the incoming state's Init hook runs. Assigning INGAME
    /// through here would generate the world and spawn a player again.
    /// </summary>
    public GameManager.GameState CurrentGameState { set { if (value != this.currentGameState) { this.DeInitGameState(); this.currentGameState = value; this.InitGameState(); } } get { return this.currentGameState; } } // UPDATE GAME STATE //
    public InputSystem InputSystem { get { return this.inputSystem; } } // RETURNS THIS INPUT SYSTEM //
    public WorldSystem WorldSystem { get { return this.worldSystem; } } // RETURNS THIS WORLD SYSTEM //
    public ItemSystem ItemSystem { get { return this.itemSystem; } } // RETURNS THIS ITEM SYSTEM //
    public PlantSystem PlantSystem { get { return this.plantSystem; } } // RETURNS THIS PLANT SYSTEM //
    public EntitySystem EntitySystem { get { return this.entitySystem; } } // RETURNS THIS ENTITY SYSTEM //
    public StructureSystem StructureSystem { get { return this.structureSystem; } } // RETURNS THIS STRUCTURE SYSTEM //
    public HoleSystem HoleSystem { get { return this.holeSystem; } } // RETURNS THIS HOLE SYSTEM //
    public TimerSystem TimerSystem { get { return this.timerSystem; } } // RETURNS THIS TIMER SYSTEM //
    public CameraSystem CameraSystem { get { return this.cameraSystem; } } // RETURNS THIS CAMERA SYSTEM //
    public FishSystem FishSystem { get { return this.fishSystem; } } // RETURNS THIS FISH SYSTEM //
    public InsectSystem InsectSystem { get { return this.insectSystem; } } // RETURNS THIS INSECT SYSTEM //
    public BankSystem BankSystem { get { return this.bankSystem; } } // RETURNS THIS BANK SYSTEM //
    public MuseumSystem MuseumSystem { get { return this.museumSystem; } } // RETURNS THIS MUSEUM SYSTEM //
    public Player Player { get { return this.player; } } // RETURNS THIS PLAYER //

    public Dictionary<NPC.NPCType, NPC> NPCs { get { return this.npcs; } } // RETURNS THIS NPCS //
    public Dictionary<string, NPC> NPCsByString { get { return this.npcsByString; } } // RETURNS THIS NPCS //
    /// <summary>
    /// Builds a new list on each call, so changing it does not touch the dictionary.
    /// </summary>
    public List<NPC> NPCList { get { return new List<NPC>(this.npcs.Values); } }
    public List<NPC> OutsideNPCs { get { return this.outsideNPCs; } } // RETURNS THIS OUTSIDE NPCS //
    /// <summary>
    /// Reads the world system's data, not the exteriorWorldData field.
    /// </summary>
    public WorldData ExteriorWorldData { get { return this.worldSystem.ExteriorWorldData; } } // RETURNS THIS EXTERIOR WORLD DATA //
    public bool GameIsReady { get { return this.gameIsReady; } set { this.gameIsReady = value; } } // RETURNS IF THE GAME IS READY //

    /// <summary>
    /// Uses the world map camera while that menu is enabled, and the game camera otherwise.
    /// </summary>
    public Camera GetCamera { get { return Manager<MenuManager>.Instance.WorldMapMenu.Enabled ? Manager<MenuManager>.Instance.WorldMapMenu.WorldMapCamera.CachedCamera : Manager<GameManager>.Instance.CameraSystem.GameCamera; } }

    private void Start() 
    {
        // Caps the frame rate at 60, keeps running when the app loses focus, and allows only one
        // touch at a time.
        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        Input.multiTouchEnabled = false;

        DeviceData.Initialize();
        
        // All startup work after these settings runs through this coroutine.
        StartCoroutine(this.InitializeData()); 
    } // CALLED ON THE FIRST FRAME OF THE GAME //

    public override void Initialize()
    {
        base.Initialize();
        // Every system is added as a component on this same GameObject, so the systems share its
        // lifetime.
        this.inputSystem = this.gameObject.AddComponent<InputSystem>();
        this.worldSystem = this.gameObject.AddComponent<WorldSystem>();
        this.timerSystem = this.gameObject.AddComponent<TimerSystem>();
        this.cameraSystem = this.gameObject.AddComponent<CameraSystem>();
        this.itemSystem = this.gameObject.AddComponent<ItemSystem>();
        this.plantSystem = this.gameObject.AddComponent<PlantSystem>();
        this.entitySystem = this.gameObject.AddComponent<EntitySystem>();
        this.structureSystem = this.gameObject.AddComponent<StructureSystem>();
        this.holeSystem = this.gameObject.AddComponent<HoleSystem>();
        this.fishSystem = this.gameObject.AddComponent<FishSystem>();
        this.insectSystem = this.gameObject.AddComponent<InsectSystem>();
        this.bankSystem = this.gameObject.AddComponent<BankSystem>();
        this.museumSystem = this.gameObject.AddComponent<MuseumSystem>();
    } // ADDS SYSTEMS //

    public IEnumerator InitializeData()
    {
        this.Initialize();
        
        // Maps each child of the "Managers" object by name. GameManager is left out so it does not
        // initialize itself again. Two children with the same name would make Add throw.
        Dictionary<string, Transform> managers = new Dictionary<string, Transform>();
        foreach (Transform managerObject in GameObject.Find("Managers").transform)
        {
            if (managerObject.name != "GameManager")
                managers.Add(managerObject.name, managerObject);
        }

        // First pass: only these four named managers are initialized, in this order, so they are
        // ready before the transition is shown and the server calls are made.
        this.InitializeManagers(managers, "LocalizationManager", "MenuManager", "ConnectionManager", "ParseManager");

        Manager<MenuManager>.Instance.Set<Transition>("StartGameTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

        // Waits for the server time request to finish, then for the advertisement priority
        // request, before any other manager is initialized.
        yield return StartCoroutine(Manager<ConnectionManager>.Instance.GetServerTime());

        yield return StartCoroutine(Manager<ConnectionManager>.Instance.GetAdvertisementPriority());

        // Second pass, with no names: every manager not removed by the first pass is initialized.
        this.InitializeManagers(managers);

        // Starts the NPC teleport cooldown timer.
        this.globalNPCTeleportCooldown.Start();

        // Starts the start-game transition only after all managers are initialized.
        Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").StartTransition();

        yield break;
    } // INITIALIZE THE GAME //

    private void InitializeManagers(Dictionary<string, Transform> dictionary, params string[] ids)
    {
        // With names given, only those are initialized, in argument order. Names missing from the
        // dictionary are skipped.
        if (ArrayExtensions.IsFilled(ids))
        {
            foreach (string managerName in ids)
            {
                if (dictionary.ContainsKey(managerName))
                {
                    // SendMessage calls every Initialize method on that object's components.
                    dictionary[managerName].SendMessage("Initialize"); // INITIALIZE MANAGERS //
                    // Removed so the second pass does not initialize it twice.
                    dictionary.Remove(managerName);
                }
            }
        }
        else
        {
            // Entries cannot be removed while foreach walks the dictionary, so it is emptied with
            // Clear once the loop ends.
            foreach (KeyValuePair<string, Transform> entry in dictionary)
                entry.Value.SendMessage("Initialize"); // INITIALIZE MANAGERS //

            dictionary.Clear();
        } 
    } // INITIALIZES MANAGERS //

    public IEnumerator InitializeGame()
    {
        // The transition stored under this name must be a StartGameTransition. Otherwise the cast
        // gives null and the first UpdatePercentage call throws.
        StartGameTransition transition = Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition;
        
        // Set directly so the setter's hooks do not fire.
        this.currentGameState = GameState.LOADING;
        
        // Each step below follows one pattern: timed load, progress update, then a wait of one
        // frame's length so the bar can redraw.
        DebugUtility.StartTimer("LOAD BASE RESOURCES");
        GameResources.LoadAll(); // LOAD BASE //
        DebugUtility.StopTimer();

        // Progress is picked at random within a narrow band, here 0.04 to 0.06, so the bar lands
        // in a slightly different place on each run while still rising.
        transition.UpdatePercentage(Random.Range(0.04f, 0.06f)); yield return new WaitForSeconds(Time.deltaTime);
        
        DebugUtility.StartTimer("INITIALIZE CAMERA");
        this.cameraSystem.Init(); // LOAD CAMERAS //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.07f, 0.09f)); yield return new WaitForSeconds(Time.deltaTime);
        
        DebugUtility.StartTimer("LOAD PLANTS");
        this.plantSystem.Initialize(new ObjectResources<Plant>("Plants", false)); // LOAD PLANTS //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.26f, 0.31f)); yield return new WaitForSeconds(Time.deltaTime);
        
        DebugUtility.StartTimer("LOAD STRUCTURE");
        this.structureSystem.Initialize(new ObjectResources<Structure>("Structures", false)); // LOAD STRUCTURE //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.32f, 0.34f)); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("LOAD ENTITIES");
        this.entitySystem.Initialize(new ObjectResources<Entity>("Entities", false)); // LOAD ENTITIES //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.35f, 0.37f)); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("LOAD HOLES");
        this.holeSystem.Initialize(new ObjectResources<Hole>("Holes", false)); // LOAD HOLES //
        DebugUtility.StopTimer();
        
        transition.UpdatePercentage(Random.Range(0.38f, 0.40f)); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("LOAD ITEMS");
        this.itemSystem.Initialize(new ItemResources("Items", false, true, false)); // LOAD ITEM //
        DebugUtility.StopTimer();
        
        transition.UpdatePercentage(Random.Range(0.50f, 0.55f)); yield return new WaitForSeconds(Time.deltaTime); 

        DebugUtility.StartTimer("CREATE WORLD");
        // Generates and builds the world and spawns the player directly, while the stored state is
        // still LOADING.
        this.InitGameState(GameState.INGAME); // LOAD WORLD //
        DebugUtility.StopTimer();
        
        transition.UpdatePercentage(Random.Range(0.56f, 0.58f)); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("SORT STORE DICTIONARY");
        Manager<StoreManager>.Instance.SortDictionary(); // SORT STORE DICTIONARY //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.59f, 0.61f)); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("INITIALIZE PLAYER DATA");
        // Initializes the player data.
        Manager<DataManager>.Instance.PlayerData.Initialize();
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.62f, 0.64f)); yield return new WaitForSeconds(Time.deltaTime);
        
        // Sealife and insects are initialized here only for a tutorial start. Otherwise progress
        // goes straight from about 0.63 to about 0.8.
        if (this.StartTutorial)
        {
            DebugUtility.StartTimer("INITIALIZE SEALIFE");
            this.fishSystem.Init();
            DebugUtility.StopTimer();

            transition.UpdatePercentage(Random.Range(0.65f, 0.66f)); yield return new WaitForSeconds(Time.deltaTime);

            DebugUtility.StartTimer("INITIALIZE BUGS");
            this.insectSystem.Init();
            DebugUtility.StopTimer();

            transition.UpdatePercentage(Random.Range(0.67f, 0.68f)); yield return new WaitForSeconds(Time.deltaTime);
        }
        
        DebugUtility.StartTimer("HANDLE SAVE DATA");
        // Loads the save file.
        HandleData.Initialize(); // LOAD SAVE FILE //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.76f, 0.83f)); yield return new WaitForSeconds(Time.deltaTime);

        // A broken save ends loading here. The state stays LOADING and every later step is
        // skipped.
        if (HandleData.BrokenSaveGame)
            yield break;

        DebugUtility.StartTimer("INITIALIZE CATALOGUE BADGES");
        ((CatalogueTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).InitializeObjects();
        ((OutfitTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.OutfitTab]).InitializeObjects();
        DebugUtility.StopTimer();

        transition.UpdatePercentage(Random.Range(0.88f, 0.90f)); yield return new WaitForSeconds(Time.deltaTime);

       // Exactly the negation of StartTutorial, evaluated after the save was handled. Gender
       // outfit data is initialized only when the tutorial is not starting.
       if (!BuildProfile.Instance.HandleData && !BuildProfile.Instance.StartTutorial || BuildProfile.Instance.HandleData && HandleData.HasKey(HandleData.ActiveSaveId))
       {
            DebugUtility.StartTimer("INITIALIZE GENDER");
            Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].Initialize();
            DebugUtility.StopTimer();

            transition.UpdatePercentage(0.91f); yield return new WaitForSeconds(Time.deltaTime);
        }
        
        // Debugging starts only when the build profile turns it on.
        if (BuildProfile.Instance.HandleDebugging)
        {
            DebugUtility.StartTimer("START DEBUGGING");
            Manager<DebugManager>.Instance.StartDebugging();
            DebugUtility.StopTimer();

            transition.UpdatePercentage(0.92f); yield return new WaitForSeconds(Time.deltaTime);
        }
        
        DebugUtility.StartTimer("CLEAR DATA");
        // Clears cached resource and store data. This must stay after every system above has
        // loaded from it.
        GameResources.Clear(); // Clears already loaded data! //
        Manager<StoreManager>.Instance.Clear(); // Clears already loaded data! //
        Manager<ThemeEventManager>.Instance.Clear(); // Clears already loaded data! //
        Manager<ResourceManager>.Instance.ReleasePathsEntries(); // Clears already loaded data! //
        DebugUtility.StopTimer();

        transition.UpdatePercentage(0.93f); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("SCAN ASTAR");
        // Adds pathfinding graphs for the world and the player house. The world must already be
        // built by this point.
        Manager<AstarManager>.Instance.AddGraph(World3D.Worlds.World);
        Manager<AstarManager>.Instance.AddGraph(World3D.Worlds.Playerhouse);
        DebugUtility.StopTimer();

        transition.UpdatePercentage(0.94f); yield return new WaitForSeconds(Time.deltaTime);
        
        DebugUtility.StartTimer("SET MENU");
        // Enables the base UI objects and switches to the in-game menu.
        Manager<MenuManager>.Instance.BaseObjects.Enable();
        Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        DebugUtility.StopTimer();

        transition.UpdatePercentage(0.95f); yield return new WaitForSeconds(Time.deltaTime);

        DebugUtility.StartTimer("GC COLLECT");
        // Starts unloading unused assets, forces a garbage collection, then polls once per frame
        // until the unload finishes.
        AsyncOperation async = Resources.UnloadUnusedAssets();
        System.GC.Collect(); // clears up old ram usage // 
        while (!async.isDone)
            yield return null;
        DebugUtility.StopTimer();
        
        yield return new WaitForSeconds(Time.deltaTime);

        // Stored directly because going through the setter would run InitGameState(INGAME) again
        // and spawn a second player.
        this.currentGameState = GameState.INGAME;
        
        // The coroutine ends by yielding true as its last value.
        yield return true;
    } // INITIALIZE GAME //

    public IEnumerator HandlePopups()
    {
        // During the intro tutorial no popups are shown and the game is marked ready at once.
        if (Manager<TutorialManager>.Instance.IntroTutorial)
        {
            this.gameIsReady = true;
            yield break;
        }

        // WAIT FOR CURRENT POPUPS TO FINISH //
        while (Manager<MenuManager>.Instance.Popups.Assigned || Manager<MenuManager>.Instance.Messages.Assigned)
            yield return null;

        // Each of these popups first waits for the friends list to arrive. The gifts popup needs
        // speedups to be active and gifts not yet sent.
        if (BuildProfile.Instance.FacebookActive)
        {
            // HANDLE POPUP SPEEDUPS //
            if (BuildProfile.Instance.SpeedupsActive && !Manager<FacebookManager>.Instance.SendGifts.IsSent)
            {
                // Wait For Friends To Retrieved From Facebook //
                yield return StartCoroutine(Manager<FacebookManager>.Instance.WaitForFriendsRetrieved());
                ((FacebookSendGiftsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookSendGiftsPopup")).UpdateInformation();

                // Each popup is awaited before the next check, so popups appear one at a time.
                yield return StartCoroutine(this.HandlePopup("FacebookSendGiftsPopup"));
            }

            if (Manager<FacebookManager>.Instance.InviteEnabled)
            {
                // Wait For Friends To Retrieved From Facebook //
                yield return StartCoroutine(Manager<FacebookManager>.Instance.WaitForFriendsRetrieved());
                ((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(true);

                yield return StartCoroutine(this.HandlePopup("FacebookInviteFriendsPopup"));
            }
        }

        // Each remaining popup is shown only when its manager reports something to show.
        if (Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.IsFilled())
            yield return StartCoroutine(this.HandlePopup("StartOfGameMessagePopup"));

        if (Manager<DailyRewardManager>.Instance.HasRewards)
            yield return StartCoroutine(this.HandlePopup("DailyRewardPopup"));

        // Runs only from the constant's level upward and only without a lifetime premium
        // subscription.
        if (Manager<LevelManager>.Instance.Level >= Constants.STEAM_PREMIUM_VIP_REWARD && !Manager<SubscriptionManager>.Instance.IsPremiumLifeTimeSubscription)
        {
            Manager<SubscriptionManager>.Instance.HandlePremiumSubscription();
        }
            
        // Waits until no popup is assigned, checking once every frame-length delay.
        while (Manager<MenuManager>.Instance.Popups.Assigned)
            yield return new WaitForSeconds(Time.deltaTime);
        
        if (Manager<SubscriptionManager>.Instance.WeeklyRewards.HasRewards)
            yield return StartCoroutine(this.HandlePopup("SubscriptionWeeklyRewardPopup"));

        if (Manager<FacebookManager>.Instance.FirstTimeLogin && Manager<FacebookManager>.Instance.HasLoginReward)
            yield return StartCoroutine(this.HandlePopup("VoucherRedeemedPopup"));

        // The start-of-game messages and daily rewards are cleared only after their popups had
        // their chance to show.
        Manager<StartOfGameMessageManager>.Instance.Clear();
        Manager<DailyRewardManager>.Instance.Clear();

        // FACEBOOK GIFTS //
        if (BuildProfile.Instance.FacebookActive)
            Manager<FacebookManager>.Instance.GetRequests();

        // NPCs are activated and quests checked only after all the popups above.
        this.UpdateNPCs();
        Manager<QuestManager>.Instance.HandleNewQuestsCheck();

        // The DLC request is started but not awaited, so readiness does not depend on it.
        StartCoroutine(Manager<InAppPurchaseManager>.Instance.GetSteamDLC());


        // Reached on the normal path, after every popup step.
        this.gameIsReady = true;

        yield break;
    }

    public void UpdateNPCs()
    {
        // The Platypus NPC is activated with the result of the purchase manager's check for DLC id
        // 388780. Every other NPC is activated with no argument.
        foreach (KeyValuePair<NPC.NPCType, NPC> npc in this.NPCs)
        {
            NPC currentNPC = npc.Value;

            if (currentNPC.npcType == NPC.NPCType.Platypus)
            {
                currentNPC.ActivateNPC(Manager<InAppPurchaseManager>.Instance.ContainsDLC(388780));
            }
            else
            {
                currentNPC.ActivateNPC();
            }
        }
    }

    /// <summary>
    /// Pairs whose collision is turned off. Update turns each pair's collision back on once it no
    /// longer reports Collides, then drops it.
    /// </summary>
    public List<CollisionIgnore> IgnoredCollisions { get { return this.ignoredCollisions; } }
    private List<CollisionIgnore> ignoredCollisions = new List<CollisionIgnore>();

    private void Update()
    {
        // Runs the per-frame hook for the current state.
        this.UpdateGameState();

        if (this.ignoredCollisions.IsFilled())
        {
            // After RemoveAt, the next item shifts down into slot i, so i is stepped back to check
            // it. With [a,b,c], removing a at i=0 makes i=-1, and the loop's i++ then checks b at
            // 0.
            for (int i = 0; i < this.ignoredCollisions.Count; i++)
            {
                if (!this.ignoredCollisions[i].Collides)
                {
                    this.ignoredCollisions[i].EnableCollision();
                    this.ignoredCollisions.RemoveAt(i); i--;
                }
            }
        }
    } // CALLED EVERY FRAME //

    private void InitGameState(GameState state = GameState.NULL)
    {
        // NULL, the default, means "use the current state". Any other value picks that state's
        // branch.
        switch (state == GameState.NULL ? this.currentGameState : state)
        {
            case GameState.MENU: break;
            case GameState.LOADING: break;
            case GameState.INGAME:
                // World data is generated, then built, then the world manager builds, all before
                // the player exists.
                this.worldSystem.Generate();
                this.worldSystem.Build();
                Manager<WorldManager>.Instance.Build();
                // Loads the player prefab by path and instantiates it. The Player component is
                // taken from the new object.
                this.player = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Characters/PlayerUnibody"))).GetComponent<Player>();
                // x and z are fixed. y is the grid height at (39, 41) plus the skin offset.
                this.player.CachedTransform.position = new Vector3(149, GridData.GetHeight(39, 41) + Constants.CHARACTER_SKIN_OFFSET, 41);
                this.player.CachedTransform.eulerAngles = new Vector3(0, 135, 0);
                // The player starts in the player-house world.
                this.player.World3D = this.worldSystem.FindWorld3D(World3D.Worlds.Playerhouse);
                CameraSettings.Initialize();
                // Must run after the player is created so the camera has a target to follow.
                this.cameraSystem.GameCameraFollow.FollowTarget = this.player.gameObject;
                break;
        }
    } // INITIALIZE GAME STATE //

    /// <summary>
    /// Called from the CurrentGameState setter for the outgoing state, before the new value is
    /// stored.
    /// </summary>
    private void DeInitGameState(GameState state = GameState.NULL)
    {
        switch (state == GameState.NULL ? this.currentGameState : state)
        {
            case GameState.MENU: break;
            case GameState.LOADING: break;
            case GameState.INGAME: break;
        }
    } // DEINITIALIZE GAME STATE //

    /// <summary>
    /// Called from Update every frame with the current state.
    /// </summary>
    private void UpdateGameState(GameState state = GameState.NULL)
    {
        switch (state == GameState.NULL ? this.currentGameState : state)
        {
            case GameState.MENU: break;
            case GameState.LOADING: break;
            case GameState.INGAME: break;
        }
    } // UPDATE GAME STATE //

    /// <summary>
    /// Returns null when the key is absent, rather than throwing.
    /// </summary>
    public NPC GetNPC(string npcType) { return this.npcsByString.ContainsKey(npcType) ? this.npcsByString[npcType] : null; } // RETURNS THIS NPC //
    public NPC GetNPC(NPC.NPCType npcType) { return this.npcs.ContainsKey(npcType) ? this.npcs[npcType] : null; } // RETURNS THIS NPC //

    public IEnumerator QuitGame()
    {
        // Saves, waits one second of scaled time, then quits. Application.Quit has no effect
        // inside the Unity editor.
        HandleData.SaveGame(); yield return new WaitForSeconds(1f); Application.Quit();

        yield break;
    } // QUITS THE GAME ENTIRELY

    /// <summary>
    /// NULL is 0, the enum's default, and the hooks read it as "no state given".
    /// </summary>
    public enum GameState : int { NULL, MENU, LOADING, INGAME }
}
