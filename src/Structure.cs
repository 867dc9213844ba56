/*
 * Drives a world structure through an ordered list of stages, where stageIndex selects the
 * StructureStageData whose built and in-progress child objects are shown. Read opens the popup
 * that matches the structure's type. StartUpgrading works in two calls when an in-progress child
 * exists: the first plays an animation, and the second schedules a timed Upgrade event. Upgrade
 * advances stageIndex and calls UpdateObject, which shows the right child objects, creates the
 * linked mailbox and note sign, and keeps the world map and interior in step. AddSpecificData
 * writes the stage, the pending event and the puzzle pieces to saveData, and SetData reads them
 * back with the same keys.
 */
using UnityEngine;
using System.Collections;
using System;

public class Structure : Entity
{
	/// <summary>
	/// Index into data.Stages. CurrentStage reads it without a bounds check, so it must stay
	/// between 0 and Stages.Count - 1.
	/// </summary>
	private int stageIndex;
	/// <summary>
	/// Set by the first StartUpgrading call; while it is non-null, the next StartUpgrading call
	/// schedules the timed upgrade instead of starting another animation.
	/// </summary>
	private AnimateObject objectAnimation;
	private Entity noteSign;
	private Entity mailbox;
	/// <summary>
	/// Allocated with nine entries, all true, by Initialize, and only for Unlockable structures;
	/// for other states it stays null.
	/// </summary>
	private bool[] puzzlePieces;
	private bool hasBeenUpdated;

	/// <summary>
	/// Collision child of the next stage, detached from this transform while an upgrade is in
	/// progress; null when nothing is detached.
	/// </summary>
	private Transform collisionObject;

	[SerializeField]
	private StructureData data = new StructureData ();

	/// <summary>
	/// Raw puzzle list read from the save; GetList writes into it again and returns it.
	/// </summary>
	private ArrayList puzzlePieceData = new ArrayList ();

	public StructureData Data { get { return data; } }
	public int StageIndex { get { return stageIndex; } set { stageIndex = value; } }
	/// <summary>
	/// Null at stage 0; NextStage likewise returns null at the last index.
	/// </summary>
	public StructureStageData PreviousStage { get { return stageIndex > 0 ? data.Stages[stageIndex - 1] : null; } }
	public StructureStageData CurrentStage { get { return data.Stages[stageIndex]; } }
	public StructureStageData NextStage { get { return stageIndex + 1 < data.Stages.Count ? data.Stages[stageIndex + 1] : null; } }
	/// <summary>
	/// These compare the current stage object with the first and last entries, so a structure with
	/// a single stage is both FirstStage and LastStage.
	/// </summary>
	public bool FirstStage { get { return CurrentStage == data.Stages.First (); } }
	public bool LastStage { get { return CurrentStage == data.Stages.Last (); } }

	public AnimateObject ObjectAnimation { get { return objectAnimation; } set { objectAnimation = value; } }
	public Entity NoteSign { get { return noteSign; } }
	public Entity Mailbox { get { return mailbox; } }
	public bool[] PuzzlePieces { get { return puzzlePieces; } }

	public bool HasBeenUpdated { get { return hasBeenUpdated; } }

	public override string GetPath ()
	{
		return data.Type.ToString ();
	}

	public override string GetLocalizedPath ()
	{
		// Built once and cached in localizedPath; later calls return the cached string.
		if (string.IsNullOrEmpty (localizedPath)) {
			localizedPath = string.Format ("Objects/Structures/{0}", Path);
		}
		return localizedPath;
	}

	/// <summary>
	/// False at the final stage and also while gameEvent is set, so no further upgrade can start
	/// during a running timer.
	/// </summary>
	public bool HasNextStage { get { return !LastStage && gameEvent == null; } }

	public bool IsUnlockable
	{
		get
		{
			if (data.State != StructureData.States.Unlockable || !HasNextStage)
			{
				return false;
			}

			return OwnsRequirements;
		}
	}

	/// <summary>
	/// Because IsUnlockable implies HasNextStage, NextStage is non-null whenever the subscription
	/// check runs.
	/// </summary>
	public bool IsUnlockableForQuest { get { return IsUnlockable && (!NextStage.SubscriptionRequired || Manager<SubscriptionManager>.Instance.IsSubscribed); } }

	public bool IsUpgradable
	{
		get
		{
			if (data.State != StructureData.States.Upgradable || !HasNextStage)
			{
				return false;
			}

			return OwnsRequirements;
		}
	}

	/// <summary>
	/// Silos are excluded from quest upgrades, even when IsUpgradable is true.
	/// </summary>
	public bool IsUpgradableForQuest { get { return data.Type != StructureData.Types.Silo && IsUpgradable && (!NextStage.SubscriptionRequired || Manager<SubscriptionManager>.Instance.IsSubscribed); } }

	public bool OwnsRequirements
	{
		get
		{
			// Succeeds if any one required structure exists and is past its first stage. For
			// example, with required IDs A and B, where A is at stage 0 and B at stage 2, the
			// result is true. An empty list returns true; a non-empty list with no match returns
			// false.
			foreach (var id in data.RequiredUnlockIDs)
			{
				var s = Manager<GameManager>.Instance.StructureSystem.Objects.Find (structure => structure.ID == id);
				if (s != null && !s.FirstStage)
				{
					return true;
				}
			}

			return data.RequiredUnlockIDs.IsEmpty ();
		}
	}

	public string LocalizedDisplayName
	{
		get
		{
			return Manager<LocalizationManager>.Instance.FindLocalizedObject (LocalizedPath, "DisplayNames", ID, data.DisplayName).ProcessNPCs ();
		}
	}

	public string LocalizedDescription (StructureStageData stage)
	{
		return Manager<LocalizationManager>.Instance.FindLocalizedObject (LocalizedPath, "Descriptions", StageID (stage), stage.Description).ProcessNPCs ();
	}

	public string LocalizedShortDescription (StructureStageData stage)
	{
		return Manager<LocalizationManager>.Instance.FindLocalizedObject (LocalizedPath, "ShortDescriptions", StageID (stage), stage.ShortDescription).ProcessNPCs ();
	}

	private string StageID (StructureStageData stage)
	{
		// With ID "HOUSE" and the stage at list index 2, this yields "HOUSE_STAGE_2". A stage that
		// is not in the list gives index -1.
		return string.Format ("{0}_STAGE_{1}", ID, data.Stages.IndexOf (stage));
	}

	protected override void Awake ()
	{
		type = Types.Structure;

		// stageIndex is still 0 here, so the first stage is the one initialized.
		CurrentStage.Initialize ();

		structure = this;

		base.Awake ();

		gameObject.layer = 27;
	}

	public override void Initialize (bool fromData = false, bool storeObject = false)
	{
		// The storeObject argument is ignored; the base call always receives false.
		base.Initialize (fromData, false);

		// A multi-stage structure loaded from data skips this step, because SetData calls
		// InitializeStages with the saved stage index instead.
		if (data.Stages.Count <= 1 || !fromData)
		{
			InitializeStages ();
		}

		if (data.State == StructureData.States.Unlockable)
		{
			puzzlePieces = new bool[9];
			puzzlePieces.Fill (true);
		}
	}

	private void InitializeStages (int index = 0)
	{
		// Walks the stages from index to the end. For Buildings, every stage after the starting
		// one has its collision child prepared, renamed with "_Collision", and stripped of
		// children that are not on layer 12 or have no Collider. j is decremented because
		// DestroyImmediate removes the child at once, which shifts the later children down.
		for (var i = index; i < data.Stages.Count; i++)
		{
			InitializeStageObjects (data.Stages [i].StructureChild, data.Stages [i].StructureInProgressChild);

			if (data.Type == StructureData.Types.Building && i != index)
			{
				InitializeStageObject (data.Stages [i].StructureCollisionChild);
				data.Stages [i].StructureCollisionChild.name += "_Collision";
				for (var j = 0; j < data.Stages [i].StructureCollisionChild.childCount; j++)
				{
					var colChild = data.Stages [i].StructureCollisionChild.GetChild (j).gameObject;
					if (colChild.layer != 12 || colChild.GetComponent<Collider> () == null)
					{
						UnityEngine.Object.DestroyImmediate (colChild);
						j--;
					}
				}
			}
		}
	}

	private Entity CreateLinkedObject (string id, int x, int y, int rotation)
	{
		// When the linked object sits on the structure's own tile, the tile's GridObject is
		// pointed back at this structure after creation, so the tile resolves to the structure
		// rather than to the new entity.
		var overwrite = false;
		if (DataPositionX == x && DataPositionZ == y)
		{
			overwrite = true;
		}

		var entityObj = Manager<GameManager>.Instance.EntitySystem.CreateObject (id, x, y, 0, true, false);

		if (entityObj == null)
		{
			return null;
		}

		var entity = entityObj.GetComponent<Entity> ();
		if (overwrite)
		{
			entity.World3D.WorldData.ObjectTileDataLayer [x, y].GridObject = gameObject;
		}

		entity.CachedTransform.eulerAngles = new Vector3 (0, rotation);
		// Rotation is stored in quarter turns; for example, 270 degrees becomes 3.
		entity.Rotation = rotation / 90;
		entity.TargetEntity = this;
		// The entity is taken out of the entity system's object list and linked to this structure
		// through TargetEntity.
		Manager<GameManager>.Instance.EntitySystem.Objects.SafelyRemove (entity);
		return entity;
	}

	public void EnableCollision ()
	{
		// Runs once per upgrade, for Buildings that are not at the last stage. Setting parent to
		// null leaves the next stage's collision standing in the world on its own.
		if (data.Type == StructureData.Types.Building && !LastStage && collisionObject == null)
		{
			collisionObject = NextStage.StructureCollisionChild;
			collisionObject.gameObject.SetActive (true);
			collisionObject.parent = null;
		}
	}

	public void DisableCollision ()
	{
		if (collisionObject != null)
		{
			// Reattaches the collision child under this transform, resets its local transform and
			// hides it, so EnableCollision can detach it again later.
			collisionObject.parent = CachedTransform;
			collisionObject.ResetLocal ();
			collisionObject.gameObject.SetActive (false);
			collisionObject = null;
		}
	}

	public void StartUpgrading ()
	{
		// First phase: when the stage has an in-progress child and no animation is running, the
		// animation starts and collision is enabled. Otherwise the else branch swaps the visible
		// children, schedules an Upgrade time event lasting SecondsToUpgrade, and queues a
		// notification. Both paths then run the shared steps below and save the game.
		if (CurrentStage.StructureInProgressChild != null && objectAnimation == null)
		{
			// When both stage children have a "Door", the built child's door is removed from the
			// player's colliding entities before that child gets hidden.
			if (CurrentStage.StructureInProgressChild.FindChild ("Door") != null && CurrentStage.StructureChild != null && CurrentStage.StructureChild.FindChild ("Door") != null)
			{
				Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove (CurrentStage.StructureChild.FindChild ("Door").GetComponent<Door> ());
			}

			objectAnimation = GameResources.InitAnimation (new string[] { "crop_stageend", "crop_nextstage" }, AnimateObject.AnimationMode.UpgradeStructureStart, gameObject);
			EnableCollision ();
		}
		else
		{
			// sfx
			if (objectAnimation != null)
			{
				if (CurrentStage.StructureChild != null)
				{
					CurrentStage.StructureChild.gameObject.SetActive (false);
				}

				if (CurrentStage.StructureInProgressChild != null)
				{
					CurrentStage.StructureInProgressChild.gameObject.SetActive (true);
				}

				Manager<AudioManager>.Instance.Play ("upgrade-structure-stage-1");
			}

			FloaterData.Add (FloaterObjects.FloaterTypes.BasicFloater, "CLOCK", ButtonFloater.ButtonFloaterTypes.Action, false, false);

			Manager<EventManager>.Instance.AddEvent (TimeData.DateAndTime, CurrentStage.SecondsToUpgrade, TimeEvent.TimeEventTypes.Upgrade, ID, this);
			Manager<TutorialManager>.Instance.CheckConditions (TutorialStep.Condition.StartUpgradeStructure);
			Manager<NotificationManager>.Instance.AddScheduleNotification ((ScheduledNotification.NotificationType)(data.State == StructureData.States.Unlockable ? 1 : 0), CurrentStage.SecondsToUpgrade, true);
		}

		if (noteSign != null && data.Type != StructureData.Types.Silo)
		{
			noteSign.Inactive = true;
		}

		if (data.Type == StructureData.Types.Blockage)
		{
			Inactive = true;
		}

		if (data.Type != StructureData.Types.Silo)
		{
			Manager<MenuManager>.Instance.WorldMapMenu.RemoveStructure (this);
		}

		if (puzzlePieces.IsFilled ())
		{
			puzzlePieces.Fill (true);
		}

		HandleData.SaveGame ();
	}

	public void Upgrade (bool lastStage = false)
	{
		// Does nothing at the final stage. When lastStage is true, the index jumps straight to the
		// end: with four stages at index 1, it becomes 3.
		if (!LastStage)
		{
			// The old stage's children are hidden before the index changes, because UpdateObject
			// only activates children of the new current stage.
			if (CurrentStage.StructureChild != null)
			{
				CurrentStage.StructureChild.gameObject.SetActive (false);
			}

			if (CurrentStage.StructureInProgressChild != null)
			{
				CurrentStage.StructureInProgressChild.gameObject.SetActive (false);
			}

			stageIndex = lastStage ? data.Stages.Count - 1 : stageIndex + 1;

			UpdateObject ();

			// sfx
			Manager<AudioManager>.Instance.Play ("upgrade-structure-stage-2");

			HandleAchievement ();

			switch (data.State)
			{
				case StructureData.States.Upgradable:
					Manager<QuestManager>.Instance.UpdateObjectives (Objective.ObjectiveTypes.Upgrade, Objective.UpdateTypes.Add, this);
					Manager<TutorialManager>.Instance.CheckConditions (TutorialStep.Condition.UpgradeStructure, ID);
					break;
				case StructureData.States.Unlockable:
					Manager<AnalyticsManager>.Instance.UnlockIslandPart (data.ID);
					Manager<QuestManager>.Instance.UpdateObjectives (Objective.ObjectiveTypes.Unlock, Objective.UpdateTypes.Add, this);
					break;
			}

			if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
			{
				Manager<MenuManager>.Instance.WorldMapMenu.UpdateStructures ();
			}

			if (data.Type == StructureData.Types.Silo)
			{
				Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks = CurrentStage.ResourceLimit;
			}
		}
	}

	public void HandleAchievement (bool fromData = false)
	{
		switch (data.Type)
		{
			case StructureData.Types.Bridge:
				// When fromData is true, the bridge and gate achievements are reported only if the
				// stage index is positive. The default branch does not look at fromData.
				if (!fromData || stageIndex.IsPositive ())
				{
					Manager<AchievementsManager>.Instance.HandleBridgeBuild ();
				}
				break;
			case StructureData.Types.Blockage:
				if (!fromData || stageIndex.IsPositive ())
				{
					Manager<AchievementsManager>.Instance.HandleUnlockedGate ();
				}
				break;
			default:
				// The player house reports the second room from stage 2 upward; other structures
				// report a build only at their final stage.
				if (structure == Manager<GameManager>.Instance.StructureSystem.PlayerHouse && stageIndex > 1)
				{
					Manager<AchievementsManager>.Instance.HandleUnlockedSecondRoom ();
				}
				else if (structure.LastStage)
				{
					Manager<AchievementsManager>.Instance.HandleStructureBuild (structure);
				}
				break;
		}
	}

	public void InitializeObject ()
	{
		// InitializeStages must run before UpdateObject so that the stage children and collision
		// objects are prepared before they are shown.
		InitializeStages ();
		UpdateObject ();
	}

	public void UpdateObject ()
	{
		// Mailbox, note sign and interior handling apply only to structures with more than one
		// stage.
		if (data.Stages.Count > 1)
		{
			if (mailbox == null && data.Type == StructureData.Types.Building)
			{
				// Mailbox coordinates of (0, 0) mean no mailbox is created; the third entry is the
				// rotation in degrees.
				if (data.MailboxData [0] != 0 || data.MailboxData [1] != 0)
				{
					mailbox = CreateLinkedObject ("MAILBOX", data.MailboxData [0], data.MailboxData [1], data.MailboxData [2]);
					mailbox.GetComponent<MeshFilter> ().sharedMesh = Manager<ThemeEventManager>.Instance.GetMesh (mailbox.GetComponent<MeshFilter> ().sharedMesh);
				}
			}

			UpdateNoteSign ();

			if (LastStage && data.State == StructureData.States.Unlockable)
			{
				property = Properties.None;
			}

			UpdateInterior ();
		}

		if (data.Type == StructureData.Types.Silo)
		{
			Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks = CurrentStage.ResourceLimit;
		}

		if (!string.IsNullOrEmpty (gameEventID))
		{
			FloaterData.Add (FloaterObjects.FloaterTypes.BasicFloater, "CLOCK", ButtonFloater.ButtonFloaterTypes.Action, false, false);
		}

		// While an upgrade event is pending before the last stage, the in-progress child is shown;
		// otherwise the built child is shown.
		if (!LastStage && !string.IsNullOrEmpty (gameEventID) && CurrentStage.StructureInProgressChild != null)
		{
			CurrentStage.StructureInProgressChild.gameObject.SetActive (true);
		}
		else if (CurrentStage.StructureChild != null)
		{
			CurrentStage.StructureChild.gameObject.SetActive (true);
		}
		hasBeenUpdated = true;
	}

	public void UpdateNoteSign ()
	{
		// Before the final stage, and for silos at any stage, the note sign is created on demand.
		// It is deactivated while an upgrade event is pending, and the structure is listed on the
		// world map only when it is idle or a silo.
		if (!LastStage || Data.Type == StructureData.Types.Silo)
		{
			if (noteSign == null)
			{
				if (data.NoteSignData [0] != 0 || data.NoteSignData [1] != 0)
				{
					noteSign = CreateLinkedObject ("NOTE_SIGN_RED", data.NoteSignData [0], data.NoteSignData [1], data.NoteSignData [2]);
				}
			}

			if (noteSign != null && data.Type != StructureData.Types.Silo)
			{
				noteSign.Inactive = !string.IsNullOrEmpty (gameEventID);
			}

			if (data.Type == StructureData.Types.Blockage)
			{
				Inactive = !string.IsNullOrEmpty (gameEventID);
			}

			if (string.IsNullOrEmpty (gameEventID) || data.Type == StructureData.Types.Silo)
			{
				Manager<MenuManager>.Instance.WorldMapMenu.AddStructure (this);
			}
			else
			{
				Manager<MenuManager>.Instance.WorldMapMenu.RemoveStructure (this);
			}
		}
		else if (noteSign != null)
		{
			Manager<MenuManager>.Instance.WorldMapMenu.RemoveStructure (this);
			noteSign.RemoveObject (true);
		}
	}

	public void UpdateInterior ()
	{
		// Processes every stage at or below the current index that has RemoveObjects set. For
		// example, at index 2 with stages 0 and 2 flagged, both lists are removed.
		foreach (var stage in data.Stages.FindAll (s => s.RemoveObjects && stageIndex >= data.Stages.IndexOf (s)))
		{
			stage.RemovableObjectData.ForEach (d => d.Remove ());
		}
	}

	public override void Read ()
	{
		// When the next stage needs a subscription the player lacks, only the inventory popup's
		// start tab is set, and no popup is opened here.
		if (!LastStage && NextStage.SubscriptionRequired && !Manager<SubscriptionManager>.Instance.IsSubscribed)
		{
			((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup> ("InventoryPopup")).StartTab = InventoryPopup.TabPaths.SubscriptionTab;
		}
		else
		{
			switch (data.Type)
			{
				case StructureData.Types.Silo:
					((ResourcePopup)Manager<MenuManager>.Instance.Get<Popup> ("ResourcePopup")).Silo = this;
					Manager<MenuManager>.Instance.Set<Popup> ("ResourcePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
					break;
				case StructureData.Types.VipBarrier:
					((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup> ("InventoryPopup")).StartTab = InventoryPopup.TabPaths.SubscriptionTab;
					break;
				case StructureData.Types.Blockage:
				case StructureData.Types.Bridge:
					((PuzzlePopup)Manager<MenuManager>.Instance.Get<Popup> ("PuzzlePopup")).Structure = this;
					Manager<MenuManager>.Instance.Set<Popup> ("PuzzlePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
					break;
				case StructureData.Types.Object:
				case StructureData.Types.Building:
					// At stage 0 the build popup opens; at any later stage the upgrade popup
					// opens.
					if (stageIndex == 0)
					{
						((BuildPopup)Manager<MenuManager>.Instance.Get<Popup> ("BuildPopup")).Structure = this;
						Manager<MenuManager>.Instance.Set<Popup> ("BuildPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
					}
					else
					{
						((UpgradePopup)Manager<MenuManager>.Instance.Get<Popup> ("UpgradePopup")).Structure = this;
						Manager<MenuManager>.Instance.Set<Popup> ("UpgradePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
					}
					break;
			}
		}
	}

	public override void RemoveObject (
		bool destroy = false,
		bool updateObjective = false,
		string particleID = "",
		Vector3 particleOffset = new Vector3 ())
	{
		// The updateObjective argument is not forwarded to the structure system.
		Manager<GameManager>.Instance.StructureSystem.RemoveObject (this, destroy, particleID, particleOffset);
	}

	public override string GetID ()
	{
		return data.ID;
	}

	public override float GetFloaterOffset ()
	{
		return CurrentStage.FloaterOffset;
	}

	protected override void SetData ()
	{
		if (data.Stages.Count > 1)
		{
			// This check runs before StageIndex is read, so LastStage uses the stage index held at
			// that moment.
			if (!LastStage && data.State == StructureData.States.Unlockable)
			{
				SetList (saveData.GetArrayList ("PuzzlePieces"));
			}
			stageIndex = HandleData.StringToInt (0, saveData.Get ("StageIndex"));
			gameEventID = saveData.Get ("EventID");
			eventCreator = HandleData.StringToBool (false, saveData.Get ("EventCreator"));
			// Initializes only the stages from the saved index onward, which complements
			// Initialize skipping this step when loading from data.
			InitializeStages (stageIndex);
		}
		UpdateObject ();
	}

	public override void AddSpecificData ()
	{
		if (data.Stages.Count > 1)
		{
			// Each key is written only when its condition holds: StageIndex only above 0, and
			// EventID and EventCreator only while gameEvent exists.
			saveData.SetIf ("PuzzlePieces", GetList (), !LastStage && data.State == StructureData.States.Unlockable);
			saveData.SetIf ("StageIndex", stageIndex, stageIndex > 0);
			saveData.SetIf ("EventCreator", eventCreator, gameEvent != null);
			saveData.SetIf ("EventID", gameEventID, gameEvent != null);
		}
	}

	public virtual void SetList (ArrayList _puzzlePieceData)
	{
		puzzlePieceData = _puzzlePieceData;
		if (puzzlePieceData.IsFilled ())
		{
			for (var i = 0; i < puzzlePieceData.Count; i++)
			{
				// Copies each saved entry into puzzlePieces by position, using true as the
				// default. puzzlePieces must already hold at least as many entries as the saved
				// list.
				puzzlePieces [i] = HandleData.StringToBool (true, puzzlePieceData [i].ToString ());
			}
		}
	}

	private ArrayList GetList ()
	{
		// Returns null when puzzlePieces was never allocated, which is the case for structures
		// that are not Unlockable.
		if (puzzlePieces != null)
		{
			for (int i = 0; i < puzzlePieces.Length; ++i)
			{
				puzzlePieceData.Set (i, puzzlePieces [i]);
			}
			return puzzlePieceData;
		}
		return null;
	}
}
