/* @description
 * A collectable class that handles shells,
 * bugs and fish.
 */
using UnityEngine;

/// <summary>
/// Entity for bugs, fish and shells. Awake hides its visual and registers it with MuseumSystem
/// before base.Awake runs. Read shows the popup matching the collectable's type.
/// </summary>
public class Collectable : Entity 
{
	/* @Editor */
	[SerializeField]
	private GameObject collectableObject;

	/// <summary>
	/// Selects which popup Read opens; defaults to Bug.
	/// </summary>
	[SerializeField]
	private ItemCollectableData.CollectableTypes collectableType = ItemCollectableData.CollectableTypes.Bug;
	/* @end  */
	
	/* @region Properties */
	public ItemCollectableData.CollectableTypes CollectableType
	{
		get { return collectableType; }
	}
	/* @end */
	
	/* @region Lifecycle */
	protected override void Awake()
	{
		// Hide Object
		Toggle(false);

		// Add to local collectables.
		Manager<GameManager>.Instance.MuseumSystem.Add(this);

		// Base
		base.Awake();
	}
	/* @end Lifecycle */
	
	/* @region Methods */
	public void Toggle(bool enabled)
	{
		// collectableObject must be assigned in the inspector.
		collectableObject.SetActive(enabled);
	}

	public override void Read()
	{
		// A missing ID is only logged; execution still reaches the switch, which indexes Objects
		// by the same ID.
		if (!Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(ID)) {
			Debug.LogError(collectableType + " with ID '" + ID + "' not found.");
		}

		switch(collectableType)
		{
			// Each case opens the popup by name, fetches it, casts it to its concrete type and
			// fills it with the item's Component; a type matching no case shows nothing.
			case ItemCollectableData.CollectableTypes.Fish:
				Manager<MenuManager>.Instance.Set<Popup>("FishCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				((FishCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("FishCaughtPopup")).UpdatePanel(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ID].Component, false, true);
				break;
			case ItemCollectableData.CollectableTypes.Bug:
				Manager<MenuManager>.Instance.Set<Popup>("BugCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				((BugCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("BugCaughtPopup")).UpdatePanel(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ID].Component, false, true);
				break;
			case ItemCollectableData.CollectableTypes.Shell:
				Manager<MenuManager>.Instance.Set<Popup>("ShellFoundPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				((ShellFoundPopup)Manager<MenuManager>.Instance.Get<Popup>("ShellFoundPopup")).UpdatePanel(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[ID].Component, false, true);
				break;
		}
	}
	/* @end Methods */
}
