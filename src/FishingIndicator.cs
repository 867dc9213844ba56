using UnityEngine;

/// <summary>
/// Indicator for handling a fishing area.
/// </summary>
public class FishingIndicator : AreaIndicator {

    /// <summary>
    /// Parameter order must match the reflection array used in AreaIndicators.
    /// </summary>
    public FishingIndicator(Transform indicator, Character character, bool hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string, Entity> targets = null) : base(indicator, character, hasFloaters, buttonFloaterType, _hasMovableFloater, targets) {}

    /// <summary>
    /// Updates the area indicators based on version and what's currently available inside the game.
    /// </summary>
    /// <param name="targetArea">The character's target area.</param>
    public override void Update(Vector3 targetArea = default(Vector3)) {

        if (character.EquipedItem == null) {
            // With nothing equipped, no update runs at all, so the marker and floater keep their
            // last state.
            return;
        }

        // When in tool mode, never show the button floater.
        showIndicator = Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode && character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing;

        // Place the target on a near water tile if it's there
        Vector3 newTargetArea = new Vector3(character.CenterPosition.x, -0.005f, character.CenterPosition.z);

        if (character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing && Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default && !character.IsInactive && !character.IsMoving) {

            // Check if a water tile is within the radius.
            if (Manager<GameManager>.Instance.ExteriorWorldData.getNearWaterTile(Mathf.RoundToInt(character.CenterPosition.x), Mathf.RoundToInt(character.CenterPosition.z), 2) == Vector3.zero) {
                showIndicator = false;
            }
        }

        // Since this indicator is always on, prevent anything from being suggested (or whatever that tries to auto-start fishing).
        if (!showIndicator && character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing) {
            // With no water or in tool mode, TargetPosition is zeroed so nothing auto-starts
            // fishing toward a stale spot.
            Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
        }

        // Base Update-call
        base.Update(newTargetArea);
    }

    /// <summary>
    /// Updates the indicator floaters.
    /// </summary>
    protected override void UpdateTarget() {

        // Handle the target hit of this indicator.
        if (showIndicator) {

            if (character.EquipedItem == null) {
                return;
            }

            if (((Player)character).IsFishing) {
                // While fishing, the floater follows the bobber; this is set after base.Update has
                // already positioned the indicator.
                targetArea = Manager<GameManager>.Instance.FishSystem.Bobber.position;
            }

            // The fishing floater is keyed and created for the equipped rod.
            base.UpdateTarget(character.EquipedItem.Data.ID, character.EquipedItem);
        }
        else {
            // Not showing clears the indicator and its floaters through the base class.
            base.UpdateTarget();
        }
    }

    /// <summary>
    /// Gets the fishing button floater. Initiates the add-method for this floater.
    /// </summary>
    /// <returns> The button floater. </returns>
    /// <param name = "id"> The ID of the floater. </param>
    /// <param name = "entity"> The entity this floater is for. </param>
    /// <param name = "suggested"> Variable to know if this action is suggested (used for Quest system). </param>
    protected override ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
        // Ignores id and keys the floater by the rod's ID as a fishing floater; AreaIndicator
        // skips positioning these while not fishing.
        return entity.FloaterData.Add(FloaterObjects.FloaterTypes.FishingButtonFloater, character.EquipedItem.Data.ID, ButtonFloater.ButtonFloaterTypes.Equipment) as ButtonFloater;
    }
}
