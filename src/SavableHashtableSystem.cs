using UnityEngine;
using System.Collections;

/// <summary>
/// Makes a class savable.
/// </summary>
public class SavableHashtableSystem : MonoBehaviour
{
    /// <summary>
    /// The concrete subclass name is used as the save key, so renaming a class breaks existing
    /// saves.
    /// </summary>
    string className = string.Empty;
    protected Hashtable saveData = new Hashtable();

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
    public void SetData(Hashtable _saveData)
    {
        // Replaces the table, then lets the subclass read it through the protected SetData
        // overload.
        saveData = _saveData;
        SetData();
    }

    /// <summary>
    /// Sets the save data of the class without attaching it to a predefined variable.<p/>Example:<br/>
    /// saveData = savedata["classname"]<br/>
    /// Don't use this if you want to get some data from this class manually instead use it altogether.
    /// </summary>
    protected virtual void SetData()
    {

    }
    /// <summary>
    /// Gets the save data and saves this class with added data.<p/>Example:<br/>
    /// data.Add(className, saveData);<br/>
    /// Don't use this if you want to store some data to this data manually instead use it altogether.
    /// </summary>
    /// <param name="data">data to save to</param>
    public virtual void GetData(Hashtable data)
    {
        // Writes only when the table has entries.
        data.SetIf(className, saveData, saveData.IsFilled());
    }
    #endregion
}
