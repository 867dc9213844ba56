using UnityEngine;

/// <summary>
/// Stuff for the drop indicator
/// </summary>
public class DropIndicator : AreaIndicator {

    /// <summary>
    /// Reference to the currently selected filter type.
    /// </summary>
    QuickInventory.FilterTypes filterType;

    /// <summary>
    /// Parameter order is fixed by the reflection call in AreaIndicators.InitializeIndicator.
    /// </summary>
    public DropIndicator(Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {}

    /// <summary>
    /// Updates the area where items can be dropped.
    /// </summary>
    /// <param name = "_targetArea"> The destination where the character currently wants to be. </param>
    public override void Update(Vector3 _targetArea = default(Vector3)) {

        showIndicator = true;
        // Cached for this frame; it drives which grid lookup and which branch apply below.
        filterType = Manager<MenuManager>.Instance.QuickInventory.FilterType;

        // Reset the target area.
        _targetArea = Vector3.zero;

        // Guarantee that the targetArea is empty when the inventory is closed or no item is selected. Keep on going when we're fishing.
        if (!Manager<MenuManager>.Instance.QuickInventory.Open || Manager<MenuManager>.Instance.QuickInventory.SelectedItem == null || filterType == QuickInventory.FilterTypes.None || (filterType == QuickInventory.FilterTypes.Dropping && (character.Mode == Character.Modes.Navigating || character.IsMoving) || (character.Inactive && !((Player)character).IsFishing || Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode && Manager<GameManager>.Instance.Player.Controls.MovingTarget != null && Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.Floater != null && Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.Floater.IsHandlingMovement))) {
            // With no drop context, a zero target area makes base.Update hide the indicator and
            // clear the floaters.
            base.Update(Vector3.zero);
            return;
        }

        if (filterType == QuickInventory.FilterTypes.Fishing) {
            // In fishing filter mode the marker follows the bobber; it is not snapped to the grid.
            _targetArea = Manager<GameManager>.Instance.FishSystem.Bobber.position;
        }
        else if (!((Player)character).IsFishing &&  filterType != QuickInventory.FilterTypes.None) {
            if (Floater != null) {
				if (!Floater.IsVisible) {
					Floater.WorldPosition = GridData.GetGridLocation(character.WorldLayer, character.transform, filterType.ToString());
					// This writes the field, not _targetArea, so on this frame _targetArea stays
					// zero and the indicator is cleared until the next update.
					targetArea = Floater.WorldPosition;
				}
				else {
					// A visible floater drives the target, snapped to the grid for the current
					// filter.
					_targetArea = GridData.GetGridLocation(character.WorldLayer, Floater.WorldPosition, Vector3.zero, filterType.ToString());
				}
            }
            else {
                _targetArea = GridData.GetGridLocation(character.WorldLayer, character.transform, filterType.ToString());
            }

            ObjectTileData objectTileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager<GameManager>.Instance.Player.WorldLayer);
            if (objectTileData != null && objectTileData.IsFlatSurface && Manager<MenuManager>.Instance.QuickInventory.SelectedItem.CurrentStage.WorldData.IsPlacable) {
                // Placeable items dropped on a flat surface are raised by that surface's offset.
                _targetArea += new Vector3(0f, objectTileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
            }
        }

		// Make sure that the drop floater doesn't show on the character when tapping on a target.
		if (Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z) || Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)_targetArea.x, (int)_targetArea.z)) {
			// On farm ground, only the clicked tile keeps the drop target, so the floater does not
			// show on the character when tapping a target.
			if (!GridData.IsSameTile(_targetArea, Manager<GameManager>.Instance.Player.Controls.LastClickedTile)) {
				_targetArea = Vector3.zero;
			}
		}

        // Guarantee that only one drop floater floats around at all times (prevents double drop floaters from appearing)
        if (FloaterObject.MovingFloaterObject != null && Floater != FloaterObject.MovingFloaterObject && FloaterObject.MovingFloaterObject.IsMoving) {
            // Another floater is being dragged, so this one gives up its target.
            _targetArea = Vector3.zero;
        }

        // Determine whether or not to show the indicator.
        if (Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.IndicatorActive && Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.TargetArea == targetArea || ((Player)character).IsFishing) {
            // This compares against the previous frame's targetArea field. The action indicator
            // takes the shared tile only when it is showing.
            showIndicator = false;
        }

        // The showIndicator flag only hides the marker; the floater still updates from this area.
        base.Update(_targetArea);
    }

    /// <summary>
    /// Handles the floaters when this area is hit.
    /// </summary>
    protected override void UpdateTarget() {

        // Join the target area with the toolFloater's floater area when being moved by the player
        if (Floater != null && Floater.IsHandlingMovement) {
            // Leaves a dragged drop floater alone and clears nothing.
            return;
        }

        // Handle the target hit of this indicator.
        if (targetArea != Vector3.zero) {

            // The equipped item wins over the inventory selection as the floater entity, but the
            // key and the shown item are always the selection.
            Entity entity = character.EquipedItem ?? Manager<MenuManager>.Instance.QuickInventory.SelectedItem;
            // This cast assumes the base floater is a StaticButtonFloater created by
            // GetButtonFloater; with a null floater it throws.
            base.UpdateTarget(Manager<MenuManager>.Instance.QuickInventory.SelectedItem.ID, entity);
            ((StaticButtonFloater)Floater).UpdateItem(Manager<MenuManager>.Instance.QuickInventory.SelectedItem);
        }
        else {
            base.UpdateTarget();
        }
    }

    /// <summary>
    /// Gets the drop button floater. Initiates the add-method for this floater.
    /// </summary>
    /// <returns> The button floater. </returns>
    /// <param name = "id"> The ID of the floater. </param>
    /// <param name = "entity"> The entity this floater is for. </param>
    /// <param name = "suggested"> Variable to know if this action is suggested (used for Quest system). </param>
    protected override ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
        // Always keyed by the selected item's ID, whatever id is passed in.
        return entity.FloaterData.Add(FloaterObjects.FloaterTypes.DropFloater, Manager<MenuManager>.Instance.QuickInventory.SelectedItem.ID, ButtonFloater.ButtonFloaterTypes.Drop, suggested) as StaticButtonFloater;
    }
}
