/*
 * Serializable base for item data with empty override hooks; Optimize<T> optimizes a child data
 * object and then nulls the caller's reference to it.
 */
using System;

using UnityEngine;

[Serializable]
public class ItemBaseData
{
    public ItemBaseData()
    {

    }

    public virtual void Initialize()
    {

    }

    public virtual void Optimize()
    {

    }

    protected void Optimize<T>(ref T data) where T : ItemBaseData
    {
        if (data != null)
        {
            data.Optimize();

            data = null;
        }
    }

    public virtual void Clear()
    {

    }
}
