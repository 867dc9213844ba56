/*
 * Holds the serialized setup of a buildable structure and of each of its upgrade stages.
 * StructureData keeps identity, world, unlock requirements and a list of StructureStageData, and
 * SelectedStageIndex chooses the stage that SelectedStage returns. Each stage carries prefabs,
 * which its child properties instantiate lazily and cache. A stage also holds its upgrade cost,
 * its upgrade time and a list of ObjectData removals. OriginalTransform snapshots a live Transform
 * for restoring later, while TransformData is a serializable copy of position, rotation and scale.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
/// <summary>
/// A base class for various structure related data.
/// </summary>
public class StructureBaseData
{
    #region Initialize

    public StructureBaseData() { }

    #endregion

    #region Functions

    /// <summary>
    /// Empty hooks; StructureData overrides Initialize, and no class here overrides Clear.
    /// </summary>
    public virtual void Initialize() { }
    public virtual void Clear() { }

    #endregion
}

[System.Serializable]
/// <summary>
/// A structure that can be built and upgraded in tiers.
/// </summary>
public class StructureData : StructureBaseData
{
    #region Types

    public enum Types
    {
        Object,
        Building,
        Blockage,
        Bridge,
        VipBarrier,
        Silo,
        Boat,
        SpecialPlot
    }

    public enum States { Static, Upgradable, Unlockable }

    #endregion

    #region Variables

    #region Serialized

    [SerializeField]
    private string id = "STRUCTURE_ID";

    [SerializeField]
    private Types type = Types.Object;

    [SerializeField]
    private States state = States.Static;

    [SerializeField]
    private World3D.Worlds targetWorld;

    [SerializeField]
    private string displayName = string.Empty;

    [SerializeField]
    private bool showNameBanner = false;

    [SerializeField]
    private List<string> requiredUnlockIDs = new List<string>();

    /// <summary>
    /// No setters for these arrays, so callers write into the same three-element arrays in place.
    /// </summary>
    [SerializeField]
    private int[] noteSignData = new int[3];

    [SerializeField]
    private int[] mailboxData = new int[3];

    [SerializeField]
    private GameObject puzzlePrefab = null;

    /// <summary>
    /// Not serialized, so it starts null each session until PuzzleObject creates it.
    /// </summary>
    private Transform puzzleObject = null;

    /// <summary>
    /// Kept apart from stages.Count. The StageCount setter clamps values below 1 to 1 and resizes
    /// stages only when the value differs, so setting 0 on a count of 3 leaves one stage. Editing
    /// stages directly does not update this field.
    /// </summary>
    [SerializeField]
    private int stageCount = 1;

    [SerializeField]
    private List<StructureStageData> stages = new List<StructureStageData>();

    /// <summary>
    /// SelectedStage indexes stages with this value unchecked, so it must stay within 0 to
    /// stages.Count - 1 or the List indexer throws.
    /// </summary>
    [SerializeField]
    private int selectedStageIndex = 0;

    #endregion

    #endregion

    #region Initialize

    public StructureData() { }

    #endregion

    #region Properties

    public string ID { get { return this.id; } set { this.id = value; } }

    public Types Type { get { return this.type; } set { this.type = value; } }

    public States State { get { return this.state; } set { this.state = value; } }

    public World3D.Worlds TargetWorld { get { return this.targetWorld; } set { this.targetWorld = value; } }

    public string DisplayName { get { return this.displayName; } set { this.displayName = value; } }

    public bool ShowNameBanner { get { return this.showNameBanner; } set { this.showNameBanner = value; } }

    public List<string> RequiredUnlockIDs { get { return this.requiredUnlockIDs; } }

    /// <summary>
    /// The getter reads the list's real Count; the setter passes the new count and string.Empty to
    /// the list's Update extension.
    /// </summary>
    public int RequiredUnlockCount { get { return this.requiredUnlockIDs.Count; } set { this.requiredUnlockIDs.Update(string.Empty, value); } }

    public int[] NoteSignData { get { return this.noteSignData; } }

    public int[] MailboxData { get { return this.mailboxData; } }

    public GameObject PuzzlePrefab { get { return this.puzzlePrefab; } set { this.puzzlePrefab = value; } }

    public Transform PuzzleObject
    {
        get
        {
            // Instantiates once and caches; Unity's null check also counts a destroyed instance as
            // null, so it is recreated on next access, and with no prefab null is returned.
            if (this.puzzlePrefab != null && this.puzzleObject == null)
            {
                this.puzzleObject = GameObject.Instantiate(this.puzzlePrefab).transform;
            }

            return this.puzzleObject;
        }
    }

    /// <summary>
    /// The amount of stages within the structure.
    /// </summary>
    public int StageCount { get { return this.stageCount; } set { if (this.stageCount != value)  { this.stageCount = (value < 1 ? 1 : value); this.stages.Update(this.stageCount); } } }

    /// <summary>
    /// Information about each stage within the structure including its conditions, resources needed to upgrade and object model.
    /// </summary>
    public List<StructureStageData> Stages { get { return this.stages; } }

    /// <summary>
    /// The index of the currently selected StructureStage.
    /// </summary>
    public int SelectedStageIndex { get { return this.selectedStageIndex; } set { this.selectedStageIndex = value; } }

    /// <summary>
    /// The data of the currently selected StructureStage.
    /// </summary>
    public StructureStageData SelectedStage { get { return this.stages[this.selectedStageIndex]; } }

    #endregion

    #region Functions

    public override void Initialize()
    {
        // Ensures at least one stage so SelectedStage at the default index 0 has something to
        // return.
        if (stages.IsEmpty())
        {
            stages.Add(new StructureStageData());
        }
    }

    #endregion
}

[System.Serializable]
/// <summary>
/// The stage data of a StructureData.
/// </summary>
public class StructureStageData : StructureBaseData
{
    #region Variables

    #region Serialized

    // Data for removing objects
    [SerializeField]
    private bool removeObjects;

    // Data for structure appearence
    [SerializeField]
    private GameObject structureObject;

    [SerializeField]
    private GameObject structureInProgressObject;

    [SerializeField]
    private GameObject structurePreviewObject;

    [SerializeField]
    private Currency.Types upgradeCurrencyType;

    [SerializeField]
    private int upgradeCost = 1000;

    [SerializeField]
    private bool subscriptionRequired = false;

    // Structure upgrade time settings
    [SerializeField]
    private int minutesToUpgrade = 1;

    [SerializeField]
    private int speedUpsRequired = 0;

    [SerializeField]
    private int pearlsRequired = 0;

    /// <summary>
    /// Runtime instances, not serialized; each is created on first read of its property and reused
    /// after.
    /// </summary>
    private Transform structureChild = null;
    private Transform structureInProgressChild = null;
    private Transform structureCollisionChild = null;

    private OriginalTransform structurePreviewTransform;
    private Transform structurePreview;

    #endregion

    #endregion

    #region Properties

    // Object removal
    public bool RemoveObjects
    {
        get { return this.removeObjects; }
        set { this.removeObjects = value; }
    }

    // Object removal data
    public List<ObjectData> RemovableObjectData { get { return this.removableObjectData; } }

    /// <summary>
    /// Setting the count resizes removableObjectData through its Update extension; the getter reads
    /// the list's real Count.
    /// </summary>
    public int RemoveObjectCount { get { return this.removableObjectData.Count; } set { this.removableObjectData.Update(value); } }

    [SerializeField]
    private List<ObjectData> removableObjectData = new List<ObjectData>();

    public GameObject StructureObject { get { return this.structureObject; } set { this.structureObject = value; } }
    public GameObject StructureInProgressObject { get { return this.structureInProgressObject; } set { this.structureInProgressObject = value; } }
    public GameObject StructurePreviewObject { get { return this.structurePreviewObject; } set { this.structurePreviewObject = value; } }

    // The number of resources each tier holds up until next upgrade
    public int ResourceLimit { get { return this.resourceLimit; } set { this.resourceLimit = value; } }

    [SerializeField]
    private int resourceLimit = 20;

    // The transform of the resource objects
    public TransformData ResourceTransformData { get { return this.resourceTransformData; } set { this.resourceTransformData = value; } }

    [SerializeField]
    private TransformData resourceTransformData = new TransformData();

    // Upgrade particle
    public string UpgradeParticleID { get { return this.upgradeParticleID; } set { this.upgradeParticleID = value; } }

    [SerializeField]
    private string upgradeParticleID = "DUSTPUFFLARGEBUILDING";
    
    // Data for upgrade process
    public string ShortDescription { get { return this.shortDescription; } set { this.shortDescription = value; } }
    public string Description { get { return this.description; } set { this.description = value; } }
    /// <summary>
    /// With pearls inactive, the reported currency is Gems whatever is stored; the stored type
    /// stays for when pearls are active.
    /// </summary>
    public Currency.Types UpgradeCurrencyType { get { return (BuildProfile.Instance.PearlsActive) ? this.upgradeCurrencyType : Currency.Types.Gems; } set { this.upgradeCurrencyType = value; } }
    /// <summary>
    /// With pearls inactive and a stored cost of 4 Pearls, this returns 4 * 250 = 1000 while
    /// UpgradeCurrencyType reports Gems. Any other stored currency keeps its cost unchanged.
    /// </summary>
    public int UpgradeCost { get { return ((!BuildProfile.Instance.PearlsActive && this.upgradeCurrencyType == Currency.Types.Pearls) ? this.upgradeCost * 250 : this.upgradeCost); }  set { this.upgradeCost = value; } }
    public bool SubscriptionRequired { get { return this.subscriptionRequired; } set { this.subscriptionRequired = value; } }
    public int MinutesToUpgrade { get { return this.minutesToUpgrade; } set { this.minutesToUpgrade = value; } }
    /// <summary>
    /// Derived from minutes with no setter; the default 1 minute gives 60 seconds.
    /// </summary>
    public int SecondsToUpgrade { get { return this.minutesToUpgrade * 60; } }
    public int SpeedUpsRequired { get { return this.speedUpsRequired; } set { this.speedUpsRequired = value; } }
    public int PearlsRequired { get { return this.pearlsRequired; } set { this.pearlsRequired = value; } }

    [SerializeField]
    private string shortDescription = string.Empty;

    [SerializeField]
    private string description = string.Empty;

    // Data for structure name banner
    public float FloaterOffset { get { return this.floaterOffset; } set { this.floaterOffset = value; } }

    [SerializeField]
    private float floaterOffset = 1;

    // The original data of the storage object
    public TransformData TransformData { get { return this.transformData; } set { this.transformData = value; } }

    [SerializeField]
    private TransformData transformData = new TransformData();

    // Child objects
    public Transform StructureChild
    {
        get
        {
            if (this.structureObject != null && this.structureChild == null)
            {
                // The serialized reference goes through GameResources.GetGameObject first, and the
                // object it returns is what gets cloned.
                this.structureChild = GameObject.Instantiate<GameObject>(GameResources.GetGameObject(this.structureObject)).transform;
            }

            return this.structureChild;
        }
    }

    public Transform StructureInProgressChild
    {
        get
        {
            if (this.structureInProgressObject != null && this.structureInProgressChild == null)
            {
                this.structureInProgressChild = GameObject.Instantiate<GameObject>(GameResources.GetGameObject(this.structureInProgressObject)).transform;
            }

            return this.structureInProgressChild;
        }
    }

    public Transform StructureCollisionChild
    {
        get
        {
            if (this.structureObject != null && this.structureCollisionChild == null)
            {
                // Built from the same structureObject as StructureChild but cached separately, so
                // the two are distinct instances.
                this.structureCollisionChild = GameObject.Instantiate<GameObject>(GameResources.GetGameObject(this.structureObject)).transform;
            }

            return this.structureCollisionChild;
        }
    }

    public OriginalTransform StructurePreviewTransform { get { return this.structurePreviewTransform; } }
    public Transform StructurePreview
    {
        get
        {
            if (this.structurePreviewObject != null && this.structurePreview == null)
            {
                this.structurePreview = GameObject.Instantiate<GameObject>(GameResources.GetGameObject(this.structurePreviewObject)).transform;
                // Snapshot taken in world space right after instantiation, so
                // StructurePreviewTransform stays null until StructurePreview has been read once,
                // and it matches Restore rather than RestoreLocal.
                this.structurePreviewTransform = new OriginalTransform(this.structurePreview, false);
            }

            return this.structurePreview;
        }
    }

    #endregion
}

/// <summary>
/// A container for the original transform components of an object.
/// </summary>
public class OriginalTransform
{
    private Vector3 position = Vector3.zero;
    private Vector3 eulerAngles = Vector3.zero;
    private Vector3 scale = Vector3.one;

    /// <summary>
    /// Scale always comes from localScale; only position and rotation follow the local flag.
    /// </summary>
    public OriginalTransform(Transform transform, bool local = true)
    {
        this.position = ((local) ? transform.localPosition : transform.position);
        this.eulerAngles = (local) ? transform.localEulerAngles : transform.eulerAngles;
        this.scale = transform.localScale;
    }

    /// <summary>
    /// Writes world position and rotation, matching a snapshot made with local false; RestoreLocal
    /// is the counterpart for local snapshots.
    /// </summary>
    public void Restore(Transform transform)
    {
        transform.position = this.position;
        transform.eulerAngles = this.eulerAngles;
        transform.localScale = this.scale;
    }

    public void RestoreLocal(Transform transform)
    {
        transform.localPosition = this.position;
        transform.localEulerAngles = this.eulerAngles;
        transform.localScale = this.scale;
    }
}

[System.Serializable]
/// <summary>
/// The original data of the storage object.
/// </summary>
public class TransformData
{
    [SerializeField]
    private Vector3 position = Vector3.zero;

    [SerializeField]
    private Vector3 eulerAngles = Vector3.zero;

    [SerializeField]
    private Vector3 scale = Vector3.one;
    
    public TransformData() { }
    /// <summary>
    /// Vector3 is a struct, so the copy shares no state with originalData.
    /// </summary>
    public TransformData(TransformData originalData)
    {
        this.position = originalData.Position;
        this.eulerAngles = originalData.EulerAngles;
        this.scale = originalData.Scale;
    }

    public Vector3 Position { get { return this.position; } set { this.position = value; } }

    public Vector3 EulerAngles { get { return this.eulerAngles; } set { this.eulerAngles = value; } }

    public Vector3 Scale { get { return this.scale; } set { this.scale = value; } }

    /// <summary>
    /// Puts back the same values as the field initializers.
    /// </summary>
    public void Clear()
    {
        this.position = Vector3.zero;
        this.eulerAngles = Vector3.zero;
        // Scale clears to the default of one.
        this.scale = Vector3.one;
    }
}
