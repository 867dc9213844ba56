/*
 * A pooled animated UI object that shows one mesh and an amount label, and swaps its geometry and
 * materials on each use. InitializeBase caches the renderer and mesh filter of the
 * "ObjectHolder/Object" child and saves its starting shared materials so they can be restored
 * later. Initialize clears the label every time the object is reused. UpdateMesh(Item) takes the
 * transform, mesh, materials and heads from an item. The raw-mesh overloads reset the local
 * transform, hide both heads and can fall back to the saved materials.
 */
using UnityEngine;
using System;

public class AnimatedMesh : AnimatedObject
{
    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    /// <summary>
    /// Captured once in InitializeBase. UpdateMaterials called with no arguments puts these back.
    /// </summary>
    private Material[] originalMaterials;
    private UILabel amountLabel;

    public override void InitializeBase()
    {
        base.InitializeBase();

        // Every UpdateMesh overload indexes cachedTransforms["Object"], so this registration must
        // happen before any of them runs.
        this.cachedTransforms.Add("Object", this.CachedTransform.FindChild("ObjectHolder/Object"));
        this.cachedRenderer = this.cachedTransforms["Object"].GetComponent<Renderer>();
        this.cachedMeshFilter = this.cachedTransforms["Object"].GetComponent<MeshFilter>();
        // Read before any UpdateMaterials call can replace the renderer's materials, so this holds
        // the prefab's own set.
        this.originalMaterials = this.cachedRenderer.sharedMaterials;

        this.amountLabel = this.CachedTransform.FindChild("Amount").GetComponent<UILabel>();

        this.InitializeHeads(false);
    }

    public override void Initialize(AnimatedObjects.AnimationTypes _type, Vector3 _startPosition, Vector3 _startEulerAngles = default(Vector3), Vector3 _startScale = default(Vector3), bool _isWorldTransform = true, bool _createSparkle = true)
    {
        base.Initialize(_type, _startPosition, _startEulerAngles, _startScale, _isWorldTransform, _createSparkle);
        this.UpdateLabel(string.Empty);
    }

    public void UpdateMesh(Item item)
    {
        this.cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
        item.UpdateMesh(this.cachedMeshFilter);
        item.UpdateMaterials(this.cachedRenderer);
        this.UpdateHeads(item);
    }

    public void UpdateMesh(Mesh _mesh, Material[] _materials)
    {
        // Passes false so the saved materials are not applied only to be overwritten straight away
        // by _materials.
        this.UpdateMesh(_mesh, false);
        this.UpdateMaterials(_materials);
    }

    public void UpdateMesh(Mesh _mesh, bool resetMaterials = true)
    {
        this.cachedTransforms["Object"].ResetLocal();
        this.cachedTransforms["HeadMale"].gameObject.SetActive(false);
        this.cachedTransforms["HeadFemale"].gameObject.SetActive(false);
        this.cachedMeshFilter.sharedMesh = _mesh;
        if (resetMaterials)
        {
            this.UpdateMaterials();
        }
    }

    /// <summary>
    /// A call with no arguments makes params pass an empty array, and the saved originals are
    /// applied. For example, UpdateMaterials() after UpdateMesh(mesh, customMaterials) restores the
    /// prefab's materials.
    /// </summary>
    public void UpdateMaterials(params Material[] _materials)
    {
        if (_materials.Length == 0)
        {
            _materials = this.originalMaterials;
        }

        this.cachedRenderer.sharedMaterials = _materials;
    }

    public void UpdateLabel(string text)
    {
        this.amountLabel.text = text;
    }
}
