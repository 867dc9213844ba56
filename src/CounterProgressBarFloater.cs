/*
 * A progress bar floater with two extra labels, an action and a ratio, which are found after base
 * initialization and are set together through UpdateLabels.
 */
using UnityEngine;

public class CounterProgressBarFloater : ProgressBarFloater
{
    private LocalizedObject actionLocalizedObject;
    private UILabel ratioLabel;

    #region Initializing

    public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        base.Initialize(_id, _type, _entity, _worldPosition);

        actionLocalizedObject = CachedTransform.FindChild("Action").GetComponent<LocalizedObject>();
        ratioLabel = CachedTransform.FindChild("Ratio").GetComponent<UILabel>();
    }

    #endregion

    public void UpdateLabels(string action, string ratio)
    {
        // The action string goes through the localized object, while the ratio is written as raw
        // text.
        actionLocalizedObject.UpdateLabel(action);
        ratioLabel.text = ratio;
    }
}
