using System.Collections;
using UnityEngine;

/// <summary>
/// A savable scriptable object.
/// </summary>
public class SavableScriptableObject : ScriptableObject
	{
	/// <summary>
	/// A name for the class. Should be the same as this's class name.
	/// </summary>
	private string className    = string.Empty;
	/// <summary>
	/// The hashtable containing the data.
	/// </summary>
	protected Hashtable saveData = new Hashtable();

	/// <summary>
	/// Initializes a new instance of the <see cref="SavableScriptableObject"/> class.
	/// </summary>
	public SavableScriptableObject()
		{
		// Assign class name
		className = GetType().Name;
		}

	/// <summary>
	/// Gets the save data.
	/// </summary>
	/// <value>
	/// The save data.
	/// </value>
	public Hashtable SaveData
		{
		// Returns the live table, not a copy, so changes to it are saved.
		get { return saveData; }
		}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="_saveData">
	///		The data to set.
	///	</param>
	public virtual void SetData(Hashtable _saveData)
		{
		// Set hashtable
		saveData = _saveData;

		// Call function from inheriting class
		SetData();
		}

	/// <summary>
	/// Sets the data.
	/// </summary>
	protected virtual void SetData()
		{
		// This is called from the inheriting class
		}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <param name="data">
	///		The hashtable to get the data from.
	///	</param>
	public virtual void GetData(Hashtable data)
		{
		// Get data
		data.SetIf(className, saveData, saveData.IsFilled());
		}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>
	///		The data.
	///	</returns>
	public virtual Hashtable GetData()
		{
		// Return hashmap
		return saveData;
		}
	}
