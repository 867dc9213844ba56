/*
 * Builds an entity's collision setup: a trigger sphere on the entity itself, plus kinematic
 * Rigidbodies on every descendant named "collider". It also derives a reach range from the
 * colliders it finds. The constructor must run SetCollider, then reset range to baseRange, then
 * walk the hierarchy, because SetColliderRange only ever raises the stored range.
 */
using UnityEngine;

public class CollisionData
{
    private Entity entity;
    private SphereCollider interactionCollider;
    private Collider collider;
    private float range;
    private float radius = 1.2f;
    private float offset = 0.125f;
    private float baseRange = 0.75f;
    private Vector3 size = Vector3.zero;

    public CollisionData(Entity _entity)
    {
        entity = _entity;

        SetCollider();

        range = baseRange;

        UpdateChilds(entity.CachedTransform);
    }

    public Collider Collider { get { return collider; } }

    public float Range { get { return range; } }

    /// <summary>
    /// Placable items with a linked item report the linked item's range instead of their own.
    /// </summary>
    public float FormattedRange { get { return entity.Item != null && entity.Item.CurrentStage.WorldData.IsPlacable && entity.Item.CurrentStage.WorldData.LinkedItem != null ? entity.Item.CurrentStage.WorldData.LinkedItem.CollisionData.Range : range; } }

    public Vector3 Size { get { return size; } }

    private float SphereRange { get { return ((SphereCollider)collider).radius * 2 + offset; } }
    private float CapsuleRange { get { return ((CapsuleCollider)collider).radius * 2 + offset; } }
    /// <summary>
    /// Horizontal diagonal of the bounds plus offset; a footprint of 3 by 4 gives 5 + 0.125 =
    /// 5.125.
    /// </summary>
    private float SizeRange { get { return Mathf.Sqrt(size.x * size.x + size.z * size.z) + offset; } }

    /// <summary>
    /// Together with UpdateChild this recurses depth-first through the whole hierarchy below the
    /// given transform, not just its direct children.
    /// </summary>
    public void UpdateChilds(Transform transform)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            UpdateChild(transform.GetChild(i));
        }
    }

    private void UpdateChild(Transform transform)
    {
        if (transform.name == "collider")
        {
            // The world position is read before the Rigidbody setup and written back after it, so
            // the child stays where it was.
            Vector3 savedPos = transform.position;

            Rigidbody rigidbody = transform.GetComponent<Rigidbody>();

            if (rigidbody == null)
            {
                rigidbody = transform.gameObject.AddComponent<Rigidbody>();
            }

            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;

            transform.position = savedPos;

            SetColliderLayer(transform, 13);
            SetColliderRange(transform);

            transform.gameObject.AddComponent<CollisionObject>();
        }

        UpdateChilds(transform);
    }

    public void SetCollider()
    {
        interactionCollider = entity.gameObject.AddComponent<SphereCollider>();

        Rigidbody rigidbody = entity.gameObject.GetComponent<Rigidbody>();

        if (rigidbody == null)
        {
            rigidbody = entity.gameObject.AddComponent<Rigidbody>();
        }

        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;

        UpdateCollider(radius);
    }

    public void UpdateCollider(float radius)
    {
        interactionCollider.radius = radius;
        // With an item, the center is the item stage's world-data position turned into a local
        // direction and negated. Without one, the center is raised by a quarter of the radius,
        // which is 0.3 for the default 1.2.
        interactionCollider.center = entity.Item != null ? entity.CachedTransform.InverseTransformDirection(entity.Item.CurrentStage.WorldData.TransformData.Position) * -1 : new Vector3(0, radius * 0.25f, 0);
        interactionCollider.enabled = true;
        interactionCollider.isTrigger = true;
    }

    public void SetColliderLayer(Transform child, int layer)
    {
        if (child != null)
        {
            child.gameObject.layer = layer;
        }
    }

    public void SetColliderRange(Transform child)
    {
        if (child != null)
        {
            collider = child.GetComponent<Collider>();

            // Size keeps the bounds of the most recently processed collider child, even when that
            // child's range does not win.
            size = collider.bounds.size;

            float range = 0;

            if (collider is SphereCollider)
            {
                range = SphereRange;
            }
            else if (collider is CapsuleCollider)
            {
                // Direction 1 is the Y axis, so upright capsules use their radius; capsules along
                // X or Z fall back to the bounds footprint.
                range = ((CapsuleCollider)collider).direction == 1 ? CapsuleRange : SizeRange;
            }
            else if (collider is BoxCollider)
            {
                range = SizeRange;
            }

            // Keeps the largest range seen so far. A sphere of radius 0.5 gives 1.125 and replaces
            // the 0.75 base, while a smaller result leaves the stored range unchanged.
            if (range > this.range)
            {
                this.range = range;
            }
        }
        else if (range == 0)
        {
            range = baseRange;
        }
    }
}
