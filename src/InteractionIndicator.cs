using System.Collections.Generic;

/// <summary>
/// Handles the indicator when standing at certain doors or terminals
/// </summary>
public class InteractionIndicator : AreaIndicator {

    /// <summary>
    /// Skip movable floater keys.
    /// </summary>
    HashSet<string> allowedMoveToolFloaterKeys = new HashSet<string>() {"DOOR", "DESTROY", "TALK"};

    public InteractionIndicator(UnityEngine.Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {}

    /// <summary>
    /// Updates the indicator floaters.
    /// </summary>
    /// <param name="clear">Whether or not to clear previous indicators.</param>
    /// <param name="allowedKeys">The allowed indicator target keys.</param>
    protected override void UpdateTargets(bool clear = true, HashSet<string> allowedKeys = null) {

        // While fishing or dragging a floater, interaction floaters are removed entirely.
        if (((Player)character).IsFishing || FloaterObject.MovingFloaterObject != null && FloaterObject.MovingFloaterObject.IsMoving) {

            Clear(true);
            return;
        }

        // Outside the normal mode, only the door, destroy and talk keys may show floaters.
        base.UpdateTargets(clear, Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default ? null : allowedMoveToolFloaterKeys);
    }
}
