/*
 * Plays an XP reward: an icon mesh with a "+N" label pops up above the player, flies to a UI
 * target, and wobbles with a burst and a sound. The XP bar then fills from the old to the new
 * percentage. It borrows an AnimatedMesh from the animated-object pool, polls its IsPlaying
 * between stages, and caches the target transform and burst particle across reuses. Callers use
 * StartAnimation(int, int), which sets the XP values and player position before the base
 * StartAnimation runs HandleAnimation.
 */
using UnityEngine;
using System.Collections;

public class XPAnimation : AnimationObject
{
    [SerializeField] protected Mesh xpIconMesh = null;
    [SerializeField] protected Mesh xpWobbleMesh = null;
    [SerializeField] protected Vector3 xpIconEulerAngles = new Vector3(0, 180, 0);
    [SerializeField] protected UIObject.ObjectTypes targetObjectType = 0;
    [SerializeField] protected string targetObject = string.Empty;
    [SerializeField] protected string targetPath = string.Empty;
    [SerializeField] protected string targetPositionPath = string.Empty;
    [SerializeField] protected Vector3 targetBeginScale = Vector3.one;
    [SerializeField] protected Vector3 targetEndScale = new Vector3(0.5f, 0.5f, 1);
    [SerializeField] protected Vector3 verticalOffsetInside = new Vector3(0, 1, 0);
    [SerializeField] protected Vector3 verticalOffsetOutside = new Vector3(0, 1, 0);
    [SerializeField] protected Vector3 movementOffsetInside = new Vector3(0, 0.5f, 0);
    [SerializeField] protected Vector3 movementOffsetOutside = new Vector3(0, 1, 0);
    [SerializeField] protected float startWobbleLerpTime = 0.35f;
    [SerializeField] protected float waitTimeAfterWobble = 0.5f;
    [SerializeField] protected float moveLerpSpeed = 10;
    [SerializeField] protected float endWobbleLerpTime = 0.25f;
    [SerializeField] protected float wobbleFactor = 1.4f;
    [SerializeField] protected float xpFillLerpTime = 0.5f;

    protected int currentXP;
    protected int addedXP;
    protected AnimatedMesh animatedMesh;
    protected Vector3 playerPosition = Vector3.zero;
    protected Vector3 targetPosition = Vector3.zero;
    protected Transform targetTransform;
    protected ParticleHandler burstParticle;

    public override void Initialize(AnimationObjects.AnimationTypes _type)
    {
        base.Initialize(_type);

        SetTransform();
        SetBurst();
    }

    /// <summary>
    /// The target is looked up only once, by object type and name and then by child path; later
    /// runs reuse the cached transform.
    /// </summary>
    private void SetTransform()
    {
        if (targetTransform == null)
        {
            UIObject target = Manager<MenuManager>.Instance.Get(targetObjectType, targetObject);
            targetTransform = target.CachedTransform.FindChild(targetPath);
            targetPosition = targetTransform.position;
        }
    }

    /// <summary>
    /// The burst lives under the target. StopParticle then stops and unparents it, so it stays idle
    /// until HandleAnimation emits it.
    /// </summary>
    private void SetBurst()
    {
        if (burstParticle == null)
        {
            burstParticle = GameResources.CreateParticle("UI_BURST", targetTransform, Vector3.zero, ParticleHandler.ParticleMode.None, 0, 0).GetComponent<ParticleHandler>();
        }
        else
        {
            burstParticle.CachedTransform.parent = targetTransform;
            burstParticle.CachedTransform.ResetLocal();
        }
        StopParticle();
    }

    public virtual void StartAnimation(int _currentXP, int _addedXP)
    {
        currentXP = _currentXP;
        addedXP = _addedXP;
        // The start point is the player's position plus an offset chosen by whether the player is
        // outside.
        playerPosition = Manager<GameManager>.Instance.Player.CachedTransform.position + (Manager<GameManager>.Instance.Player.Outside ? verticalOffsetOutside : verticalOffsetInside);

        // Reuses the cached mesh unless it is missing or still occupied by another run. In that
        // case a fresh one is taken from the pool, already positioned at the player.
        if (animatedMesh == null || animatedMesh.IsOccupied)
            animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, playerPosition) as AnimatedMesh;
        else
            animatedMesh.Initialize(AnimatedObjects.AnimationTypes.AnimatedMesh, playerPosition);

        animatedMesh.UpdateMesh(xpIconMesh);
        animatedMesh.UpdateLabel("+" + addedXP);
        animatedMesh.CachedTransforms["Object"].localEulerAngles = xpIconEulerAngles;
        Manager<MenuManager>.Instance.InGameMenu.XPBar.Enable();
        StartAnimation();
    }

    public override IEnumerator HandleAnimation()
    {
        yield return new WaitForSeconds(0.075f);

        if (animatedMesh.CachedTransform.localScale != targetBeginScale)
            StartCoroutine(animatedMesh.Scale(targetBeginScale, startWobbleLerpTime));

        // The first stage pops the icon up by the movement offset over startWobbleLerpTime. Its
        // target goes through GetPosition to reach animation-camera space.
        StartCoroutine(animatedMesh.Move(animatedMesh.GetPosition(playerPosition + (Manager<GameManager>.Instance.Player.Outside ? movementOffsetOutside : movementOffsetInside)), startWobbleLerpTime));

        // Polls the mesh's IsPlaying about once per frame, so the next stage starts only after the
        // current tweens end.
        while (animatedMesh.IsPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(waitTimeAfterWobble);

        animatedMesh.UpdateLabel(string.Empty);
        // Re-read here rather than relying on the value cached in Initialize.
        targetPosition = targetTransform.position;
        // Flight time scales with the 2D distance: for example, 5 units at moveLerpSpeed 10 gives
        // 0.5 seconds. Z is ignored by Vector2.Distance.
        float duration = Vector2.Distance(animatedMesh.CachedTransform.position, targetPosition) / (moveLerpSpeed);

        StartCoroutine(animatedMesh.Move(targetPosition, duration, UIObject.LerpTypes.Hermite));
        StartCoroutine(animatedMesh.Scale(targetEndScale, duration, UIObject.LerpTypes.Linear));

        while (animatedMesh.IsPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        animatedMesh.StopParticle();
        // On arrival the bar is set to the starting XP percentage before HandleXP begins the fill.
        Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(Manager<LevelManager>.Instance.XPPercentage(currentXP));
        animatedMesh.UpdateMesh(xpWobbleMesh);
        animatedMesh.CachedTransforms["Object"].localEulerAngles = xpIconEulerAngles;
        // The wobble goes through an enlarged scale before settling at targetEndScale. By default
        // that is 1.4 times targetEndScale, e.g. (0.7, 0.7, 1.4).
        StartCoroutine(animatedMesh.Wobble(targetEndScale * wobbleFactor, targetEndScale, endWobbleLerpTime));
        burstParticle.HandleMode(ParticleHandler.ParticleMode.Emit);
        Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");

        while (animatedMesh.IsPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        animatedMesh.Clear();

        yield return StartCoroutine(HandleXP());

        // In a tutorial chain the bar stays visible for 3 seconds. It then hides only if the chain
        // is still active and no other animation of this type besides this one is running.
        if (Manager<TutorialManager>.Instance.TutorialChainActive)
        {
            yield return new WaitForSeconds(3);

            if (Manager<TutorialManager>.Instance.TutorialChainActive && Manager<MenuManager>.Instance.AnimationObjects.AnimationsActiveOfType(type, this).IsEmpty())
                Manager<MenuManager>.Instance.InGameMenu.XPBar.Disable();
        }

        HandleComplete();
    }

    /// <summary>
    /// Fills the bar over xpFillLerpTime. For example, going from 0.2 to 0.6, at elapsed 0.25 of
    /// 0.5 seconds the bar shows 0.2 + 0.4 × 0.5 = 0.4.
    /// </summary>
    private IEnumerator HandleXP()
    {
        int targetXP = currentXP + addedXP;
        float startPercentage = Manager<LevelManager>.Instance.XPPercentage(currentXP);
        float targetPercentage = Manager<LevelManager>.Instance.XPPercentage(targetXP);
        float difference = targetPercentage - startPercentage;

        float elapsed = 0;

        while (elapsed < xpFillLerpTime)
        {
            Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(startPercentage + difference * Mathf.Lerp(0, 1, elapsed / xpFillLerpTime));
            elapsed += Time.deltaTime;

            yield return new WaitForSeconds(Time.deltaTime);

            Popup currentPopup = Manager<MenuManager>.Instance.Get<Popup>("LevelUpPopup");

            // While the LevelUpPopup is shown, the fill pauses. On the first paused frame it
            // resets to start at 0 and head for the target XP's percentage, so after the popup the
            // bar refills from empty.
            while (Manager<MenuManager>.Instance.PopupActive && currentPopup.Enabled)
            {
                if (elapsed > 0)
                {
                    elapsed = 0;
                    startPercentage = 0;
                    targetPercentage = Manager<LevelManager>.Instance.XPPercentage(targetXP);
                    difference = targetPercentage - startPercentage;
                }

                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        // currentXP is advanced so it holds the total once the fill ends.
        currentXP = targetXP;
        // Sets the bar to the final XP percentage when the fill finishes.
        Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0);
    }

    /// <summary>
    /// Clear also stops the burst and clears the borrowed mesh.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        StopParticle();
        animatedMesh.Clear();
    }

    public void StopParticle()
    {
        if (burstParticle != null && burstParticle.CachedTransform.parent != null)
        {
            burstParticle.HandleMode(ParticleHandler.ParticleMode.Stop);
            burstParticle.CachedTransform.parent = null;
        }
    }
}
