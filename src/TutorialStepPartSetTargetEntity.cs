/*
 * Tutorial step part that decides what the tutorial currently points at and stores it in
 * TutorialManager's TutorialInfo as CurrentTarget, a world position, and CurrentTargetEntity. The
 * target comes from one of several sources chosen by TargetEntityType: an NPC type, a tile
 * position, an entry in TileTargets, the last dropped fruit or buried hole, the closest item or
 * plant with an ID, or a structure by ID. When ShowIndicator is set, most cases also aim
 * TutorialIndicator at the result, and CleanupPart stops it following again. Some cases read the
 * CurrentTarget left by an earlier step, so step order matters.
 */
using UnityEngine;

public class TutorialStepPartSetTargetEntity : TutorialStepExecutePart
{
	public enum TargetEntityTypes
	{
		NPC,
		Player,
		LastDroppedFruit,
		LastHole,
		EntityFromPosition,
		Position,
		FindItemWithID,
		FindPlantWithID,
		FindEntityWithID,
		Structure,
		EntityFromTargetPosition,
		TargetPositionFromLastActionLocation,
		PositionFromTileCheck
	}

	/// <summary>
	/// Tile coordinates: x maps to world x and y to world z, and both are truncated to ints when
	/// indexing tiles.
	/// </summary>
	[SerializeField]
	private Vector2 targetFromPosition;

	[SerializeField]
	private TutorialStepPartSetTargetEntity.TargetEntityTypes targetEntityType;

	[SerializeField]
	private NPC.NPCType targetNpcType;

	[SerializeField]
	private bool showIndicator;

	/// <summary>
	/// Used as the item or plant ID for the Find cases and as the structure ID for Structure.
	/// </summary>
	[SerializeField]
	private string findItemID;

	[SerializeField]
	private bool noteSign;

	[SerializeField]
	private Vector3 pathFindCorrection;

	/// <summary>
	/// Index into TutorialInfo.TileTargets for PositionFromTileCheck, so it must be within that
	/// list's range.
	/// </summary>
	[SerializeField]
	private int targetTileIndex;

	public Vector2 TargetFromPosition
	{
		get { return this.targetFromPosition; }
		set { this.targetFromPosition = value; }
	}

	public TutorialStepPartSetTargetEntity.TargetEntityTypes TargetEntityType
	{
		get { return this.targetEntityType; }
		set { this.targetEntityType = value; }
	}

	public NPC.NPCType TargetNpcType
	{
		get { return this.targetNpcType; }
		set { this.targetNpcType = value; }
	}

	public bool ShowIndicator
	{
		get { return this.showIndicator; }
		set { this.showIndicator = value; }
	}

	public string FindItemID
	{
		get { return this.findItemID; }
		set { this.findItemID = value; }
	}

	public bool NoteSign
	{
		get { return this.noteSign; }
		set { this.noteSign = value; }
	}

	public Vector3 PathFindCorrection
	{
		get { return this.pathFindCorrection; }
		set { this.pathFindCorrection = value; }
	}

	public int TargetTileIndex
	{
		get { return this.targetTileIndex; }
		set { this.targetTileIndex = value; }
	}

	public override void Execute(bool priority)
	{
		// These shared fields are written before the switch, so they are recorded even when a case
		// returns early.
		Manager<TutorialManager>.Instance.TutorialInfo.LastSetTargetEntityType = this.TargetEntityType;
		Manager<TutorialManager>.Instance.TutorialInfo.TargetNpcType = this.targetNpcType;
		Manager<TutorialManager>.Instance.TutorialInfo.NoteSign = this.noteSign;
		Manager<TutorialManager>.Instance.TutorialInfo.FindItemID = this.findItemID;
		Manager<TutorialManager>.Instance.TutorialInfo.PathFindCorrection = this.pathFindCorrection;
		Vector3 currentTarget = Vector3.zero;
		switch (this.TargetEntityType)
		{
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.NPC:
				// The loop does not stop at the first match: each NPC of the type overwrites the
				// target, so with several matches the last one enumerated ends up as both target
				// and indicator target.
				foreach (NPC current in Manager<GameManager>.Instance.NPCs.Values)
				{
					if (this.TargetNpcType == current.npcType)
					{
						Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = current;
						Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = current.CachedTransform.position;
						if (this.showIndicator)
						{
							Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(current);
						}
					}
				}
				break;
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.EntityFromPosition:
			{
				// Only world layer 0 is searched. With targetFromPosition (3.7, 5.2) the tile at
				// [3, 5] is read.
				WorldData worldDataFromLayer = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(0);
				ObjectTileData objectTileData =
					worldDataFromLayer.ObjectTileDataLayer[(int)this.targetFromPosition.x, (int)this.targetFromPosition.y];
				if (objectTileData == null)
				{
					// Returning here skips base.Execute, unlike a break.
					return;
				}
				if (objectTileData.EntityObject == null && objectTileData.HoleObject == null)
				{
					Debug.Log("Entity object on this tile = null");
					return;
				}
				// A hole on the tile takes precedence over the entity object, for both the target
				// entity and its position.
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = objectTileData.HoleObject ??
				                                                                     objectTileData.EntityObject;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = objectTileData.HoleObject != null
					? objectTileData.HoleObject.CachedTransform.position
					: objectTileData.EntityObject.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(objectTileData.HoleObject ??
					                                                              objectTileData.EntityObject);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.Position:
			{
				// Builds a world point from the 2D tile position using the ground height at the
				// truncated tile: for (3.7, 5.2) the point is (3.7, height of tile 3,5, 5.2). No
				// entity is targeted.
				currentTarget = new Vector3(this.targetFromPosition.x,
					GridData.GetHeight((int)this.targetFromPosition.x, (int)this.targetFromPosition.y, 0),
					this.targetFromPosition.y);
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = currentTarget;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = null;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(currentTarget);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.PositionFromTileCheck:
			{
				// Same as Position, but the tile is read from TutorialInfo.TileTargets at
				// targetTileIndex.
				currentTarget = new Vector3(Manager<TutorialManager>.Instance.TutorialInfo.TileTargets[targetTileIndex].x,
					GridData.GetHeight((int)Manager<TutorialManager>.Instance.TutorialInfo.TileTargets[targetTileIndex].x,
						(int)Manager<TutorialManager>.Instance.TutorialInfo.TileTargets[targetTileIndex].y, 0),
					Manager<TutorialManager>.Instance.TutorialInfo.TileTargets[targetTileIndex].y);
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = currentTarget;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = null;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(currentTarget);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.EntityFromTargetPosition:
			{
				WorldData worldDataFromLayer = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(0);
				// The tile is taken from the current target's x and z, so an earlier step must
				// already have set CurrentTarget; the entity found there then replaces it.
				ObjectTileData objectTileData =
					worldDataFromLayer.ObjectTileDataLayer[(int)Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget.x,
						(int)Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget.z];
				if (objectTileData == null)
				{
					return;
				}
				if (objectTileData.EntityObject == null && objectTileData.HoleObject == null)
				{
					Debug.Log("Entity object on this tile = null");
					return;
				}
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = objectTileData.HoleObject ??
				                                                                     objectTileData.EntityObject;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = objectTileData.HoleObject != null
					? objectTileData.HoleObject.CachedTransform.position
					: objectTileData.EntityObject.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(objectTileData.HoleObject ??
					                                                              objectTileData.EntityObject);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.TargetPositionFromLastActionLocation:
				// Only the position is replaced; CurrentTargetEntity keeps its previous value and
				// the indicator is not moved.
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget =
					Manager<TutorialManager>.Instance.TutorialInfo.LastActionLocation;
				break;
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.LastDroppedFruit:
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity =
					Manager<TutorialManager>.Instance.LastDroppedFruit;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget =
					Manager<TutorialManager>.Instance.LastDroppedFruit.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator
						.SetTarget(Manager<TutorialManager>.Instance.LastDroppedFruit);
				}
				break;
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.LastHole:
				// With no buried hole recorded, the previous target is left unchanged and
				// base.Execute still runs.
				if (Manager<TutorialManager>.Instance.LastBuriedHole == null)
				{
					break;
				}
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = Manager<TutorialManager>.Instance.LastBuriedHole;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget =
					Manager<TutorialManager>.Instance.LastBuriedHole.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(Manager<TutorialManager>.Instance.LastBuriedHole);
				}
				break;
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.FindItemWithID:
			{
				// Picks the item with FindItemID that is closest to the player's current position.
				Entity entity = Manager<GameManager>.Instance.ItemSystem.FindClosestObject(this.FindItemID,
					Manager<GameManager>.Instance.Player.CachedTransform.position);
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = entity;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = entity.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(entity);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.FindPlantWithID:
			{
				// Same search as FindItemWithID, but over plants.
				Entity entity = Manager<GameManager>.Instance.PlantSystem.FindClosestObject(this.FindItemID,
					Manager<GameManager>.Instance.Player.CachedTransform.position);
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = entity;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = entity.CachedTransform.position;
				if (this.showIndicator)
				{
					Manager<TutorialManager>.Instance.TutorialIndicator.SetTarget(entity);
				}
				break;
			}
			case TutorialStepPartSetTargetEntity.TargetEntityTypes.Structure:
			{
				// With noteSign set, the structure's NoteSign entity becomes the target instead of
				// the structure itself. This case never moves the indicator.
				Entity entity = this.noteSign
					? Manager<GameManager>.Instance.StructureSystem.Objects.Find((Structure s) => s.ID == this.findItemID).NoteSign
					: Manager<GameManager>.Instance.StructureSystem.Objects.Find((Structure s) => s.ID == this.findItemID);
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = entity;
				Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = entity.CachedTransform.position;
				break;
			}
		}
		// Reached after every case that breaks; the early returns above skip it.
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		// Stops the indicator following whatever this part aimed it at, before the base cleanup
		// runs.
		Manager<TutorialManager>.Instance.TutorialIndicator.StopFollowing();
		base.CleanupPart();
	}
}
