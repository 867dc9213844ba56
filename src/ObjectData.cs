/*
 * Describes one object to take off the map and removes it when Remove is called. Remove picks a
 * path by Type. Specific removes every entity or structure whose ID matches, looked up in the game
 * manager's matching object system. Coordinates removes the object standing on one tile of the
 * chosen world. None, and object types other than Entity and Structure, do nothing. Both paths end
 * in RemoveObject, which skips a null entity.
 */
using UnityEngine;


[System.Serializable]
/// <summary>
/// An object remover to be used in preparation for a structure upgrade.
/// </summary>
public class ObjectData
{
    #region Types
    
    public enum Types
    {
        None,
        
        Specific,
        Coordinates
    }

    #endregion

    #region Variables

    #region Serialized

    [SerializeField]
    private Types type = Types.None;

    [SerializeField]
    private World3D.Worlds world;

    [SerializeField]
    private string id = string.Empty;

    [SerializeField]
    private Entity.Types objectType;

    /// <summary>
    /// Two tile indices, read as [0] and [1] into the world's object tile layer. The getter hands
    /// out this same array, so callers edit it in place.
    /// </summary>
    [SerializeField]
    private int[] coordinates = new int[2];

    #endregion

    #endregion

    #region Properties

    public Types Type { get { return this.type; } set { this.type = value; } }

    public World3D.Worlds World { get { return this.world; } set { this.world = value; } }

    public string ID { get { return this.id; } set { this.id = value; } }

    public Entity.Types ObjectType { get { return this.objectType; } set { this.objectType = value; } }

    public int[] Coordinates { get { return this.coordinates; } }

    #endregion

    public void Remove()
    {
        switch (this.type)
        {
            // Remove a single object with the associated ID
            case Types.Specific:
            {
                // Find the correct system to remove a world object
                switch (this.objectType)
                {
                    case Entity.Types.Entity: { this.RemoveObjects<Entity>(Manager<GameManager>.Instance.EntitySystem); break; }
                    case Entity.Types.Structure: { this.RemoveObjects<Structure>(Manager<GameManager>.Instance.StructureSystem); break; }
                }

                break;
            }
            // Remove a world object at the specified coordinate location
            case Types.Coordinates:
            {
                // The tile's EntityObject may be null, which RemoveObject tolerates, but both
                // indices must lie inside the layer's bounds.
                this.RemoveObject(Manager<GameManager>.Instance.WorldSystem.FindWorld3D(this.world).WorldData.ObjectTileDataLayer[this.coordinates[0], this.coordinates[1]].EntityObject); 
                break;
            }
        }
    }

    private void RemoveObjects<T>(ObjectSystem<T> system) where T : Entity
    {
        // Find runs again after each removal, so several objects sharing the ID are removed one by
        // one. The loop ends only once RemoveObject has taken the found entity out of
        // system.Objects.
        for(T entity = system.Objects.Find(o =>  { return o.ID == this.id; }); entity != null; entity = system.Objects.Find(o =>  { return o.ID == this.id; }))
        {
            this.RemoveObject(entity);
        }
    }

    private void RemoveObject(Entity entity)
    {
        if (entity != null)
        {
            entity.RemoveObject();
        }
    }
}
