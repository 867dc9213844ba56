using System.Collections;

/// <summary>
/// A savable ArrayList.
/// </summary>
public class SavableArrayList
	{
	/// <summary>
	/// The arraylist containing the data.
	/// </summary>
	protected ArrayList saveData = new ArrayList();

	/// <summary>
	/// Initializes a new instance of the <see cref="SavableArrayList"/> class.
	/// </summary>
	public SavableArrayList()
		{
		}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="saveData">
	///		The arraylist to set.
	///	</param>
	public virtual void SetList(ArrayList saveData)
		{
		// Set hashtable
		this.saveData = saveData;

		// Call function from inheriting class
		SetList();
		}

	/// <summary>
	/// Sets the data.
	/// </summary>
	protected virtual void SetList()
		{
		// This is called from the inheriting class
		}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>
	///		The data.
	///	</returns>
	public virtual ArrayList GetList()
		{
		// Return arraylist
		return saveData;
		}
	}
