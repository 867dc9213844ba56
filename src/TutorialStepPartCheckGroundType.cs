/*
 * A tutorial check part that inspects configured exterior-world tiles of one ground type, sets the
 * tutorial's target from a chosen tile and runs the next step. Execute gets the matching tiles
 * from the world data. For each tile it fills one result slot per outcome, then walks the
 * configured outcomes in order. It runs the step paired with the first outcome that found a tile,
 * or with TileNotFound. PossibleOutcomeNames and PossibleOutcomeValues come from the base class
 * and pair each outcome with its step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStepPartCheckGroundType : TutorialStepCheckPart
{
    public enum PossibleOutcomes
    {       
        TileFoundHasPreferedEntity,
        TileFoundHasEntity,
        TilePloughedFound,
        TileFoundEmpty,
        TileNotFound,
    }   

    [SerializeField]
    private WorldData.GroundType groundType;

    public WorldData.GroundType GroundType
    {
        get { return this.groundType; }
        set { this.groundType = value; }
    }

    [SerializeField]
    private Vector2 centerPoint;

    public Vector2 CenterPoint
    {
        get { return this.centerPoint; }
        set { this.centerPoint = value; }
    }

    [SerializeField]
    private List<Vector2> tilesToCheck = new List<Vector2>();

    public List<Vector2> TilesToCheck
    {
        get { return this.tilesToCheck; }
        set { this.tilesToCheck = value; }
    }

    [SerializeField]
    private int iterations;

    public int Iterations
    {
        get { return this.iterations; }
        set { this.iterations = value; }
    }

    /// <summary>
    /// Entity IDs that make an occupied tile count as TileFoundHasPreferedEntity.
    /// </summary>
    [SerializeField]
    private List<string> entityIDs = new List<string>();

    public List<string> EntityIDs
    {
        get { return this.entityIDs; }
        set { this.entityIDs = value; }
    }

    public void AddTileToCheck()
    {
        tilesToCheck.Add(new Vector2(0, 0));
    }

    public override System.Array ReturnPossibleOutcomes()
    {
        // Supplies this part's outcome enum values to the base class.
        return Enum.GetValues(typeof(PossibleOutcomes));
    }
        
    public override void Execute(bool priority)
    {
        // base
        base.Execute(priority);

        // The exterior world is the only world searched.
        WorldData exteriorWorldData = Manager<GameManager>.Instance.WorldSystem.ExteriorWorldData;

        List<Vector2> validTiles = new List<Vector2>();        
        // The candidates are the configured tiles whose ground matches groundType.
        validTiles = exteriorWorldData.FindTilesOfGroundType(this.tilesToCheck.ToArray(), this.groundType, false);

        // There is one slot per enum value, indexed by the outcome's integer. Vector2.zero means
        // nothing was found, so a tile at (0,0) can never be reported.
        Vector2[] resultValues = new Vector2[Enum.GetValues(typeof(PossibleOutcomes)).Length];

        foreach(Vector2 tile in validTiles)
        {
            // A null ObjectTileData means nothing occupies the tile, and it is treated like a null
            // EntityObject below.
            ObjectTileData objectTileData = exteriorWorldData.ObjectTileDataLayer[(int)tile.x, (int)tile.y];           

            for (int i = 0; i < PossibleOutcomeNames.Count; i++)
            {                           
                switch((PossibleOutcomes)PossibleOutcomeNames[i])
                {
                            // This slot has no zero check, so the last ploughed unoccupied tile
                            // wins. The other outcomes keep their first match.
                            case PossibleOutcomes.TilePloughedFound:
                                if ((objectTileData != null && exteriorWorldData.FarmDataLayer[(int)tile.x, (int)tile.y].Ploughed && objectTileData.EntityObject == null)
                                    || (objectTileData == null && exteriorWorldData.FarmDataLayer[(int)tile.x, (int)tile.y].Ploughed))
                                {                                                                        
                                    resultValues[(int)PossibleOutcomeNames[i]] = tile;
                                }                   

                                break;

                            case PossibleOutcomes.TileFoundEmpty:
                                if ((objectTileData != null && objectTileData.EntityObject == null) || objectTileData == null)
                                {
                                            if (resultValues[(int)PossibleOutcomeNames[i]] == Vector2.zero)
                                            {                                        
                                                resultValues[(int)PossibleOutcomeNames[i]] = tile;
                                            }
                                }

                                break;

                            case PossibleOutcomes.TileFoundHasEntity:
                                if (objectTileData != null && objectTileData.EntityObject != null && resultValues[(int)PossibleOutcomeNames[i]] == Vector2.zero)
                                {                                        
                                    resultValues[(int)PossibleOutcomeNames[i]] = tile;
                                }

                                break;

                            case PossibleOutcomes.TileFoundHasPreferedEntity:
                                // A tile that qualifies here also qualifies as TileFoundHasEntity.
                                if (objectTileData != null && objectTileData.EntityObject != null && EntityIDs.Contains(objectTileData.EntityObject.ID) && resultValues[(int)PossibleOutcomeNames[i]] == Vector2.zero)
                                {                                        
                                    resultValues[(int)PossibleOutcomeNames[i]] = tile;
                                }

                                break;
                }                                
            }
        }
        
        // Outcomes are tried in configured order. TileNotFound always qualifies, so if it is
        // listed first, it wins even when tiles were found.
        for (int i = 0; i < PossibleOutcomeNames.Count; i++)
        {
            if (resultValues[(int)PossibleOutcomeNames[i]] != Vector2.zero || (PossibleOutcomes)PossibleOutcomeNames[i] == PossibleOutcomes.TileNotFound)
            {
                switch((PossibleOutcomes)PossibleOutcomeNames[i])
                {
                            case PossibleOutcomes.TileFoundHasPreferedEntity:
                            case PossibleOutcomes.TileFoundHasEntity:
                                Manager<TutorialManager>.Instance.TutorialInfo.LastSetTargetEntityType = TutorialStepPartSetTargetEntity.TargetEntityTypes.EntityFromPosition;
                                // The entity is read back from the tile stored for this outcome.
                                // CurrentTarget becomes that entity's world position.
                                Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity = exteriorWorldData.ObjectTileDataLayer[(int)resultValues[(int)PossibleOutcomeNames[i]].x, (int)resultValues[(int)PossibleOutcomeNames[i]].y].EntityObject;
                                Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.CachedTransform.position;                        

                                break;

                            case PossibleOutcomes.TilePloughedFound:
                            case PossibleOutcomes.TileFoundEmpty:
                                Manager<TutorialManager>.Instance.TutorialInfo.LastSetTargetEntityType = TutorialStepPartSetTargetEntity.TargetEntityTypes.Position;
                                // Tile (x,y) becomes world position (x, ground height, y), mapping
                                // tile y to world z. For example, tile (5,8) with height 2 gives
                                // (5,2,8).
                                Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget = new Vector3(resultValues[(int)PossibleOutcomeNames[i]].x, exteriorWorldData.GetHeight((int)resultValues[(int)PossibleOutcomeNames[i]].x, (int)resultValues[(int)PossibleOutcomeNames[i]].y), resultValues[(int)PossibleOutcomeNames[i]].y);
                                Manager<TutorialManager>.Instance.TutorialInfo.LastActionLocation = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;

                                break;

                            case PossibleOutcomes.TileNotFound:
                                break;
                }                           

                // set
                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);

                // Stops after the first qualifying outcome, so at most one step runs.
                break;
            }           
        }        
    }
}
