using UnityEngine;
using System.Collections;

/// <summary>
/// Base for pooled animations. Disable frees the slot and resets state so the object can be reused.
/// </summary>
public class AnimationObject : UIObject
{
    protected AnimationObjects.AnimationTypes type;

    protected Coroutine coroutine;
    protected bool complete;

    public AnimationObjects.AnimationTypes Type
    { 
        get { return type; }
    }

    public bool Complete
    {
        get { return complete; }
    }

    public virtual void Initialize(AnimationObjects.AnimationTypes _type)
    {
        type = _type;
    }

    public override void Disable()
    {
        base.Disable();
        occupationState = OccupationStates.Free;
        coroutine = null;
        complete = false;
    }

    public virtual void StartAnimation()
    {
        // Marked occupied before the coroutine starts, since one that completes before its first
        // yield frees the slot inside StartCoroutine. Subclasses must end with HandleComplete, or
        // the slot stays taken.
        occupationState = OccupationStates.Occupied;
        coroutine = StartCoroutine(HandleAnimation());
    }

    public virtual IEnumerator HandleAnimation()
    {
        HandleComplete();
        yield break;
    }

    protected virtual void HandleComplete()
    {
        Disable();
    }

    public override void Clear()
    {
        base.Clear();
        HandleComplete();
    }
}
