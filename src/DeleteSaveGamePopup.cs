/// <summary>
/// Asks the player to confirm deleting a save. Delete removes the stored key named by SaveId,
/// synchronizes it and closes. Cancel only closes. Closing always reopens the popup recorded as
/// Previous and then clears that record.
/// </summary>
public class DeleteSaveGamePopup : Popup
{
	// Properties
	public string SaveId
	{
		set 
		{
			saveId = value;
		}
	}

	// Fields
	private string saveId;

	protected override void Initialize ()
	{
		base.Initialize ();
	}

	public override void Enable ()
	{
		base.Enable ();
	}

	public void Cancel()
	{
		Close();
	}

	public void Delete()
	{
		HandleData.DeleteKey(saveId);
		HandleData.Synchronize(saveId);
		Close();
	}

	public override void Close()
	{
		Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show, false);
		Manager<MenuManager>.Instance.Popups.Previous = null;
	}
}
