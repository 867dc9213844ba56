using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs fishing: bobber motion, fish population, bait, bites, catches and the saved daily attempt
/// count.
/// </summary>
public class FishSystem : SavableHashtableSystem {

  // Fishing float
  private Transform bobber;
  public Transform Bobber { get { return bobber; } }
  
  private GameObject ripples;
  private GameObject catchSplash;
  private GameObject smallSplash;
  
  // Float motion
  //  Dip
  private float bobberDipDuration = 1.0f;
  private float bobberDipDepth = 0.5f;
  private float bobberDipPercentage = 0.0f;
  private bool bobberDipping = false;
  
  //  Rising
  private bool bobberRising = false;
  
  //  Drifting
  private bool bobberDrifting = false;
  private float bobberDriftRadius = 0.5f;
  private Vector3 bobberDriftStart = Vector3.zero;
  private Vector3 bobberDriftFinish = Vector3.zero;
  private float bobberDriftDuration = 10.0f;
  private float bobberDriftPercentage = 0.0f;
  
  // Fish spawning
  private int targetFishCount = 0;
  //
  private List<Fish> activeFish = new List<Fish>();
  public List<Fish> ActiveFish { get { return activeFish; } }
  //
  private Dictionary<string, GameObject> fishPrefabs = new Dictionary<string, GameObject>();
  
  // Fishing spot (tile coords)
  private Vector3 fishingSpot = Vector3.zero;
  public Vector3 FishingSpot { get { return fishingSpot; } }
  
  // Fishing attempts
  private int catchAttemptsToday = 0;
  private int caughtFishInSession = 0;
  private Fish fishBiting;
  public Fish FishBiting { get { return fishBiting; } set { fishBiting = value; } }
  private Item fishBitingItem;
  public Item FishBitingItem { set { fishBitingItem = value; } }
  
  // Fish food
  private List<GameObject> activeFishFood = new List<GameObject>();
  public List<GameObject> ActiveFishFood { get { return activeFishFood; } }
  private List<ParticleHandler> fishFoodParticles = new List<ParticleHandler>();
  public List<ParticleHandler> FishFoodParticles { get { return fishFoodParticles; } }
  
  // Blocked tiles
  private bool[,] blockedTiles = new bool[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];
  public bool[,] BlockedTiles { get { return blockedTiles; } }
  private List<Vector2> spawnTiles = new List<Vector2>();
  
  // Catch fish float
  private CatchFishBarFloater catchFishBarFloater;
  public int CaughtFishInSession { get { return caughtFishInSession; } }
  public CatchFishBarFloater CatchFishBarFloater { get { return catchFishBarFloater; } }
  public bool CaughtFish { get { return catchFishBarFloater != null && catchFishBarFloater.FishCaught; } }
  private bool lastChance = false;
  public bool LastChance { get { return lastChance; } set { lastChance = value; } }
  private ItemFishFoodData fishfoodUsed;
  public  ItemFishFoodData FishfoodUsed { get { return fishfoodUsed; } set { fishfoodUsed = value; } }
  private bool firstTimeFishing = true;
  public bool FirstTimeFishing { get { return firstTimeFishing; } set { firstTimeFishing = value; } }
  
  #region Spawning fish
  //-------------------- Spawning fish ---------------------//
  /**
    * Init fish
    */
  public void Init() {
	// Don't initialize twice!
	if(spawnTiles.IsFilled()) return;
	
    InitDictionaries();
    InitFishingFloat();
    InitTiles();
    
    // With no existing save the fish count is set here; for a loaded save SetData sets it instead.
    if( !HandleData.HasKey(HandleData.ActiveSaveId) ) SetTargetFishCount();
  }
  
  /**
    * Set Dictionaries like prefabs
    */
  private void InitDictionaries() {
    // set prefabs
    fishPrefabs.Add("FISH", Resources.Load<GameObject>("Prefabs/Objects/Animals/Sealife/Fish"));
    fishPrefabs.Add("SILHOUETTE", Resources.Load<GameObject>("Prefabs/Objects/Animals/Sealife/FishSilhouette"));
  }
  
  // Init fish
  public void SetTargetFishCount() { 
    targetFishCount = Constants.MAX_FISH_ACTIVE;
  }
  
  // Init fishing float
  private void InitFishingFloat() {    
    // set fishing float
    bobber = (Instantiate(Resources.Load("Prefabs/Objects/Items/Bobber")) as GameObject).transform;
    bobber.gameObject.SetActive(false);
    
    // set fishing effects
    // Water ripple under bobber
    ripples = Instantiate(GameResources.GetGameObject("BOBBERRINGS")) as GameObject;
    // Ripples stay inactive but not emitting until a line is cast.
    ripples.GetComponent<ParticleEmitter>().emit = false;
    
    // Catch splash
    catchSplash = Instantiate(GameResources.GetGameObject("FISHSPLASH")) as GameObject;
    catchSplash.GetComponent<ParticleEmitter>().emit = false;
    catchSplash.SetActive(false);
    
    smallSplash = Instantiate(GameResources.GetGameObject("SMALLSPLASH")) as GameObject;
    smallSplash.SetActive(false);
  }
  
  /**
    * Init available tiles
    */
  private void InitTiles() {
    // set blocked tiles
    for(int x = 0; x < Constants.WORLD_SIZE_WIDTH; ++x) {
      for(int y = 0; y < Constants.WORLD_SIZE_HEIGHT; ++y) {
        // first check for land and edge tiles
        blockedTiles[x, y] = TileIsBlocked(x, y);
      }
    }
    // then check for spawning 
    for(int x = 0; x < Constants.WORLD_SIZE_WIDTH; ++x) {
      for(int y = 0; y < Constants.WORLD_SIZE_HEIGHT; ++y) {
        // Runs as a second pass so isolation is judged against the finished land and edge grid
        // from the first pass.
        if(TileIsIsolated(x, y)) blockedTiles[x, y] = true;
        if(!blockedTiles[x, y]) spawnTiles.Add(new Vector2(x, y));
      }
    }
  }
  
  /**
    * Spawn a fish at an available position outside of the screen
    */
  public void SpawnFish() {
    Fish fish = (Instantiate(fishPrefabs["FISH"]) as GameObject).GetComponent<Fish>();
    fish.CachedTransform.position = GetSpawnPosition();
    fish.Init(this, fishPrefabs["SILHOUETTE"]);
    fish.CachedTransform.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer((int)World3D.Worlds.World).ObjectHolder.transform;
    activeFish.Add(fish);
  }
  
  /**
    * Get an available spawning position
    */
  public Vector3 GetSpawnPosition() {
    // Keeps drawing until a tile is off screen, at most once per spawn tile, so a view that
    // covers every spawn tile gives a tile on screen.
    Vector2 pos = spawnTiles.RandomEntry();
    
    // The small lift above the water level matches the height used for the returned position.
    int attempts = 0;
    while(attempts < spawnTiles.Count && !OutOfScreen(new Vector3(pos.x, Constants.WORLD_SEA_LEVEL + 0.025f, pos.y))) {
        pos = spawnTiles.RandomEntry();
        attempts++;
    }
    
    return new Vector3(pos.x, Constants.WORLD_SEA_LEVEL + 0.025f, pos.y);
  }
  
  /**
    * Check if a point is outside of the screen
    */
  private bool OutOfScreen(Vector3 _point) {
    Vector3 point = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(_point);
    return (point.x < 0 || point.x > 1 || point.y < 0 || point.y > 1);
  }

  public void InitFishFood(Vector3 foodSpot) {
    activeFishFood.Add(GameResources.CreateParticle(fishfoodUsed.FishFoodPrefab.gameObject, Manager<GameManager>.Instance.ItemSystem.Holder, foodSpot, ParticleHandler.ParticleMode.None));
    // Food objects and their particle handlers are appended in step, so the same index refers to
    // the same food in both lists.
    fishFoodParticles.Add(activeFishFood.Last().GetComponent<ParticleHandler>());
    
    // Each fish is offered only the newest food.
    activeFish.ForEach(f => { f.CheckFood(activeFishFood.Last()); });
  }
  
  /**
    * Update the food position
    */
  public void UpdateFishFood() {
    // always try to follow the bobber if you don't have fish biting, only if bobber is active
    if(fishBiting == null && bobber.gameObject.activeInHierarchy) {
      activeFish.ForEach(f => { f.CheckFood(bobber.gameObject); });
    }
  }
  
  /**
    * Eat food item, which is either food or the bobber
    */
  public void EatFishFood(Fish fish, GameObject food) {
    // Fish found bobber
    if(food == bobber.gameObject) {
      fishBiting = fish;
      
      string fishItem = fishBiting.FishItemName;
      float sizeMod = 0.0f;
      
      // Get random fish from List by chance
      if(fishfoodUsed != null) {
        // Bait replaces the fish's own item with a random pick for that bait, and its size
        // modifier raises the minimum length.
        fishItem = FishingData.GetRandomFish(fishfoodUsed);
        sizeMod  = fishfoodUsed.SizeModifier;
        DestroyFishFood();
      }
      
      fishBitingItem = Manager<GameManager>.Instance.ItemSystem.CreateObject(fishItem).GetComponent<Item>();
      
      // Set the fish size to a value depending on fish and fishfood
      Vector2 sizeRange = fishBitingItem.CurrentStage.InformationData.Category == ItemInformationData.Categories.Garbage ? 
        fishBitingItem.CurrentStage.InformationData.GarbageData.SizeRange : 
        fishBitingItem.CurrentStage.InformationData.CollectableData.SizeRange;
      
      
      // Example: range 10 to 30 with modifier 5 gives a length between 15 and 30; a modifier above
      // the range width makes the minimum exceed the maximum.
      fishBiting.FishLength = UnityEngine.Random.Range(sizeRange.x + sizeMod, sizeRange.y);
      fishBiting.MaxLength = sizeRange.y;
      fishBiting.MinLength = sizeRange.x;
      
      // Disable all other fish tracking this bobber
      activeFish.FindAll(f => f != fish && f.FoodObject == food).ForEach(f => { f.GiveUpOnFood(); });
      
      Manager<AudioManager>.Instance.Play("beet-hebben-vis");
    }
    
    // Fish is biting
    if(fishBiting != null) {
      catchFishBarFloater = Manager<GameManager>.Instance.Player.EquipedItem.FloaterData.Add(FloaterObjects.FloaterTypes.CatchFishBarFloater, "CATCHFISHBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action) as CatchFishBarFloater;
      catchFishBarFloater.UpdateFloater(Manager<GameManager>.Instance.Player.EquipedItem, bobber.position);
      catchSplash.SetActive(true);
      catchSplash.transform.position = MathUtility.MapVec3Y(bobber.position, Constants.WORLD_SEA_LEVEL + 0.01f);
      catchSplash.GetComponent<ParticleEmitter>().emit = true;
      catchSplash.transform.GetChild(0).gameObject.SetActive(true);
      catchSplash.transform.GetChild(0).GetComponent<Animation>().Play();
    }
  }
  #endregion
  
  #region fishing
  //-------------------- Fishing ---------------------//
  /**
    * Start fishing after pressing the action button at facing the water
    */
  public void StartFishing(Vector3 _fishingSpot) {
    fishingSpot = _fishingSpot;
    bobber.position = fishingSpot;
    bobber.gameObject.SetActive(true);
    ripples.transform.position = MathUtility.MapVec3Y(bobber.position, Constants.WORLD_SEA_LEVEL + 0.01f);
    ripples.GetComponent<ParticleEmitter>().emit = true;
    
    // Fishing effect
    smallSplash.transform.position = MathUtility.MapVec3Y(bobber.position, Constants.WORLD_SEA_LEVEL + 0.01f);
    // Rewinding before activating makes each cast replay the splash from its start.
    smallSplash.transform.GetChild(0).GetComponent<Animation>().Rewind();
    smallSplash.SetActive(true);
    smallSplash.transform.GetChild(0).GetComponent<Animation>().Play();
    Manager<AudioManager>.Instance.Play("dobber-plons");
    
    // Drift and dip restart from the cast point, so any leftover motion from an earlier cast is
    // dropped.
    bobberDipPercentage = 0.0f;
    DriftBobber();
    DipBobber(0.0f, 0.5f);
    
    activeFish.ForEach(f => { f.CheckFood(bobber.gameObject); });
  }
  
  /**
    * When the player picks up the rod, stop fishing and reset fishing variables
    */
  public void StopFishing() {
    fishingSpot = Vector3.zero;
    bobber.gameObject.SetActive(false);
    ripples.GetComponent<ParticleEmitter>().emit = false;
    catchSplash.GetComponent<ParticleEmitter>().emit = false;
    catchSplash.transform.GetChild(0).GetComponent<Animation>().Stop();
    catchSplash.transform.GetChild(0).gameObject.SetActive(false);
    if(Manager<GameManager>.Instance.FishSystem.FirstTimeFishing) Manager<GameManager>.Instance.FishSystem.FirstTimeFishing = false;
    DestroyFishFood();
    Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.UndoDifferentFocus();
    
    // Remove fishing bar when necessary
    if(catchFishBarFloater != null) {
      Manager<GameManager>.Instance.Player.EquipedItem.FloaterData.Remove("CATCHFISHBARFLOATER");
      catchFishBarFloater.UpdateFloater(null, Vector3.zero);
      catchFishBarFloater = null;
    }
    
    // Fish give up on the food they wanted
    activeFish.FindAll(f => f != fishBiting).ForEach(f => { f.GiveUpOnFood(); });
  }
  
  /**
    * Destroys any fishfood and particles
    */
  private void DestroyFishFood() {
    // Only the oldest particle entry is stopped and removed; the matching food object stays in
    // ActiveFishFood.
    if(fishfoodUsed == null) return;
    fishFoodParticles[0].HandleMode(ParticleHandler.ParticleMode.Stop);
    fishFoodParticles.RemoveAt(0);
    fishfoodUsed = null;
  }
  
  //-------------------- Fish caught actions ---------------------//
  /**
    * The fish you have catched is returned and removed from the world when you catch it, otherwise it flees.
    */
  public Item CaughtFishItem() {
    // Player caught the wrong fish, it flees
    if(fishBiting != null && catchFishBarFloater != null && !catchFishBarFloater.FishCaught) {
      fishBiting.Flee();
      if(fishBitingItem != null) fishBitingItem.RemoveObject(true);
      fishBiting = null;
      catchAttemptsToday++;
      Manager<AudioManager>.Instance.Play("vis-falen");
      return null;
    }
    
    // Nothing is biting, so nothing is caught
    if(fishBiting == null) return null;
    
    caughtFishInSession++;
    // Caught the fish
    return fishBitingItem;
  }
  
  /**
    * Destroy a fish in the system
    */
  public void DestroyFish(Fish fish) {
    // Removing a fish also counts as an attempt, which caps refills through the limit in
    // FixedUpdate.
    catchAttemptsToday++;
    
    activeFish.Remove(fish);
    if(fish.gameObject != null) Destroy(fish.gameObject);
  }
  #endregion

  #region update
  //-------------------- Update ---------------------//
  void FixedUpdate() {
	// Does nothing until Init has filled the spawn tiles.
	if(spawnTiles.IsEmpty()) return;
	  
    // Update food position
    if(targetFishCount > 0) {
      UpdateFishFood();
    
      // Spawn fish so there is always enough around
      while(activeFish.Count < targetFishCount && catchAttemptsToday < Constants.MAX_FISH_ATTEMPTS_PER_DAY) {
        SpawnFish();
      }
    }
  }
  
  /**
    * Moving the bobber up and down only when player is fishing
    */
  void Update() {
    if(spawnTiles.IsEmpty()) return;
    
    // A zero fishing spot means not fishing, so the bobber is idle.
    if(fishingSpot != Vector3.zero) {
      UpdateBobberDipping();
      UpdateBobberRising();
      UpdateIdleBobber();
      // Order matters: dip and rise write the height first, then drift keeps that height while it
      // moves across the water.
      UpdateBobberDrifting();
      
      // Move the water ring with the fish
      ripples.transform.position = MathUtility.MapVec3Y(bobber.position, Constants.WORLD_SEA_LEVEL + 0.01f);
      
      // Move the fishing bar with the fish
      if(fishBiting != null) {
        if(catchFishBarFloater != null) catchFishBarFloater.UpdateFloater(Manager<GameManager>.Instance.Player.EquipedItem, bobber.position);

        // Animate the splash with the bobber
        if(catchSplash.activeInHierarchy) {
          catchSplash.transform.position = MathUtility.MapVec3Y(bobber.position, Constants.WORLD_SEA_LEVEL + 0.01f);
        }
      }
    }
  }
  #endregion
  
  #region fishing float motion
  /*
    * Bobber Dip Motion
    * 
    * Gets called to dip the fishing float. Parameters indicate the depth
    * and the duration of the complete motion. Continues by itself
    * until the process is complete.
    */
  private void UpdateBobberDipping(){
    // Move dip percentage
    if(bobberDipping){
      if(bobberDipPercentage < 1.0f){
        bobberDipPercentage += Time.deltaTime/bobberDipDuration;
      }
      
      // Dip motion
      bobber.position = 
        new Vector3(
          bobber.position.x,
          (Mathf.Lerp(
            fishingSpot.y + Constants.BOBBER_START_Y,
            fishingSpot.y - bobberDipDepth,
            0.5f-Mathf.Cos(-bobberDipPercentage * Mathf.PI) * 0.5f)),
          bobber.position.z);
      
      // Change dipping to rising when complete
      if(bobberDipPercentage >= 1.0f){
        bobberDipping = false;
        bobberRising = true;
        bobberDipPercentage = 1.0f;
      }
    }
  }
  
  /*
    * Bobber Rise Motion
    * 
    * Gets called to rise the fishing float back up to the water
    * surface when complete and grounds it to the surface. Continues
    * by itself until the process is complete.
    */
  private void UpdateBobberRising(){
    // Move dip percentage back to zero
    if(bobberRising){
      if(bobberDipPercentage > 0.0f){
        bobberDipPercentage -= Time.deltaTime/bobberDipDuration;
      }
      
      // Rising motion
      bobber.position = 
        new Vector3(
          bobber.position.x,
          (Mathf.Lerp(
            fishingSpot.y + Constants.BOBBER_START_Y,
            fishingSpot.y - bobberDipDepth,
            0.5f-Mathf.Cos(-bobberDipPercentage * Mathf.PI) * 0.5f)),
          bobber.position.z);
      
      // Change rising to idle when complete
      if(bobberDipPercentage <= 0.0f){
        bobberRising = false;
        bobberDipPercentage = 0.0f;
      }
    }
  }
  
  /*
    * Bobber Idle Motion
    * 
    * Checkes the dipping and rising states and calls the
    * respective methods to start the idle motion of dipping
    * and depending on fish state bites that keep the idle
    * motion going until the fish bites.
    */
  private void UpdateIdleBobber(){
    if(!bobberDipping && !bobberRising){
      if(fishBiting == null){
        // With no bite the idle dip uses depth 0, a slow bob around the water level; a bite uses
        // the hit depth with a quicker 0.2 second dip.
        DipBobber(0.0f, 1.0f);
      } else {
        DipBobber(Constants.BOBBER_DIP_HIT, 0.2f);
      }
    }
  }
  
  /*
    * Bobber Drift Motion
    * 
    * Gets called to drift the water float around after a bite and
    * started by the water float idle motion. Continues by itself
    * until canceled.
    */
  private void UpdateBobberDrifting(){
    if(bobberDrifting){
      bobberDriftPercentage += Time.deltaTime/bobberDriftDuration;
      
      // Map y value to bobber position
      bobberDriftStart = MathUtility.MapVec3Y(bobberDriftStart, bobber.position.y);
      bobberDriftFinish = MathUtility.MapVec3Y(bobberDriftFinish, bobber.position.y);
      
      bobber.position = 
        Vector3.Lerp(
          bobberDriftStart,
          bobberDriftFinish,
          0.5f-Mathf.Cos(-bobberDriftPercentage * Mathf.PI) * 0.5f);
      
      // A new random target is picked once the bobber is within 0.01 of the finish, so drifting
      // goes on until the line is stopped.
      if(Vector3.Distance(bobber.position, bobberDriftFinish) < 0.01f){
        DriftBobber();
      }
    }
  }
  
  /*
    * Dip bobber
    * 
    * Dips the water float pass the intended dip depth and is reset
    * by the method before or will be resetted by the rising method
    * thereafter.
    */
  public void DipBobber(float depth, float duration)
  {
    bobberDipDepth = depth;
    bobberDipDuration = duration;
    bobberDipping = true;
    // Clearing rising restarts the dip from the current percentage instead of from zero.
    bobberRising = false;
  }
  
  /*
    * Drift bobber
    * 
    * Calculates the next drift start and end point depending on the
    * original fishing spot and a random direction within a circle
    * with the set water float drift radius.
    */
  private void DriftBobber(){
    bobberDrifting = true;
    bobberDriftStart = bobber.position;
    // Targets lie within the drift radius of the cast spot, not of the current position, so the
    // bobber stays near where it landed.
    bobberDriftFinish = MathUtility.MapVec2ToVec3(MathUtility.GetRandomPositionInCircle(MathUtility.MapVec3ToVec2(fishingSpot), bobberDriftRadius), bobber.position.y);
    bobberDriftPercentage = 0;
  }
  #endregion
  
  #region blocked tiles
  //-------------------- Blocked tiles ---------------------//
  /**
    * Is a tile blocked for a fish to spawn or drift to?
    */
  public bool TileIsBlocked(int x, int y) {
    // Check for exterior ground and edge and return it being blocked
    if(x < 0 || x > Constants.WORLD_SIZE_WIDTH - 1 || 
       y < 0 || y > Constants.WORLD_SIZE_HEIGHT - 1 ||
       !Manager<GameManager>.Instance.ExteriorWorldData.IsWaterAt(x, y) ||
       Manager<GameManager>.Instance.ExteriorWorldData.GetEdgeType(x, y) != WorldData.EdgeType.NONE) return true;
    
    return false;
  }   
  
  /**
    * Is a tile blocked by an entity or isolated for a fish to spawn or drift to?
    */
  private bool TileIsIsolated(int x, int y) {
    // Check for blocked tiles around to make sure there is always a way in for fish
    if(x > 0 				&& !blockedTiles[x - 1, y]) return false;
    if(y > 0 				&& !blockedTiles[x, y - 1]) return false;
    if(x < Constants.WORLD_SIZE_WIDTH - 1 	&& !blockedTiles[x + 1, y]) return false;
    if(y < Constants.WORLD_SIZE_HEIGHT - 1 	&& !blockedTiles[x, y + 1]) return false;
    return true;
  }     
  #endregion
  
  #region HandleData
  //-------------------- Saving and loading ---------------------//
  /**
    * Set loaded data to the system
    */
  protected override void SetData() {
    firstTimeFishing = HandleData.StringToBool(false, saveData.Get("FirstTimeFishing"));
    // Attempts carry over only when the last load was today, so the daily limit resets on a new
    // day.
    if( TimeData.IsToday(HandleData.LastLoadDate) ) {
      catchAttemptsToday = HandleData.StringToInt(0, saveData.Get("CatchAttemptsToday"));
    }
    SetTargetFishCount();
  }
  
  /**
    * Return data from the system to save
    */
  public override void GetData(Hashtable data) {
    // Values are only written when they differ from the defaults that SetData falls back to.
    saveData.SetIf("CatchAttemptsToday", catchAttemptsToday, catchAttemptsToday > 0);
    // Saved only when true; SetData reads a missing value as false.
    saveData.SetIf("FirstTimeFishing", firstTimeFishing, firstTimeFishing == true);
    
    base.GetData(data);
  }
  #endregion
}
