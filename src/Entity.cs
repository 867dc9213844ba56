using UnityEngine;
using System.Collections;

/// <summary>
/// Base of everything placed in the world: items, plants, structures, characters, doors, holes and
/// signs. It knows its world and grid tile, its interaction property and floaters, its hit points,
/// the time event it takes part in, and writes its own save data (ID, tile, layer, rotation plus
/// whatever a subclass adds in AddSpecificData).
/// </summary>
public class Entity : MonoBehaviour
{
	/// <summary>
	/// Which system an entity belongs to; saved as a number by the destroy objectives.
	/// </summary>
	public enum Types
	{
		Entity,
		Item,
		Plant,
		Structure,
		Player,
		NPC
	}

	/// <summary>
	/// Kind of a plain entity; saved as a number by the destroy objectives.
	/// </summary>
	public enum Categories
	{
		None,
		Rock,
		Cobweb,
		NoteSign
	}

	/// <summary>
	/// What interacting with the entity does. The upper-case name is the key of its interaction
	/// floater ("PICKUP", "READ", "DOOR", ...).
	/// </summary>
	public enum Properties
	{
		None,
		PickUp,
		Read,
		Talk,
		Door,
		Harvest,
		Shake,
		Destroy,
		Buy
	}

	/// <summary>
	/// Condition of the entity: Cleanable entities take the cleaning tool, Damageable ones the
	/// damaging tool. Anything past Start counts for the destroy objectives.
	/// </summary>
	public enum States
	{
		Start,
		Cleanable,
		Damageable
	}

	[SerializeField]
	protected string id = string.Empty;

	[SerializeField]
	protected Categories category = Categories.None;

	[SerializeField]
	protected Properties property = Properties.None;

	[SerializeField]
	protected States state = States.Start;

	[SerializeField]
	protected int hitPoints = 1;

	[SerializeField]
	protected bool ignoreDistance;

	[SerializeField]
	protected float floaterOffset = 1f;

	protected Types type = Types.Entity;
	protected Transform cachedTransform;
	protected World3D world3D;
	protected int rotation;
	protected int damageTaken;
	protected bool inactive;
	protected float distanceToPlayer;
	protected string localizedPath = string.Empty;

	protected Entity targetEntity;
	protected Item item;
	protected Plant plant;
	protected Structure structure;
	protected NPC npc;

	protected FloaterData floaterData;
	protected CollisionData collisionData;

	protected GameEvent gameEvent;
	protected string gameEventID = string.Empty;
	protected bool eventCreator;

	protected Hashtable saveData = new Hashtable();

	private Properties overriddenProperty = Properties.None;
	private bool propertyOverridden;

	/// <summary>
	/// Characters do not run Entity.Awake, so their type (and an NPC's talk interaction) is set
	/// here, as is a door's interaction.
	/// </summary>
	public Entity()
	{
		if (this is Player)
		{
			type = Types.Player;
		}
		else if (this is NPC)
		{
			type = Types.NPC;
			property = Properties.Talk;
		}
		else if (this is Door)
		{
			property = Properties.Door;
		}
	}

	#region Properties
	public string ID { get { return GetID(); } }
	public Types Type { get { return type; } }
	public Categories Category { get { return category; } }
	public Properties Property { get { return property; } set { property = value; } }

	/// <summary>
	/// The property as floater key, e.g. "PICKUP".
	/// </summary>
	public string PropertyName { get { return property.ToString().ToUpper(); } }

	public States State { get { return state; } set { state = value; } }
	public string Path { get { return GetPath(); } }
	public string LocalizedPath { get { return GetLocalizedPath(); } }

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	/// <summary>
	/// The world the entity is placed in; null while it is stored in a collection.
	/// </summary>
	public World3D World3D { get { return world3D; } set { world3D = value; } }

	/// <summary>
	/// The layer of the entity's world, 0 (the exterior) when it has none.
	/// </summary>
	public int WorldLayer { get { return world3D != null ? world3D.Layer : 0; } }

	public bool Outside { get { return WorldLayer == 0; } }
	public bool Inside { get { return !Outside; } }

	/// <summary>
	/// Data tile the entity stands on, with the layer offset taken off.
	/// </summary>
	public int DataPositionX { get { return GridData.SanitizeX(CachedTransform.position.x, WorldLayer); } }
	public int DataPositionZ { get { return GridData.SanitizeZ(CachedTransform.position.z, WorldLayer); } }

	public Vector3 CenterPosition { get { return CachedTransform.position; } }

	/// <summary>
	/// Rotation in quarter turns around the y axis.
	/// </summary>
	public int Rotation { get { return rotation; } set { rotation = value; } }

	public int HitPoints { get { return hitPoints; } }
	public int DamageTaken { get { return damageTaken; } set { damageTaken = value; } }

	/// <summary>
	/// An inactive entity offers no interaction.
	/// </summary>
	public bool Inactive { get { return inactive; } set { inactive = value; } }

	public bool Interactable { get { return !inactive && property != Properties.None && gameObject.activeInHierarchy; } }
	public bool IgnoreDistance { get { return ignoreDistance; } }
	public float DistanceToPlayer { get { return distanceToPlayer; } set { distanceToPlayer = value; } }
	public float FloaterOffset { get { return GetFloaterOffset(); } }

	/// <summary>
	/// The entity this one stands for, e.g. the structure of a note sign or mailbox.
	/// </summary>
	public Entity TargetEntity { get { return targetEntity; } set { targetEntity = value; } }

	public Item Item { get { return item; } set { item = value; } }
	public Plant Plant { get { return plant; } }
	public Structure Structure { get { return structure; } }
	public NPC NPC { get { return npc; } }

	public FloaterData FloaterData
	{
		get
		{
			if (floaterData == null)
			{
				floaterData = new FloaterData(this);
			}
			return floaterData;
		}
	}

	/// <summary>
	/// Characters set themselves up without Entity.Awake, so theirs is made on first use.
	/// </summary>
	public CollisionData CollisionData { get { return collisionData ?? (collisionData = new CollisionData(this)); } }

	public GameEvent GameEvent { get { return gameEvent; } set { gameEvent = value; } }
	public string GameEventID { get { return gameEventID; } set { gameEventID = value; } }
	public bool EventCreator { get { return eventCreator; } set { eventCreator = value; } }

	public Hashtable SaveData { get { return saveData; } }
	#endregion

	#region Overridables
	public virtual string GetID()
	{
		return id;
	}

	public virtual string GetPath()
	{
		return category != Categories.None ? category.ToString() : type.ToString();
	}

	public virtual string GetLocalizedPath()
	{
		if (string.IsNullOrEmpty(localizedPath))
		{
			localizedPath = string.Format("Objects/{0}", Path);
		}
		return localizedPath;
	}

	public virtual float GetFloaterOffset()
	{
		return floaterOffset;
	}
	#endregion

	#region Lifecycle
	protected virtual void Awake()
	{
		cachedTransform = transform;
		collisionData = new CollisionData(this);
	}

	/// <summary>
	/// Called by the systems once the entity is created; fromData is set when it comes from save
	/// data and storeObject when it is not placed in a world (stored or on a store counter).
	/// </summary>
	public virtual void Initialize(bool fromData = false, bool storeObject = false)
	{
		inactive = false;
		damageTaken = 0;

		if (storeObject)
		{
			world3D = null;
		}
	}

	/// <summary>
	/// Puts each stage model under the entity, hidden until its stage is shown.
	/// </summary>
	protected void InitializeStageObjects(params Transform[] stageObjects)
	{
		foreach (Transform stageObject in stageObjects)
		{
			InitializeStageObject(stageObject);
		}
	}

	/// <summary>
	/// Puts a stage model under the entity, hidden, with its colliders hooked up.
	/// </summary>
	protected void InitializeStageObject(Transform stageObject)
	{
		if (stageObject == null || stageObject.parent == CachedTransform)
		{
			return;
		}

		stageObject.parent = CachedTransform;
		stageObject.ResetLocal();
		stageObject.gameObject.SetActive(false);

		if (collisionData != null)
		{
			collisionData.UpdateChilds(stageObject);
		}
	}

	/// <summary>
	/// Brings the entity in line with where it was placed: the rotation it was given and its
	/// floaters.
	/// </summary>
	public virtual void UpdateAppearance()
	{
		CachedTransform.eulerAngles = new Vector3(CachedTransform.eulerAngles.x, rotation * 90f, CachedTransform.eulerAngles.z);

		if (floaterData != null)
		{
			floaterData.UpdateFloaterPositions();
		}
	}

	public virtual void Enable()
	{
		gameObject.SetActive(true);
	}

	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Switches the blocking collider on, so characters walk around the entity.
	/// </summary>
	public void EnableCollider()
	{
		if (collisionData != null && collisionData.Collider != null)
		{
			collisionData.Collider.gameObject.SetActive(true);
		}
	}

	public void DisableCollider()
	{
		if (collisionData != null && collisionData.Collider != null)
		{
			collisionData.Collider.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the entity from the system it belongs to; subclasses hand it to their own system.
	/// </summary>
	public virtual void RemoveObject(bool destroy = false, bool updateObjective = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		if (floaterData != null)
		{
			foreach (string floaterID in new System.Collections.Generic.List<string>(floaterData.Floaters.Keys))
			{
				floaterData.Remove(floaterID, true);
			}
		}

		Manager<GameManager>.Instance.EntitySystem.RemoveObject(this, destroy, particleID, particleOffset);

		if (updateObjective)
		{
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Destroy, Objective.UpdateTypes.Add, this);
		}
	}
	#endregion

	#region Interaction
	/// <summary>
	/// Does what the entity's property asks for: read it, talk to it, enter through it, open the
	/// buy menu or start the matching character action on it.
	/// </summary>
	public virtual void Interact(GameObject origin)
	{
		switch (property)
		{
			case Properties.Read:
				Read();
				break;
			case Properties.Talk:
				Talk();
				break;
			case Properties.Door:
				EnterBuilding(origin);
				break;
			case Properties.Buy:
				((BuyItemMenu)Manager<MenuManager>.Instance.Get<Menu>("BuyItemMenu")).UpdateItem(item);
				Manager<MenuManager>.Instance.Set<Menu>("BuyItemMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				break;
			case Properties.PickUp:
				StartAction(origin, Character.Actions.PickingUp);
				break;
			case Properties.Harvest:
				StartAction(origin, Character.Actions.Harvesting);
				break;
			case Properties.Shake:
				StartAction(origin, Character.Actions.Shaking);
				break;
			case Properties.Destroy:
				StartAction(origin, Character.Actions.Destroying);
				break;
		}
	}

	/// <summary>
	/// Ends what Interact started and lasts, such as a conversation.
	/// </summary>
	public virtual void StopInteraction(GameObject origin)
	{
		if (property == Properties.Talk)
		{
			StopTalking();
		}
	}

	private void StartAction(GameObject origin, Character.Actions action)
	{
		Player player = origin != null ? origin.GetComponent<Player>() : null;
		if (player == null)
		{
			player = Manager<GameManager>.Instance.Player;
		}

		player.CharacterActions.StartAction(action, this, false);
	}

	/// <summary>
	/// Reading a linked entity (a note sign or mailbox) reads the entity it stands for.
	/// </summary>
	public virtual void Read()
	{
		if (targetEntity != null && targetEntity != this)
		{
			targetEntity.Read();
		}
	}

	protected virtual void Talk()
	{
		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
	}

	protected virtual void StopTalking()
	{
		Manager<GameManager>.Instance.Player.UpdateInteraction();
	}

	/// <summary>
	/// A door is entered when the player's collider (layer 10) enters its trigger.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider otherCollider)
	{
		if (property == Properties.Door && otherCollider.gameObject.layer == 10)
		{
			EnterBuilding(otherCollider.gameObject);
		}
	}

	/// <summary>
	/// The player leaving the interaction sphere takes the entity out of his colliding entities
	/// and floaters.
	/// </summary>
	protected virtual void OnTriggerExit(Collider otherCollider)
	{
		LeavePlayer(otherCollider.gameObject);
	}

	/// <summary>
	/// Entering through a door: the player is stopped and its indicators cleared; Door adds the
	/// transition itself.
	/// </summary>
	protected virtual void EnterBuilding(GameObject origin = null)
	{
		LeavePlayer(origin);
	}

	/// <summary>
	/// Takes the entity out of the player's colliding entities and floaters when the player (or no
	/// one in particular) is the origin.
	/// </summary>
	private void LeavePlayer(GameObject origin)
	{
		Player player = Manager<GameManager>.Instance.Player;
		if (player != null && (origin == null || origin == player.gameObject))
		{
			player.CollidingEntities.SafelyRemove(this);
			player.UpdateTargetEntities();
		}
	}

	/// <summary>
	/// Hides the interaction while the equipped tool works on this entity (cleaning, damaging,
	/// cutting, watering), and restores it once it no longer does.
	/// </summary>
	public void OverrideProperty()
	{
		bool suppress = IsEquipmentTarget(Manager<GameManager>.Instance.Player.EquipedItem);

		if (suppress && !propertyOverridden)
		{
			overriddenProperty = property;
			property = Properties.None;
			propertyOverridden = true;
		}
		else if (!suppress && propertyOverridden)
		{
			property = overriddenProperty;
			propertyOverridden = false;
		}
	}

	private bool IsEquipmentTarget(Item equipment)
	{
		if (equipment == null || equipment.CurrentStage.EquipmentData == null)
		{
			return false;
		}

		switch (equipment.CurrentStage.EquipmentData.Action)
		{
			case ItemEquipmentData.Actions.Cleaning:
				return state == States.Cleanable;
			case ItemEquipmentData.Actions.Damaging:
				return state == States.Damageable;
			case ItemEquipmentData.Actions.Cutting:
				return plant != null && plant.Data.Category == PlantData.Categories.Tree && plant.FullGrown;
			case ItemEquipmentData.Actions.Watering:
				return plant != null && !plant.ReceivedWater;
		}

		return false;
	}
	#endregion

	#region Save data
	/// <summary>
	/// Applies save data: the rotation here, the rest in the subclass's SetData.
	/// </summary>
	public virtual void SetData(Hashtable data)
	{
		saveData = data;

		rotation = HandleData.StringToInt(rotation, saveData.Get("Rotation"));
		UpdateAppearance();

		SetData();
	}

	protected virtual void SetData()
	{
		damageTaken = HandleData.StringToInt(0, saveData.Get("DamageTaken"));
	}

	/// <summary>
	/// Writes the ID, the tile, layer and rotation (each only when not zero) and the subclass's
	/// own values. An entity with only its ID written is not kept by the systems.
	/// </summary>
	public virtual Hashtable GetData()
	{
		saveData.Set("ID", ID);

		if (world3D != null)
		{
			saveData.SetIf("X", DataPositionX, DataPositionX > 0);
			saveData.SetIf("Y", DataPositionZ, DataPositionZ > 0);
			saveData.SetIf("Layer", WorldLayer, WorldLayer > 0);
		}

		saveData.SetIf("Rotation", rotation, rotation != 0);

		AddSpecificData();

		return saveData;
	}

	/// <summary>
	/// Adds the values a subclass saves on top of the common ones.
	/// </summary>
	public virtual void AddSpecificData()
	{
		saveData.SetIf("DamageTaken", damageTaken, damageTaken > 0);
	}
	#endregion
}
