/*
 * Variant of the item flight that can start from a holder transform and from another camera's
 * view. The start point is the holder's position, or the item's when there is no holder. When
 * originalCamera is given, that point is mapped through screen space into the animation camera.
 * The mesh is then placed with that local position at targetBeginScale. When a holder is given,
 * HandleAnimation pops the holder back in alongside the base flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchaseAnimation : ItemAnimation
{
    private Transform targetHolder;

    public void StartAnimation(Item _item, Transform _targetHolder = null, Camera originalCamera = null)
    {
        this.targetHolder = _targetHolder;
        Vector3 position = this.targetHolder == null ? _item.CachedTransform.position : this.targetHolder.position;
        if (originalCamera != null)
        {
            Vector3 screenPosition = originalCamera.WorldToScreenPoint(position);
            position = Manager<MenuManager>.Instance.AnimationObjects.AnimationCamera.ScreenToWorldPoint(screenPosition);
            // ScreenToWorldPoint treats the screen point's z as the distance from the animation
            // camera. The result's z is therefore replaced with the holder's or the item's own z.
            position.z = this.targetHolder == null ? _item.CachedTransform.position.z : this.targetHolder.position.z;
        }

        if (this.animatedMesh == null || this.animatedMesh.IsOccupied)
        {
            this.animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, position, startScale: this.targetBeginScale, isWorldTransform: false) as AnimatedMesh;
        }
        else
        {
            this.animatedMesh.Initialize(AnimatedObjects.AnimationTypes.AnimatedMesh, position, _startScale: this.targetBeginScale, _isWorldTransform: false);
        }
        this.animatedMesh.UpdateMesh(_item);

        this.StartAnimation();
    }

    public override IEnumerator HandleAnimation()
    {
        // The item-only path leaves targetHolder null and runs only the base animation. The holder
        // is hidden and then scaled back to its saved size.
        if (this.targetHolder == null)
        {
            yield return StartCoroutine(this.BaseAnimation());
            yield break;
        }
        Vector3 targetScale = this.targetHolder.localScale;
        this.targetHolder.localScale = Vector3.zero;
        StartCoroutine(this.animatedMesh.Scale(targetScale, this.scaleLerpTime, UIObject.LerpTypes.Berp, this.targetHolder));
        yield return StartCoroutine(this.BaseAnimation());
    }
}
