/*
 * Spins an item about the vertical axis by parenting it to a holder object placed at the item's
 * position, then puts it back. Init saves the item's rotation and position, reparents it and plays
 * a sound. With a positive maxRotation, Update turns the holder at a glove-scaled rate until the
 * accumulated angle reaches maxRotation. Otherwise it spins at rotationSpeed, which Break makes
 * fall every frame until it reaches zero. Both modes end in Remove, which restores the saved pose,
 * reparents the item and destroys this component and the holder.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    Transform _transform, _holderTransform;
    Quaternion originalRotation;
    Vector3 originalPosition;

    Item item;

    /// <summary>
    /// currentRotation sums the degrees turned in the bounded mode; breakStep is how much
    /// rotationSpeed drops per frame and stays zero until Break.
    /// </summary>
    float maxRotation, currentRotation, gloveRotationSpeed, breakStep;

    float baseRotationSpeed = 1f;
    float rotationSpeed = 1f;
    float breakSpeed = 5f;

    GameObject holder;

    public void Init(Item item, bool stored = false, float maxRotation = 0, float speed = 0, bool rotateShadow = false)
    {
        this.item = item;

        this.maxRotation = maxRotation;

        gloveRotationSpeed = speed;
        
        _transform = item.CachedTransform;

        originalRotation = _transform.rotation;
        originalPosition = _transform.position;

        holder = GameResources.GetHolderObject("RotateObject");
        _holderTransform = holder.transform;

        // The holder sits at the item's position so the item spins in place.
        _holderTransform.position = _transform.position;
        // Rotating the holder now carries the item with it, pivoting on the item's own position.
        _transform.parent = _holderTransform;
        _transform.position = _transform.position;

        Manager<AudioManager>.Instance.Play("draaien-van-object", false, 0f, false);
    }

    public void Break()
    {
        // Remaining yaw back to the saved rotation, wrapped into 0..360.
        float deltaRotation = originalRotation.eulerAngles.y - _transform.eulerAngles.y;
        if (deltaRotation < 0f) deltaRotation += 360f;

        // A larger remaining angle gives a smaller step and a longer slowdown: for 90° the step is
        // 5/90*0.5 ≈ 0.028, so a speed of 1 runs out after about 36 frames.
        breakStep = Mathf.Abs(breakSpeed / deltaRotation) * 0.5f;
    }

    public void Remove()
    {
        // Asks the A* manager to update the world graph in a 1×1×1 box at the item's position.
        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, _transform.position, new Vector3(1f, 1f, 1f), (0.05f));

        _transform.rotation = originalRotation;
        _transform.position = originalPosition;
        // The item must leave the holder before the holder is destroyed, or it would be destroyed
        // with it as a child.
        item.CachedTransform.parent = Manager<GameManager>.Instance.ItemSystem.Holder;

        DestroyImmediate(this);
        DestroyImmediate(holder);
    }

    public void Reset()
    {
        breakStep = 0f;
        rotationSpeed = baseRotationSpeed;
    }

    private void Update()
    {
        if (maxRotation > 0f)
        {
            if (_holderTransform != null)
            {
                // Degrees this frame; for example, speed 2 at 60 fps gives 2*40/60 ≈ 1.33°.
                float rotValue = gloveRotationSpeed * 40f * Time.deltaTime;
                currentRotation += rotValue;
                _holderTransform.eulerAngles += new Vector3(0f, rotValue, 0f);   

                if (currentRotation >= maxRotation)
                {
                    // Adds the full turn to the saved rotation, so Remove leaves the item rotated
                    // by exactly maxRotation and drops the last frame's overshoot.
                    originalRotation.eulerAngles += new Vector3(0f, maxRotation, 0f);
                    Remove();
                }
            }
        }
        else
        {
            rotationSpeed -= breakStep;

            if (rotationSpeed > 0f)
            {
                if (_holderTransform != null)
                {
                    // Before Break this turns 1° per frame; after Break the multiplier is 5, so
                    // the spin starts at 5° per frame and slows to a stop.
                    _holderTransform.eulerAngles += new Vector3(0f, rotationSpeed * (breakStep > 0f ? breakSpeed : 1f), 0f);
                }
            }
            else
            {
                Reset();
                Remove();
            }
        }
    }
}
