/*
 * Specialises the sell popup for selling inventory items to an NPC. It points the shared
 * collection at the player's inventory and greys out items whose current stage cannot be sold.
 * While the popup is enabled, it parents the NPC's popup object under the panel's NPC slot. On
 * disable it puts the current dialog menu back on its sell dialog line.
 */
using UnityEngine;

public class SellItemPopup : SellPopup 
{
	#region Variables

	Transform npcPopupObject = null;
	
	NPC npc = null;
	UILabel npcNameLabel = null;
	
	public NPC NPC { set { this.npc = value; } }
	#endregion

	#region Main Methods
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		// Cached under "NPC" so UpdateNPC can reparent the NPC's popup object into this slot,
		// which means InitializeBase must run before UpdateNPC.
		this.cachedTransforms.Add("NPC", this.cachedTransforms["PopupPanel"].FindChild("Content/NPC"));
		this.npcNameLabel = this.cachedTransforms["PopupPanel"].FindChild("Content/NPCName").GetComponent<UILabel>();
	}

	protected override void Initialize()
	{
		this.collection = Manager<GameManager>.Instance.ItemSystem.Inventory;
		// Collection and badge count are set before base.Initialize so the values are already in
		// place when the base initialization runs.
		this.badgeCount = 15;

		base.Initialize();
	}
	
	public override void Enable()
	{
		base.Enable();
		
		// The predicate is true for items whose current stage is not salable.
		this.UpdateCollection(delegate(Item i) { return (!i.CurrentStage.IsSalable); });
		this.UpdateNPC();
	}
	
	public override void Disable()
	{
		base.Disable();
		
		Manager<MenuManager>.Instance.Menus.Current.As<DialogMenu>().Dialog.SetDialog(Dialog.DialogTypes.Sell);
		Manager<MenuManager>.Instance.Menus.Current.As<DialogMenu>().UpdateDialog(Manager<MenuManager>.Instance.Menus.Current.As<DialogMenu>().Dialog.CurrentLine);
	}
	
	public void UpdateNPC()
	{
		// Any NPC object shown before is detached back to the scene root. Its local transform is
		// captured first and reapplied after the parent change, then the object is hidden.
		if (this.npcPopupObject != null) {
			OriginalTransform originalTransform = new OriginalTransform(this.npcPopupObject);
			this.npcPopupObject.parent = null;
			originalTransform.RestoreLocal(this.npcPopupObject);
			
			this.npcPopupObject.gameObject.SetActive(false);
		}
		
		// The NPC setter must be called before Enable, since npc is dereferenced here without a
		// null check.
		this.npcNameLabel.text = this.npc.LocalizedDisplayName;
		this.npcPopupObject = this.npc.PopupObject;

		// The same capture and restore keeps the new object's own local values once it sits under
		// the NPC slot.
		OriginalTransform newTransform = new OriginalTransform(this.npcPopupObject);
		this.npcPopupObject.parent = this.cachedTransforms["NPC"];
		newTransform.RestoreLocal(this.npcPopupObject);
		
		this.npcPopupObject.gameObject.SetActive(true);
	}
	#endregion
}
