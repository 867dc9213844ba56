/*
 * When something on layer 10 or 15 hits this object, registers an ignore pair with the game
 * manager, which stops further collisions immediately.
 */
using UnityEngine;

public class CollisionObject : MonoBehaviour
{
	private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 10 || collision.gameObject.layer == 15)
        {
            Manager<GameManager>.Instance.IgnoredCollisions.Add(new CollisionIgnore(collision.gameObject.GetComponent<CharacterController>(), collision.collider, transform.GetComponent<Collider>()));
        }
    }
}
