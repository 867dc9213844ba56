/*
 * Keeps a population of insect objects on an 80x80 tile grid and provides the catch logic around
 * them. Init blocks unusable tiles, gathers the free ones as spawn tiles and loads insect prefabs
 * keyed by upper-case name. After that, Update tops the active list up to the target count, with
 * crawlers on random off-screen tiles and flyers at attracting flowers. TryCatchZone picks a
 * target in the player's range and facing cone, DestroyInsect removes an insect and counts it as
 * one of the day's attempts, and that count is saved and restored through the hashtable save data.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class InsectSystem : SavableHashtableSystem
{
	// Attributes
	private List<Insect> activeInsects = new List<Insect>();
	private Dictionary<string, GameObject> insectPrefabs = new Dictionary<string, GameObject>();
	private Dictionary<string, Insect> insectComponents = new Dictionary<string, Insect>();
	private int targetInsectCount;
	private int catchAttemptsToday;
	private int caughtInsectsInSession;
	private Insect targetInsect;
	private Insect caughtInsect;
	/// <summary>
	/// True marks a tile where no insect may spawn. It is indexed [x, y], and grid y maps to world
	/// z.
	/// </summary>
	private bool[,] blockedTiles = new bool[80, 80];
	private List<Vector2> spawnTiles = new List<Vector2>();
	/// <summary>
	/// Scratch values reused by the catch-zone searches; they carry nothing between calls.
	/// </summary>
	private float distance;
	private Vector3 relative;
	private float angle;
	private Item caughtInsectItem;
	
	// Properties
	public List<Insect> ActiveInsects
	{
		get {return activeInsects;}	
	}
	
	public int CatchAttemptsToday
	{
		get {return catchAttemptsToday;}	
		set {catchAttemptsToday = value;}
	}
	
	public int CaughtInsectsInSession
	{
		get {return caughtInsectsInSession;}	
	}
	
	public bool[,] BlockedTiles
	{
		get { return blockedTiles; }
	}
	
	public Insect TargetInsect
	{
		get { return targetInsect; }
	}
	
	public Insect CaughtInsect
	{
		get { return caughtInsect; }
		set { caughtInsect = value; }
	}
	
	public Item CaughtInsectItem
	{
		get { return caughtInsectItem; }
	}
	
	/// <summary>
	/// A non-empty spawnTiles list is the only guard, so the setup runs again while the grid has no
	/// free tile. When a save exists for the active id, SetData sets the target count instead.
	/// </summary>
	public void Init()
	{
		// Init already complete
		if (spawnTiles.IsFilled())
		{
			return;	
		}
		
		InitTiles();
		InitResources();

		// Set data
		if (!HandleData.HasKey(HandleData.ActiveSaveId))
		{
			SetTargetInsectCount();
		}
	}
	
	public void SetTargetInsectCount()
	{
		targetInsectCount = Constants.MAX_INSECTS_ACTIVE;
	}
	
	/// <summary>
	/// The first pass fills the whole grid so the second pass can test neighbours. The second pass
	/// also blocks free tiles that have no free four-way neighbour, and since it writes as it
	/// scans, earlier tiles are seen with their updated value. For example, a free tile surrounded
	/// by water becomes blocked and is never added to spawnTiles.
	/// </summary>
	private void InitTiles()
	{
		for (int i = 0; i < 80; ++i)
		{
			for (int j = 0; j < 80; ++j)
			{
				blockedTiles[i, j] = TileIsBlocked(i, j);
			}
		}
		
		for (int i = 0; i < 80; ++i)
		{
			for (int j = 0; j < 80; ++j)
			{
				if (TileIsIsolated(i, j))
				{
					blockedTiles[i, j] = true;
				}
				
				if (!blockedTiles[i, j])
				{
					spawnTiles.Add(new Vector2(i, j));
				}
			}
		}
	}
	
	private void InitResources()
	{
		foreach (Object obj in Resources.LoadAll("Prefabs/Objects/Animals/Insects"))
		{
			AddInsect(obj as GameObject);
		}
	}
	
	/// <summary>
	/// Spawning later looks prefabs up by InsectName.ToString() or by the flower's RandomInsect, so
	/// those must match this upper-case form. Two prefabs whose names differ only in case make Add
	/// throw.
	/// </summary>
	private void AddInsect(GameObject insect)
	{
		string name = insect.name.ToUpper();
		
		insectPrefabs.Add(name, insect);
		insectComponents.Add(name, insect.GetComponent<Insect>());
	}

	private void Update()
	{
		if (spawnTiles.IsEmpty())
		{
			return;	
		}
		
		// Spawn insects
		if (targetInsectCount > 0)
		{
			// Refills every frame to the target; at 99 catch attempts for the day spawning stops.
			// With no free tile off screen GetSpawnPosition may return a tile on screen.
			while(activeInsects.Count < targetInsectCount && catchAttemptsToday < Constants.MAX_INSECTS_ATTEMPTS_PER_DAY)
			{
				SpawnNewInsect();
			}
		}
		
		// Rotate
		if (targetInsect != null)
		{
			Manager<GameManager>.Instance.Player.RotateTowardsPoint(targetInsect.CachedTransform.position, 10f);
		}
	}
	
	/// <summary>
	/// Height is ignored by levelling the position to each insect's y. The first insect in list
	/// order that is not frozen or escaping and is under CATCH_RANGE wins. Vector3.zero stands for
	/// none.
	/// </summary>
	public Vector3 WithinCatchZone(Vector3 position)
	{
		for (int i = 0; i < activeInsects.Count; ++i)
		{
			if (activeInsects[i] != null && !activeInsects[i].Frozen && !activeInsects[i].Escaping)
			{	
				distance = Vector3.Distance(new Vector3(position.x, activeInsects[i].CachedTransform.position.y, position.z), activeInsects[i].CachedTransform.position);
				
				if (distance < Constants.CATCH_RANGE)
				{
					return activeInsects[i].CachedTransform.position;
				}
			}
		}
	
		return Vector3.zero;
	}
	
	/// <summary>
	/// Distance is measured from the player, levelled to the insect's height. Atan2(x, z) gives a
	/// heading from +z, matching eulerAngles.y, and DeltaAngle wraps the difference into -180..180;
	/// for example, facing 350 with the insect at 10 gives 20. For the first insect in range and
	/// cone, the target toggles. With no target set, the insect becomes target and caughtInsect,
	/// gets a new item and a random length within its size range. An existing target is cleared
	/// instead, but the insect is still returned.
	/// </summary>
	public Insect TryCatchZone(Vector3 position, float yAngle)
	{
		for (int i = 0; i < activeInsects.Count; ++i)
		{
			if (activeInsects[i] != null && !activeInsects[i].Frozen)
			{
				distance = Vector3.Distance(new Vector3(Manager<GameManager>.Instance.Player.CachedTransform.position.x, activeInsects[i].CachedTransform.position.y, Manager<GameManager>.Instance.Player.CachedTransform.position.z), activeInsects[i].CachedTransform.position);
			
				// Catch distance
				if (distance < Constants.CATCH_RANGE)
				{ 
					relative = activeInsects[i].CachedTransform.position - Manager<GameManager>.Instance.Player.CachedTransform.position;
            		angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	
					// Within FOV
					if (Mathf.Abs(Mathf.DeltaAngle(Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles.y, angle)) < Constants.CATCH_CONE_ANGLE)
					{
						// Set target insect
						if (targetInsect == null)
						{
							targetInsect = activeInsects[i];
							caughtInsect = activeInsects[i];
							caughtInsectItem = Manager<GameManager>.Instance.ItemSystem.CreateObject(targetInsect.InsectName.ToString(), false, false).GetComponent<Item>();
							
							Vector2 sizeRange = caughtInsectItem.CurrentStage.InformationData.CollectableData.SizeRange;
							targetInsect.Length = Random.Range(sizeRange.x, sizeRange.y);
						}
						else
						{
							targetInsect = null;
						}
						
						return activeInsects[i];
					}
				}
			}
		}
		
		targetInsect = null;
		
		return null;
	}
	
	/// <summary>
	/// Every call counts as one attempt today and one catch this session. targetInsect is left
	/// unchanged. The freed place lets Update spawn a replacement unless the daily attempt limit
	/// has been reached.
	/// </summary>
	public void DestroyInsect(Insect insect)
	{
		// Update
		catchAttemptsToday++;
		caughtInsectsInSession++;
		caughtInsect = null;

		// Remove from active insects
		activeInsects.Remove(insect);
		
		// Destroy
		if (insect.gameObject != null)
		{
			Destroy(insect.gameObject);
		}
	}
	
	public void SpawnNewInsect()
	{
		// The integer Random.Range excludes its upper bound, so it returns 0 or 1 and each branch
		// has an even chance.
		if (Random.Range(0, 2) < 1)
		{
			SpawnRandomInsect(Insect.InsectTypes.CRAWLING);
		}
		else
		{
			// With no qualifying flower, a random flying insect spawns on a random tile instead.
			List<Plant> plants = Manager<GameManager>.Instance.PlantSystem.Objects.FindAll(p => p.Data.Category == PlantData.Categories.Flower && p.CurrentStage.FlowerData.AttractedInsects.IsFilled() && p.CurrentStage.FlowerData.CanAttractInsects);
			
			// None available
			if (plants.Count == 0)
			{
				SpawnRandomInsect(Insect.InsectTypes.FLYING);
			}
			else
			{
				Plant plant = plants.RandomEntry();
				// The plant's position is only a starting point. GetSpawnPosition rounds it to the
				// grid and, with the override off, swaps it for a random tile while it is on
				// screen.
				Insect flyingInsect = SpawnInsectByObject(insectPrefabs[plant.CurrentStage.FlowerData.RandomInsect], plant.CachedTransform.position);
	
				// Destination
				SetInsectDestination(flyingInsect, plant);
				
				plant.CurrentStage.FlowerData.CurrentAttractedInsects++;
			}
		}
	}
	
	public Insect SpawnRandomInsect(Insect.InsectTypes type)
	{
		List<Insect> availableInsects = new List<Insect>(insectComponents.Values).FindAll(i => i.InsectType == type);
		return SpawnInsectByObject(insectPrefabs[availableInsects.RandomEntry().InsectName.ToString()]);
	}
	
	public bool SpawnInsectWhileDigging(Vector3 gridPosition)
	{
		// Draws 0 to 79, and four of those values pass, so a dig spawns an insect 5% of the time.
		if (Random.Range(0, 80) <= 3)
		{
			Insect frozenCrawlingInsect = activeInsects.Find(i => i.InsectType == Insect.InsectTypes.CRAWLING && i.Frozen);

			// Use existing insect
			if (frozenCrawlingInsect != null)
			{
				// A reused frozen crawler is placed at the dig spot, rounded to the grid, even if
				// that spot is on screen. A new crawler gets a random off-screen tile and ignores
				// gridPosition.
				frozenCrawlingInsect.Reset(GetSpawnPosition(false, gridPosition, true));
			}
			else // Spawn new
			{
				SpawnRandomInsect(Insect.InsectTypes.CRAWLING);
			}
			
			return true;
		}
		
		return false;
	}
	
	public Insect SpawnInsectByObject(GameObject insectObject, Vector3 spawnLocation = new Vector3(), bool overrideOutOfScreen = false)
	{
		// Instantiate object
		Insect insect = ((GameObject)Instantiate(insectObject)).GetComponent<Insect>();
		
		// Set spawn position
		insect.CachedTransform.position = GetSpawnPosition(insect.IsFlying, spawnLocation, overrideOutOfScreen);
		
		// Set parent
		insect.CachedTransform.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(0).ObjectHolder.transform;
		
		insect.Init();
	
		activeInsects.Add(insect);
		
		return insect;
	}
	
	/// <summary>
	/// Does nothing if either argument is null.
	/// </summary>
	public void SetInsectDestination(Insect insect, Plant destination)
	{
		if (insect != null && destination != null)
		{
			insect.DestinationPlant = destination;
			
			insect.DestinationPosition = destination.CachedTransform.position;
			insect.SetIntervals(destination.Data.GrowthCount);
		}
	}

	/// <summary>
	/// A zero position means pick a random spawn tile. The result is a grid Vector2 whose y holds
	/// world z. Unless overridden, the point is rerolled until it lies outside the viewport,
	/// discarding the given position, trying at most once per spawn tile.
	/// </summary>
	public Vector3 GetSpawnPosition(bool flying, Vector3 spawnPosition = new Vector3(), bool overrideOutOfScreen = false)
	{
		// No position - random position
		if (spawnPosition == new Vector3())
		{
			spawnPosition = spawnTiles.RandomEntry();
		}
		else
		{
			// Rounds to the nearest tile and keeps world z in y; for example, (12.6, 0, 40.2)
			// becomes (13, 40).
			spawnPosition = new Vector2(Mathf.Round(spawnPosition.x), Mathf.Round(spawnPosition.z)); // Round to grid value
		}
			
		// Make sure value is off screen
		int attempts = 0;
		// The on-screen test uses a fixed height of 0.025, not the insect's final height.
		while(!overrideOutOfScreen && attempts < spawnTiles.Count && !OutOfScreen(new Vector3(spawnPosition.x, 0.025f, spawnPosition.y)))
		{
			spawnPosition = spawnTiles.RandomEntry();	
			attempts++;
		}
		
		return new Vector3(spawnPosition.x, Constants.WORLD_GROUND_LEVEL + (flying ? Constants.INSECT_FLYING_OFFSET : Constants.INSECT_CRAWLING_OFFSET), spawnPosition.y);
	}
	
	/// <summary>
	/// Viewport coordinates run from 0 to 1 on each axis inside the camera view, and anything
	/// outside either range is off screen. Depth is not checked.
	/// </summary>
	private bool OutOfScreen(Vector3 _point)
	{	
		Vector3 screenPoint = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(_point);
    	return screenPoint.x < 0 || screenPoint.x > 1 || screenPoint.y < 0 || screenPoint.y > 1;
	}
	
	/// <summary>
	/// Coordinates outside 0..79 count as blocked. Inside the grid, a tile is blocked when it has
	/// no land, getNearWaterTile returns a non-zero result, it is not cliff level 1 and borders a
	/// cliff, or it is black ground at cliff level 1 or below.
	/// </summary>
	public bool TileIsBlocked(int x, int y)
	{
		// Off grid
		if (x < 0 || x > 79 || y < 0 || y > 79)
		{
			return true;	
		}
		
		return Manager<GameManager>.Instance.ExteriorWorldData.GroundLayer[x, y] == WorldData.GroundType.LAND_NONE ||
				Manager<GameManager>.Instance.ExteriorWorldData.getNearWaterTile(x, y) != Vector3.zero ||
				(Manager<GameManager>.Instance.ExteriorWorldData.CliffLayer[Mathf.RoundToInt(x), Mathf.RoundToInt(y)] != 1 && Manager<GameManager>.Instance.ExteriorWorldData.BordersCliff(x, y, true)) ||
				(Manager<GameManager>.Instance.ExteriorWorldData.CliffLayer[x, y] <= 1 && Manager<GameManager>.Instance.ExteriorWorldData.GroundLayer[x, y] == WorldData.GroundType.BLACK);
	}
	
	/// <summary>
	/// Neighbours outside the grid are ignored, so a corner tile is isolated when its two in-grid
	/// neighbours are blocked.
	/// </summary>
	private bool TileIsIsolated(int x, int y)
	{
		if (x > 0 && !blockedTiles[x - 1, y])
		{
			return false;	
		}
		
		if (y > 0 && !blockedTiles[x, y - 1])
		{
			return false;	
		}
		
		if (x < 79 && !blockedTiles[x + 1, y])
		{
			return false;	
		}
		
		if (y < 79 && !blockedTiles[x, y + 1])
		{
			return false;	
		}
		
		return true;
	}
	
	/// <summary>
	/// The saved attempt count is restored only if the last load was today; otherwise the field
	/// keeps its current value. The target count is set in either case.
	/// </summary>
	protected override void SetData()
	{
		// Is today
		if (TimeData.IsToday(HandleData.LastLoadDate))
		{
			catchAttemptsToday = HandleData.StringToInt(0, saveData.Get("CatchAttemptsToday"));
		}

		SetTargetInsectCount();
	}
	
	public override void GetData(Hashtable data)
	{
		// A zero count is not written.
		saveData.SetIf("CatchAttemptsToday", catchAttemptsToday, catchAttemptsToday > 0);
	
		base.GetData(data);
	}
}
