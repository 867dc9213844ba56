/*
 * Player level and XP display made of a level label and two sliders. The forecast slider shows the
 * level manager's current XP percentage. The main slider shows a target percentage, either passed
 * in or read from the level manager. Once the level cap is reached, UpdateBar changes nothing.
 */
using UnityEngine;

public class XPBar : UIObject
{
    #region Serialized Variables

    [SerializeField]
    private float xpBarOffset = -140;

    #endregion


    #region Variables (private)
    
    private LocalizedObject levelLocalizedObject;
    private UISlider xpSlider;
    private UISlider forecastSlider;

    private float targetPercentage;

    #endregion


    #region UIElement Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        levelLocalizedObject = CachedTransform.FindChild("Bar/Level").GetComponent<LocalizedObject>();
        xpSlider = CachedTransform.FindChild("Bar/Fill/Foreground").GetComponent<UISlider>();
        forecastSlider = CachedTransform.FindChild("Bar/Fill/Forecast").GetComponent<UISlider>();
    }

    public void UpdateOffset(bool offsetEnabled = false)
    {
        // The bar moves to y = -140 when the offset is enabled, otherwise to y = 0.
        this.CachedTransform.localPosition = new Vector3(0, offsetEnabled ? xpBarOffset : 0, 0);
    }

    public void UpdateBar(float _targetPercentage = 0)
    {
        if (!Manager<LevelManager>.Instance.ReachedCap)
        {
            // A positive argument is used as the target; zero or a negative value falls back to
            // the current XP percentage.
            targetPercentage = _targetPercentage > 0 ? _targetPercentage : Manager<LevelManager>.Instance.XPPercentage();

            // On a completed level, the level-up is handled and the label refreshed, and the main
            // slider restarts at 0. The forecast is read after the level-up, so it shows progress
            // in the new level.
            if (Manager<LevelManager>.Instance.LevelComplete)
            {
                Manager<LevelManager>.Instance.HandleLevelUp();
                UpdateLevel();

                targetPercentage = 0;
            }

            forecastSlider.value = Manager<LevelManager>.Instance.XPPercentage();
            xpSlider.value = targetPercentage;
        }
    }

    public void UpdateLevel()
    {
        levelLocalizedObject.UpdateLabel(string.Empty, Manager<LevelManager>.Instance.Level);
    }


    #endregion
}
