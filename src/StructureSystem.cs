using UnityEngine;
using System.Collections;

/// <summary>
/// All the methods related to the structures in the world are found here,
/// also transfer data.
/// </summary>
public class StructureSystem : ObjectSystem<Structure>
{
    Structure playerHouse;

    public Structure PlayerHouse
    {
        get
        {
            // Looked up once and cached; while no house exists, the search runs on every access.
            if(playerHouse == null) playerHouse = objects.Find(s => s.ID == "PLAYERHOUSE");

            return playerHouse;
        }
    }

    #region Methods
    public override void NewGame()
    {
        base.NewGame();
        // Throws if no PLAYERHOUSE structure has been spawned by this point.
        if(HandleData.HasKey(HandleData.ActiveSaveId) == false && Manager<TutorialManager>.Instance.IsTutorialActive == false)
        {
            //Call this to create the initial upgrade from player house's upgrade button.
            PlayerHouse.Upgrade(false);
        }
    }

    /// <summary>
    /// Creates the structure.
    /// </summary>
    /// <returns>The structure.</returns>
    /// <param name="id">identifier</param>
    /// <param name="x">x position</param>
    /// <param name="y">y position</param>
    /// <param name="fromData">Set to true if this is loading from existing data</param>
    /// <param name="stageIndex">stage index</param>
    public GameObject CreateStructure(string id, int x, int y, int layer = 0, bool fromData = false, int stageIndex = 0)
    {
        GameObject _object = CreateObject(id, x, y, layer, fromData);
        if(_object == null) return null;

        // Each structure type except VipBarrier is removed from the resources once placed, so it
        // can be built only once.
        if(objects.Last().Data.Type != StructureData.Types.VipBarrier)
            resources.RemoveObject(id);
        
        objects.Last().StageIndex = stageIndex;

        return _object;
    }

    protected override GameObject CreateObject(Hashtable data)
    {
        // Loading expects the structure to exist already and updates it in place; a missing ID
        // throws.
        Structure structure = Objects.Find(o => o.ID == data.Get("ID"));
        structure.SetData(data);
        structure.SaveData.Clear();

        return structure.gameObject;
    }
    #endregion
}
