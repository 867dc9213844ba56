using UnityEngine;
using System.Collections;

/// <summary>
/// A plant, crop or tree in the world. It grows through the stages of its PlantData: watering it
/// starts an evolve time event, and the event (or an instant evolve) moves it one stage on. Grown
/// trees carry a FruitTree that spawns fruit to shake off.
/// </summary>
public class Plant : Entity
{
	[SerializeField]
	private PlantData data = new PlantData();

	private int growthIndex;
	private int waterReceived;
	private bool receivedWater;
	private FruitTree fruitTree;

	#region Properties
	public PlantData Data { get { return data; } }

	/// <summary>
	/// The stage the plant has grown to.
	/// </summary>
	public int GrowthIndex
	{
		get { return growthIndex; }
		set { growthIndex = Mathf.Clamp(value, 0, data.Stages.Count - 1); }
	}

	public PlantStageData CurrentStage { get { return data.Stages[growthIndex]; } }
	public PlantStageData LastStage { get { return data.Stages.Last(); } }
	public bool FullGrown { get { return growthIndex >= data.Stages.Count - 1; } }

	/// <summary>
	/// Water given in the current stage; ReceivedWater turns true once it reaches WaterRequired.
	/// </summary>
	public int WaterReceived { get { return waterReceived; } set { waterReceived = value; } }
	public bool ReceivedWater { get { return receivedWater; } set { receivedWater = value; } }

	/// <summary>
	/// The fruit of a tree; null for other plants.
	/// </summary>
	public FruitTree FruitTree { get { return fruitTree; } }

	/// <summary>
	/// The item this plant belongs to (its seed, fruit or harvest), if there is one.
	/// </summary>
	public Item ResourceItem
	{
		get
		{
			ItemResources resources = (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources;
			Item resourceItem = resources.GetItem(data.ItemID);
			return resourceItem != null ? resourceItem : resources.GetItem(LastStage.ResourceID);
		}
	}

	public bool RemovedByDigging { get { return data.Category == PlantData.Categories.TreeStump; } }
	public bool IsDestroyable { get { return CurrentStage.EntityProperty == Properties.Destroy; } }
	public bool IsEvolvable { get { return data.Stages.Count > 1; } }
	public bool IsPurchasable { get { return ResourceItem != null && ResourceItem.Data.IsPurchasable(false, true, true, false); } }

	public string LocalizedDisplayName
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "DisplayNames", ID, data.DisplayName); }
	}

	public string LocalizedDisplayNamePlural
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "DisplayNamesPlural", ID, data.DisplayNamePlural); }
	}

	/// <summary>
	/// A stage that still wants water before it can grow on, or a grown tree without fruit.
	/// </summary>
	private bool NeedsWater
	{
		get
		{
			return !receivedWater && gameEvent == null && CurrentStage.WaterRequired > 0 && (!FullGrown || (fruitTree != null && !fruitTree.HasFruit));
		}
	}
	#endregion

	#region Overrides
	public override string GetID()
	{
		return data.ID;
	}

	public override string GetPath()
	{
		return data.Category.ToString();
	}

	public override string GetLocalizedPath()
	{
		if (string.IsNullOrEmpty(localizedPath))
		{
			localizedPath = string.Format("Objects/Plants/{0}", Path);
		}
		return localizedPath;
	}

	public override float GetFloaterOffset()
	{
		return CurrentStage.FloaterOffset;
	}

	protected override void Awake()
	{
		type = Types.Plant;
		plant = this;
		data.Initialize();

		if (data.Category == PlantData.Categories.Tree)
		{
			fruitTree = new FruitTree(this);
		}

		base.Awake();
	}

	public override void Initialize(bool fromData = false, bool storeObject = false)
	{
		base.Initialize(fromData, storeObject);

		growthIndex = 0;
		waterReceived = 0;
		receivedWater = false;
		property = CurrentStage.EntityProperty;
	}

	public override void RemoveObject(bool destroy = false, bool updateObjective = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		if (floaterData != null)
		{
			floaterData.Remove("WATERDROP", true);
		}

		if (fruitTree != null)
		{
			fruitTree.Clear();
		}

		Manager<GameManager>.Instance.PlantSystem.RemoveObject(this, destroy, particleID, particleOffset);

		if (updateObjective)
		{
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Destroy, Objective.UpdateTypes.Add, this);
		}
	}
	#endregion

	#region Growth
	/// <summary>
	/// Shows the current stage: its mesh, its interaction and the water floater when it needs
	/// water.
	/// </summary>
	public void UpdatePlant(bool evolved)
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter != null && CurrentStage.GrowthMesh != null)
		{
			meshFilter.sharedMesh = CurrentStage.GrowthMesh;
		}

		if (fruitTree != null && FullGrown)
		{
			fruitTree.UpdateTree();
		}

		property = fruitTree != null && FullGrown ? (fruitTree.HasFruit ? Properties.Shake : Properties.None) : CurrentStage.EntityProperty;
		inactive = fruitTree != null && FullGrown && !fruitTree.HasFruit;

		if (NeedsWater)
		{
			FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "WATERDROP", ButtonFloater.ButtonFloaterTypes.Action, false, false);
		}
		else
		{
			FloaterData.Remove("WATERDROP", true);
		}

		if (evolved)
		{
			Manager<GameManager>.Instance.Player.UpdateInteraction();
		}
	}

	/// <summary>
	/// Grows the plant one stage; the water of the old stage is used up. A crop or flower grown to
	/// its last stage counts its type for the achievement.
	/// </summary>
	public void Evolve()
	{
		if (FullGrown)
		{
			return;
		}

		growthIndex++;
		waterReceived = 0;
		receivedWater = false;
		gameEvent = null;
		gameEventID = string.Empty;
		eventCreator = false;

		UpdatePlant(true);

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Evolve, Objective.UpdateTypes.Add, this);
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.EvolvePlant, this);

		if (FullGrown && data.Category == PlantData.Categories.Crop)
		{
			Manager<AchievementsManager>.Instance.HandleCropGrown(data.ID, false);
		}
		else if (FullGrown && data.Category == PlantData.Categories.Flower)
		{
			Manager<AchievementsManager>.Instance.HandleFlowerGrown(data.ID, false);
		}
	}

	/// <summary>
	/// Starts the evolve time event for the given plants (the first one owns it); its duration is
	/// this stage's evolve time scaled by growthFactor.
	/// </summary>
	public TimeEvent StartEvolving(float growthFactor, params Plant[] plants)
	{
		if (plants == null || plants.Length == 0)
		{
			plants = new Plant[] { this };
		}

		int duration = Mathf.RoundToInt(CurrentStage.SecondsToEvolve * growthFactor);
		TimeEvent timeEvent = Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, duration, TimeEvent.TimeEventTypes.Evolve, string.Empty, plants);
		LinkEvent(timeEvent, plants);

		return timeEvent;
	}

	/// <summary>
	/// Starts the time event after which a watered, grown tree bears fruit.
	/// </summary>
	public TimeEvent StartSpawning()
	{
		TimeEvent timeEvent = Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, CurrentStage.SecondsToEvolve, TimeEvent.TimeEventTypes.SpawnFruit, string.Empty, this);
		LinkEvent(timeEvent, this);

		return timeEvent;
	}

	/// <summary>
	/// Lets a grown tree bear its fruit, ready to be shaken off.
	/// </summary>
	public void SpawnFruit()
	{
		if (fruitTree == null)
		{
			return;
		}

		fruitTree.Spawn();
		gameEvent = null;
		gameEventID = string.Empty;
		eventCreator = false;
		UpdatePlant(true);
	}

	private void LinkEvent(TimeEvent timeEvent, params Plant[] plants)
	{
		if (timeEvent == null)
		{
			return;
		}

		for (int i = 0; i < plants.Length; i++)
		{
			plants[i].GameEvent = timeEvent;
			plants[i].GameEventID = timeEvent.ID;
			plants[i].EventCreator = i == 0;
			plants[i].FloaterData.Remove("WATERDROP", true);
		}
	}
	#endregion

	#region Save data
	protected override void SetData()
	{
		base.SetData();

		GrowthIndex = HandleData.StringToInt(0, saveData.Get("GrowthIndex"));
		waterReceived = HandleData.StringToInt(0, saveData.Get("WaterReceived"));
		receivedWater = HandleData.StringToBool(false, saveData.Get("ReceivedWater"));
		gameEventID = saveData.Get("EventID");
		eventCreator = HandleData.StringToBool(false, saveData.Get("EventCreator"));

		if (fruitTree != null)
		{
			fruitTree.SetData(saveData);
		}

		// A crop goes back onto its farm cell.
		if (world3D != null && world3D.WorldData.IsValid(DataPositionX, DataPositionZ) && world3D.WorldData.FarmDataLayer[DataPositionX, DataPositionZ] != null)
		{
			world3D.WorldData.FarmDataLayer[DataPositionX, DataPositionZ].Crop = this;
		}

		UpdatePlant(false);
	}

	public override void AddSpecificData()
	{
		base.AddSpecificData();

		saveData.SetIf("GrowthIndex", growthIndex, growthIndex > 0);
		saveData.SetIf("WaterReceived", waterReceived, waterReceived > 0);
		saveData.SetIf("ReceivedWater", receivedWater, receivedWater);
		saveData.SetIf("EventCreator", eventCreator, gameEvent != null);
		saveData.SetIf("EventID", gameEventID, gameEvent != null);

		if (fruitTree != null)
		{
			fruitTree.GetData(saveData);
		}
	}
	#endregion
}
