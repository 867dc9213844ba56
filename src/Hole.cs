/*
 * Handles a dug hole in the world that can hold one buried item and switches between open and
 * closed states. BuryHole and OpenHole show the open-hole material and turn the collision object
 * on. CloseHole hides the item and collision only if there is a buried item and the exterior tile
 * under the hole records a hole object; otherwise it removes the hole. Every state change
 * refreshes the pathfinding graph around the hole's position and records this hole as the
 * tutorial's last buried hole.
 */
using UnityEngine;

public class Hole : Entity
{
    private Item buriedItem;
    private bool closed;

    public Item BuriedItem
    {
        get { return buriedItem; }
        set { buriedItem = value; }
    }

    /// <summary>
    /// Read-only: only OpenHole and CloseHole change it.
    /// </summary>
    public bool Closed
    {
        get { return closed; }
    }

    protected override void Awake()
    {
        base.Awake();
        DisableCollider();
    }

    public void BuryHole(bool ignoreAudio = false)
    {
        GetComponent<Renderer>().sharedMaterial = GameResources.Materials["OPEN_HOLE"];
        CollisionData.Collider.gameObject.SetActive(true);

        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);
        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop);
        // Each call lifts the hole 0.025 units on y, so calling it more than once stacks the
        // offset.
        cachedTransform.position += new Vector3(0, 0.025f, 0);
        Manager<TutorialManager>.Instance.LastBuriedHole = this;

        if (!ignoreAudio)
        {
            Manager<AudioManager>.Instance.Play("shovel-gat-maken");
        }
    }

    public void OpenHole()
    {
        GetComponent<Renderer>().sharedMaterial = GameResources.Materials["OPEN_HOLE"];
        buriedItem.CachedTransform.position = cachedTransform.position;
        buriedItem.Enable();
        buriedItem.UpdateAppearance();

        // The item is taken off the player's colliding entities before ItemSystem stores it.
        Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(buriedItem);
        Manager<GameManager>.Instance.ItemSystem.StoreItem(buriedItem, true);

        if (buriedItem != null)
        {
            buriedItem.World3D = null;
        }

        GetComponent<Collider>().enabled = true;
        closed = false;
        CollisionData.Collider.gameObject.SetActive(true);

        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);
        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop);
        Manager<TutorialManager>.Instance.LastBuriedHole = this;
        Manager<AudioManager>.Instance.Play("shovel-gat-maken");
    }

    public void CloseHole()
    {
        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);
        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop);
        // The position is rounded to the tile grid: a hole at (3.6, 0, 2.4) reads tile [4, 2].
        ObjectTileData exteriorObjectData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(cachedTransform.position.x), Mathf.RoundToInt(cachedTransform.position.z)];

        if (buriedItem != null && exteriorObjectData.HoleObject != null)
        {
            GetComponent<Renderer>().sharedMaterial = GameResources.Materials["CLOSED_HOLE"];
            CollisionData.Collider.gameObject.SetActive(false);
            buriedItem.Disable();
            GetComponent<Collider>().enabled = false;
            closed = true;
        }
        else
        {
            RemoveObject(true);
        }
    }

    /// <summary>
    /// The updateObjective argument is not passed on; the removal itself is done by HoleSystem.
    /// </summary>
    public override void RemoveObject(bool destroy = false, bool updateObjective = true, string particleID = "", Vector3 particleOffset = default(Vector3))
    {
        Manager<GameManager>.Instance.HoleSystem.RemoveObject(this, destroy, particleID, particleOffset);
    }
}
