using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Indicator which handles displaying the indicators which show the current affected area of equipment/action. It also adds <see cref = "ButtonFloater">button floaters</see> as the action progresses.
/// </summary>
public class AreaIndicator {

    /// <summary>
    /// The indicator object.
    /// </summary>
    Transform indicator;

    /// <summary>
    /// The target character.
    /// </summary>
    protected Character character;

    /// <summary>
    /// Floaters type of the floaters.
    /// </summary>
    protected ButtonFloater.ButtonFloaterTypes buttonFloaterType;

    /// <summary>
    /// Whether or not to check the floaters.
    /// </summary>
    bool hasFloaters = true;

    /// <summary>
    /// Whether or not the current indicator is visible.
    /// </summary>
    protected bool showIndicator = true;

    /// <summary>
    /// The <see cref = "Entity">targets</see> current indicator can target.
    /// </summary>
    protected Dictionary<string, Entity> targets;

    /// <summary>
    /// The target area.
    /// </summary>
    protected Vector3 targetArea = Vector3.zero;

    /// <summary>
    /// The cached target area.
    /// </summary>
    Vector3 previousArea = Vector3.zero;

    /// <summary>
    /// Whether or not the indicator has a floater which movement can be set by the player.
    /// </summary>
    protected bool hasMovableFloater;

    /// <summary>
    /// Height offset for the indicator.
    /// </summary>
    Vector3 heightOffset = new Vector3(0, 0.025f, 0);

    /// <summary>
    /// The area indicator floaters.
    /// </summary>
    Dictionary<string, ButtonFloater> floaters = new Dictionary<string, ButtonFloater>();

    /// <summary>
    /// The base ID of the indicator.
    /// </summary>
    string baseID = "Base";

    /// <summary>
    /// Initializes a new instance of the <see cref="AreaIndicator"/> class.
    /// </summary>
    /// <param name="_indicator">The area indicator.</param>
    /// <param name="_character">The Character.</param>
    /// <param name="_hasFloaters">Whether or not to show floaters.</param>
    /// <param name="_hasMovableFloater">Whether or not the indicator has a floater which movement can be set by the character.</param>
    /// <param name="_buttonFloaterType">The type of ButtonFloater.</param>
    /// <param name="_targets">Dictionary of targets the indicator can have.</param>
    public AreaIndicator(Transform _indicator, Character _character, bool _hasFloaters, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, bool _hasMovableFloater = true, Dictionary<string, Entity> _targets = null) {

        // Only the indicator can be null; floaters are tracked regardless.
        indicator = _indicator;
        character = _character;
        hasFloaters = _hasFloaters;
        buttonFloaterType = _buttonFloaterType;
        targets = _targets;
        hasMovableFloater = _hasMovableFloater;

        if (indicator != null) {
            // Starts hidden; UpdateIndicator shows it once a non-zero target area arrives.
            indicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the target area.
    /// </summary>
    /// <value>The target area.</value>
    public Vector3 TargetArea { get { return targetArea; } }

    /// <summary>
    /// Gets a value indicating whether this <see cref="AreaIndicator"/> has targets or not.
    /// </summary>
    /// <value><c>true</c> if there's no targets; otherwise, <c>false</c>.</value>
    public bool SingleTarget { get { return targets.IsEmpty(); } }

    /// <summary>
    /// Gets a value indicating whether the indicator is active.
    /// </summary>
    /// <value><c>true</c> if indicator is active; otherwise, <c>false</c>.</value>
    public bool IndicatorActive { get { return indicator.gameObject.activeSelf; } }

    /// <summary>
    /// Gets the floaters.
    /// </summary>
    /// <value>The floaters.</value>
    public Dictionary<string, ButtonFloater> Floaters { get { return floaters; } }

    /// <summary>
    /// Gets the first button floater of the area indicator.
    /// </summary>
    public ButtonFloater Floater { get { return floaters.ContainsKey(baseID) ? floaters[baseID] : null; } }

    /// <summary>
    /// Updates the area indicators based on version and what's currently available inside the game.
    /// </summary>
    /// <param name="_targetArea">The target area of the character.</param>
    public virtual void Update(Vector3 _targetArea = default(Vector3)) {

        // Indicator logic
        if (indicator != null) {
            // Vector3.zero throughout means "no target", so a real target at the world origin can
            // never be shown.
            UpdateIndicator(_targetArea);
        }

        // Button floater logic
        if (hasFloaters) {
            // A null or empty target dictionary means a single target under baseID; otherwise
            // there is one floater per dictionary key.
            UpdateFloaters();
        }
    }

    /// <summary>
    /// Handles the updating of the indicator prefab.
    /// </summary>
    /// <param name = "_targetArea"> The destination where the character currently wants to be. </param>
    void UpdateIndicator(Vector3 _targetArea) {

        // Check for target area updates.
        previousArea = targetArea;
        targetArea = _targetArea;

        // When there's no target, or the indicator should not be shown, clear the indicator.
        if (targetArea == Vector3.zero || !showIndicator) {
            // Hiding does not reset targetArea, so TargetArea still reports the computed spot when
            // showIndicator is false.
            ClearIndicator();
        }
        // Otherwise, move the indicator to the target area and show it.
        else {
            // Only moves the transform when the target changed or the indicator was hidden,
            // avoiding per-frame writes.
            if (targetArea != previousArea || !IndicatorActive) {

                indicator.position = targetArea + heightOffset;
                if (!IndicatorActive) {
                    indicator.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Updates the indicator floaters.
    /// </summary>
    void UpdateFloaters() {
        if (SingleTarget) {
            // Single-target indicators route to UpdateTarget, which subclasses override;
            // multi-target ones go through UpdateTargets.
            UpdateTarget();
        }
        else {
            UpdateTargets();
        }
    }

    /// <summary>
    /// Updates the target when it's hit.
    /// </summary>
    protected virtual void UpdateTarget() {
        // Base behaviour with no target is a full clear, including the indicator.
        Clear(true);
    }

    /// <summary>
    /// Updates the indicator floaters.
    /// </summary>
    /// <param name="id"> Key for the indicator target dictionary. </param>
    /// <param name="entity"> The entity for the indicator. </param>
    protected virtual void UpdateTarget(string id, Entity entity) {

        // Verify that we have a valid ID. When the indicator only has one target, use the base ID.
        string targetID = SingleTarget ? baseID : id;
        // A null or empty key is only possible with multiple targets, since the single-target key
        // is always baseID.
        if (string.IsNullOrEmpty(targetID)) {
            return;
        }

        // When we don't have a floater in our dictionary yet, add a new floater.
        if (!floaters.ContainsKey(targetID)) {

            // A null entity with no existing floater adds nothing, so the dictionary never holds a
            // null-entity floater from this path.
            if (entity != null) {

                // When the entity is not null, add a new floater to our collection.
                floaters.Add(targetID, GetButtonFloater(id, entity));
            }
        }
        // When the floater isn't of the new entity, change the floater
        else if (floaters[targetID] != null && floaters[targetID].Entity != entity) {

            // When the entity is not null, change our floater to a new one using the new id and entity.
            if (entity != null) {
                // The floater is swapped for a new one; the old instance is not hidden here.
                floaters[targetID] = GetButtonFloater(id, entity);
            }
            // When the entity is empty, the floater should hide itself.
            else {
                // A null entity hides the floater but keeps its key, so a later entity replaces it
                // in place.
                floaters[targetID].UpdateFloater(null, Vector3.zero);
            }
        }

        // Handle the floater if it's not the default fishing floater.
        if (indicator != null && floaters.ContainsKey(targetID) && floaters[targetID] != null && SingleTarget) {
            // With a movable floater, a fishing floater, or one the player is dragging, the
            // position is left alone unless the player is fishing. The && binds tighter than ||.
            if (!hasMovableFloater || floaters[targetID].Type != FloaterObjects.FloaterTypes.FishingButtonFloater && !floaters[targetID].IsHandlingMovement || Manager<GameManager>.Instance.Player.IsFishing) {
                floaters[targetID].UpdateFloater(entity, targetArea);
            }
        }
    }

    /// <summary>
    /// Updates the targets the indicator is targeting.
    /// </summary>
    /// <param name="clear">Whether or not to clear previous indicators.</param>
    /// <param name="allowedKeys">The allowed indicator target keys.</param>
    protected virtual void UpdateTargets(bool clear = true, HashSet<string> allowedKeys = null) {

        // When we should clear previous floaters, make sure to do so.
        if (clear) {
            // The skipFloaters flag keeps floaters whose keys are still in the targets, so they
            // persist instead of being rebuilt each frame.
            if (hasFloaters && !Manager<GameManager>.Instance.Player.HandlePath.IsCurrentSettingsTarget(this)) {
                ClearFloaters(true);
            }
        }

        // Iterate through each part target of the indicator.
        foreach (KeyValuePair<string, Entity> keyValuePair in targets) {

            // A null or empty allowed set lets every key through.
            if (allowedKeys.IsEmpty() || allowedKeys.Contains(keyValuePair.Key)) {

                // Update individual targets
                UpdateTarget(keyValuePair.Key, keyValuePair.Value);
            }
        }
    }

    /// <summary>
    /// Gets the button floater. Initiates the add-method for this floater.
    /// </summary>
    /// <returns> The button floater. </returns>
    /// <param name = "id"> The ID of the floater. </param>
    /// <param name = "entity"> The entity this floater is for. </param>
    /// <param name = "suggested"> Variable to know if this action is suggested (used for Quest system). </param>
    protected virtual ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
        // Base indicators create action-type animated floaters keyed by the target key.
        return entity.FloaterData.Add(FloaterObjects.FloaterTypes.AnimatedButtonFloater, id, ButtonFloater.ButtonFloaterTypes.Action, suggested) as ButtonFloater;
    }

    /// <summary>
    /// Determines whether this indicator has a target.
    /// </summary>
    /// <param name="entity">The <see cref="Entity"/> to check.</param>
    /// <returns>Whether or not the entity can be found.</returns>
    public bool HasTarget(Entity entity) {

        // When there's no targets, there's no matches either
        if (targets == null) {
            // A null target dictionary holds no entities.
            return false;
        }

        // When the entity can be found, return true.
        foreach (KeyValuePair<string, Entity> keyValuePair in targets) {
            if (keyValuePair.Value == entity) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes a floater from the collection.
    /// </summary>
    /// <param name="key">The collection key to remove.</param>
    void RemoveFloater(string key) {
        // Throws if the key is absent; callers pass only keys taken from floaters itself. A null
        // entry stays in the dictionary.
        if (floaters[key] != null) {
            floaters[key].UpdateFloater(null, Vector3.zero);
            floaters.Remove(key);
        }
    }

    /// <summary>
    /// Clears all data and uses removal-logic to make sure the indicator is removed too.
    /// </summary>
    public void Clear(bool clearIndicator = true, bool skipFloaters = false) {

        // Skip clearance when we're handling the path settings.
        if (Manager<GameManager>.Instance.Player.HandlePath.IsCurrentSettingsTarget(this)) {
            // While path handling targets this indicator, clearing would remove the destination
            // being walked to.
            return;
        }

        // Reset data
        previousArea = Vector3.zero;
        // Resetting both areas makes the next UpdateIndicator treat any target as a change and
        // reposition the indicator.
        targetArea = Vector3.zero;

        // Clear the indicator and floaters (only when there's no other <see cref = "Entity">targets</see>).
        if (clearIndicator) {
            ClearIndicator();
        }
        if (hasFloaters) {
            // Floaters are cleared only for indicators that track them.
            ClearFloaters(skipFloaters);
        }
    }

    /// <summary>
    /// Clears the indicator and resets the attributes.
    /// </summary>
    public void ClearIndicator() {
        if (indicator != null && IndicatorActive) {
            // Does not touch targetArea, unlike Clear.
            indicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the floater.
    /// </summary>
    /// <param name="skipFloaters">Whether or not to skip some floaters.</param>
    /// <param name="target">The target to check for when the given.</param>
    void ClearFloaters(bool skipFloaters = false, Entity target = null) {

        // When there's nothing reserved, skip this part
        if (floaters.IsEmpty()) {
            // Nothing to remove.
            return;
        }

        // Only clear floaters which shouldn't be used anymore.
        List<string> keys = new List<string>(floaters.Keys);
        keys = keys.FindAll(key => {
            // With no target filter, every floater qualifies. With skipFloaters, only keys no
            // longer in the target dictionary are removed, so single-target indicators keep their
            // floater when skipping.
            return((targets.IsFilled() || target == null || floaters[key].Entity == target) && (!skipFloaters || targets.IsFilled() && !targets.ContainsKey(key)));
        });

        foreach (string key in keys) {
            // Keys were copied first because RemoveFloater changes the dictionary during removal.
            RemoveFloater(key);
        }
    }
}
