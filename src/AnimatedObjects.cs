/*
 * Pools reusable animated UI objects under this object's transform, keyed by animation type.
 * InitializeBase loads every prefab in the AnimatedObjects resource folder and maps each one to a
 * type by its name. GetObject reuses the first pooled object that is free and of the requested
 * type, re-initializing and enabling it; otherwise Add instantiates a new one from the prefab and
 * appends it to the pool. Remove either disables an object so it stays pooled, or takes it out of
 * the list and destroys it. Clear frees every pooled object without destroying any.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimatedObjects : UIObject
{
    public enum AnimationTypes
    {
        AnimatedObject,
        AnimatedMesh
    }

    /// <summary>
    /// Holds one prefab per type. Add uses the indexer, so asking for a type whose prefab was not
    /// loaded throws KeyNotFoundException.
    /// </summary>
    private Dictionary<AnimationTypes, GameObject> prefabs = new Dictionary<AnimationTypes, GameObject>();
    private List<AnimatedObject> objects = new List<AnimatedObject>();

    public List<AnimatedObject> Objects
    {
        get { return this.objects; }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();

        foreach (GameObject prefab in Resources.LoadAll("Prefabs/UI/Objects/AnimatedObjects"))
        {
            // Dictionary.Add throws ArgumentException if two prefab names resolve to the same
            // type, which aborts the rest of the loading.
            this.prefabs.Add(HandleData.StringToEnum<AnimationTypes>(AnimationTypes.AnimatedObject, prefab.name), prefab);
        }
    }

    /// <summary>
    /// Both current enum values go to GetObject. The null return is reached only for a value
    /// outside the enum.
    /// </summary>
    public AnimatedObject GetAnimation(AnimationTypes animationType, Vector3 startPosition, Vector3 startEulerAngles = default(Vector3), Vector3 startScale = default(Vector3), bool isWorldTransform = true, bool createSparkle = true)
    {
        switch (animationType)
        {
            case AnimationTypes.AnimatedObject:
            case AnimationTypes.AnimatedMesh:
                return this.GetObject(animationType, startPosition, startEulerAngles, startScale, isWorldTransform, createSparkle);
        }

        return null;
    }

    public AnimatedObject GetObject(AnimationTypes animationType, Vector3 startPosition, Vector3 startEulerAngles = default(Vector3), Vector3 startScale = default(Vector3), bool isWorldTransform = true, bool createSparkle = true)
    {
        // Linear scan that takes the first match, so lookup cost grows with the number of pooled
        // objects of every type.
        AnimatedObject animatedObject = this.objects.Find(delegate (AnimatedObject o)
        {
            return o.IsFree && o.Type == animationType;
        });

        if (animatedObject != null)
        {
            animatedObject.Initialize(animationType, startPosition, startEulerAngles, startScale, isWorldTransform, createSparkle);
            animatedObject.Enable();
        }
        else
        {
            animatedObject = this.Add(animationType, startPosition, startEulerAngles, startScale, isWorldTransform, createSparkle);
        }

        return animatedObject;
    }

    public AnimatedObject Add(AnimationTypes animationType, Vector3 startPosition, Vector3 startEulerAngles = default(Vector3), Vector3 startScale = default(Vector3), bool isWorldTransform = true, bool createSparkle = true)
    {
        // The new instance is parented under this object's transform and named after the type.
        AnimatedObject animatedObject = this.InitializeObject(this.prefabs[animationType], animationType.ToString(), this.CachedTransform) as AnimatedObject;
        animatedObject.Initialize(animationType, startPosition, startEulerAngles, startScale, isWorldTransform, createSparkle);

        this.objects.Add(animatedObject);
        return animatedObject;
    }

    public void Remove(AnimatedObject animatedObject, bool remove = true)
    {
        animatedObject.Clear();
        if (remove)
        {
            this.objects.SafelyRemove(animatedObject);
            UnityEngine.Object.DestroyImmediate(animatedObject.gameObject);
        }
        else
        {
            animatedObject.Disable();
        }
    }

    public override void Clear()
    {
        base.Clear();

        // Passes false so objects are only disabled. The list is left unchanged while ForEach
        // walks it, and the instances stay available for reuse.
        this.objects.ForEach(o =>
        {
            this.Remove(o, false);
        });
    }
}
