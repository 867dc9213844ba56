/*
 * Keeps one tile's farming state: whether it is ploughed, its crop, and a ground object shown
 * while ploughed. CreateCrop spawns and assigns a plant, and Reset clears it. Check picks how a
 * crop advances: an instant-evolving sapling animates at once, a crop without match-three evolves
 * alone, and any other crop searches the shared FarmDataLayer for a connected group of equal
 * crops. UpdateNeighbours makes each matching neighbour redo that search with this crop left out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarmData : SavableHashtable
{
	#region Variables

	bool ploughed = false;
	Plant crop = default(Plant);
    GameObject rakeGround = default(GameObject);

    int[] position = new int[2];

    /// <summary>
    /// A group needs minNeighbours plants, this one included, and each extra plant lowers the
    /// growth factor by exceedFactor.
    /// </summary>
    int minNeighbours = 3;
    float exceedFactor = 0.1f;

	#endregion
	#region Class

    /// <summary>
    /// The ground object starts hidden at the tile, with y used as the world z.
    /// </summary>
    public FarmData(int x, int y)
    {
        position[0] = x;
        position[1] = y;

		rakeGround = Object.Instantiate<GameObject>(GameResources.GetGameObject("RAKEGROUND"));
        rakeGround.GetComponent<MeshFilter>().sharedMesh = Manager<ThemeEventManager>.Instance.GetMesh(rakeGround.GetComponent<MeshFilter>().sharedMesh);
        rakeGround.transform.position = new Vector3(x, 0.51f, y);
		rakeGround.name = "RAKE_GROUND [" + x + "," + y + "]";
        rakeGround.SetActive(false);
    }
    /// <summary>
    /// Setting true shows the ground object, but false only clears the flag and leaves the object
    /// shown.
    /// </summary>
    public bool Ploughed
    {
        set
        {
            ploughed = value;
            
            if (ploughed && !rakeGround.activeInHierarchy)
            {
                rakeGround.SetActive(ploughed);
            }
        }
        get{ return ploughed; }
    }
	/// <summary>
	/// A plant ploughs the tile and shows the ground object, while null unploughs it and hides the
	/// object.
	/// </summary>
	public Plant Crop
	{
		set
		{
			crop = value;
            ploughed = crop != null;
            
            rakeGround.SetActive(ploughed);
		}
		get{ return crop; }
    }
    public GameObject RakeGround
	{
		get{ return rakeGround; }
	}

	public Plant CreateCrop(string id, int x, int y, int evolves)
	{
		GameObject plant = Manager<GameManager>.Instance.PlantSystem.CreatePlant(id, x, y, 0, false);

		if(plant == null)
		{
			return null; 
		}

		// Relies on CreatePlant appending the new plant last; if CreatePlant fails, the tile is
		// left as it was.
		Plant cropPlant = Manager<GameManager>.Instance.PlantSystem.Objects.Last();

		for(int i = 0; i < evolves; i ++)
		{
			cropPlant.Evolve();
		}

		GameResources.InitAnimation("gui_scalewobble", AnimateObject.AnimationMode.DestroyAnimation, cropPlant.gameObject, Vector3.zero, 0, null);

        Ploughed = true;
        Crop = cropPlant;
		
		return cropPlant;
    }

    public void Reset()
    {
        if (crop != null)
        {
            crop.FloaterData.Remove("WATERDROP");
        }

        crop = null;
        ploughed = false;
        rakeGround.SetActive(false);
    }

    public void Check()
    {
        // special type which gets evolved instantly when watered
        if(crop.CurrentStage.GrowthState == PlantStageData.GrowthStates.Sapling && crop.CurrentStage.InstantEvolveSapling)
        {
            GameResources.InitAnimation(new string[]{ "crop_stageend", "crop_nextstage" }, AnimateObject.AnimationMode.EvolvePlant, crop.gameObject, Vector3.zero, 0, null);
        }
        // normal plant, no combo stuff but a possible message instantly
        else if (!crop.CurrentStage.CropData.MatchThreeEnabled)
        {
            crop.StartEvolving(1, crop);
        }
        // normal plant, wait a bit and then check if theres other plants
        else
        {
            CheckNeighbours();
        }
    }

    /// <summary>
    /// Depth-first flood fill: the closed set holds the plants already reached, and the open set
    /// holds those whose neighbours are still unchecked, taken from its end. Each plant enters once
    /// and origin never does, which splits a group at that plant.
    /// </summary>
    public void CheckNeighbours(Plant origin = null)
    {
        // closed set
        List<Plant> closedSet = new List<Plant>{ crop };

        // open set
        List<Plant> openSet = new List<Plant>{ crop };

        // while open set has entries
        while (openSet.IsFilled())
        {
			// store "current item" as last element of open list
			Plant current = openSet.Last();

			// go through the neighbours of this element
			for (int i = 0; i < 4; i ++)
			{
				Plant neighbour = GetNeighbour(current, i);

				// in case there is one
				if (neighbour != null && neighbour != origin && !closedSet.Contains(neighbour))
				{
					// add to closed set
					closedSet.Add(neighbour);

					// remember to check its neighbours, too
					openSet.Add(neighbour);
				}

				neighbour = null;
			}
		
			// finally remove it from the open list
			openSet.Remove(current);

			current = null;
		}

        // enough matching plants found
        if (closedSet.Count >= minNeighbours)
        {
            // count exceeding indexes
            int exceedingIndexes = closedSet.Count - minNeighbours;

            // create exceed factor for growth
            float growthFactor = exceedingIndexes > 0 ? 1 - (exceedingIndexes * exceedFactor) : 1;

            // closedSet[0] is this tile's crop, and it starts evolving for the whole group.
            // Example: 5 plants are 2 over the minimum of 3, so the factor is 1 - 2 * 0.1 = 0.8;
            // exactly 3 plants give 1.
            closedSet[0].StartEvolving(growthFactor, closedSet.ToArray());
        }

        openSet.Clear();
        closedSet.Clear();

        openSet = null;
        closedSet = null;
    }

    /// <summary>
    /// Each neighbour searches again with this crop as origin, so it finds any group that forms
    /// without this plant.
    /// </summary>
    public void UpdateNeighbours()
    {
        Plant crop = Crop;

        for (int j = 0; j < 4; j++)
        {
            Plant neighbour = GetNeighbour(crop, j);

            if (neighbour != null)
            {
                Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[neighbour.DataPositionX, neighbour.DataPositionZ].CheckNeighbours(crop);
            }

            neighbour = null;
        }

        crop = null;
    }

    /// <summary>
    /// Directions 0 to 3 step x-1, z-1, x+1 and z+1. A match needs a watered crop with no game
    /// event and the same ID and growth index as this tile's own crop, not those of the source
    /// plant.
    /// </summary>
    Plant GetNeighbour(Plant source, int direction)
    {
        int x = source.DataPositionX;
        int z = source.DataPositionZ;

        switch (direction)
        {
            case 0: x--; break;
            case 1: z--; break;
            case 2: x++; break;
            case 3: z++; break;
        }

        FarmData farmData = Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[x, z];

        if (farmData != null)
        {
            Plant crop = farmData.Crop;

            if (crop != null && crop.GameEvent == null && crop.ReceivedWater && crop.Data.ID == this.crop.Data.ID && crop.GrowthIndex == this.crop.GrowthIndex)
            {
                return crop;
            }
        }

        return null;
    }

    /// <summary>
    /// A coordinate of 0 writes no key.
    /// </summary>
    public override Hashtable GetData()
    {
        if (position[0] > 0)
        {
            saveData.Set("X", position[0]);
        }
        if (position[1] > 0)
        {
            saveData.Set("Y", position[1]);
        }

        return base.GetData();
    }

	#endregion
}
