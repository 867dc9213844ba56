/*
 * Creates, tracks and lays out the screen-space markers shown over world entities. InitializeBase
 * loads prefabs by type, meshes and interaction buttons, then builds one shared instance of each
 * singleton floater. GetFloater hands callers either a fresh instance or one of these shared ones.
 * Each frame, Update repositions every tracked floater, keeps those with an entity in
 * activeObjects and caps how many buttons and enhancer bars show, nearest to the player first.
 * HandleCollision then moves overlapping floaters to other sides of their target, and later
 * returns them down once their default spot is clear. Prefabs must be loaded before any Add call,
 * because Add looks them up by type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FloaterObjects : UIObject
{
	private TutorialFloater tutorialArrowFloater;
	private BasicProgressBarFloater basicProgressBarFloater;
	private CounterProgressBarFloater counterProgressBarFloater;
	private CatchFishBarFloater catchFishBarFloater;
	private MovableButtonFloater movableButtonFloater;
	private FishingButtonFloater fishingButtonFloater;
	private ToolModeFloater toolModeFloater;
	private DropFloater dropFloater;

	/// <summary>
	/// Keyed by the FloaterTypes value parsed from each prefab's name. Add throws
	/// KeyNotFoundException for a type with no loaded prefab.
	/// </summary>
	private Dictionary<FloaterTypes,GameObject> prefabs = new Dictionary<FloaterTypes, GameObject>();
	/// <summary>
	/// Holds icon-derived buttons under uppercased ids, plus the Drop, Equipment and
	/// SuggestedEquipment fallbacks under their mixed-case names, which GetFloater and
	/// GetEquipmentButton read directly.
	/// </summary>
	private Dictionary<string,ButtonFloater> interactionButtons = new Dictionary<string, ButtonFloater>();
	private Dictionary<string,Mesh> floaterMeshes = new Dictionary<string, Mesh>();

	/// <summary>
	/// Every floater created by Add, until Remove. Update repositions all of them.
	/// </summary>
	private List<FloaterObject> objects = new List<FloaterObject>();
	/// <summary>
	/// Emptied every frame before positions update, then narrowed to floaters that have an entity.
	/// </summary>
	private List<FloaterObject> activeObjects = new List<FloaterObject>();
	/// <summary>
	/// The enabled subset of activeObjects that the collision passes compare against each other.
	/// </summary>
	private List<FloaterObject> activeVisibleObjects = new List<FloaterObject>();
	/// <summary>
	/// World positions already given a visible slot in HandleMaximum, so other floaters at the same
	/// spot stay visible with them.
	/// </summary>
	private List<Vector3> positionsToIgnore = new List<Vector3>();

	private Camera floaterCamera;

	public Dictionary<string,ButtonFloater> InteractionButtons {
		get { return interactionButtons; }
	}

	public Dictionary<string,Mesh> FloaterMeshes {
		get { return floaterMeshes; }
	}

	public List<FloaterObject> ActiveObjects {
		get { return activeObjects; }
	}

	public Camera FloaterCamera {
		get { return floaterCamera; }
	}

	public override void InitializeBase ()
	{
		base.InitializeBase ();

		// Every floater from Add is parented under this anchor, so it must be cached before the
		// first Add call.
		cachedTransforms.Add ("Parent", CachedTransform.FindChild ("Anchor_Center"));
		floaterCamera = CachedTransform.FindChild ("Camera").GetComponent<Camera> ();

		// If two prefab names resolve to the same type, Dictionary.Add throws and initialization
		// stops.
		foreach (GameObject prefab in Resources.LoadAll ("Prefabs/UI/Objects/Floaters")) {
			prefabs.Add (HandleData.StringToEnum<FloaterTypes>(FloaterTypes.BasicFloater, prefab.name), prefab);
		}

		// The interaction buttons and singletons below are created only after prefabs are loaded,
		// because Add reads prefabs.
		InitializeFloaterMeshes ();
		InitializeInteractionButtons ();

		// Each singleton is created once with no entity and is returned by GetFloater instead of a
		// new instance.
		basicProgressBarFloater = Add (FloaterTypes.BasicProgressBarFloater, "BASICPROGRESSBARFLOATER", null, Vector3.zero) as BasicProgressBarFloater;
		counterProgressBarFloater = Add(FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", null, Vector3.zero) as CounterProgressBarFloater;
		catchFishBarFloater = Add(FloaterTypes.CatchFishBarFloater, "CATCHFISHBARFLOATER", null, Vector3.zero) as CatchFishBarFloater;
		tutorialArrowFloater = Add(FloaterTypes.TutorialArrowFloater, "TUTORIALFLOATER", null, Vector3.zero) as TutorialFloater;
		movableButtonFloater = Add(FloaterTypes.MovableButtonFloater, "MOVEBUTTONFLOATER", null, Vector3.zero) as MovableButtonFloater;
		fishingButtonFloater = Add(FloaterTypes.FishingButtonFloater, "FISHINGBUTTONFLOATER", null, Vector3.zero) as FishingButtonFloater;
		toolModeFloater = Add (FloaterTypes.ToolModeFloater, "TOOLMODEFLOATER", null, Vector3.zero) as ToolModeFloater;
		dropFloater = Add (FloaterTypes.DropFloater, "DROPFLOATER", null, Vector3.zero) as DropFloater;
	}

	public void InitializeFloaterMeshes ()
	{
		foreach (Mesh mesh in Resources.LoadAll<Mesh>("Models/UI/Floaters")) {
			// Keys are uppercased, so lookups must use uppercase names. Two meshes whose names
			// differ only in case make Add throw.
			floaterMeshes.Add (mesh.name.ToUpper(), mesh);
		}
	}

	public void InitializeInteractionButtons ()
	{
		foreach (GameObject interactionObject in Resources.LoadAll<GameObject>("Prefabs/UI/Objects/Icons/Interaction")) {
			// The id is the prefab name with its first eleven characters dropped, then uppercased.
			// A shorter name makes Substring throw.
			string id = interactionObject.name.Substring(11).ToUpper();
			AnimatedButtonFloater button = (AnimatedButtonFloater) AddInteractionButton(id, FloaterTypes.EquipmentButtonFloater,true);

			button.AddInteractionObject (interactionObject);
		}

		// These fallbacks keep their mixed-case keys, matching the literal Drop lookup and the
		// ButtonFloaterTypes.ToString() lookup in GetEquipmentButton.
		AddInteractionButton ("Drop", FloaterTypes.StaticButtonFloater);
		AddInteractionButton ("Equipment", FloaterTypes.StaticButtonFloater);
		AddInteractionButton ("SuggestedEquipment", FloaterTypes.StaticButtonFloater);
	}

	public ButtonFloater AddInteractionButton (string id, FloaterTypes floaterType, bool addToDictionary = true)
	{
		// Creates a button floater with no entity, names it after the id and disables it. With
		// addToDictionary set, a repeated id makes Dictionary.Add throw after the object has
		// already been created and tracked in objects.
		ButtonFloater buttonFloater = (ButtonFloater) Add (floaterType, id, null, Vector3.zero);
		buttonFloater.name = "InteractionFloater_" + id;
		buttonFloater.Disable ();

		if (addToDictionary)
			interactionButtons.Add(id, buttonFloater);
		
		return buttonFloater;
	}

	/// <summary>
	/// Four types get a new instance on each call, so each caller owns its copy. Singleton types
	/// return the shared object from InitializeBase. StaticButtonFloater always returns the Drop
	/// button. AnimatedButtonFloater resolves an equipment or action button by id. Types not
	/// listed, such as EquipmentButtonFloater and StaticWorker, return null.
	/// </summary>
	public FloaterObject GetFloater (FloaterTypes floaterType, string id, Entity entity, ButtonFloater.ButtonFloaterTypes buttonFloaterType, bool suggested=false)
	{
		switch (floaterType) {
		case FloaterTypes.BasicFloater:
		case FloaterTypes.EnhancersProgressBarFloater:
		case FloaterTypes.WorldMapButtonFloater:
		case FloaterTypes.NameBannerFloater:
			return Add(floaterType, id, entity, Vector3.zero);
		case FloaterTypes.TutorialArrowFloater:
			return tutorialArrowFloater;
		case FloaterTypes.BasicProgressBarFloater:
			return basicProgressBarFloater;
		case FloaterTypes.CounterProgressBarFloater:
			return counterProgressBarFloater;
		case FloaterTypes.CatchFishBarFloater:
			return catchFishBarFloater;
		case FloaterTypes.MovableButtonFloater:
			return movableButtonFloater;
		case FloaterTypes.FishingButtonFloater:
			return fishingButtonFloater;
		case FloaterTypes.ToolModeFloater:
			return toolModeFloater;
		case FloaterTypes.DropFloater:
			return dropFloater;
		case FloaterTypes.StaticButtonFloater:
			return interactionButtons["Drop"];
		case FloaterTypes.AnimatedButtonFloater:
			return buttonFloaterType == ButtonFloater.ButtonFloaterTypes.Equipment || buttonFloaterType == ButtonFloater.ButtonFloaterTypes.SuggestedEquipment ? GetEquipmentButton (id,suggested) : GetActionButton (id);
		}

		return null;
	}

	public ButtonFloater GetActionButton (string id)
	{
		// Looks up the action button by id, with the HAND button passed as the fallback. HAND is
		// read with the indexer before the lookup, so a missing HAND key throws even when id
		// exists.
		return interactionButtons.Get (id, interactionButtons ["HAND"]);
	}

	public ButtonFloater GetEquipmentButton (string id, bool suggested=false)
	{
		// Here id is an item id. Its current stage's equipment data may name a different button,
		// and an empty FloaterID means the item id itself is the key.
		string buttonFloaterID = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.CurrentStage.EquipmentData.FloaterID;

		if (string.IsNullOrEmpty (buttonFloaterID))
			buttonFloaterID = id;
		
		// Falls back to the SuggestedEquipment or Equipment static button, chosen by suggested.
		return interactionButtons.Get (buttonFloaterID, interactionButtons [suggested ? ButtonFloater.ButtonFloaterTypes.SuggestedEquipment.ToString () : ButtonFloater.ButtonFloaterTypes.Equipment.ToString ()]);
	}

	public FloaterObject Add (FloaterTypes floaterType, string id, Entity entity, Vector3 worldPosition)
	{
		// Instantiates the prefab for the type and initializes it before reparenting. It then
		// resets its local transform under the shared anchor and starts tracking it in objects.
		FloaterObject floaterObject = ((GameObject)Instantiate (prefabs[floaterType])).GetComponent<FloaterObject> ();
		floaterObject.Initialize (id, floaterType, entity, worldPosition);
		floaterObject.CachedTransform.parent = cachedTransforms ["Parent"];
		floaterObject.CachedTransform.ResetLocal ();

		objects.Add (floaterObject);

		return floaterObject;
	}

	public void Remove (FloaterObject floaterObject)
	{
		// Untracks the floater before destroying it, so later Update passes skip it.
		objects.SafelyRemove (floaterObject);
		Destroy (floaterObject.gameObject);
	}

	public void Update ()
	{
		// Layout runs only while the in-game or world map menu is open and the camera is not
		// transitioning. Otherwise every tracked floater is disabled.
		if (objects.IsFilled ()) {
			if ((Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<MenuManager>.Instance.WorldMapMenu.Enabled) && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning) {
				// Emptied before positions update, so anything in it afterwards was added after
				// this point in the frame.
				activeObjects.Clear ();

				foreach (FloaterObject floaterObject in objects) {
					floaterObject.UpdatePosition ();
				}

				// While the player is fishing, positions still update but the visibility caps and
				// collision layout are skipped.
				if (Manager<GameManager>.Instance.Player.IsFishing) {
					return;
				}

				// FindAll builds a new list, so a reference taken earlier from ActiveObjects no
				// longer matches the field. Dropping entity-less floaters is required because the
				// sort comparers and collision code read Entity.FloaterData.
				activeObjects = activeObjects.FindAll (o => o.Entity != null);

				if (activeObjects.IsEmpty ()) {
					return;
				}

				// Entities with more assigned floaters come first.
				activeObjects.Sort (SortByAssignedFloatersHighToLow);
				// The in-game menu shows up to 3 nearest buttons and 1 enhancer bar. In the world
				// map the limit is 0, and because HandleMaximum enables everything when the
				// maximum is not positive, that means no cap.
				HandleMaximum (activeObjects.FindAll (o => o.IsButtonFloaterType), Manager<MenuManager>.Instance.InGameMenu.Enabled ? 3 : 0, true);
				HandleMaximum (activeObjects.FindAll (o => o.Type == FloaterTypes.EnhancersProgressBarFloater), Manager<MenuManager>.Instance.InGameMenu.Enabled ? 1 : 0);
				HandleCollision ();
			} else {
				foreach (FloaterObject floaterObject in objects) {
					floaterObject.Disable ();
				}
			}
		}
	}

	/// <summary>
	/// Sorts the given floaters by distance to the player and keeps the nearest maximum of them
	/// enabled. It also keeps any later floater that shares a world position with one already kept.
	/// Example with maximum 3 and five buttons: indices 0 to 2 show, index 3 shows if it sits at
	/// index 1's position, and index 4 is disabled. A disabled button clears one of the player's
	/// area indicators, chosen by its button type. The parameter hides the field of the same name.
	/// </summary>
	private void HandleMaximum (List<FloaterObject> activeObjects, int maximum, bool buttonFloatersOnly=false)
	{
		if (maximum.IsPositive () && activeObjects.Count > maximum) {
			positionsToIgnore.Clear ();
			activeObjects.Sort (SortByDistance);

			for (int i=0; i < activeObjects.Count; i++) {
				if (i < maximum || positionsToIgnore.Contains(activeObjects[i].WorldPosition)) {
					if (!activeObjects [i].Enabled) {
						activeObjects [i].Enable ();
					}

					positionsToIgnore.SafelyAdd (activeObjects[i].WorldPosition);
				} else {
					if (activeObjects [i].Enabled) {
						activeObjects [i].Disable ();
					}

					if (buttonFloatersOnly) {
						switch (((ButtonFloater)activeObjects[i]).ButtonFloaterType) {
						case ButtonFloater.ButtonFloaterTypes.Action:
							Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.ClearIndicator ();
							break;
						case ButtonFloater.ButtonFloaterTypes.Drop:
							Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.ClearIndicator ();
							break;
						case ButtonFloater.ButtonFloaterTypes.Equipment:
							Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.ClearIndicator ();
							break;
						}
					}
				}
			}
		} else {
			foreach (FloaterObject floaterObject in activeObjects) {
				if (!floaterObject.Enabled) {
					floaterObject.Enable ();
				}
			}
		}
	}

	/// <summary>
	/// Runs at most ten passes. Each pass detects overlaps, moves one colliding floater or entity
	/// group to its next side, then reruns detection in reset mode so moved floaters whose default
	/// spot is clear go back down. The loop stops after the first pass that finds no overlap.
	/// </summary>
	private void HandleCollision ()
	{
		bool checkCollision = true;

		activeVisibleObjects.Clear ();

		for (int i=0; i<activeObjects.Count; i++) {
			// PositionsChecked counts the sides tried this frame. UpdateAffectedObjects gives up
			// on a floater after three.
			activeObjects [i].PositionsChecked = 0;

			if (activeObjects [i].Enabled) {
				activeVisibleObjects.Add (activeObjects [i]);
			}
		}

		for (int i = 0; checkCollision && i < 10; i++) {
			checkCollision = UpdateCollisionObjects ();

			if (checkCollision) {
				UpdateAffectedObjects ();
			}

			// The reset pass's result is discarded; only the first call decides whether another
			// pass runs.
			UpdateCollisionObjects (true);
		}
	}

	private bool UpdateCollisionObjects (bool resetToDefault = false)
	{
		bool entityChecked = false;

		// Fewest assigned floaters first. The flag is threaded through each call, so it becomes
		// true once any floater reports an overlap.
		activeVisibleObjects.Sort (SortByAssignedFloatersLowToHigh);

		foreach (FloaterObject floaterObject in activeVisibleObjects) {
			entityChecked = UpdateCollisionObject (floaterObject, entityChecked, resetToDefault);
		}

		return entityChecked;
	}

	/// <summary>
	/// Counts how many other visible floaters this one overlaps, stores the count in
	/// CollisionCount, and returns checkCollision set to true if there was at least one.
	/// </summary>
	private bool UpdateCollisionObject (FloaterObject floaterObject, bool checkCollision, bool resetToDefault = false, bool isPair = false)
	{
		Bounds bounds;

		floaterObject.CollisionCount = 0;

		for (int i = 0; i < activeVisibleObjects.Count; i++) {
			// A pair is skipped when it is the same floater, either is hidden, or the other sits
			// lower on screen and is not a movable button. It is also skipped when this one is
			// being dragged, when both share an entity and world position and this floater is not
			// solo, or when both are basic floaters.
			if (floaterObject == activeVisibleObjects [i] || (!floaterObject.IsVisible || !activeVisibleObjects[i].IsVisible || ((activeVisibleObjects[i].LocalUIPosition.y < floaterObject.LocalUIPosition.y && !activeVisibleObjects[i].IsMovableButtonFloaterType) || floaterObject.IsMoving) || (activeVisibleObjects [i].Entity == floaterObject.Entity && activeVisibleObjects [i].WorldPosition == floaterObject.WorldPosition && !floaterObject.IsSolo) || (activeVisibleObjects [i].Type == FloaterTypes.BasicFloater && floaterObject.Type == FloaterTypes.BasicFloater))) {
				continue;
			}

			// In reset mode the bounds are taken at the floater's default spot, built from its UI
			// position, arrow height, offset and position. Otherwise GetBounds gets Vector3.zero.
			bounds = floaterObject.GetBounds (resetToDefault ? floaterObject.LocalUIPosition + floaterObject.ArrowHeight + floaterObject.GetPositionOffset () + floaterObject.GetPosition () : Vector3.zero);

			if (bounds.Intersects (activeVisibleObjects [i].GetBounds ())) {
				checkCollision = true;
				floaterObject.CollisionCount++;
			}
		}

		// A floater that has moved off Down returns to Down only when its default spot is clear
		// and one of these holds: it is solo, it is being checked as a pair, or none of its
		// entity's sibling buttons still collides at its own default spot.
		if (resetToDefault && floaterObject.HasMoved && floaterObject.TargetDirection != FloaterObject.TargetDirections.Down && floaterObject.CollisionCount == 0 && (floaterObject.IsSolo || isPair || floaterObject.Entity.FloaterData.ButtonFloaters.FindAll (f => IsAffected (floaterObject,f)).IsEmpty ())) {
			floaterObject.TargetDirection = FloaterObject.TargetDirections.Down;
			floaterObject.UpdateFloaterPosition ();
		}

		return checkCollision;
	}

	public bool IsAffected (FloaterObject originalFloater, ButtonFloater targetButton)
	{
		// True for a different button at the same world position, not facing down, that still
		// overlaps at its default spot. The check runs UpdateCollisionObject in reset and pair
		// mode, so a clear sibling is moved back down as a side effect.
		return targetButton.ID != originalFloater.ID && targetButton.WorldPosition == originalFloater.WorldPosition && targetButton.TargetDirection != FloaterObject.TargetDirections.Down && UpdateCollisionObject (targetButton, false, true, true);
	}

	private void UpdateAffectedObjects ()
	{
		// Only floaters still overlapping with fewer than three sides tried are candidates. When
		// none remain, every counter resets and nothing moves.
		List<FloaterObject> notChecked = activeVisibleObjects.FindAll (o => o.CollisionCount > 0 && o.PositionsChecked < 3);

		if (notChecked.IsEmpty ()) {
			foreach (FloaterObject o in activeVisibleObjects) {
				o.PositionsChecked = 0;
			}

			return;
		}

		// Lowest on screen first, so the bottom-most colliding floater is the one that moves.
		notChecked.Sort (SortByHeight);

		FloaterObject floaterObject = notChecked [0];

		if (floaterObject.IsSolo) {
			UpdateAffectedObject (floaterObject);
		}
		else {
			// A floater that is not solo moves its entity's whole button group together.
			UpdateAffectedObjects (floaterObject.Entity.FloaterData.ButtonFloaters);
		}
	}

	private void UpdateAffectedObjects (List<ButtonFloater> affectedObjects)
	{
		// The first button advances to its next side, and the rest copy its count and direction so
		// the group stays aligned. An empty list throws here.
		UpdateAffectedObject ((FloaterObject)affectedObjects [0]);

		for (int i = 1; i < affectedObjects.Count; i++) {
			UpdateAffectedObject ((FloaterObject)affectedObjects [i], affectedObjects [0].PositionsChecked, affectedObjects [0].TargetDirection);
		}
	}

	private void UpdateAffectedObject (FloaterObject affectedObject)
	{
		// Steps through the directions in enum order and wraps from Right back to Down.
		UpdateAffectedObject (affectedObject, affectedObject.PositionsChecked + 1, affectedObject.TargetDirection < FloaterObject.TargetDirections.Right ? affectedObject.TargetDirection + 1 : FloaterObject.TargetDirections.Down);
	}

	private void UpdateAffectedObject (FloaterObject affectedObject, int positionsChecked, FloaterObject.TargetDirections targetDirection)
	{
		// Sets the side and the count, then lets the floater recompute its own position.
		affectedObject.PositionsChecked = positionsChecked;
		affectedObject.TargetDirection = targetDirection;
		affectedObject.UpdateFloaterPosition ();
	}

	// Sorting for Floater Objects
	private int SortByDistance (FloaterObject a, FloaterObject b)
	{
		// Nearest to the player first, so HandleMaximum keeps the closest floaters.
		return a.GetDistanceToPlayer ().CompareTo (b.GetDistanceToPlayer ());
	}

	private int SortByHeight (FloaterObject a, FloaterObject b)
	{
		Vector3 bPosition = a.LocalUIPosition;

		return bPosition.y.CompareTo (b.LocalUIPosition.y);
	}

	private int SortByAssignedFloatersHighToLow (FloaterObject a, FloaterObject b)
	{
		// Reversed arguments give descending order.
		return b.Entity.FloaterData.Floaters.Count.CompareTo (a.Entity.FloaterData.Floaters.Count);
	}

	private int SortByAssignedFloatersLowToHigh (FloaterObject a, FloaterObject b)
	{
		return a.Entity.FloaterData.Floaters.Count.CompareTo (b.Entity.FloaterData.Floaters.Count);
	}

	/// <summary>
	/// Prefab names in Prefabs/UI/Objects/Floaters are parsed into these values, so renaming a
	/// member breaks the lookup for its prefab.
	/// </summary>
	public enum FloaterTypes
	{
		BasicFloater,
		TutorialArrowFloater,
		AnimatedButtonFloater,
		StaticButtonFloater,
		BasicProgressBarFloater,
		CounterProgressBarFloater,
		EnhancersProgressBarFloater,
		CatchFishBarFloater,
		WorldMapButtonFloater,
		ToolModeFloater,
		NameBannerFloater,
		FishingButtonFloater,
		MovableButtonFloater,
		DropFloater,
		EquipmentButtonFloater,
		StaticWorker
	}
}
