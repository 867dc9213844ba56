using System.Collections;

/// <summary>
/// A savable hashtable.
/// </summary>
public class SavableHashtable
	{
	/// <summary>
	/// A name for the class. Should be the same as this's class name.
	/// </summary>
	protected string className        = string.Empty;
	/// <summary>
	/// The hashtable containing the data.
	/// </summary>
	protected Hashtable saveData    = new Hashtable();

	/// <summary>
	/// Initializes a new instance of the <see cref="SavableHashtable"/> class.
	/// </summary>
	public SavableHashtable()
		{
		// Assign class name
		className        = GetType().Name;
		}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="saveData">
	///		The data to set.
	///	</param>
	public virtual void SetData(Hashtable saveData)
		{
		// Set hashtable
		this.saveData = saveData;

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
