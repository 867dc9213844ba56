using UnityEngine;
using System.Collections;

/// <summary>
/// Makes a class savable.
/// </summary>
public class SavableArrayListSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake from the runtime type name and used as the key in the save hashtable.
    /// </summary>
    string className = string.Empty;
    protected ArrayList saveData = new ArrayList();

    #region Methods
    void Awake()
    {
        className = GetType().Name;
    }

    /// <summary>
    /// Sets the save data of the class without attaching it to a predefined variable.<p/>Example:<br/>
    /// saveData = savedata["classname"]<br/>
    /// Don't use this if you want to get some data from this class manually instead use it altogether.
    /// </summary>
    /// <param name="_saveData">save data</param>
    public virtual void SetList(ArrayList _saveData)
    {
        // Replaces the list rather than copying it, so later edits touch the caller's list.
        saveData = _saveData;
        SetList();
    }
    
    /// <summary>
    /// Sets the save data of the class without attaching it to a predefined variable.<p/>Example:<br/>
    /// saveData = savedata["classname"]<br/>
    /// Don't use this if you want to get some data from this class manually instead use it altogether.
    /// </summary>
    protected virtual void SetList()
    {

    }
    /// <summary>
    /// Gets the save data and saves this class with added data.<p/>Example:<br/>
    /// data.Add(className, saveData);<br/>
    /// Don't use this if you want to store some data to this data manually instead use it altogether.
    /// </summary>
    /// <param name="data">data to save to</param>
    public virtual void GetList(Hashtable data)
    {
        // Empty data is not written, so a system with nothing to save has no key at all.
        data.SetIf(className, saveData, saveData.IsFilled());
    }
    #endregion
}
