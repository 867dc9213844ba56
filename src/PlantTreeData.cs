/*
 * Tree settings for one growth stage: prefabs for the tree and its stump, the fruit it can bear,
 * and a lazily built copy of the tree. TreeChild instantiates treeObject on first access. It
 * replaces the meshes of the copy and its descendants with the meshes ThemeEventManager returns,
 * applies theme materials, and caches the copy for later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlantTreeData : PlantBaseData
{
    [SerializeField]
    private GameObject treeObject;

    [SerializeField]
    private GameObject treeStump;

    [SerializeField]
    private int possibleFruitCount;

    [SerializeField]
    private List<string> possibleFruit = new List<string>();

    /// <summary>
    /// Runtime cache, not serialized. It stays null until TreeChild first builds it.
    /// </summary>
    private Transform treeChild;

    public GameObject TreeObject
    {
        get
        {
            return this.treeObject;
        }
        set
        {
            this.treeObject = value;
        }
    }

    public GameObject TreeStump
    {
        get
        {
            return this.treeStump;
        }
        set
        {
            this.treeStump = value;
        }
    }

    public int PossibleFruitCount
    {
        get
        {
            return this.possibleFruitCount;
        }
        set
        {
            this.possibleFruitCount = value;
        }
    }

    public List<string> PossibleFruit
    {
        get
        {
            return this.possibleFruit;
        }
    }

    public string RandomFruit
    {
        get
        {
            return possibleFruit.RandomEntry();
        }
    }

    public Transform TreeChild
    {
        get
        {
            // The copy is built only once. If treeObject is null, the getter returns the cached
            // value, which may be null. If the cached copy has been destroyed, Unity's overloaded
            // null check treats it as null and a new copy is built.
            if (this.treeObject != null && this.treeChild == null)
            {
                this.treeChild = UnityEngine.Object.Instantiate(this.treeObject).transform;

                MeshFilter component = this.treeChild.GetComponent<MeshFilter>();
                if (component != null)
                {
                    component.sharedMesh = Manager<ThemeEventManager>.Instance.GetMesh(component.sharedMesh);
                }
                // The root gets theme materials whenever it has a Renderer, even if it also has a
                // Collider.
                if (this.treeChild.GetComponent<Renderer>() != null)
                {
                    Manager<ThemeEventManager>.Instance.SetMaterials(this.treeChild);
                }

                foreach (Transform transform in this.treeChild.GetAllChildrenAndSubChildren())
                {
                    MeshFilter childMeshFilter = transform.GetComponent<MeshFilter>();
                    if (childMeshFilter != null)
                    {
                        childMeshFilter.sharedMesh = Manager<ThemeEventManager>.Instance.GetMesh(childMeshFilter.sharedMesh);
                    }
                    // Descendants that have a Collider get no material update, even when they also
                    // have a Renderer.
                    if (transform.GetComponent<Collider>() == null && transform.GetComponent<Renderer>() != null)
                    {
                        Manager<ThemeEventManager>.Instance.SetMaterials(transform);
                    }
                }
            }
            return this.treeChild;
        }
    }
}
