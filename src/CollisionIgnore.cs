/*
 * Switches physics collisions on or off between one object collider and a character's controller
 * and collider, skipping any pair with a missing member. Creating an instance turns those
 * collisions off at once.
 */
using UnityEngine;

public class CollisionIgnore
{
    private CharacterController controller;
    private Collider characterCollider;
    private Collider objectCollider;

    public CollisionIgnore(CharacterController controller, Collider characterCollider, Collider objectCollider)
    {
        this.controller = controller;
        this.characterCollider = characterCollider;
        this.objectCollider = objectCollider;

        DisableCollision();
    }

    public void DisableCollision()
    {
        if (controller != null && objectCollider != null)
        {
            Physics.IgnoreCollision(controller, objectCollider);
        }

        if (characterCollider != null && objectCollider != null)
        {
            Physics.IgnoreCollision(characterCollider, objectCollider);
        }
    }

    public void EnableCollision()
    {
        if (controller != null && objectCollider != null)
        {
            Physics.IgnoreCollision(controller, objectCollider, false);
        }

        if (characterCollider != null && objectCollider != null)
        {
            Physics.IgnoreCollision(characterCollider, objectCollider, false);
        }
    }

    /// <summary>
    /// Only the controller's bounds are tested against the object's, and a missing controller or
    /// object collider counts as no overlap.
    /// </summary>
    public bool Collides { get { return controller != null && objectCollider != null && controller.bounds.Intersects(objectCollider.bounds); } }
}
