/*
 * Item animation that also drives a resource indicator button on the target menu. The button is
 * enabled when a run starts and refreshed when the mesh reaches the target. Because autoComplete
 * is off, HandleAnimation waits three seconds after the flight. It then disables the button only
 * if no other animation of this type is still occupied, and completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceIndicatorAnimation : ItemAnimation
{
    [SerializeField]
    private string resourceIndicatorButtonPath;
    private ResourceIndicatorButton resourceIndicatorButton;

    public override void Initialize(AnimationObjects.AnimationTypes _type)
    {
        base.Initialize(_type);

        UIObject o = Manager<MenuManager>.Instance.Get(this.targetObjectType, this.targetObject);
        this.resourceIndicatorButton = o.CachedTransform.FindChild(this.resourceIndicatorButtonPath).GetComponent<ResourceIndicatorButton>();

        this.autoComplete = false;
    }

    public override void StartAnimation(Item item, Vector3 overridePosition = default(Vector3))
    {
        this.resourceIndicatorButton.Enable();

        base.StartAnimation(item, overridePosition);
    }

    protected override void ReachedTarget()
    {
        this.resourceIndicatorButton.UpdateIndicator();
    }

    public override IEnumerator HandleAnimation()
    {
        yield return StartCoroutine(this.BaseAnimation());
        yield return new WaitForSeconds(3);
        if (Manager<MenuManager>.Instance.AnimationObjects.AnimationsActiveOfType(this.type, this).IsEmpty())
        {
            this.resourceIndicatorButton.Disable();
        }
        this.HandleComplete();
    }
}
