using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles the indicator and floater for the action of the currently equipped item.
/// </summary>
public class ActionIndicator : AreaIndicator {

    /// <summary>
    /// Constructor parameter order differs from the base: here the movable-floater flag comes
    /// before the floater type, matching the argument array built by
    /// AreaIndicators.InitializeIndicator through reflection, so reordering it breaks creation.
    /// </summary>
    public ActionIndicator(Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {}

    /// <summary>
    /// Updates the area where the action of the equipped item takes place.
    /// </summary>
    /// <param name="_targetArea"> The destination where the character currently wants to be. </param>
    public override void Update(Vector3 _targetArea = default(Vector3)) {

        // Reset every frame so that hiding the indicator on one frame does not stick to the next;
        // only the catching or shared-spot checks below turn it off again.
        showIndicator = true;

        // Fishing is left to FishingIndicator, and tools other than the catching one only target
        // while the player stands still. When any check fails, _targetArea keeps the incoming
        // value, the previous target area, so the indicator stays where it was.
        if (((Player)character).EquipedItem != null && ((Player)character).EquipedItem.CurrentStage.EquipmentData.Action != ItemEquipmentData.Actions.Fishing &&  Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default && !character.IsInactive && Manager<TutorialManager>.Instance.IsEquipmentFloaterAllowed(((Player)character).EquipedItem.CurrentStage.EquipmentData.Action) && (!((Player)character).IsMoving || ((Player)character).EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching)) {

            // When catching, use a StaticButtonFloater at the player's location.
            if (character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching) {

                // Set our static floater to the player location
                StaticButtonFloater staticFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment) as StaticButtonFloater;
                ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem);
                // SetTargetGridPosition is called twice here: once before reading TargetPosition,
                // and once more for its return value, which places the static floater.
                _targetArea = ((Player)character).CharacterActions.TargetPosition;
                staticFloater.WorldPosition = ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem);
            }
            // While holding any other equipment, use a movable floater
            else {

                // Get the movable button floater
                EquipmentButtonFloater floater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment) as EquipmentButtonFloater;

                // If we have any equipment actions and don't have a movable floater yet, give this one the same position as the target area. Otherwise, make the target position the same as the floater.
                if (floater != null) {

                    // When the movable floater is not visible, set it to an area which is in range.
                    if (!floater.IsVisible) {

                        // Match the position of the indicator
                        floater.WorldPosition = ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem);
                        // A hidden floater is snapped back to a reachable grid tile, and the
                        // target follows it so the two start on the same spot.
                        _targetArea = floater.WorldPosition;
                    }
                    // When the character is already handling any movement, allow the player to move the floater without having to recalculate the target area.
                    else if (character.HandlePath.CurrentSettings != null) {

                        // Match the position of the indicator
                        floater.WorldPosition = ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem);
                        // While a path is being followed, the floater and target are recomputed
                        // from the item alone instead of from where the floater was dragged.
                        _targetArea = floater.WorldPosition;
                    }
                    // When the character isn't handling movement, base the target area on the playwer's equipped item and the movable floater position.
                    else {

                        // Calculate the target position using the movable floater's position
                        ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem, character.WorldLayer, floater.WorldPosition);
                        // With no path running, the target is the grid tile nearest the floater's
                        // position, so dragging the floater steers the action.
                        _targetArea = ((Player)character).CharacterActions.TargetPosition;

                        // When the floater is not moved yet - or ever - allow the target area to determine where it should go.
                        if (!floater.IsHandlingMovement) {
                            // This reads the field targetArea, the previous frame's value, not
                            // _targetArea computed above, so an idle floater lags one update
                            // behind the new target.
                            floater.WorldPosition = targetArea;
                        }
                    }
                }
                // When we can't get a movable floater, simply use the current equipped item to determine where the target area and target position should be.
                else {

                    // Get the target position and target area
                    ((Player)character).CharacterActions.SetTargetGridPosition(((Player)character).EquipedItem);
                    // Without a floater the target comes only from the equipped item.
                    _targetArea = ((Player)character).CharacterActions.TargetPosition;
                }

                // Make sure that the action floater only appears on farm ground if need be.
                if (Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z) || Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)_targetArea.x, (int)_targetArea.z)) {
                    // On farm ground only the tile last clicked may hold the floater. Zero is the
                    // "no target" value, so the indicator and floater clear.
                    if (!GridData.IsSameTile(_targetArea, Manager<GameManager>.Instance.Player.Controls.LastClickedTile)) {
                        _targetArea = Vector3.zero;
                    }
                }

                // Guarantee that only one equipment floater floats around at all times (prevents double equipment floaters from appearing)
                if (FloaterObject.MovingFloaterObject != null && floater != FloaterObject.MovingFloaterObject && FloaterObject.MovingFloaterObject.IsMoving) {
                    // Another floater is being dragged, so this one drops its target and only one
                    // moving floater is shown.
                    _targetArea = Vector3.zero;
                }
            }

            // Add object height if the character is not directly targeting the source item.
            ObjectTileData objectTileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager<GameManager>.Instance.Player.WorldLayer);
            // Items with a linked item sit on a surface; raise the marker by that surface's offset
            // so it is not buried inside the object.
            if (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Item != null && objectTileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null) {
                _targetArea += new Vector3(0f, objectTileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
            }

            // When catching, or when the drop indicator targets the same spot, prevent the indicator from showing.
            if (((Player)character).EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching || Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea == _targetArea) {
                // Vector3 equality here is Unity's approximate comparison. When both indicators
                // land on the same tile, only the drop indicator is drawn.
                showIndicator = false;
            }
        }

        // Runs even when the gate above failed, so floaters keep updating against the unchanged
        // target.
        base.Update(_targetArea);
    }

    /// <summary>
    /// Handles the floaters when this area is hit.
    /// </summary>
    protected override void UpdateTarget() {

        // Join the target area with the toolFloater's floater area when being moved by the player
        if (((Player)character).EquipedItem != null) {

            // While the player drags the equipment floater, its position is the input, so nothing
            // here may move or replace it.
            FloaterObject floater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment);
            if (floater != null && floater.IsMovableButtonFloaterType && ((MovableButtonFloater)floater).IsHandlingMovement) {
                return;
            }
        }

        // Handle the target hit of this indicator.
        if (targetArea != Vector3.zero) {

            // The floater lookup above is skipped when nothing is equipped; this guard also
            // protects the EquipedItem.Data access below.
            if (((Player)character).EquipedItem == null) {
                return;
            }
            ObjectTileData objectTileData = character.World3D.WorldData.GetObjectTileDataLayer(targetArea, character.WorldLayer);
            // Prefer the entity on the targeted tile; fall back to the equipped item when the tile
            // is empty.
            Entity target = objectTileData != null && objectTileData.EntityObject != null ? objectTileData.EntityObject : ((Player)character).EquipedItem;
            // A surface object redirects to its linked item so the floater is for what is placed
            // on it.
            if (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Item != null && objectTileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null) {
                target = objectTileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem;
            }
            // The floater key is the equipped item's ID. With a single target, the base class
            // stores it under its base ID instead.
            base.UpdateTarget(((Player)character).EquipedItem.Data.ID, target);
            string id = target.PropertyName;

            // When the item is a part of our collision data and we're not currently moving a floater object, create the default, fixed, interaction floater on the right spot.
            if (FloaterObject.MovingFloaterObject == null || !FloaterObject.MovingFloaterObject.IsMoving) {
                // Entities the player collides with, and harvestable ones, also get their
                // interaction floater rebuilt, keyed by the target's property name, but only when
                // an existing floater points at a different entity.
                if (Manager<GameManager>.Instance.Player.CollidingEntities.Contains(target) || target.Property == Entity.Properties.Harvest) {
                    if (Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey(id) && Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[id].Entity != target && target.Interactable) {
                        ((Player)character).AreaIndicators.InteractionIndicator.Floaters[id] = base.GetButtonFloater(id, target);
                    }
                }
            }

            // When it's a static floater, since the floater doesn't move but items are equipped, push the current equipped item to the floater.
            if (Floater != null && Floater.Type == FloaterObjects.FloaterTypes.StaticButtonFloater) {
                ((StaticButtonFloater)Floater).UpdateItem(((Player)character).EquipedItem);
            }
        }
        else {
            // With no target, the base class clears the indicator and its floaters.
            base.UpdateTarget();
        }
    }

    /// <summary>
    /// Gets the equipment button floater. Initiates the add-method for this floater.
    /// </summary>
    /// <returns> The button floater. </returns>
    /// <param name = "id"> The ID of the floater. </param>
    /// <param name = "entity"> The entity this floater is for. </param>
    /// <param name = "suggested"> Variable to know if this action is suggested (used for Quest system). </param>
    protected override ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
        // The passed id is ignored; the floater is always keyed by the equipped item's ID, as an
        // equipment animated floater.
        return entity.FloaterData.Add(FloaterObjects.FloaterTypes.AnimatedButtonFloater, ((Player)character).EquipedItem.Data.ID, ButtonFloater.ButtonFloaterTypes.Equipment) as ButtonFloater;
    }
}
