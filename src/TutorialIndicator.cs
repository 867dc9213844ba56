using UnityEngine;

/// <summary>
/// Ground marker for tutorials. It either sits at a fixed point or follows an entity at a fixed
/// height.
/// </summary>
public class TutorialIndicator {
    private GameObject indicatorObject;
    private Transform cachedTransform;
    private Entity target;
    private Vector3 lastPosition;
    private float groundOffset = 0.5f;
    /// <summary>
    /// Gets the indicator object
    /// </summary>
    /// <returns>The indicator object.</returns>
    public GameObject IndicatorObject {
        get {
            return indicatorObject;
        }
    }
    /// <summary>
    /// Gets or sets the target.
    /// </summary>
    /// <value>The target.</value>
    public Entity Target {
        get {
            return target;
        }
        set {
            target = value;
        }
    }
    public TutorialIndicator(GameObject gameObject)
    {
        indicatorObject = gameObject;
        cachedTransform = indicatorObject.transform;
        indicatorObject.SetActive(false);
    }
    public void SetTarget(Vector3 position)
    {
        //Enable indicator
        indicatorObject.SetActive(true);
        //Update indicator position
        cachedTransform.position = new Vector3(position.x, groundOffset, position.z);
    }
    /// <summary>
    /// Only stores the target. The marker moves on the next UpdateIndicator.
    /// </summary>
    public void SetTarget(Entity entity)
    {
        //Update target
        target = entity;
        //Enable indicator
        indicatorObject.SetActive(true);
    }
    public void StopFollowing()
    {
        //Remove target
        target = null;
        //Disable indicator
        indicatorObject.SetActive(false);
    }
    /// <summary>
    /// Updates the indicator.
    /// </summary>
    public void UpdateIndicator()
    {
        //Check for valid target
        if (target == null)
            return;
        //Check if we changed position
        if (target.CachedTransform.position != lastPosition)
        {
            //Update indicator position
            cachedTransform.position = new Vector3(target.CachedTransform.position.x, groundOffset, target.CachedTransform.position.z);
            //Save position
            lastPosition = target.CachedTransform.position;
        }
    }
}
