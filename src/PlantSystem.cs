using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// System to handle the tree and plant objects and its attributes. Also transfer data for trees and plants
/// </summary>
public class PlantSystem : ObjectSystem<Plant>
{
    /// <summary>
    /// Filled from resource templates, not from spawned plants; one list per category.
    /// </summary>
    Dictionary<PlantData.Categories, List<Plant>> categories = new Dictionary<PlantData.Categories, List<Plant>>();
    Dictionary<string, string> startingFruit = new Dictionary<string, string>();

    Hashtable startingFruitData = new Hashtable();
    ArrayList ploughedList = new ArrayList();

    public Dictionary<PlantData.Categories, List<Plant>> Categories {get { return categories; }}

    public int FruitCount
    {
        get
        {
            int fruitCount = 0;

            // Sums PossibleFruitCount over tree templates, not over trees in the world.
            categories[PlantData.Categories.Tree].HandleAction(t => fruitCount += t.LastStage.TreeData.PossibleFruitCount);

            return fruitCount;
        }
    }

    public Dictionary<string, string> StartingFruit {get { return startingFruit; }}

    #region Methods
    #region InteractionMethods
    /// <summary>
    /// Initialize the plantsystem with the specified plant resources.
    /// </summary>
    /// <param name="_resources">plants</param>
    public override void Initialize(ObjectResources<Plant> _resources)
    {
        base.Initialize(_resources);
        // Both fills need the resources from base.Initialize; calling Initialize twice throws on
        // the duplicate keys.
        FillPlants();
        FillStartingFruit();
    }

    public void HandleInactivity()
    {
        if(!TimeData.IsToday(HandleData.LastLoadDate))
        {
            // Ten weeds per day away, capped at 15 (Max is a cap here); for example 3 days gives
            // 30, cut to 15.
            int weedToGrow = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * Constants.RANDOM_WEED_PER_DAY;
            // The total weed count also stays under 40.
            CreateRandomPlants(weedToGrow.Max(Constants.MAX_RANDOM_WEED_SPAWNED), PlantData.Categories.Weed, Constants.MAX_RANDOM_WEED_AVAILABLE, new string[1] { "WEED" });
        }
    }
    /// <summary>
    /// Fills the plants array from the object holder with all the plants avaialble.
    /// </summary>
    public void FillPlants()
    {
        List<Plant> _list = new List<Plant>();
        foreach(KeyValuePair<string, ObjectResourceData<Plant>> data in resources.Objects)
            _list.Add(data.Value.Component);

        foreach(PlantData.Categories category in System.Enum.GetValues(typeof(PlantData.Categories)))
            categories.Add(category, _list.FindAll(o => o.Data.Category == category));
    }

    /// <summary>
    /// Fills the starting fruit
    /// </summary>
    public void FillStartingFruit()
    {
        // Each tree type gets a random starting fruit; this throws if a tree ID repeats.
        categories[PlantData.Categories.Tree].ForEach(t => startingFruit.Add(t.Data.ID, t.LastStage.TreeData.RandomFruit));
        // MAPLETREE is always given APPLE, replacing its random choice.
        startingFruit["MAPLETREE"] = "APPLE";
    }

    /// <summary>
    /// Gets the plant categories with matching condition.
    /// </summary>
    public List<PlantData.Categories> GetCategories(System.Predicate<Plant> match, List<PlantData.Categories> checkList = null)
    {
        List<PlantData.Categories> availableCategories = new List<PlantData.Categories>();
        // A null or empty checkList means every category.
        if(checkList.IsEmpty()) checkList = new List<PlantData.Categories>(categories.Keys);

        foreach(PlantData.Categories category in checkList)
        {
            if(match == null || categories[category].Find(match) != null)
                availableCategories.Add(category);
        }

        return availableCategories;
    }
    
    /// <summary>
    /// Gets the plant categories in a dictionary with their respective plant amount
    /// </summary>
    public Dictionary<PlantData.Categories, int> GetCategories(List<PlantData.Categories> checkList = null)
    {
        Dictionary<PlantData.Categories, int> availableCategories = new Dictionary<PlantData.Categories, int>();
        if(checkList.IsEmpty()) checkList = new List<PlantData.Categories>(categories.Keys);

        foreach(PlantData.Categories category in checkList)
        {
            // Counts only grown, destroyable spawned plants; categories with none are left out.
            List<Plant> _plants = objects.FindAll(p => p.Data.Category == category && p.FullGrown && p.IsDestroyable);
            if(_plants.IsFilled()) availableCategories.Add(category, _plants.Count);
        }

        return availableCategories;
    }

    /// <summary>
    /// Gets the plants with matching condition.
    /// </summary>
    public List<Plant> GetPlants(System.Predicate<Plant> match, List<PlantData.Categories> checkList = null)
    {
        List<Plant> plants = new List<Plant>();
        if(checkList.IsEmpty()) checkList = new List<PlantData.Categories>(categories.Keys);

        foreach(PlantData.Categories category in checkList)
            plants.AddRange(match != null ? categories[category].FindAll(match) : categories[category]);

        return plants;
    }

    /// <summary>
    /// Gets the plants in a dictionary with their respective plant amount
    /// </summary>
    public Dictionary<string, int> GetPlants(List<PlantData.Categories> checkList = null)
    {
        Dictionary<string, int> availablePlants = new Dictionary<string, int>();
        if(checkList.IsEmpty()) checkList = new List<PlantData.Categories>(categories.Keys);

        foreach(PlantData.Categories category in checkList)
        {
            foreach(Plant plant in objects.FindAll(p => p.Data.Category == category && p.FullGrown && p.IsDestroyable))
            {
                if(availablePlants.ContainsKey(plant.ID))
                    availablePlants[plant.ID]++;
                else
                    availablePlants.Add(plant.ID, 1);
            }
        }

        return availablePlants;
    }
    #endregion

    public override void NewGame()
    {
        base.NewGame();
        // Weeds are seeded only for a save that does not exist yet and only when the intro
        // tutorial is off.
        if(!HandleData.HasKey(HandleData.ActiveSaveId) && Manager<TutorialManager>.Instance.IntroTutorial == false)
            CreateRandomPlants(100, PlantData.Categories.Weed, Constants.MAX_RANDOM_WEED_AVAILABLE, new string[1] { "WEED" });
    }

    /// <summary>
    /// Creates random plants of a catagory
    /// </summary>
    /// <param name="count">amount of plants to create</param>
    /// <param name="category">category of the plants to create</param>
    /// <param name="maxObjectsAvailable">max possible amount of the category type</param>
    public void CreateRandomPlants(int count, PlantData.Categories category, int maxObjectsAvailable, params string[] ids)
    {
        // Always spawns on layer 0.
        CreateObjects(count, "SpawnPlant", 0, p => p.Data.Category == category, maxObjectsAvailable, ids);
    }

    /// <summary>
    /// Creates a random plant.
    /// </summary>
    /// <param name="x">x position</param>
    /// <param name="y">y position</param>
    public void CreateRandomPlant(int x, int y, params string[] ids)
    {
        // Throws on an empty ids array.
        CreatePlant(ids[Random.Range(0, ids.Length)], x, y, 0);
    }

    /// <summary>
    /// Creates the plant.
    /// </summary>
    /// <returns>The plant.</returns>
    /// <param name="id">Plant ID.</param>
    /// <param name="x">x position</param>
    /// <param name="y">y position</param>
    /// <param name="fromData">if set to <c>true</c> from data.</param>
    /// <param name="growthIndex">growth index</param>
    public GameObject CreatePlant(string id, int x, int y, int layer = 0, bool fromData = false, int growthIndex = 0)
    {
        GameObject _object = CreateObject(id, x, y, layer, fromData);
        if(_object == null) return null;

        objects.Last().GrowthIndex = growthIndex;
        // Plants loaded from save keep their stored state; new ones are updated once.
        if(!fromData) objects.Last().UpdatePlant(false);

        return _object;
    }
    #region SetData
    /// <summary>
    /// Sets the save data of the class of the manager without attaching it to a predefined variable.<p/>Example:<br/>
    /// saveData = savedata["managerclassname"]<br/>
    /// Don't use this if you want to get some data from this manager manually instead use it altogether.
    /// </summary>
    protected override void SetData()
    {
        // Loaded values overwrite the random starting fruit chosen at Initialize.
        startingFruitData = saveData.GetHashtable("StartingFruit");
        foreach(DictionaryEntry fruitData in startingFruitData)
            startingFruit.Set(fruitData.Key.ToString(), fruitData.Value.ToString());
        
        SetPloughedList(HashtableExtensions.GetArrayList(saveData, "Ploughed"));
        
        // Runs after the ploughed flags are restored, so plants are created on tiles whose
        // ploughed state is already set.
        base.SetData();
    }
    #endregion

    #region GetData
    /// <summary>
    /// Gets the save data and saves this class with added data.<p/>Example:<br/>
    /// data.Add(className, saveData);<br/>
    /// Don't use this if you want to store some data to this data manually instead use it altogether.
    /// </summary>
    /// <param name="data">data to save to</param>
    public override void GetData(Hashtable data)
    {
        // startingFruitData is kept from loading, so old keys stay unless they are overwritten.
        foreach(KeyValuePair<string, string> entry in startingFruit)
            startingFruitData.Set(entry.Key, entry.Value);

        saveData.Set("StartingFruit", startingFruitData);
        saveData.Set("Ploughed", GetPloughedList());

        base.GetData(data);
    }
    
    void SetPloughedList(ArrayList _ploughedList)
    {
        ploughedList = _ploughedList;

        if(ploughedList.IsFilled())
        {
            foreach(object entry in ploughedList)
            {
                Hashtable ploughedData = entry.ToHashtable();
                // Ploughed tiles are always restored on layer 0.
                Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(0).FarmDataLayer[HandleData.StringToInt(0, ploughedData.Get("X")), HandleData.StringToInt(0, ploughedData.Get("Y"))].Ploughed = true;
            }
        }
    }

    ArrayList GetPloughedList()
    {
        ploughedList.Clear();

        // Only ploughed tiles without a crop are stored; tiles with crops are restored through
        // their plants.
        List<FarmData> ploughedFarmData = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(0).FarmData.FindAll(f => f.Ploughed && f.Crop == null);

        for(int i = 0; i < ploughedFarmData.Count; i++)
            ploughedList.Set(i, ploughedFarmData[i].GetData());

        return ploughedList;
    }
    #endregion
    #endregion
}
