/*
 * Pools the higher-level animation sequences and owns the camera and the nested AnimatedObjects
 * pool those sequences draw their meshes from. InitializeBase finds the Anchor_Center parent, the
 * animation camera and the nested pool, initializes that pool, and then loads every prefab in the
 * AnimationObjects resource folder keyed by its name. GetObject reuses a free pooled object of the
 * requested type or instantiates a new one under Anchor_Center. Remove and Clear work the same way
 * as in the AnimatedObjects pool. AnimationsActiveOfType lets a running animation ask whether
 * others of its kind are still occupied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationObjects : UIObject
{
    public enum AnimationTypes
    {
        InventoryAnimation,
        CatalogueAnimation,
        StoreAnimation,
        XPAnimation,
        ResourceIndicatorAnimation
    }

    private AnimatedObjects animatedObjects;
    private Camera animationCamera;

    private Dictionary<AnimationTypes, GameObject> prefabs = new Dictionary<AnimationTypes, GameObject>();
    private List<AnimationObject> objects = new List<AnimationObject>();

    public AnimatedObjects AnimatedObjects
    {
        get { return this.animatedObjects; }
    }

    public Camera AnimationCamera
    {
        get { return this.animationCamera; }
    }

    public List<AnimationObject> Objects
    {
        get { return this.objects; }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();

        // Stored under "Parent" so that Add places new instances under Anchor_Center.
        this.cachedTransforms.Add("Parent", this.CachedTransform.FindChild("Anchor_Center"));
        this.animationCamera = this.CachedTransform.FindChild("Camera").GetComponent<Camera>();
        this.animatedObjects = this.CachedTransform.FindChild("Anchor_Center/AnimatedObjects").GetComponent<AnimatedObjects>();

        // Fills the nested pool's prefab table. Its GetAnimation would fail on a missing key until
        // this has run.
        this.animatedObjects.InitializeBase();

        foreach (GameObject prefab in Resources.LoadAll("Prefabs/UI/Objects/AnimationObjects"))
        {
            // Two prefab names that resolve to the same type make Dictionary.Add throw and stop
            // the loading.
            this.prefabs.Add(HandleData.StringToEnum<AnimationTypes>(AnimationTypes.InventoryAnimation, prefab.name), prefab);
        }

    }

    /// <summary>
    /// Unlike AnimatedObjects.GetAnimation, this sends every type straight to GetObject.
    /// </summary>
    public AnimationObject GetAnimation(AnimationTypes animationType)
    {
        return this.GetObject(animationType);
    }

    public AnimationObject Add(AnimationTypes animationType)
    {
        AnimationObject animationObject = this.InitializeObject(this.prefabs[animationType], animationType.ToString(), this.cachedTransforms["Parent"]) as AnimationObject;
        animationObject.Initialize(animationType);
        this.objects.Add(animationObject);
        return animationObject;
    }

    /// <summary>
    /// Excludes sourceObject by reference, so a caller can ask whether any other animation of its
    /// type is still running; with the default null, no pooled object is excluded. Example: if two
    /// ResourceIndicatorAnimation instances are running, the first to finish finds one other
    /// occupied and leaves the indicator on.
    /// </summary>
    public List<AnimationObject> AnimationsActiveOfType(AnimationTypes animationType, AnimationObject sourceObject = null)
    {
        return this.objects.FindAll(o => { return o != sourceObject && o.Type == animationType && o.IsOccupied; });
    }

    public AnimationObject GetObject(AnimationTypes animationType)
    {
        AnimationObject animationObject = this.objects.Find(o =>
        {
            return o.IsFree && o.Type == animationType;
        });

        if (animationObject != null)
        {
            animationObject.Initialize(animationType);
            animationObject.Enable();
        }
        else
        {
            animationObject = this.Add(animationType);
        }

        return animationObject;
    }

    public void Remove(AnimationObject animationObject, bool remove = true)
    {
        animationObject.Clear();
        if (remove)
        {
            this.objects.SafelyRemove(animationObject);
            UnityEngine.Object.DestroyImmediate(animationObject.gameObject);
        }
        else
        {
            animationObject.Disable();
        }
    }

    public override void Clear()
    {
        base.Clear();

        // Objects are disabled in place rather than destroyed, so the list is not modified during
        // ForEach and the pool is kept for reuse.
        this.objects.ForEach(o =>
        {
            this.Remove(o, false);
        });
    }
}
