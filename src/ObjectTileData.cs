/*
 * Describes what occupies one grid tile: a grid object and the hole or entity derived from it. It
 * also holds the tile rules read by GridData.CheckLocation and by digging suggestions.
 */
using UnityEngine;

public class ObjectTileData
{
    private GameObject gridObject;
    private Item floorObject;
    private Entity entityObject;
    private Hole holeObject;

    public ObjectTileData() { }
    public ObjectTileData(GameObject gridObject) { GridObject = gridObject; }

    public GameObject GridObject
    {
        get => gridObject;
        // A hole takes precedence: with a Hole component present, the entity stays null. Assigning
        // null only clears gridObject and leaves the derived references as they were.
        set
        {
            gridObject = value;
            if (gridObject != null)
            {
                holeObject = gridObject.GetComponent<Hole>();
                entityObject = holeObject == null ? gridObject.GetComponent<Entity>() : null;
            }
        }
    }

    public Item FloorObject => floorObject;
    public Entity EntityObject { get => entityObject; set => entityObject = value; }
    public Hole HoleObject { get => holeObject; set => holeObject = value; }

    public bool IsFlatSurface
    {
        get => entityObject != null && entityObject.Item != null && entityObject.Item.CurrentStage.WorldData.IsFlatSurface && entityObject.Item.CurrentStage.WorldData.LinkedItem == null;
    }

    public bool IsSuggestable => (holeObject != null || (entityObject != null && entityObject.Plant != null && entityObject.Plant.Data.Category == PlantData.Categories.TreeStump));

    public bool IsShovable
    {
        // Always false during the intro tutorial. Otherwise holes, empty tiles and plants
        // removable by digging qualify.
        get => !Manager<TutorialManager>.Instance.IntroTutorial && (holeObject != null || gridObject == null || (entityObject != null && entityObject.Plant != null && entityObject.Plant.RemovedByDigging));
    }
}
