/*
 * Turns map textures into tile data and then into 3D worlds, and answers lookups by layer or by
 * world. Generate must run before Build. Generate reads the exterior map and each interior map
 * pixel by pixel into WorldData ground, cliff, transition and farm layers. Build then creates one
 * World3D per map, interiors first. Layer 0 is the exterior and layer n is interior n-1. The
 * translator methods cache enum names so that repeated lookups reuse the same string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldSystem : MonoBehaviour
{
    private WorldData exteriorWorldData;
    /// <summary>
    /// Index i lines up with GameResources.InteriorMaps[i] and with interiorWorld3D[i].
    /// </summary>
    private WorldData[] interiorWorldData;

    private World3D exteriorWorld3D;
    private World3D[] interiorWorld3D;

    /// <summary>
    /// Name caches filled on demand by the translator methods. Nothing in this class clears them.
    /// </summary>
    private Dictionary<WorldData.GroundType, string> groundTypeNames = new Dictionary<WorldData.GroundType, string>();
    private Dictionary<WorldData.TransitionType, string> transitionTypeNames = new Dictionary<WorldData.TransitionType, string>();
    private Dictionary<WorldData.TransitionRotation, string> transitionRotationNames = new Dictionary<WorldData.TransitionRotation, string>();
    private Dictionary<WorldData.EdgeType, string> edgeTypeNames = new Dictionary<WorldData.EdgeType, string>();

    #region Properties
    public WorldData ExteriorWorldData
    {
        get { return this.exteriorWorldData; }
    }

    public WorldData[] InteriorWorldData
    {
        get { return this.interiorWorldData; }
    }
    #endregion

    #region Getters
    /// <summary>
    /// Negative layers return null, and a layer above the interior count throws
    /// IndexOutOfRangeException. Example: with two interior maps, layer 2 gives
    /// interiorWorldData[1] and layer 3 throws.
    /// </summary>
    public WorldData GetWorldDataFromLayer(int layer)
    {
        if (layer == 0)
        {
            return this.exteriorWorldData;
        }
        else if (layer > 0)
        {
            return this.interiorWorldData[layer - 1];
        }

        return null;
    }

    /// <summary>
    /// Uses the same layer rule as GetWorldDataFromLayer. Before Build, layer 0 returns null and
    /// positive layers throw, because the interior array has not been allocated yet.
    /// </summary>
    public World3D GetWorld3DFromLayer(int layer)
    {
        if (layer == 0)
        {
            return this.exteriorWorld3D;
        }
        else if (layer > 0)
        {
            return this.interiorWorld3D[layer - 1];
        }

        return null;
    }
    #endregion

    #region Generation
    public void Generate()
    {
        this.exteriorWorldData = this.GenerateFromMap(GameResources.ExteriorMap);
        // Replaces any earlier data. The array length follows InteriorMaps, and Build relies on
        // that when it pairs each data entry with its map.
        interiorWorldData = new WorldData[GameResources.InteriorMaps.Length];
        for (int i = 0; i < GameResources.InteriorMaps.Length; i++)
        {
            this.interiorWorldData[i] = this.GenerateFromMap(GameResources.InteriorMaps[i]);
        }
    }

    /// <summary>
    /// A null map texture yields a WorldData with no cells filled in here.
    /// </summary>
    public WorldData GenerateFromMap(GameResources.WorldMap worldMap)
    {
        WorldData worldData = new WorldData();

        if (worldMap.Map != null)
        {
            // Reads a fixed 80 by 80 block of pixels whatever the texture's size, so every
            // WorldData layer indexed here must hold at least that many cells.
            for (int x = 0; x < 80; ++x)
            {
                for (int y = 0; y < 80; ++y)
                {
                    Color c = worldMap.Map.GetPixel(x, y);
                    
                    // Colors are compared exactly, so a pixel that matches no palette color leaves
                    // its cell as WorldData created it.
                    if (c == Colors.COLOR_MAP_SAND)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.SAND;
                        worldData.AddGroundTypeContained(WorldData.GroundType.SAND);
                    }
                    else if (c == Colors.COLOR_MAP_GRASS)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.GRASS;
                        worldData.AddGroundTypeContained(WorldData.GroundType.GRASS);
                    }
                    else if (c == Colors.COLOR_MAP_DIRT)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.DIRT;
                        worldData.AddGroundTypeContained(WorldData.GroundType.DIRT);
                    }
                    else if (c == Colors.COLOR_MAP_FARM)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.FARM;
                        worldData.AddGroundTypeContained(WorldData.GroundType.FARM);
                    }
                    else if (c == Colors.COLOR_MAP_STONE)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.STONE;
                        worldData.AddGroundTypeContained(WorldData.GroundType.STONE);
                    }
                    else if (c == Colors.COLOR_MAP_FLOOR)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.FLOOR;
                        worldData.AddGroundTypeContained(WorldData.GroundType.FLOOR);
                    }
                    else if (c == Colors.COLOR_MAP_FLOOR_VIP)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.FLOOR_VIP;
                        worldData.AddGroundTypeContained(WorldData.GroundType.FLOOR_VIP);
                    }
                    else if (c == Colors.COLOR_MAP_FLOOR_TRANSITION)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.FLOOR_TRANSITION;
                        worldData.AddGroundTypeContained(WorldData.GroundType.FLOOR_TRANSITION);
                    }
                    else if (c == Colors.COLOR_MAP_BLACK)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.BLACK;
                        worldData.AddGroundTypeContained(WorldData.GroundType.BLACK);
                    }
                    else if (c == Colors.COLOR_MAP_BLACK_CLIFF)
                    {
                        // The cliff and slope colors set the ground type without calling
                        // AddGroundTypeContained. A ground type is recorded as contained only if
                        // at least one plain pixel of that type exists. CliffLayer marks cliffs 1
                        // and slopes 2.
                        worldData.GroundLayer[x, y] = WorldData.GroundType.BLACK;
                        worldData.CliffLayer[x, y] = 1;
                    }
                    else if (c == Colors.COLOR_MAP_BLACK_SLOPE)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.BLACK;
                        worldData.CliffLayer[x, y] = 2;
                    }
                    else if (c == Colors.COLOR_MAP_CLIFF_GRASS)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.GRASS;
                        worldData.CliffLayer[x, y] = 1;
                    }
                    else if (c == Colors.COLOR_MAP_CLIFF_DIRT)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.DIRT;
                        worldData.CliffLayer[x, y] = 1;
                    }
                    else if (c == Colors.COLOR_MAP_CLIFF_STONE)
                    {
                        worldData.GroundLayer[x, y] = WorldData.GroundType.STONE;
                        worldData.CliffLayer[x, y] = 1;
                    }

                    // Transitions lag one column and one row behind the read position, so all
                    // eight neighbours of a cell already have their ground types. Example: cell
                    // (5,7) is processed when (6,8) is read. As a result, cells in column 79 or
                    // row 79 are never processed.
                    if (x > 0 && y > 0)
                    {
                        this.AddTransitions(worldData, x - 1, y - 1);
                    }
                }
            }
        }
        
        return worldData;
    }

    /// <summary>
    /// Gives a cell at most one transition, trying fixed partner grounds: grass checks dirt and
    /// then sand, stone checks grass and then dirt, and farm checks dirt. The second partner is
    /// tried only when the first lookup returns null, not when it returns a transition to some
    /// other ground. A cliff cell that borders non-cliff is skipped entirely.
    /// </summary>
    private void AddTransitions(WorldData worldData, int x, int y)
    {
        if (worldData.IsCliffAt(x, y))
        {
            if (worldData.BordersNonCliff(x, y, true))
            {
                return;
            }
        }
        
        if (worldData.GroundLayer[x, y] == WorldData.GroundType.GRASS)
        {
            GroundTransition groundTransition = worldData.GetGroundTransition(x, y, WorldData.GroundType.DIRT);

            if (groundTransition != null && groundTransition.OtherGroundType == WorldData.GroundType.DIRT)
            {
                worldData.GroundTransitionLayer[x, y] = groundTransition;
                worldData.AddTransitionContained(groundTransition.ToString());
                return;
            }
            else if (groundTransition == null)
            {
                groundTransition = worldData.GetGroundTransition(x, y, WorldData.GroundType.SAND);

                if (groundTransition != null && groundTransition.OtherGroundType == WorldData.GroundType.SAND)
                {
                    worldData.GroundTransitionLayer[x, y] = groundTransition;
                    worldData.AddTransitionContained(groundTransition.ToString());
                    return;
                }
            }
        }
        else if (worldData.GroundLayer[x, y] == WorldData.GroundType.STONE)
        {
            GroundTransition groundTransition = worldData.GetGroundTransition(x, y, WorldData.GroundType.GRASS);

            if (groundTransition != null && groundTransition.OtherGroundType == WorldData.GroundType.GRASS)
            {
                worldData.GroundTransitionLayer[x, y] = groundTransition;
                worldData.AddTransitionContained(groundTransition.ToString());
                return;
            }
            else if (groundTransition == null)
            {
                groundTransition = worldData.GetGroundTransition(x, y, WorldData.GroundType.DIRT);

                if (groundTransition != null && groundTransition.OtherGroundType == WorldData.GroundType.DIRT)
                {
                    worldData.GroundTransitionLayer[x, y] = groundTransition;
                    worldData.AddTransitionContained(groundTransition.ToString());
                    return;
                }
            }
        }
        else if (worldData.GroundLayer[x, y] == WorldData.GroundType.FARM)
        {
            GroundTransition groundTransition = worldData.GetGroundTransition(x, y, WorldData.GroundType.DIRT);

            if (groundTransition != null && groundTransition.OtherGroundType == WorldData.GroundType.DIRT)
            {
                worldData.GroundTransitionLayer[x, y] = groundTransition;
                worldData.AddTransitionContained(groundTransition.ToString());
                return;
            }
            else if (groundTransition == null)
            {
                // A farm cell with no transition gets a FarmData entry, stored both in the grid
                // and in the FarmData list. A farm cell whose lookup returns a transition to some
                // other ground gets neither.
                worldData.FarmDataLayer[x, y] = new FarmData(x, y);
                worldData.FarmData.Add(worldData.FarmDataLayer[x, y]);
            }
        }
    }

    public void Build()
    {
        // Requires Generate to have run first: interiorWorldData sets the array size, and each
        // data entry is paired with InteriorMaps[i].
        this.interiorWorld3D = new World3D[this.interiorWorldData.Length];
        for (int i = 0; i < this.interiorWorldData.Length; i++)
        {
            this.interiorWorld3D[i] = new World3D(GameResources.InteriorMaps[i].World, this.interiorWorldData[i]);
            this.BuildFromData(this.interiorWorldData[i], this.interiorWorld3D[i]);
        }

        this.exteriorWorld3D = new World3D(GameResources.ExteriorMap.World, this.exteriorWorldData);
        this.BuildFromData(this.exteriorWorldData, this.exteriorWorld3D);
    }

    public void BuildFromData(WorldData worldData, World3D world3D)
    {
        // Only the World value loads terrain and a collision mesh, around MakePlane(true). Every
        // other world gets MakePlane(false) alone.
        if (world3D.World == World3D.Worlds.World)
        {
            world3D.LoadTerrain();
            world3D.MakePlane(true);
            world3D.LoadCollisionMesh();
        }
        else
        {
            world3D.MakePlane(false);
        }
    }
    #endregion

    #region Finders
    /// <summary>
    /// World returns the exterior. Other values search the interiors in order and return the first
    /// match, or null if none matches. Before Build, that search throws because interiorWorld3D is
    /// null.
    /// </summary>
    public World3D FindWorld3D(World3D.Worlds world)
    {
        if (world == World3D.Worlds.World)
        {
            return this.exteriorWorld3D;
        }
        else
        {
            for (int i = 0; i < this.interiorWorld3D.Length; i++)
            {
                if (this.interiorWorld3D[i].World == world)
                {
                    return this.interiorWorld3D[i];
                }
            }
        }

        return null;
    }
    #endregion

    #region Translators
    /// <summary>
    /// Fills the cache on first use with Enum.GetName. A value that is not defined in the enum is
    /// cached and returned as null.
    /// </summary>
    public string GetGroundTypeName(WorldData.GroundType groundType)
    {
        if (!this.groundTypeNames.ContainsKey(groundType))
        {
            this.groundTypeNames.Add(groundType, Enum.GetName(typeof(WorldData.GroundType), groundType));
        }

        return this.groundTypeNames[groundType];
    }

    /// <summary>
    /// Uses the same lazy cache scheme as GetGroundTypeName, keyed by transition type.
    /// </summary>
    public string GetTransitionTypeName(WorldData.TransitionType transitionType)
    {
        if (!this.transitionTypeNames.ContainsKey(transitionType))
        {
            this.transitionTypeNames.Add(transitionType, Enum.GetName(typeof(WorldData.TransitionType), transitionType));
        }

        return this.transitionTypeNames[transitionType];
    }

    public string GetTransitionRotationName(WorldData.TransitionRotation transitionRotation)
    {
        if (!this.transitionRotationNames.ContainsKey(transitionRotation))
        {
            this.transitionRotationNames.Add(transitionRotation, Enum.GetName(typeof(WorldData.TransitionRotation), transitionRotation));
        }

        return this.transitionRotationNames[transitionRotation];
    }

    public string GetEdgeTypeName(WorldData.EdgeType edgeType)
    {
        if (!this.edgeTypeNames.ContainsKey(edgeType))
        {
            this.edgeTypeNames.Add(edgeType, Enum.GetName(typeof(WorldData.EdgeType), edgeType));
        }

        return this.edgeTypeNames[edgeType];
    }
    #endregion
}
