/*
 * Maps characters and tools onto the tile grid: it converts world positions to per-layer data
 * coordinates and back, picks the tile an action should target, and tests whether an action is
 * allowed on a tile. UpdateActionLocation chooses a strategy by equipment action. GetGridLocation
 * tries the clicked tile, then the facing tile, then the own tile, and finally the eight
 * neighbours, checking each candidate with CheckLocation against the layer's world data. The
 * static priorityIndex is written during that search and copied into the item's equipment data
 * afterwards. Vector3.zero stands for "no target" throughout, and callers compare against it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GridData
{
    /// <summary>
    /// Rank of the last found target: -1 after a reset or a clicked-tile hit, 0 for the facing
    /// tile, 1 for the own tile, 2 and up for neighbours, the rounded distance for fishing and 20
    /// for cutting. It is static, so every caller shares and overwrites the same value.
    /// </summary>
    private static int priorityIndex = -1;
    /// <summary>
    /// The eight neighbour offsets, in clockwise order starting straight ahead along +z.
    /// GetGridLocation relies on this order to begin its scan in the facing direction and wrap
    /// around, so reordering changes which neighbour is ranked first.
    /// </summary>
    private static List<Vector3> neighbourLocations = new List<Vector3>()
    {
        new Vector3 (0, 0, 1),
        new Vector3 (1, 0, 1),
        new Vector3 (1, 0, 0),
        new Vector3 (1, 0, -1),
        new Vector3 (0, 0, -1),
        new Vector3 (-1, 0, -1),
        new Vector3 (-1, 0, 0),
        new Vector3 (-1, 0, 1)
    };

    /// <summary>
    /// Sanitize converts a world coordinate to a layer's data grid by removing the layer's world
    /// offset (offset times layer) and rounding; Desanitize adds the offset back. On layer 0 both
    /// only round, so 3.6 becomes 4.
    /// </summary>
    public static int SanitizeX(float x, int layer) { return Mathf.RoundToInt(x - Constants.WORLD_OFFSET_VECTOR.x * layer); }
    public static int SanitizeZ(float z, int layer) { return Mathf.RoundToInt(z - Constants.WORLD_OFFSET_VECTOR.z * layer); }
    public static int DesanitizeX(float x, int layer) { return Mathf.RoundToInt(x + Constants.WORLD_OFFSET_VECTOR.x * layer); }
    public static int DesanitizeZ(float z, int layer) { return Mathf.RoundToInt(z + Constants.WORLD_OFFSET_VECTOR.z * layer); }

    public static Vector3 GetCurrentGridPosition(int layer, Transform transform, bool sanitizeForData) { return GetGridPosition(layer, transform.position, sanitizeForData); }
    public static Vector3 GetForwardGridPosition(int layer, Transform transform, bool sanitizeForData, int factor = 1) { return GetGridPosition(layer, transform.position + transform.forward * factor, sanitizeForData); }

    /// <summary>
    /// Returns the tile in front if the action is allowed there, otherwise Vector3.zero.
    /// CheckLocation receives the opposite flag because a tile already in data coordinates must not
    /// be converted again, while a world tile must be.
    /// </summary>
    public static Vector3 GetForwardGridPosition(int layer, Transform transform, string action, bool sanitizeForData)
    {
        Vector3 tile = GetForwardGridPosition(layer, transform, sanitizeForData);

        if (CheckLocation(action, layer, Mathf.RoundToInt(tile.x), Mathf.RoundToInt(tile.z), !sanitizeForData))
            return tile;
        else
            return Vector3.zero;
    }

    /// <summary>
    /// Ignores layer and sanitizeForData and always searches the exterior world around the rounded
    /// position, passing 2 to GetNearFishingTile. The priority is the rounded distance to the found
    /// tile: from (0,0,0) to (1,0,1) it is round(1.41) = 1.
    /// </summary>
    public static Vector3 GetFishGridPosition(int layer, Vector3 position, bool sanitizeForData)
    {
        Vector3 find = Manager<GameManager>.Instance.ExteriorWorldData.GetNearFishingTile(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z), 2);

        priorityIndex = Mathf.RoundToInt(Vector3.Distance(position, find));
        return find;
    }

    /// <summary>
    /// The data form removes the layer offset and sets y to the layer number. The world form only
    /// rounds x and z, and takes y from the terrain height looked up at the matching data
    /// coordinates.
    /// </summary>
    public static Vector3 GetGridPosition(int layer, Vector3 position, bool sanitizeForData = false)
    {
        return sanitizeForData ? new Vector3(SanitizeX(position.x, layer), layer, SanitizeZ(position.z, layer)) : new Vector3(Mathf.RoundToInt(position.x), GetHeight(SanitizeX(position.x, layer), SanitizeZ(position.z, layer), layer), Mathf.RoundToInt(position.z));
    }

    /// <summary>
    /// Compares only rounded x and z, so tiles at different heights still count as the same tile.
    /// </summary>
    public static bool IsSameTile(Vector3 tileA, Vector3 tileB) { return Mathf.RoundToInt(tileA.x) == Mathf.RoundToInt(tileB.x) && Mathf.RoundToInt(tileA.z) == Mathf.RoundToInt(tileB.z); }

    public static Vector3 UpdateActionLocation(int layer, Transform transform, Item item, bool suggestedEquipment = false) { return UpdateActionLocation(layer, transform.position, transform.forward, item, suggestedEquipment); }
    /// <summary>
    /// Picks the target for the item's current action, then stores the priority and target on its
    /// equipment data. Actions without a case leave the target at Vector3.zero.
    /// </summary>
    public static Vector3 UpdateActionLocation(int layer, Vector3 position, Vector3 forwardPosition, Item item, bool suggestedEquipment = false)
    {
        Vector3 result = Vector3.zero;

        switch (item.CurrentStage.EquipmentData.Action)
        {
            case (ItemEquipmentData.Actions.Digging):
            {
                result = GetGridLocation(layer, position, forwardPosition, Manager<GameManager>.Instance.ItemSystem.GetActionName(item.CurrentStage.EquipmentData.Action), false, suggestedEquipment);

                // With suggested equipment the clicked tile is skipped (checkSuggested). Digging
                // is then only suggested on a hole or a tree stump; otherwise the target is
                // dropped. A kept target gets priority 0.
                if (suggestedEquipment && result != Vector3.zero)
                {
                    ObjectTileData objectTileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(result, layer);

                    if (objectTileData == null || !objectTileData.IsSuggestable)
                        result = Vector3.zero;
                    else priorityIndex = 0;
                }
            }
            break;
            // This branch never touches priorityIndex, so the stored priority is whatever the last
            // search left.
            case (ItemEquipmentData.Actions.Catching): result = Manager<GameManager>.Instance.InsectSystem.WithinCatchZone(position); break; // using an actual world position
            case (ItemEquipmentData.Actions.Ploughing):
            case (ItemEquipmentData.Actions.Watering):
            case (ItemEquipmentData.Actions.Cleaning):
            case (ItemEquipmentData.Actions.Damaging):
            case (ItemEquipmentData.Actions.Cutting):
            {
                result = GetGridLocation(layer, position, forwardPosition, Manager<GameManager>.Instance.ItemSystem.GetActionName(item.CurrentStage.EquipmentData.Action), false, suggestedEquipment);

                // Cutting always gets priority 20, replacing the rank the search set.
                if (item.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Cutting)
                    priorityIndex = 20;
            }
            break;
            case (ItemEquipmentData.Actions.Fishing): result = GetFishGridPosition(layer, position, false); break;
        }

        item.CurrentStage.EquipmentData.PriorityIndex = priorityIndex;
        item.CurrentStage.EquipmentData.AvailableTarget = result;

        return result;
    }

    public static Vector3 GetGridLocation(int layer, Transform transform, string action, bool sanitizeForData = false, bool checkSuggested = false) { return GetGridLocation(layer, transform.position, transform.forward, action, sanitizeForData, checkSuggested); }
    /// <summary>
    /// Each stage returns on the first allowed tile. priorityIndex is reset to -1 first so no rank
    /// from an earlier call survives. Candidates are checked in data form and converted to world
    /// form only for the returned tile, unless sanitizeForData is set.
    /// </summary>
    public static Vector3 GetGridLocation(int layer, Vector3 position, Vector3 forwardPosition, string action, bool sanitizeForData = false, bool checkSuggested = false)
    {
        Vector3 result = Vector3.zero;
        priorityIndex = -1;
        // The last clicked tile wins over the facing direction, except for Move and for suggestion
        // checks. A hit returns with the priority still -1.
        if (!checkSuggested && (action != "Move") && (Manager<GameManager>.Instance.Player.Controls.LastClickedTile != Vector3.zero))
        {
            result = GetGridPosition(layer, Manager<GameManager>.Instance.Player.Controls.LastClickedTile, true);
            if (CheckLocation(action, layer, Mathf.RoundToInt(result.x), Mathf.RoundToInt(result.z)))
            {
                if (!sanitizeForData)
                    result = GetGridPosition(layer, Manager<GameManager>.Instance.Player.Controls.LastClickedTile, false);

                return result;
            }
        }

        // Free, Teleport and Move target the tile the caller stands on; every other action targets
        // the tile one forward step away.
        result = (action == "Free") || (action == "Teleport") || (action == "Move") ? GetGridPosition(layer, position, true) : GetGridPosition(layer, position + forwardPosition, true);

        if (CheckLocation(action, layer, Mathf.RoundToInt(result.x), Mathf.RoundToInt(result.z)))
        {
            if (!sanitizeForData)
                result = (action == "Free") || (action == "Teleport") || (action == "Move") ? GetGridPosition(layer, position, false) : GetGridPosition(layer, position + forwardPosition, false);

            priorityIndex = 0;
            return result;
        }

        int possibleIndex = 0;

        if (action != "Free" && action != "Teleport")
        {
            // The forward tile minus the own tile gives the facing offset, with y cancelling
            // because both carry the layer number. Facing +x gives (1,0,0), which is index 2. When
            // the forward step rounds onto the own tile, IndexOf finds nothing and the scan starts
            // at index 0.
            possibleIndex = neighbourLocations.IndexOf(GetGridPosition(layer, position + forwardPosition, true) - GetGridPosition(layer, position, true));

            possibleIndex = possibleIndex < 0 ? 0 : possibleIndex;

            // Actions other than Free and Teleport may still apply to the own tile, ranked 1,
            // below the facing tile.
            result = GetGridPosition(layer, position, true);

            if (CheckLocation(action, layer, Mathf.RoundToInt(result.x), Mathf.RoundToInt(result.z)))
            {
                if (!sanitizeForData)
                    result = GetGridPosition(layer, position, false);

                priorityIndex = 1;
                return result;
            }
        }

        // The neighbour scan is centred on the own tile in data coordinates. For Free and
        // Teleport, result still holds that tile from the first check.
        int xC = Mathf.RoundToInt(result.x);
        int zC = Mathf.RoundToInt(result.z);

        List<Vector3> availableNeighbours = new();

        // i takes eight values starting at possibleIndex and wraps through newIndex; possibleIndex
        // 2 visits 2,3,4,5,6,7,0,1.
        for (int i = possibleIndex; i < neighbourLocations.Count + possibleIndex; i++)
        {
            int newIndex = i >= neighbourLocations.Count ? (i - neighbourLocations.Count) : i;

            int x = xC + Mathf.RoundToInt(neighbourLocations[newIndex].x);
            int z = zC + Mathf.RoundToInt(neighbourLocations[newIndex].z);

            if (CheckLocation(action, layer, x, z))
            {
                // The rank is the scan position plus 2, so neighbours rank from 2 to 9. Each hit
                // overwrites it, so it ends as the rank of the last allowed neighbour in scan
                // order.
                priorityIndex = i - possibleIndex + 2;

                // Neighbours are stored in world form unless sanitizeForData is set. Their height
                // is read from data coordinates either way.
                availableNeighbours.Add(new Vector3(sanitizeForData ? x : DesanitizeX(x, layer), GetHeight(x, z, layer), sanitizeForData ? z : DesanitizeZ(z, layer)));
            }
        }

        // Of all allowed neighbours, the one closest to the caller's position wins; if none is
        // allowed, the result is Vector3.zero.
        return availableNeighbours.IsFilled() ? FindNearestNeighbour(availableNeighbours, position) : Vector3.zero;
    }

    /// <summary>
    /// Linear search by squared distance, y included. The strict comparison keeps the earliest
    /// entry on ties. The list must not be empty, because index 0 is returned unchecked.
    /// </summary>
    public static Vector3 FindNearestNeighbour(List<Vector3> AvailableNeighbours, Vector3 fromPosition)
    {
        float closestNeighbour = float.PositiveInfinity;
        int index = 0;

        for (int i = 0; i < AvailableNeighbours.Count; i++)
        {
            float sqrLen = (AvailableNeighbours[i] - fromPosition).sqrMagnitude;

            if (sqrLen < closestNeighbour)
            {
                index = i;
                closestNeighbour = sqrLen;
            }
        }

        return AvailableNeighbours[index];
    }

    /// <summary>
    /// Layers above 0 have a flat height of 0.5. Layer 0 and below read the terrain height from
    /// their world data, where y is the grid z.
    /// </summary>
    public static float GetHeight(int x, int y, int layer = 0) { return layer > 0 ? 0.5f : Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(layer).GetHeight(x, y); }

    /// <summary>
    /// x and y are data grid coordinates, with y meaning z, unless sanitizeForData asks to convert
    /// world values first. General gates apply before the per-action rule, and unknown actions are
    /// refused.
    /// </summary>
    public static bool CheckLocation(string action, int layer, int x, int y, bool sanitizeForData = false)
    {
        WorldData worldData = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(layer);


        if (sanitizeForData)
        {
            x = SanitizeX(x, layer);
            y = SanitizeZ(y, layer);
        }

        // Both the target and the player's data position must lie inside the grid, because the
        // cliff test below indexes both.
        if (!worldData.IsValid(x, y) || !worldData.IsValid(Manager<GameManager>.Instance.Player.DataPositionX, Manager<GameManager>.Instance.Player.DataPositionZ))
            return false;

        // Moving between cliff levels is refused when the player stands on cliff level 0 or the
        // target borders a cliff. Going from level 1 onto a level 0 tile away from any edge
        // passes; going from level 0 up to level 1 never does.
        if ((worldData.CliffLayer[Manager<GameManager>.Instance.Player.DataPositionX, Manager<GameManager>.Instance.Player.DataPositionZ] != worldData.CliffLayer[x, y]) &&
            ((worldData.CliffLayer[Manager<GameManager>.Instance.Player.DataPositionX, Manager<GameManager>.Instance.Player.DataPositionZ] == 0) || worldData.BordersCliff(x, y, true)))
            return false;

        ObjectTileData objectTileData = worldData.ObjectTileDataLayer[x, y];
        FarmData farmData = worldData.FarmDataLayer[x, y];
        WorldData.GroundType groundType = worldData.GroundLayer[x, y];

        // BLACK and BLACK_EXIT ground always blocks. VIP floor blocks until the player house
        // reaches its last stage. Digging and Spawn test only blackData, so they allow VIP floor.
        bool blackData = (groundType == WorldData.GroundType.BLACK) || (groundType == WorldData.GroundType.BLACK_EXIT);
        bool isBlocked = blackData || ((groundType == WorldData.GroundType.FLOOR_VIP) && !Manager<GameManager>.Instance.StructureSystem.PlayerHouse.LastStage); // restrict access

        switch (action)
        {
            // Free only needs an unblocked tile with no grid object and no farm plot.
            case ("Free"):
            return (!isBlocked) &&
                   ((objectTileData == null || objectTileData.GridObject == null)  && farmData == null);

            case ("Teleport"):
            return (!isBlocked) &&
                   ((objectTileData == null || objectTileData.GridObject == null) && farmData == null) && worldData.IsGroundAt(x, y) && !worldData.BordersWater(x, y, true) && !worldData.ContainsNPC(x, y, true) &&
                   ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));

            // Water skips the object, farm and blocking tests; it consults only the fish system's
            // blocked tiles and bridge borders.
            case ("Water"): return !Manager<GameManager>.Instance.FishSystem.BlockedTiles[x, y] && !worldData.BordersBridge(x, y, false);
            // Digging is limited to layer 0 and needs no farm plot, either no object or a shovable
            // one, shovable ground and no NPC. It also applies the cliff-edge rule shared by
            // several cases: the tile is at cliff level 1 or does not border a cliff.
            case ("Digging"): 
            return !blackData && (layer == 0) && farmData == null && ((objectTileData == null) || objectTileData.IsShovable) && worldData.IsShovableAt(x, y) && !worldData.ContainsNPC(x, y, false) &&
                    ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));

            case ("Ploughing"): return (objectTileData == null) && farmData != null && !farmData.Ploughed && farmData.Crop == null;
            // Crops accept water until full grown, and so do plants held by entities. Trees keep
            // accepting water even when full grown.
            case ("Watering"): return (farmData != null && farmData.Crop != null && !farmData.Crop.ReceivedWater && !farmData.Crop.FullGrown) ||
                                      (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Plant != null && !objectTileData.EntityObject.Plant.ReceivedWater &&
                                        (!objectTileData.EntityObject.Plant.FullGrown || (objectTileData.EntityObject.Plant.Data.Category == PlantData.Categories.Tree)));

            case ("Cutting"): return (objectTileData != null) && objectTileData.EntityObject != null && objectTileData.EntityObject.Plant != null && objectTileData.EntityObject.Plant.CurrentStage.Category == PlantData.Categories.Tree && objectTileData.EntityObject.Plant.FullGrown;
            case ("Cleaning"): return (!isBlocked) && (objectTileData != null) && objectTileData.EntityObject != null && (objectTileData.EntityObject.State == Entity.States.Cleanable);
            case ("Damaging"): return (objectTileData != null) && objectTileData.EntityObject != null && (objectTileData.EntityObject.State == Entity.States.Damageable);
            case ("Farming"): return (objectTileData == null) && farmData != null && farmData.Crop == null && farmData.Ploughed;
            case ("Burying"): return (objectTileData != null) && objectTileData.HoleObject != null && objectTileData.HoleObject.BuriedItem == null;
            // Dropping onto an occupied tile works only on a flat surface, and only while the
            // quick inventory is open with a placeable item selected.
            case ("Dropping"):
            return !isBlocked &&
                   (objectTileData == null || (objectTileData.IsFlatSurface && Manager<MenuManager>.Instance.QuickInventory.Open && Manager<MenuManager>.Instance.QuickInventory.SelectedItem != null && Manager<MenuManager>.Instance.QuickInventory.SelectedItem.CurrentStage.WorldData.IsPlacable)) &&
                   (farmData == null && worldData.IsGroundAt(x, y) && !worldData.ContainsNPC(x, y, false)) &&
                   ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));

            case ("Spawn"): return !blackData && (objectTileData == null) && farmData == null && worldData.IsGroundAt(x, y) && !worldData.ContainsNPC(x, y, false) &&
                                    ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));

            // The spawn variants reuse other rules on the same data coordinates, so their
            // recursive calls leave sanitizeForData off.
            case ("SpawnPlant"): return (worldData.GroundLayer[x, y] == WorldData.GroundType.GRASS) && CheckLocation("Dropping", layer, x, y);
            case ("SpawnCobweb"): return worldData.BordersBlack(x, y, false) && CheckLocation("Spawn", layer, x, y);
            case ("SpawnRock"): return (worldData.GroundLayer[x, y] != WorldData.GroundType.STONE) && (CheckLocation("Ploughing", layer, x, y) || CheckLocation("Farming", layer, x, y) || CheckLocation("Dropping", layer, x, y));
            case ("SpawnAtShore"): return (!isBlocked) && (objectTileData == null) && worldData.IsShoreAt(x, y);
            // Move works only in tool mode. An occupied tile must be a flat surface while a
            // placeable floater is being dragged.
            case ("Move"):
            return (!isBlocked) && (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode) &&
                   (objectTileData == null || (objectTileData.IsFlatSurface && Manager<GameManager>.Instance.Player.Controls.DraggingFloater && Manager<GameManager>.Instance.Player.Controls.MovingTarget.CurrentStage.WorldData.IsPlacable)) &&
                   (farmData == null && worldData.IsGroundAt(x, y) && !worldData.ContainsNPC(x, y, false)) &&
                   ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));

            // Same as Move but without the menu mode check; any non-null placeable moving target
            // allows a flat surface.
            case ("ToolBarPurchase"):
            return (!isBlocked) &&
                   (objectTileData == null || (objectTileData.IsFlatSurface && (Manager<GameManager>.Instance.Player.Controls.MovingTarget != null) && Manager<GameManager>.Instance.Player.Controls.MovingTarget.CurrentStage.WorldData.IsPlacable)) &&
                   (farmData == null && worldData.IsGroundAt(x, y) && !worldData.ContainsNPC(x, y, false)) &&
                   ((worldData.CliffLayer[x, y] == 1) || !worldData.BordersCliff(x, y, true));
        }

        return false;
    }
}
