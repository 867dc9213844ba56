/* @description
 * Controls navigation and terrain grid click interaction for our player or NPC character.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class HandlePath : MonoBehaviour 
{
	/* @region Event Controllers */
	public delegate void ItemReachableCheckSuccesCallback(Item item = null);
	public delegate void ItemReachableCheckFailedCallback(Item item = null);
	public delegate void IsReachableCheckSuccesCallback();
	public delegate void IsReachableCheckFailedCallback();
	/* @end */

	/* @region Classes */

	/* @description
	 * Stores all the required properties to navigate to our desired destination.
	 */
	[System.Serializable]
	public class PathSettings 
	{
		public Vector3 ClickPosition = Vector3.zero; // What our player clicked on (Interaction area, terrain)
		public Vector3 Target = Vector3.zero; // Our final destination (Actual world destination, ie: Object at interaction area)
		public Vector3 TargetTile = Vector3.zero; // Our final destination's tile.
		public Vector3 LookAtOnCompletePosition = Vector3.zero; // Position for our character to look at after succesfully reaching destination.

		public Entity TargetEntity; // Our target's Entity component, if we have an entity in our desired position.

		public bool SearchComplete; // Have we calculated our path?
		public bool LookAtOnComplete; // Should we look at our 'LookAtOnCompletePosition' when our journey has ended?
		public bool ForcedNavigation; // Forced character (don't idle on complete etc)
		public bool CanUseEquipmentOnTile; // Can we our equiped item on our destination tile?
		public bool UseEquipmentOnDestination; // Should we use our equipment when we reach it?

	} /* @end PathSettings */
	/* @end region */
	
	/* @region Variables */
	private int pathIndex = -1;

	[SerializeField]
	private float nextIndexDistance = 0.3f;

	private float repathRate = 0.2f;

	// Our Path Settings
	private PathSettings lastSettings;
	private PathSettings currentSettings;
	private PathSettings nextSettings;

	// Path
	private Path currentPath;
	private List<Vector3> pathNodes;
	private Vector3 currentPathNode;
	private bool reachedTarget = false;

	// Navigation indicator
	private bool showNavigationIndicator;

	// Character stuck timer
	private Timer unstuckTimer;
	private bool stuck;
	private Vector3 stuckPosition;

	// Character attached to handler.
	private Character character;
	private Seeker seeker;
	
	private float lastPathTime;
	private float totalDistance;
	private bool needUpdate;

	public bool npcIsTeleporting;

	// Callbacks
	private ItemReachableCheckSuccesCallback itemReachableCheckSuccesCallback;
	private ItemReachableCheckFailedCallback itemReachableCheckFailedCallback;
	private IsReachableCheckSuccesCallback isReachableCheckSuccesCallback;
	private IsReachableCheckFailedCallback isReachableCheckFailedCallback;

	// Item we're checking for reachability.
	private Item itemToCheck;
	private bool isItemReachableChecking;
	/* @end Variables */
	
	/* @region Properties */
	public PathSettings LastSettings
	{
		get { return lastSettings; }
		set { lastSettings = value; }
	}

	public PathSettings CurrentSettings
	{
		get { return currentSettings; }
	}

	public List<Vector3> PathNodes
	{
		get { return pathNodes; }
	}

	public int PathIndex
	{
		get { return pathIndex; }
	}

	public Vector3 CurrentPathNode
	{
		get { return currentPathNode; }
		set { currentPathNode = value; }
	}

	public bool IsSearchingForNewPath
	{
		get { return seeker.IsDone(); }
	}

	public bool ReachedTarget
	{
		get { return reachedTarget; }
		set { reachedTarget = value; }
	}

	public bool ShowNavigationIndicator
	{
		get { return showNavigationIndicator; }
		set { showNavigationIndicator = value; }
	}

	public float TotalDistance
	{
		get { return totalDistance; }
	}

	public Seeker Seeker
	{
		get { return seeker; }
	}

	public bool NeedUpdate
	{
		get { return needUpdate; }
		set { needUpdate = value; }
	}

	public bool IsItemReachableChecking
	{
		get { return isItemReachableChecking; }
	}
	/* @end Properties */
	
	/* @region Lifecycle */
	public void Init()
	{
		// Unstuck Timer.
		unstuckTimer = new Timer(0.1f);

		// Add our A* Seeker behaviour to our player.
		seeker = gameObject.AddComponent<Seeker>();
		// Snapping the end point to a node makes the last path node a node centre, so TargetTile
		// and the arrival checks compare against grid positions.
		seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.SnapToNode;
		character = GetComponent<Character>();
	}

	public void Start() 
	{
		// What tags can we path onto?
		seeker.traversableTags = character.Type == Entity.Types.Player ? 3 : 1;
	}
	/* @end Lifecycle */

	/* @region Methods */

	/* @description
	 * Calculates new path for an item to check if it is reachable.
	 */
	public void IsItemReachable(Item item, 
		ItemReachableCheckSuccesCallback succesCallBack, ItemReachableCheckFailedCallback failedCallback = null)
	{
		// Cleared only in OnItemReachableCheckComplete, so it stays true until the seeker answers.
		isItemReachableChecking = true;

		itemToCheck = item;
		itemReachableCheckSuccesCallback = succesCallBack;
		itemReachableCheckFailedCallback = failedCallback;

		// Start our path for position and attach our callback.
		seeker.StartPath(character.CenterPosition, item.CenterPosition, OnItemReachableCheckComplete);
	}

	/* @description
	 * Calculates new path for position to check if it is reachable.
	 */
	public void IsReachable(Vector3 position,
		IsReachableCheckSuccesCallback succesCallBack, IsReachableCheckFailedCallback failedCallback = null)
	{
		isReachableCheckSuccesCallback = succesCallBack;
		isReachableCheckFailedCallback = failedCallback;

		// Start our path for position and attach our callback.
		seeker.StartPath(character.CenterPosition, position, OnReachableCheckComplete);
	}

	/* @description
	 * Callback for item reachable checking routine.
	 */
	void OnItemReachableCheckComplete(Path path) 
	{
		ItemReachableCheckSuccesCallback _succes = itemReachableCheckSuccesCallback;
		ItemReachableCheckFailedCallback _failed = itemReachableCheckFailedCallback;
		itemReachableCheckSuccesCallback = null;
		itemReachableCheckFailedCallback = null;
		isItemReachableChecking = false;

		// call success or failed callback
		if (!path.error && _succes != null) {
			_succes(itemToCheck);
		} else if (path.error && _failed != null) {
			_failed(itemToCheck);
		}
	}
	
	/* @description
	 * Callback for reachable checking routine
	 */
	void OnReachableCheckComplete(Path path) 
	{
		IsReachableCheckSuccesCallback _succes = isReachableCheckSuccesCallback;
		IsReachableCheckFailedCallback _failed = isReachableCheckFailedCallback;
		isReachableCheckSuccesCallback = null;
		isReachableCheckFailedCallback = null;

		// Call success or failed callback
		if (!path.error && _succes != null) {
			_succes();
		} else if (path.error && _failed != null) {
			_failed();
		}
	}

	/* @description
	 * Init starting point and destination for our path.
	 */
	public void InitPath(Vector3 start, Vector3 end, PathSettings settings)
	{
		reachedTarget = false;

		// A forced navigation cannot be replaced by a new click until ResetNavigation clears
		// currentSettings.
		if (currentSettings != null && currentSettings.ForcedNavigation) {
			return;
		}

		// Seeker.IsDone() is true when no request is pending, so this property name reads
		// inverted: a new path is only requested once the previous search has finished.
		if (IsSearchingForNewPath) {
			// nextSettings is stored even when the repath rate blocks a request, so a later
			// OnPathComplete may apply settings from a newer click than the path it carries.
			nextSettings = settings;
			
			// Throttles requests to one per repathRate seconds, e.g. with 0.2 a click 0.15s after
			// the last path is ignored.
			if (Time.time - lastPathTime > repathRate) {
				lastPathTime = Time.time;
				seeker.StartPath(start, end, OnPathComplete);
			}
		}
	}

	/* @description
	 * Teleport NPC to destination.
	 */
	public void TeleportPath(Vector3 start, Vector3 end)
	{
		// Only one seeker request at a time, otherwise the teleport callback would replace a
		// pending path callback.
		if (!seeker.IsDone()) {
			return;
		}

		// No NPCS allowed to teleport at the same time in
		// case they find a cheeky shortcut through walls.
		foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values) {
			if (npc.HandlePath.npcIsTeleporting) {
				return;
			}
		}

		// Set before the request and cleared in OnTeleportPathComplete, so it blocks other NPCs
		// for the whole search.
		npcIsTeleporting = true;

		seeker.StartPath(start, end, OnTeleportPathComplete);
	}
	/* @end InitPath */

	/* @description
	 * Teleport complete callback
	 */
	public void OnTeleportPathComplete(Path _path)
	{
		// Cleared first so an empty or blocked result does not leave every NPC unable to teleport.
		npcIsTeleporting = false;

		// Not found.
		if (_path.vectorPath.IsEmpty()) {
			return;
		}

		// Move NPC to new teleport position.
		Vector3 _endDestination = _path.vectorPath[_path.vectorPath.Count - 1]; // End position.
		
		// Set Proper Y height.
		Vector3 _destination = new Vector3(
			_endDestination.x,
			GridData.GetHeight(Mathf.RoundToInt(_endDestination.x), Mathf.RoundToInt(_endDestination.z), 0),
			_endDestination.z
		);

		// Make sure the tile isn't blocked.
		if (!GridData.CheckLocation("Teleport", character.WorldLayer, (int)_destination.x, (int)_destination.z, false)) {
			// The character stays where it was if the end tile is blocked; no retry is made.
			return;
		}

		// Reset Position.
		character.CachedTransform.position = _destination;
	}

	/* @description
	 * Stops our navigation so we don't move down
	 * our original INTERACTION path.
	 */
	public void RemoveLastClickedEntity()
	{
		if (character.Type == Entity.Types.Player) {
			if (currentSettings != null) {
				if (currentSettings.TargetEntity != null) {
					Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(currentSettings.TargetEntity);
				}
			}
		}

		// Clear interactions and reset floaters.
		Manager<GameManager>.Instance.Player.ClearInteraction();
		// Assumes the player's CurrentSettings is non-null here; OnPathComplete calls this before
		// ResetNavigation, when the previous settings may already be null.
		Manager<GameManager>.Instance.Player.AreaIndicators.UpdateIndicators(
			Manager<GameManager>.Instance.Player.Mode == Character.Modes.Navigating && 
			!Manager<GameManager>.Instance.Player.HandlePath.CurrentSettings.UseEquipmentOnDestination
		);
	}

	/* @description
	 * On Complete callback from our InitPath; Set Up and start path request.
	 */
	public void OnPathComplete(Path _path)
	{
		if (_path.error) {
			// nextSettings can be null when an error path arrives after it was consumed, which
			// would throw here.
			if (nextSettings.UseEquipmentOnDestination) {
				character.Cancel();
			}
			return;
		}

		// Already at our destination.
		if (_path.vectorPath[0] == _path.vectorPath.Last() || (_path.vectorPath[0] - _path.vectorPath.Last()).sqrMagnitude < 0.2f) {
			DestinationReached();
			return;
		}

		// Before resetting current path - remove the last entity if we were navigating to some interaction we no longer need.
		if (character.Type == Entity.Types.Player) {
			// Must run before ResetNavigation, which nulls currentSettings holding the old
			// TargetEntity.
			RemoveLastClickedEntity();
		}

		ResetNavigation();

		// Settings are taken from the latest InitPath call, not necessarily the one that started
		// this search.
		currentSettings = nextSettings;
		nextSettings = null;
		pathIndex = 0;

		currentPath = _path;
		pathNodes = currentPath.vectorPath;
		currentPathNode = pathNodes[0];

		currentSettings.Target = pathNodes.Last();
		currentSettings.TargetTile = GridData.GetGridPosition(character.WorldLayer, currentSettings.Target, true);

		foreach(Vector3 _vec in _path.vectorPath) {
			// Sums squared distances from the current position to every node, so it grows quickly
			// with length: nodes at 1, 2 and 3 units give 14, not 6.
			totalDistance += (character.CachedTransform.position - _vec).sqrMagnitude;
		}

		if (character.Type == Entity.Types.Player) {
			Player _player = (Player)character;

			// If we are navigating, have the item equiped and are trying to get to a tile we can use our equipment on.
			if (character.EquipedItem != null && 
				GridData.CheckLocation(character.EquipedItem.CurrentStage.EquipmentData.Action.ToString(), character.WorldLayer, (int)currentSettings.TargetTile.x, (int)currentSettings.TargetTile.z, false)) {
				currentSettings.CanUseEquipmentOnTile = true;
			}

			if (!Manager<TutorialManager>.Instance.IntroTutorial) {
				_player.Controls.LastClickedTile = currentSettings.Target;
			}

			// Update target entity indicators (harvest, talk etc)
			UpdateTargetEntityFloaters();

			// Update movement tile indicators
			_player.AreaIndicators.UpdateIndicators(
				Manager<GameManager>.Instance.Player.Mode == Character.Modes.Navigating &&
				!Manager<GameManager>.Instance.Player.HandlePath.CurrentSettings.UseEquipmentOnDestination
				);

			// Clear targets from the indicators.
			_player.AreaIndicators.ClearIndicators();
		}

		// Remove temp collider
		if (stuck && character.TempCollider != null && character.TempCollider.gameObject.activeInHierarchy == true) {
			character.TempCollider.gameObject.SetActive(false);
			Manager<AstarManager>.Instance.UpdateGraph(character.World3D.World, character.TempCollider.position, new Vector3(1.0f, 1.0f, 1.0f), 0.05f);
			stuck = false;
		}

		currentSettings.SearchComplete = true;
		character.Mode = Character.Modes.Navigating;
		lastSettings = currentSettings;
	}

	/* @description
	 * Updates target floaters for harvest, talk etc.
	 */
	public void UpdateTargetEntityFloaters()
	{
		// Needs pathNodes set, so it can only be called after OnPathComplete has assigned the
		// path.
		ObjectTileData _targetObjectTileData = 
			Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(pathNodes.Last(),
			Manager<GameManager>.Instance.Player.WorldLayer);

		// Update our path object with its entity and add it to our player's colliding enties.
		if (_targetObjectTileData != null && _targetObjectTileData.EntityObject != null) {
			currentSettings.TargetEntity = _targetObjectTileData.EntityObject;
			((Player)character).CollidingEntities.Add(_targetObjectTileData.EntityObject);

			Manager<GameManager>.Instance.Player.UpdateTargetEntities();

			// Update Indicator icon.
			Manager<GameManager>.Instance.Player.AreaIndicators.UpdateIndicators(
				Manager<GameManager>.Instance.Player.Mode == Character.Modes.Navigating && 
				!Manager<GameManager>.Instance.Player.HandlePath.CurrentSettings.UseEquipmentOnDestination
				);
		}
	}

	public bool IsCurrentSettingsTarget(AreaIndicator indicator)
	{
		if (currentSettings != null) {
			// Check target tile.
			if (currentSettings.TargetEntity != null && indicator.HasTarget(currentSettings.TargetEntity) ||
				new Vector2(indicator.TargetArea.x, indicator.TargetArea.z) == new Vector2(currentSettings.TargetTile.x, currentSettings.TargetTile.z)) {
				return true;
			}
		}
		return false;
	}

	/* @description
	 * An update routine to continously update our character's navigation.
	 */
	public void UpdateNavigation()
	{
		if (!PathNodes.IsEmpty()) {
			UpdatePath();
		}
	}

	/* @description
	 * A routine to check if our character is stuck or not and make it path around them.
	 */
	public void StuckCheck()
	{
		// Any movement restarts the timer, so stuck only becomes true after standing still for its
		// 0.1s.
		if (character.CachedTransform.position != stuckPosition) { 
			unstuckTimer.Start(true);
		}
		
		if (!stuck && unstuckTimer.Complete(true)) {
			// Update other nodes where we are first!!
			character.MakeObstacleColliderForMe(character.CachedTransform.forward / 2.0f, true);

			stuck = true;
			unstuckTimer.Stop();
		}
		
		stuckPosition = character.CachedTransform.position;
	}

	/* @description
	 * Continous update of our character's path as they navigate.
	 */
	void UpdatePath()
	{
		if (PathNodes.IsEmpty())
			return;

		if (pathIndex >= pathNodes.Count || pathIndex < 0) {
			return;
		}

		// If we are currently using our equiped item (gameplay) and need to move to use equipment from a distance.
		if (character.EquipedItem != null && currentSettings.CanUseEquipmentOnTile) {
			// Compares a squared distance with a sum of linear values, so the offset acts on
			// squared units: 0.3 plus an offset of 1.7 stops within sqrt(2), about 1.41 units.
			if ((pathNodes.Last() - character.CachedTransform.position).sqrMagnitude < nextIndexDistance + character.EquipedItem.CurrentStage.EquipmentData.PathfindingOffset) {
				DestinationReached();
				return;
			}
		}

		// If we're close to our next node, Update our path.
		if ((currentPathNode - character.CachedTransform.position).sqrMagnitude < nextIndexDistance) {
			// pathIndex starts at 0 and currentPathNode at node 0, the start point, which is
			// passed over at once.
			pathIndex++;
			// We've reached our ultimate destination!
			if (pathIndex >= pathNodes.Count) {
				DestinationReached();
				return;
			}
		}

		// Setup our next pathing node.
		if (currentPathNode != pathNodes[pathIndex]) {
			currentPathNode = pathNodes[pathIndex];
			// The node takes the character's height so movement stays horizontal and the distance
			// check ignores terrain height.
			currentPathNode.y = character.CachedTransform.position.y;
		}
	}
	
	// If our character has reached their destintation.
	void DestinationReached()
	{
		ResetNavigation();

		reachedTarget = true;
		character.DestinationReached();
	}

	/* @description
	 * Resets our character navigation.
	 */
	public void ResetNavigation()
	{
		// Must read ForcedNavigation before currentSettings is nulled below.
		character.SetIdle(currentSettings != null && currentSettings.ForcedNavigation);

		currentPath = null;
		totalDistance = 0;
		pathIndex = -1;
		currentSettings = null;
	}
	/* @end Methods */
}
