/*
 * A base transition: StartTransition runs HandleTransition as a coroutine, which here finishes at
 * once by clearing MenuManager's Transition slot. Disable resets the coroutine handle and the
 * complete flag.
 */
using UnityEngine;
using System.Collections;

public class Transition : UIObject
{
    protected Coroutine coroutine;
    protected bool complete;

    public bool Complete { get { return complete; } }

    public override void Disable()
    {
        base.Disable();
        coroutine = null;
        complete = false;
    }

    public virtual void StartTransition()
    {
        coroutine = StartCoroutine(HandleTransition());
    }

    public virtual IEnumerator HandleTransition()
    {
        HandleComplete();
        yield break;
    }

    protected virtual void HandleComplete()
    {
        Manager<MenuManager>.Instance.Set<Transition>(string.Empty, MenuManager.TransitionTypes.None);
    }
}
