/*
 * Holds one named equipment animation entry: an ID key, an animation name, an interval and a
 * playback speed. It can copy all four values from another entry.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemEquipmentAnimation
{
    [SerializeField]
    private string id = string.Empty;

    [SerializeField]
    private string animation = string.Empty;

    [SerializeField]
    private float interval;

    /// <summary>
    /// Defaults to 1, and the three-argument constructor does not change it.
    /// </summary>
    [SerializeField]
    private float speed = 1f;

    public string ID
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string Animation
    {
        get
        {
            return this.animation;
        }
        set
        {
            this.animation = value;
        }
    }

    public float Interval
    {
        get
        {
            return this.interval;
        }
        set
        {
            this.interval = value;
        }
    }

    public float Speed
    {
        get
        {
            return this.speed;
        }
        set
        {
            this.speed = value;
        }
    }

    /// <summary>
    /// Copies all four fields, speed included.
    /// </summary>
    public void CopyData(ItemEquipmentAnimation originalData)
    {
        this.id = originalData.ID;
        this.animation = originalData.Animation;
        this.interval = originalData.Interval;
        this.speed = originalData.Speed;
    }

    public ItemEquipmentAnimation()
    {
    }

    public ItemEquipmentAnimation(string id, string animation, float interval)
    {
        this.id = id;
        this.animation = animation;
        this.interval = interval;
    }
}
