/*
 * Flies an item's mesh from the item's position to a target UI element, then pops that element and
 * emits a burst. Initialize resolves the target once from the menu named by the serialized fields
 * and attaches a burst particle to it. StartAnimation picks a start point, gets or reuses an
 * AnimatedMesh from the shared pool and copies the item onto it. BaseAnimation then scales the
 * mesh in, moves and shrinks it toward the target, scales it out, calls the ReachedTarget hook,
 * wobbles the target and plays the burst. It finishes by freeing the mesh and completing, unless
 * autoComplete was cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemAnimation : AnimationObject
{
    [SerializeField]
    protected UIObject.ObjectTypes targetObjectType;
    [SerializeField]
    protected string targetObject = string.Empty;
    [SerializeField]
    protected string targetPath = string.Empty;
    [SerializeField]
    protected string targetPositionPath = string.Empty;
    [SerializeField]
    protected Vector3 targetBeginScale = Vector3.one;
    [SerializeField]
    protected Vector3 targetEndScale = new Vector3(0.5f, 0.5f, 1);
    [SerializeField]
    protected float wobbleFactor = 1.25f;
    [SerializeField]
    protected float scaleLerpTime = 1;
    [SerializeField]
    protected float wobbleLerpTime = 1;
    [SerializeField]
    protected float moveLerpSpeed = 10;

    protected AnimatedMesh animatedMesh;
    protected Transform targetTransform;
    protected Vector3 targetPosition = Vector3.zero;
    protected Vector3 originalScale = Vector3.zero;

    protected ParticleHandler burstParticle;

    /// <summary>
    /// Subclasses set this to false so they can finish on their own after BaseAnimation.
    /// </summary>
    protected bool autoComplete = true;

    public override void Initialize(AnimationObjects.AnimationTypes _type)
    {
        base.Initialize(_type);

        this.SetTransform();
        this.SetBurst();
    }

    private void SetTransform()
    {
        // Resolved only once per instance. targetTransform, targetPosition and originalScale stay
        // fixed after the first Initialize, even though the pooled object is re-initialized on
        // each reuse.
        if (this.targetTransform == null)
        {
            UIObject o = Manager<MenuManager>.Instance.Get(this.targetObjectType, this.targetObject);
            this.targetTransform = o.CachedTransform.FindChild(this.targetPath);
            this.targetPosition = this.targetPath == this.targetPositionPath ? this.targetTransform.position : o.CachedTransform.FindChild(this.targetPositionPath).position;
            this.originalScale = this.targetTransform.localScale;
        }
    }

    private void SetBurst()
    {
        if (this.burstParticle == null)
        {
            this.burstParticle = GameResources.CreateParticle("UI_BURST", this.targetTransform, Vector3.zero, ParticleHandler.ParticleMode.None, 0, 0).GetComponent<ParticleHandler>();
        }
        else
        {
            this.burstParticle.CachedTransform.parent = this.targetTransform;
            this.burstParticle.CachedTransform.ResetLocal();
        }

        // Stops and detaches the particle, leaving it at the target's position until BaseAnimation
        // emits it. The parent check in StopParticle makes a second stop do nothing.
        this.StopParticle();
    }

    public virtual void StartAnimation(Item item, Vector3 overridePosition = default(Vector3))
    {
        // The start point is chosen in this order: a non-zero overridePosition; otherwise the
        // item's position, unless it is exactly zero; otherwise the player's position. Example: an
        // override of zero and an item at the origin give the player's position.
        Vector3 position = overridePosition == Vector3.zero ? (item.CachedTransform.position != Vector3.zero ? item.CachedTransform.position : Manager<GameManager>.Instance.Player.CachedTransform.position) : overridePosition;
        // The cached mesh is reused only while it is not occupied. Otherwise a mesh is fetched
        // from the pool and cached in its place.
        if (this.animatedMesh == null || this.animatedMesh.IsOccupied)
        {
            this.animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, position) as AnimatedMesh;
        }
        else
        {
            this.animatedMesh.Initialize(AnimatedObjects.AnimationTypes.AnimatedMesh, position);
        }
        this.animatedMesh.UpdateMesh(item);

        this.StartAnimation();
    }

    public override IEnumerator HandleAnimation()
    {
        yield return StartCoroutine(this.BaseAnimation());
    }

    public IEnumerator BaseAnimation()
    {
        yield return new WaitForSeconds(0.075f);

        if (this.animatedMesh.CachedTransform.localScale != this.targetBeginScale)
        {
            yield return StartCoroutine(this.animatedMesh.Scale(this.targetBeginScale, this.scaleLerpTime, UIObject.LerpTypes.Berp));
        }

        // The duration is the distance in the screen plane, ignoring z, divided by the speed. For
        // example, 5 units at moveLerpSpeed 10 gives 0.5 s, shared by the move and the shrink that
        // run in parallel.
        float duration = Vector2.Distance((Vector2)this.animatedMesh.CachedTransform.position, (Vector2)this.targetPosition) / this.moveLerpSpeed;
        StartCoroutine(this.animatedMesh.Move(this.targetPosition, duration, UIObject.LerpTypes.Hermite));
        StartCoroutine(this.animatedMesh.Scale(this.targetEndScale, duration, UIObject.LerpTypes.Linear));
        while (this.animatedMesh.IsPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        this.animatedMesh.StopParticle();
        if (this.animatedMesh.CachedTransform.localScale != Vector3.zero)
        {
            StartCoroutine(this.animatedMesh.Scale(Vector3.zero, this.scaleLerpTime, UIObject.LerpTypes.Sinerp));
        }

        this.ReachedTarget();

        // Scales targetTransform up to originalScale times wobbleFactor and back down to
        // originalScale, for example to 1.25 times a unit scale and back.
        StartCoroutine(this.animatedMesh.Wobble(this.originalScale * this.wobbleFactor, this.originalScale, this.wobbleLerpTime, this.targetTransform));
        this.burstParticle.HandleMode(ParticleHandler.ParticleMode.Emit, false);

        Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");

        while (this.animatedMesh.IsPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        this.animatedMesh.Clear();

        if (this.autoComplete)
        {
            this.HandleComplete();
        }
    }

    protected virtual void ReachedTarget()
    {

    }

    public override void Clear()
    {
        base.Clear();

        this.StopParticle();
        // Restores the target's size if Clear cuts the wobble short.
        this.targetTransform.localScale = this.originalScale;
        this.animatedMesh.Clear();
    }

    public void StopParticle()
    {
        if (this.burstParticle != null && this.burstParticle.CachedTransform.parent != null)
        {
            this.burstParticle.HandleMode(ParticleHandler.ParticleMode.Stop, false);
            this.burstParticle.CachedTransform.parent = null;
        }
    }
}
