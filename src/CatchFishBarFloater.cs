/*
 * Runs the reel-in minigame for a biting fish. Enable sizes a green zone from the fish's length
 * and starts a coroutine. Each tick, the coroutine slides a bobber back and forth across the catch
 * bar and slowly shrinks the zone. While the fish system's LastChance flag is set, the coroutine
 * shows a chance bar instead, which drains over lastChanceTime seconds. When either bar reaches
 * zero, Player.UseEquipment is called. FishCaught reads the bobber against the zone, or reads the
 * chance bar's last value. Initialize must run before Enable, because Enable reads the sliders and
 * transforms that Initialize caches.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class CatchFishBarFloater : FloaterObject
{
    private UISlider chanceBarSlider;
    private UISlider catchBarSlider;
    /// <summary>
    /// Half the catch bar's foreground width; the bobber turns around once its local x passes plus
    /// or minus this value.
    /// </summary>
    private int maxBobberDistance;

    /// <summary>
    /// Only x is set, and it is added to the bobber's local position once per coroutine tick, so it
    /// is a distance per tick, not per second.
    /// </summary>
    private Vector3 bobberSpeed = Vector3.zero;
    private int direction = 1;
    private float lastChanceTime = 4; // 4 seconds
    private int greenzoneShrinkTime = 4; // 4 seconds
    /// <summary>
    /// Removed from the catch slider once per tick after the shrink delay; it is not scaled by
    /// deltaTime.
    /// </summary>
    private float catchbarDecreaseFactor = 0.0019f;

    private float maxGreenzoneSize = 0.6f;
    private float minGreenzoneSize = 0.15f;
    private float firstTimeGreenzoneSize = 0.5f;

    /// <summary>
    /// Chance bar value stored on each last-chance tick, so FishCaught can still judge the result
    /// after the catch bar has been hidden.
    /// </summary>
    private float lastSliderValue;
    private float greenzoneTimer;

    private FloaterObject fishingRodFloater;
    /// <summary>
    /// Starting catch slider value; the timer warning measures the remaining zone as a percentage
    /// of this.
    /// </summary>
    private float greenzoneSize;

    // Timer warning
    private float timeNearlyEndWarningPercentage = 35;
    /// <summary>
    /// Cleared in Enable so the warning sound plays at most once per attempt.
    /// </summary>
    private bool timerWarningShown = false;

    public bool FishCaught
    {
        get
        {
            // With the catch bar showing, success means the bobber is inside the zone; with the
            // chance bar showing, any time left on it counts.
            return (CatchBarActive && IsBobberWithinGreenArea()) || (!CatchBarActive && lastSliderValue > 0f);
        }
    }

    public bool CatchBarActive
    {
        get
        {
            // The catch bar and the chance bar are toggled as a pair, so this also tells which of
            // the two modes is running.
            return cachedTransforms["CatchBar"].gameObject.activeSelf;
        }
    }

    #region Initializing

    public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        base.Initialize(_id, _type, _entity, _worldPosition);

        cachedTransforms.Add("CatchBar", transform.FindChild("CatchBar"));
        cachedTransforms.Add("ChanceBar", transform.FindChild("ChanceBar"));
        cachedTransforms.Add("CatchBarBackground", cachedTransforms["CatchBar"].FindChild("Fill/Background"));
        cachedTransforms.Add("CatchBarBobber", cachedTransforms["CatchBar"].FindChild("Fill/Bobber"));

        catchBarSlider = cachedTransforms["CatchBar"].GetComponent<UISlider>();
        chanceBarSlider = cachedTransforms["ChanceBar"].GetComponent<UISlider>();
    }

    public override void Enable()
    {
        base.Enable();

        // Width is rounded first, then integer-halved: a width of 301 gives 150.
        maxBobberDistance = Mathf.RoundToInt(catchBarSlider.foregroundWidget.width) / 2;
        // Base speed of 7 to 10 units per tick, multiplied by the fish food's SpeedFactor when
        // fish food was used.
        bobberSpeed.x = Random.Range(7f, 10f);
        if (Manager<GameManager>.Instance.FishSystem.FishfoodUsed != null) {
            bobberSpeed.x *= Manager<GameManager>.Instance.FishSystem.FishfoodUsed.SpeedFactor;
        }

        fishingRodFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.FishingButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment, false);

        // Calculate the green area for the bobber
        float fishBiteLength = Manager<GameManager>.Instance.FishSystem.FishBiting.FishLength - Manager<GameManager>.Instance.FishSystem.FishBiting.MinLength;
        float totalLength = Manager<GameManager>.Instance.FishSystem.FishBiting.MaxLength - Manager<GameManager>.Instance.FishSystem.FishBiting.MinLength;
        // Longer fish get a smaller zone. For example, min 10, max 50 and fish 20 gives 1 - 10/40
        // = 0.75, which is clamped to 0.6; a fish of length 50 gives 0, which is raised to 0.15.
        float length = 1 - (fishBiteLength / totalLength);
        // A min and max length that are equal, with the fish at that length, give 0/0; that NaN
        // becomes 0 and then clamps to the 0.15 minimum.
        if (Double.IsNaN(length)) {
            length = 0;
        }
        greenzoneSize = Mathf.Clamp(length, minGreenzoneSize, maxGreenzoneSize);

        // A first attempt always uses the fixed 0.5 zone, whatever the fish length.
        if (Manager<GameManager>.Instance.FishSystem.FirstTimeFishing) {
            greenzoneSize = firstTimeGreenzoneSize;
        }
        catchBarSlider.value = greenzoneSize;

        // Set progress bar
        greenzoneTimer = 0;
        timerWarningShown = false;
        ((FishingButtonFloater)fishingRodFloater).InteractionState.UpdateState("Reelin");
        // Started by name so that the StopCoroutine call by name in Disable can stop it.
        StartCoroutine("UpdateProgressBar");
    }

    public override void Disable()
    {
        StopCoroutine("UpdateProgressBar");

        // Recentres the bobber, refills the chance bar and clears LastChance, so the next Enable
        // starts in catch-bar mode.
        cachedTransforms["CatchBarBobber"].localPosition = new Vector3(0, cachedTransforms["CatchBarBobber"].localPosition.y, cachedTransforms["CatchBarBobber"].localPosition.z);
        chanceBarSlider.value = 1;
        Manager<GameManager>.Instance.FishSystem.LastChance = false;

        base.Disable();
    }

    #endregion

    public IEnumerator UpdateProgressBar()
    {
        while (true) {
            // Progress is frozen while any popup or message is open, but the loop keeps waiting.
            if (Manager<MenuManager>.Instance.Popups.Current == null && Manager<MenuManager>.Instance.Messages.Current == null) {
                if (Manager<GameManager>.Instance.FishSystem.LastChance) {
                    UpdateLastChance();
                }
                else {
                    UpdateCatchBar();
                }
            }
            // Waits about one frame's length before the next tick.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private void UpdateLastChance()
    {
        // The first last-chance tick swaps the catch bar out for the chance bar.
        if (!cachedTransforms["ChanceBar"].gameObject.activeSelf) {
            cachedTransforms["ChanceBar"].gameObject.SetActive(true);
            cachedTransforms["CatchBar"].gameObject.SetActive(false);
        }

        // Drains a full bar in lastChanceTime seconds; at a 0.02 s frame that is 0.005 per tick.
        chanceBarSlider.value -= Time.deltaTime / lastChanceTime;
        lastSliderValue = chanceBarSlider.value;

        // Running out of chance time ends the attempt through the equipment use.
        if (chanceBarSlider.value <= 0) {
            Manager<GameManager>.Instance.Player.UseEquipment();
        }
    }

    private void UpdateCatchBar()
    {
        // Swaps back to the catch bar if last-chance mode had been shown.
        if (!cachedTransforms["CatchBar"].gameObject.activeSelf) {
            cachedTransforms["ChanceBar"].gameObject.SetActive(false);
            cachedTransforms["CatchBar"].gameObject.SetActive(true);
        }

        // Update bobber
        cachedTransforms["CatchBarBobber"].localPosition = cachedTransforms["CatchBarBobber"].localPosition + (bobberSpeed * direction);

        // Update catchbar over time
        greenzoneTimer += Time.deltaTime;
        // The zone only starts shrinking after greenzoneShrinkTime seconds of catch-bar ticks.
        if (greenzoneTimer > greenzoneShrinkTime) {
            catchBarSlider.value -= catchbarDecreaseFactor;

            // This is the percentage of the starting zone still left. For example, a size of 0.5
            // and a value of 0.17 give 200 × 0.17 = 34, which is below 35, so the sound plays.
            if (!timerWarningShown && ((100 / greenzoneSize) * catchBarSlider.value) < timeNearlyEndWarningPercentage) {
                Manager<AudioManager>.Instance.Play("timer-bijna-afgelopen");
                timerWarningShown = true;
            }
        }

        // An empty zone resets the rod icon state and then ends the attempt.
        if (catchBarSlider.value <= 0) {
            ((FishingButtonFloater)fishingRodFloater).InteractionState.ResetState();
            Manager<GameManager>.Instance.Player.UseEquipment();
        }

        // Update direction by checking boundaries
        if (cachedTransforms["CatchBarBobber"].localPosition.x > maxBobberDistance) {
            // The direction flips only after the bobber has crossed the bound, so it can overshoot
            // by up to one step.
            direction = -1;
        }
        else if (cachedTransforms["CatchBarBobber"].localPosition.x < -maxBobberDistance) {
            direction = 1;
        }
    }

    public bool IsBobberWithinGreenArea()
    {
        // The zone's half-width is the slider value times maxBobberDistance, truncated. For
        // example, 0.5 × 150 = 75, so the bobber's x must lie strictly between -75 and 75.
        int bobberGreenAreaDistance = (int)(catchBarSlider.value * maxBobberDistance);
        return cachedTransforms["CatchBarBobber"].localPosition.x > -bobberGreenAreaDistance && cachedTransforms["CatchBarBobber"].localPosition.x < bobberGreenAreaDistance;
    }

    /// <summary>
    /// Left empty so that no directional offset is applied to this floater.
    /// </summary>
    public override void UpdatePositionOffset()
    {
    }
}
