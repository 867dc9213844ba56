using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for handling all available area indicators.
/// </summary>
public class AreaIndicators {

    /// <summary>
    /// Reference to the area's character.
    /// </summary>
    Character character;

    /// <summary>
    /// Dictionary for all available indicators in this area.
    /// </summary>
    Dictionary<string, AreaIndicator> indicators = new Dictionary<string, AreaIndicator>();

    /// <summary>
    /// The current position.
    /// </summary>
    Vector3 currentPosition = Vector3.zero;

    /// <summary>
    /// The previous position.
    /// </summary>
    Vector3 previousPosition = Vector3.zero;

    /// <summary>
    /// The current angles.
    /// </summary>
    Vector3 currentAngles = Vector3.zero;

    /// <summary>
    /// The previous angles.
    /// </summary>
    Vector3 previousAngles = Vector3.zero;

    /// <summary>
    /// Initializes a new instance of the <see cref="AreaIndicators"/> class.
    /// </summary>
    /// <param name="_character">Reference to the corresponding character object.</param>
    public AreaIndicators(Character _character) {

        // Assign values
        character = _character;

        // Create the indicators
        InitializeIndicator("InteractionIndicator", true, false, true, false, ButtonFloater.ButtonFloaterTypes.Action, ((Player)_character).TargetEntities);
        // Each extended ID must name an AreaIndicator subclass with a constructor taking the six
        // reflection arguments, in the reflection order.
        InitializeIndicator("ActionIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Equipment);
        InitializeIndicator("DropIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Drop);
        InitializeIndicator("LocationIndicator", false, true, true);
        InitializeIndicator("SuggestionIndicator", true, true, false);
        InitializeIndicator("MoveIndicator", true, true, true);
        // Dictionary insertion order is the update order, so Action runs before Drop and Drop
        // reads Action's area from the same frame.
        InitializeIndicator("FishingIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Equipment);
    }

    /// <summary>
    /// Gets the entity interaction indicator.
    /// </summary>
    public AreaIndicator InteractionIndicator { get { return indicators["InteractionIndicator"]; } }

    /// <summary>
    /// Gets the action indicator.
    /// </summary>
    public AreaIndicator ActionIndicator { get { return indicators["ActionIndicator"]; } }

    /// <summary>
    /// Gets the drop indicator.
    /// </summary>
    public AreaIndicator DropIndicator { get { return indicators["DropIndicator"]; } }

    /// <summary>
    /// Gets the location quest indicator.
    /// </summary>
    public AreaIndicator LocationIndicator { get { return indicators["LocationIndicator"]; } }

    /// <summary>
    /// Gets the tutorial suggestion indicator.
    /// </summary>
    public AreaIndicator SuggestionIndicator { get { return indicators["SuggestionIndicator"]; } }

    /// <summary>
    /// Gets the move indicator.
    /// </summary>
    public AreaIndicator MoveIndicator { get { return indicators["MoveIndicator"]; } }

    /// <summary>
    /// Gets the fishing indicator.
    /// </summary>
    public AreaIndicator FishingIndicator { get { return indicators["FishingIndicator"]; } }

    /// <summary>
    /// Gets a value indicating whether the character is positioned differently than the last time this was checked.
    /// </summary>
    public bool DifferentPosition { get { return (currentPosition - previousPosition).sqrMagnitude > 0.05f; } }

    /// <summary>
    /// Gets a value indicating whether the character's angles are different than the last time this was checked.
    /// </summary>
    public bool DifferentAngles { get { return Mathf.Abs(Mathf.DeltaAngle(previousAngles.y, currentAngles.y)) > 5f; } }

    /// <summary>
    /// Gets a value indicating whether the current position, rotation or scale is different than the last time this was checked.
    /// </summary>
    public bool IsDifferent { get { return DifferentPosition || DifferentAngles; } }

    /// <summary>
    /// Initializes an individual indicator based on the ID. It uses a prefab-system using a resource folder.
    /// </summary>
    /// <param name="id">The ID of the indicator (for example: ActionIndicator, InteractionIndicator or MoveIndicator). This equals the name of the prefab.</param>
    /// <param name="extended">Whether or not the indicator is created from its own class, named after the ID.</param>
    /// <param name="hasIndicator">Whether or not the indicator has a graphical indicator.</param>
    /// <param name="hasFloaters">Whether or not the indicator floats around as the player moves around.</param>
    /// <param name="hasMovableFloater">Whether or not the floater can be moved by the player (Interaction Indicator uses this to move a floating 'Y' character around).</param>
    /// <param name="buttonFloaterType">The type of the floater (for example: Action, Drop, Equipment or Suggestion).</param>
    /// <param name="targetDictionary">Dictionary of target entities mostly used for the interaction indicator. Since most indicators use 1 target, this is not necessary.</param>
    void InitializeIndicator(string id, bool extended = false, bool hasIndicator = true, bool hasFloaters = true, bool hasMovableFloater = false, ButtonFloater.ButtonFloaterTypes buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, Dictionary<string, Entity> targetDictionary = null) {

        // The prefab must exist under Prefabs/UI/Objects/Indicators with the same name as the ID,
        // or the cast fails on a null load.
        Transform indicatorTransform = hasIndicator ? ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Objects/Indicators/" + id))).transform : null;
        // Type.GetType needs the class name to match the ID exactly; a missing type gives null and
        // the creation throws.
        AreaIndicator indicator = extended ? Activator.CreateInstance(Type.GetType(id), new object[] {indicatorTransform, character, hasFloaters, hasMovableFloater, buttonFloaterType, targetDictionary}) as AreaIndicator : new AreaIndicator(indicatorTransform, character, hasFloaters, buttonFloaterType, hasMovableFloater, targetDictionary);
        indicators.Add(id, indicator);
    }

    /// <summary>
    /// Updates the area indicators based on any overlap found in the game world.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public void UpdateIndicators(bool enabled) {

        // While fishing, indicators stay live even though the player counts as inactive.
        if (enabled && (!Manager<GameManager>.Instance.Player.IsInactive || Manager<GameManager>.Instance.Player.IsFishing)) {

            // Check for the player's current position
            previousPosition = currentPosition;
            previousAngles = currentAngles;
            // The position and angle history feeds DifferentPosition, which compares squared
            // distance against 0.05, so a change of about 0.22 units counts as moved.
            currentPosition = Manager<GameManager>.Instance.Player.CachedTransform.position;
            currentAngles = Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles;

            // Update indicators
            UpdateIndicators();
        }
        else {
            // Disabled or inactive: clear all, and zero the history so the next check starts
            // fresh.
            ClearIndicators();
        }
    }

    /// <summary>
    /// Updates all indicators.
    /// </summary>
    void UpdateIndicators() {
        foreach (KeyValuePair<string, AreaIndicator> keyValuePair in indicators) {
            UpdateIndicator(keyValuePair.Value);
        }
    }

    /// <summary>
    /// Updates a specific indicator.
    /// </summary>
    /// <param name="indicator">The indicator to update.</param>
    public void UpdateIndicator(AreaIndicator indicator) {
        // Each indicator is fed its own last target; the subclasses recompute from there.
        indicator.Update(indicator.TargetArea);
    }

    /// <summary>
    /// Clears all indicators.
    /// </summary>
    public void ClearIndicators() {

        previousPosition = Vector3.zero;
        previousAngles = Vector3.zero;
        currentPosition = Vector3.zero;
        currentAngles = Vector3.zero;

        foreach (AreaIndicator indicator in indicators.Values) {
            // Clear defaults to also hiding the indicator; Clear itself skips any indicator the
            // path handler is targeting.
            indicator.Clear();
        }
    }
}
