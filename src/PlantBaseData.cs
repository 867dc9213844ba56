/*
 * Base for the plant data sections. Initialize and Clear do nothing unless a subclass overrides
 * them.
 */
using System;

[Serializable]
public class PlantBaseData
{
    public virtual void Initialize()
    {
    }

    public virtual void Clear()
    {
    }
}
