/*
 * Finds a free block of tiles for a tutorial action and runs the step that matches how the block
 * was found. Execute first tries the configured TutorialTileInfo entries. If none fits, it falls
 * back to searching square rings around a random point near the player. CheckDirectionsForTile
 * accepts a start tile only if every tile in each directional run is free. The two flags record
 * which search succeeded. ExecuteOutcome stores the tiles as TileTargets before running the
 * matching step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A start tile plus how many extra tiles must be free in each of four directions.
/// CheckDirectionsForTile reads indexes 0 to 3 as +y, -y, -x and +x.
/// </summary>
[Serializable]
public class TutorialTileInfo
{
    [SerializeField]
    private Vector2 position;

    public Vector2 Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    [SerializeField]
    private int[] directions;

    public int[] Directions
    {
        get { return this.directions; }
        set { this.directions = value; }
    }

    public TutorialTileInfo()
    {
        this.position = new Vector2(0, 0);
        // Four zero lengths by default, so only the start tile itself is checked.
        this.directions = new int[4];
    }

    public TutorialTileInfo(Vector2 _position, int[] _directions)
    {
        this.position = _position;
        // The array is kept by reference. Entries past index 3 are ignored by the switch, and a
        // shorter array checks fewer directions.
        this.directions = _directions;
    }
}


public class TutorialStepPartFindFreeTile : TutorialStepCheckPart
{
    public enum PossibleOutcomes
    {       
        TilesFoundInPredefinedTiles,
        RandomTilesFound,
        TilesNotFound,
    }

    [SerializeField]
    private List<TutorialTileInfo> tilesToCheck = new List<TutorialTileInfo>();

    public List<TutorialTileInfo> TilesToCheck
    {
        get { return this.tilesToCheck; }
        set { this.tilesToCheck = value; }
    }

    [SerializeField]
    private WorldData.GroundType groundType;

    public WorldData.GroundType GroundType
    {
        get { return this.groundType; }
        set { this.groundType = value; }
    }

    [SerializeField]
    private bool specificGroundType;

    public bool SpecificGroundType
    {
        get { return this.specificGroundType; }
        set { this.specificGroundType = value; }
    }

    private bool freePredefinedTilesFound;
    private bool randomTilesFound;

    public void AddTile()
    {
        tilesToCheck.Add(new TutorialTileInfo());
    }

    public override System.Array ReturnPossibleOutcomes()
    {
        return Enum.GetValues(typeof(PossibleOutcomes));
    }

    public override void Execute(bool priority)
    {
        // Reset so that flags from an earlier run can't select the wrong outcome.
        freePredefinedTilesFound = false;
        randomTilesFound = false;

        // check if any of the tiles are free to use
        Vector2[] freeTiles = CheckTiles(this.tilesToCheck);

        // no free tiles found - trying find some random ones 
        if (freeTiles == null)
        {
            // The random search sets its flag here. The predefined search sets its own flag inside
            // CheckTiles.
            if ((freeTiles = CheckTiles()) != null)
            {
                randomTilesFound = true;
            }
        }

        ExecuteOutcome(freeTiles);
    }

    private Vector2[] CheckTiles()
    {
        // Water and validity tests use the player's world data. Free tests use the player's
        // WorldLayer.
        WorldData worldData = Manager<GameManager>.Instance.Player.World3D.WorldData;

        // Random.Range with ints excludes the maximum, so each axis is offset by -10 to 9 from the
        // player's data position.
        int startX = Manager<GameManager>.Instance.Player.DataPositionX + UnityEngine.Random.Range(-10, 10);
        int startY = Manager<GameManager>.Instance.Player.DataPositionZ + UnityEngine.Random.Range(-10, 10);

        // Searches square rings of radius 0 to 79 outward from the start. For example, ring 1
        // borders the start with 8 cells, and ring 2 adds 16 beyond those.
        for (int i = 0; i < 80; i++)
        {
            for (int x = -i; x <= i; x++)
            {
                for (int y = -i; y <= i; y++)
                {
                    // Only border cells of the ring are tested.
                    if (x == -i || x == i || y == -i || y == i)
                    {
                        int xPos = startX + x;
                        int yPos = startY + y;

                        // invalid = continue
                        if (!worldData.IsValid(xPos, yPos))
                        {
                            continue;
                        }

                        // water = continue
                        if (worldData.IsWaterAt(xPos, yPos))
                        {
                            continue;
                        }

                        // A random tile is checked with zero run lengths, so a hit returns just
                        // that single tile and ends the whole search.
                        if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, xPos, yPos, false))
                        {
                            Vector2[] result = CheckDirectionsForTile(new TutorialTileInfo(new Vector2(xPos, yPos), new int[4]));

                            if (result != null)
                            {
                                return result;
                            }
                        }
                    }
                    else
                    {
                        // Interior cell: setting y to i lets the loop's increment end this column,
                        // so the rest of the column is not visited.
                        y = i;
                    }
                }
            }
        }

        // Returned when no usable tile lies within the 80 rings.
        return null;
    }

    private Vector2[] CheckTiles(List<TutorialTileInfo> tiles)
    {
        // loop tiles and check if free
        for (int i = 0; i < tiles.Count; i++)
        {
            // Entries are tried in list order. A free start whose runs are blocked moves on to the
            // next entry.
            if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, (int)tiles[i].Position.x, (int)tiles[i].Position.y, false))
            {
                Vector2[] result = CheckDirectionsForTile(tiles[i]);

                if (result != null)
                {
                    freePredefinedTilesFound = true;
                    return result;
                }
            }
        }

        return null;
    }

    private Vector2[] CheckDirectionsForTile(TutorialTileInfo tile)
    {
        List<Vector2> validPositions = new List<Vector2>();
        // The start tile always comes first in the result, followed by the +y, -y, -x and +x runs
        // in that order.
        validPositions.Add(tile.Position);

        for (int i = 0; i < tile.Directions.Length; i++)
        {                        
            switch(i)
            {
                        case 0:
                            // Direction 0 walks +y. For example, start (4,7) with length 2 checks
                            // (4,8) and then (4,9).
                            for (int j = 0; j < tile.Directions[0]; j++)
                            {
                                if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, (int)tile.Position.x, (int)tile.Position.y + j + 1, false))
                                {
                                    validPositions.Add(new Vector2(tile.Position.x, tile.Position.y + j + 1));
                                }
                                else
                                {
                                    // One blocked tile rejects the whole entry, not just this
                                    // direction.
                                    return null;
                                }                    
                            }

                            break;

                        case 1:
                            for (int j = 0; j < tile.Directions[1]; j++)
                            {
                                if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, (int)tile.Position.x, (int)tile.Position.y - j - 1, false))
                                {
                                    validPositions.Add(new Vector2(tile.Position.x, tile.Position.y - j - 1));
                                }
                                else
                                {
                                    return null;
                                }                    
                            }

                            break;

                        case 2:
                            for (int j = 0; j < tile.Directions[2]; j++)
                            {
                                if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, (int)tile.Position.x - j - 1, (int)tile.Position.y, false))
                                {
                                    validPositions.Add(new Vector2(tile.Position.x - j - 1, tile.Position.y));
                                }
                                else
                                {
                                    return null;
                                }                    
                            }

                            break;  

                        case 3:
                            for (int j = 0; j < tile.Directions[3]; j++)
                            {
                                if (GridData.CheckLocation("Free", Manager<GameManager>.Instance.Player.WorldLayer, (int)tile.Position.x + j + 1, (int)tile.Position.y, false))
                                {
                                    validPositions.Add(new Vector2(tile.Position.x + j + 1, tile.Position.y));
                                }
                                else
                                {
                                    return null;
                                }                    
                            }

                            break;
            }            
        }

        return validPositions.ToArray();
    }

    /// <summary>
    /// Each outcome is tested on its own; at most one of the found flags is set per run.
    /// </summary>
    private void ExecuteOutcome(Vector2[] tiles)
    {
        // Every configured outcome whose test holds runs its step, in list order. An outcome
        // listed twice runs its step twice.
        for (int i = 0; i < PossibleOutcomeNames.Count; i++)
        {
            switch((PossibleOutcomes)PossibleOutcomeNames[i])
            {
                        case PossibleOutcomes.TilesFoundInPredefinedTiles:
                            if (freePredefinedTilesFound)
                            {
                                // TileTargets receives the start tile followed by any run tiles.
                                Manager<TutorialManager>.Instance.TutorialInfo.TileTargets = tiles;
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                            }
                            break;

                        case PossibleOutcomes.RandomTilesFound:
                            if (randomTilesFound)
                            {
                                Manager<TutorialManager>.Instance.TutorialInfo.TileTargets = tiles;
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                            }
                            break;

                        case PossibleOutcomes.TilesNotFound:
                            // TileTargets is left unchanged on this path.
                            if (!freePredefinedTilesFound && !randomTilesFound) // 0 free tiles found
                            {
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                            }
                            break;
            }            
        }
    }
}
