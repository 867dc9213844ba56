/*
 * Lets the player drag a placed item in tool mode and drop it back into the world. StartMovement
 * takes the item off its tile and parents it under a MoveObject prefab instance that follows the
 * pointer. StopMovement asks the player's path handler whether the item is reachable and calls
 * DropItem with the answer. DropItem works out a target, and PlaceObject either places the item
 * there or returns it to startPosition. PlaceObject then registers it on its tile, refreshes
 * pathfinding on a move and saves the game.
 */
using UnityEngine;

public class ToolModeFloater : ButtonFloater
{
    private Transform moveObjectTransform;
    private Transform moveObjectfloaterTransform;
    private Transform moveObjectChildObjectTransform;

    public override void InitializeBase()
    {
        base.InitializeBase();

        IsDraggable = true;
    }

    public override void Enable()
    {
        base.Enable();

        // The MoveObject instance is created on the first Enable only and reused after that.
        if (moveObjectTransform == null)
        {
            moveObjectTransform = ((GameObject)Instantiate(Resources.Load("Prefabs/Animation/MoveObject", typeof(GameObject)))).GetComponent<Transform>();
            moveObjectfloaterTransform = moveObjectTransform.FindChild("FloaterPosition");
            moveObjectChildObjectTransform = moveObjectTransform.FindChild("ChildObject");
        }
    }

    public override void StartMovement()
    {
        if(!CanMove())
        {
            return;
        }

        base.StartMovement();

        entity.Item.StopAnimation();

        PickupItem();

        if (Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item != entity)
        {
            Item item = entity.GetComponent<Item>();

            if (item != null)
            {
                Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(item);
            }
        }

        // From here the item moves with moveObjectChildObjectTransform, which UpdateWithinBounds
        // carries to the pointer.
        entity.CachedTransform.parent = moveObjectChildObjectTransform;
    }

    protected override void UpdateStartMouseOffset(Vector3 lastTouchPosition)
    {
        // The local position is reset to the stage's stored offset before the base class measures
        // the pointer offset, because the item now sits under the move object.
        entity.CachedTransform.localPosition = entity.Item.CurrentStage.WorldData.TransformData.Position;

        base.UpdateStartMouseOffset(lastTouchPosition);
    }

    private void PickupItem()
    {
        // Kept so PlaceObject can return the item here after a failed drop and refresh the
        // pathfinding graph around the old spot.
        startPosition = entity.CenterPosition;

        ObjectTileData otd = entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ];

        // When the object on this tile has a linked item, the moved item's link is removed and the
        // tile entry is kept; otherwise the tile is cleared.
        if (otd != null && otd.EntityObject != null && otd.EntityObject.Item != null && otd.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null)
        {
            entity.Item.CurrentStage.WorldData.RemoveLinkedItem();
        }
        else
        {
            entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ] = null;
        }
    }

    public override void UpdateToMousePosition(bool isWaterPlane = false)
    {
        if (entity == controls.MovingTarget)
        {
            base.UpdateToMousePosition(isWaterPlane);
        }
    }

    protected override void UpdateWithinBounds()
    {
        moveObjectTransform.position = worldMousePosition;

        UpdateFloater(entity, moveObjectfloaterTransform.position);
    }

    public override void StopMovement()
    {
        // A stop with no movement in progress is ignored, so the reachability check and drop run
        // only for a drag that started.
        if(!IsHandlingMovement)
        {
            return;
        }

        base.StopMovement();

        // DropItem gets true from the reachable callback and false from the other.
        Manager<GameManager>.Instance.Player.HandlePath.IsItemReachable(entity.Item, i => DropItem(true), i => DropItem(false));
    }

    private void DropItem(bool succes)
    {
        if (entity != null)
        {
            entity.CachedTransform.parent = null;
        }

        Vector3 vec = Vector3.zero;

        // On a reachable drop the target is the move indicator's grid location. It is replaced by
        // the indicator area raised by the surface offset when the tile holds a flat surface and
        // the moving item is placeable.
        if (succes)
        {
            vec = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea, Vector3.zero, "Move", false, false);

            ObjectTileData otd = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea, Manager<GameManager>.Instance.Player.WorldLayer);

            if (otd != null && otd.IsFlatSurface && Manager<GameManager>.Instance.Player.Controls.MovingTarget.CurrentStage.WorldData.IsPlacable)
            {
                vec = Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea + new Vector3(0f, otd.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
            }
        }

        // A zero vector means no target, so PlaceObject puts the item back at startPosition.
        PlaceObject(vec, vec != Vector3.zero);

        if (entity != null)
        {
            UpdateFloater(entity, entity.CenterPosition);
        }

        Manager<GameManager>.Instance.Player.Mode = Character.Modes.Idle;

        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.DropItemToolMode);
    }

    private void PlaceObject(Vector3 position, bool update)
    {
        if (entity == null || entity.Item == null)
        {
            return;
        }

        Item item = entity.Item;

        if (update)
        {
            Vector3 artificialPosition = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, position, true);
            float artificialHeight = GridData.GetHeight((int)artificialPosition.x, (int)artificialPosition.z, Manager<GameManager>.Instance.Player.WorldLayer);
            entity.CachedTransform.position = new Vector3(position.x, artificialHeight, position.z);

            // The graph is refreshed at both the new and the old spot, so paths account for the
            // item leaving one and arriving at the other.
            Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, entity.CenterPosition, Vector3.one, 0.05f);
            Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, startPosition, Vector3.one, 0.05f);
        }
        else
        {
            entity.CachedTransform.position = startPosition;
        }

        ObjectTileData otd = entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ];

        // An empty tile gets a new entry for this entity. An occupied flat surface links a
        // placeable item onto it and lifts it by the surface offset.
        if (otd == null)
        {
            entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ] = new ObjectTileData(entity.gameObject);
        }
        else
        {
            if (otd.IsFlatSurface && item.CurrentStage.WorldData.IsPlacable)
            {
                item.CurrentStage.WorldData.UpdateLinkedItem(otd.EntityObject.Item, item);
                item.CachedTransform.position += new Vector3(0f, otd.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
            }
        }
        
        item.CachedTransform.localPosition += item.CurrentStage.WorldData.TransformData.Position;

        HandleData.SaveGame();

        Manager<MenuManager>.Instance.InGameMenu.ToolBar.CheckPlacableItem();
    }
}
