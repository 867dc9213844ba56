using System.Collections;
using UnityEngine;

/// <summary>
/// Room whose floor and wall coverings come from placed items; the floor and wall IDs are saved and
/// rebuilt from save data.
/// </summary>
public class RoomData : SavableHashtable
{
    // Cache references to the quads defining our scale/size
    private Transform floorQuad;
    private Transform wallQuad;

    // References to the renderers of our floor and wall to we can swap them out easily
    private Renderer floorRenderer;
    private Renderer wallRenderer;

    // Cache our bounds because functionality may be heavy using this property
    private Bounds bounds;

    private Item floorDeployer;
    public Item FloorDeployer {
        get { return floorDeployer; }
        set {
            if (floorDeployer != value) {
                floorDeployer = SwitchItem(floorDeployer, value, floorRenderer, floorTextureScale);
            }
        }
    }

    private Vector2 floorTextureScale = Vector2.zero;

    private Item wallDeployer;
    public Item WallDeployer {
        get { return wallDeployer; }
        set {
            if (wallDeployer != value) {
                wallDeployer = SwitchItem(wallDeployer, value, wallRenderer, wallTextureScale, wallTextureOffset);
            }
        }
    }

    private Vector2 wallTextureScale = Vector2.zero;
    private Vector2 wallTextureOffset = Vector2.zero;

    // Cache our quads for reference
    public RoomData(Transform _floorQuad, Transform _wallQuad)
    {
        floorQuad = _floorQuad;
        wallQuad = _wallQuad;

        floorRenderer = floorQuad.GetComponent<Renderer>();
        wallRenderer = wallQuad.GetComponent<Renderer>();

        var floorCollider = floorQuad.GetComponent<BoxCollider>();
        var floorColliderSize = floorCollider.size;
        var floorColliderCenter = floorQuad.position + floorCollider.center;

        // We need to get the current texture scale so we can reset it when a deployer is switched out
        floorTextureScale = floorRenderer.sharedMaterial.mainTextureScale;
        wallTextureScale = wallRenderer.sharedMaterial.mainTextureScale;
        wallTextureOffset = wallRenderer.sharedMaterial.mainTextureOffset;

        // We don't want the center Y to be floating, we want it to be zero so we can do contains checks on it with Y value zero
        floorColliderCenter.y = 0f;

        // Bounds use the collider size with a zero Y center, so containment checks only work with
        // Y flattened to zero.
        bounds = new Bounds(floorColliderCenter, floorColliderSize);
    }


    public Bounds Bounds { get { return bounds; } }

    // When deciding to switch this with other logic, recall the original value, handle some QuickItem stuffs, etc.
    private Item SwitchItem(Item currentDeployer, Item targetDeployer, Renderer renderer, Vector2 textureScale, Vector2 textureOffset = default(Vector2))
    {
        // With no current deployer, as on first load, the target is only applied and disabled; no
        // inventory changes happen.
        if (currentDeployer != null) {
            bool stackable = false;
            // Index is taken before the target is removed so the returned item can take its slot.
            var targetDeployerIndex = targetDeployer.Data.Collection.Objects.IndexOf(targetDeployer);

            // Swap in place only when the old item does not stack into an existing entry and the
            // new item has no stacks; otherwise remove and re-add in the quick inventory.
            if (currentDeployer.Data.Collection.StackObject(currentDeployer.ID, false) == null && !targetDeployer.CurrentStage.InventoryData.HasStacks){
                Manager<MenuManager>.Instance.QuickInventory.SwitchItem(targetDeployer, currentDeployer);
                stackable = true;
            }

            if (!stackable) {
                Manager<MenuManager>.Instance.QuickInventory.RemoveItem(targetDeployer);
            }

            // Start this sequence by removing the object from the collection
            targetDeployer.Data.Collection.RemoveObject(targetDeployer, 1, true);

            //Store the original deployer and get a store back (if any), but do not save and do not trigger events
            currentDeployer = currentDeployer.Data.Collection.StoreObject(currentDeployer, true, true);

            if (!stackable) {
                Manager<MenuManager>.Instance.QuickInventory.AddItem(currentDeployer);
            }

            if (stackable) {
                // Put the returned item where the placed one was, using the index taken earlier.
                currentDeployer.Data.Collection.Objects.Reposition(currentDeployer, targetDeployerIndex);
            }

            // Force refresh
            ((InventoryTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.InventoryTab]).UpdateInventory();
            ((InventoryTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.InventoryTab]).FindSelection(i => i.Item == currentDeployer);

            Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Decorate, Objective.UpdateTypes.Add, targetDeployer);
        }

        // Texture scale and offset are set after the material update so each swap goes back to the
        // values read at construction.
        targetDeployer.UpdateMaterial(renderer);

        // Store texture scale to reset to (this will help when switching deployers out later on)
        renderer.material.mainTextureScale = textureScale;
        renderer.material.mainTextureOffset = textureOffset;

        // Disable the deployer visuals 
        targetDeployer.Disable();

        return targetDeployer;
    }

    // Check containment on the X & Z plane only: the Y value is flattened to zero,
    // matching the bounds center, so height does not affect the check
    public bool IsWithinBounds(Vector3 position)
    {
        position.y = 0f;
        return (bounds.Contains(position));
    }

    protected override void SetData()
    {
        FloorDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(saveData.Get("Floor"), false, false);
        WallDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(saveData.Get("Wall"), false, false);
    }

    public override System.Collections.Hashtable GetData()
    {
        // Both deployers must be set before saving, or this throws.
        saveData.Set("Floor", floorDeployer.ID);
        saveData.Set("Wall", wallDeployer.ID);

        return base.GetData();
    }
}
