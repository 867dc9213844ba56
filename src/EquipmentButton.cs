/*
 * In-game equipment slot. It shows the current item's mesh, its stamina and a refill button, and
 * it owns a quick-equipment panel. UpdateEquipment rebuilds the display only when the item
 * changes, but places the object holder on every call. EquipItem is a coroutine that swaps items
 * through the player. It waits while the player is inactive and then uses the item, with Updating
 * true for that whole time. Refill charges pearls or gems depending on the build profile.
 */
using System.Collections;

using UnityEngine;

public class EquipmentButton : UIObject
{
	#region Variables (private)

	//Offset
	[SerializeField]
	private float staminaOffset = 35;
	[SerializeField]
	private float nonStaminaOffset = 15;

	//Item
	private Item item;

	//Cached
	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;
	private UILabel staminaLabel;
    private UILabel refillCostLabel;

	private QuickEquipment quickEquipment;

	//Flag
	private bool updating;

	#endregion


	#region Properties

	public Item Item { get { return item; } }
	public QuickEquipment QuickEquipment { get { return quickEquipment; } }

	public bool Updating { get { return updating; } }

	#endregion


	#region UIElement Functions

	public override void InitializeBase()
	{
		base.InitializeBase();

		//Cache Transforms
		cachedTransforms.Add("Equipment", CachedTransform.FindChild("Equipment"));
		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Equipment/ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));

		cachedTransforms.Add("RefillButton", CachedTransform.FindChild("RefillButton"));

		cachedTransforms.Add("QuickEquipmentPanel", CachedTransform.FindChild("QuickEquipment/QuickEquipmentPanel"));

		//Cache Components
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		staminaLabel = CachedTransform.FindChild("Equipment/Stamina").GetComponent<UILabel>();

		quickEquipment = CachedTransform.FindChild("QuickEquipment").GetComponent<QuickEquipment>();

        // The refill cost label and the visible currency icon follow the same pearls setting that
        // Refill charges in.
        refillCostLabel = cachedTransforms["RefillButton"].FindChild(BuildProfile.Instance.PearlsActive ? "Pearls/Amount" : "Gems/Amount").GetComponent<UILabel>();
        cachedTransforms["RefillButton"].FindChild("Pearls").gameObject.SetActive(BuildProfile.Instance.PearlsActive);
        cachedTransforms["RefillButton"].FindChild("Gems").gameObject.SetActive(!BuildProfile.Instance.PearlsActive);

		//Initialize Sub UIs
		quickEquipment.InitializeBase();
	}

	public void UpdateEquipment(Item _item)
	{
		// Items the tutorial does not allow are ignored entirely, including the holder height
		// below.
		if(!Manager<TutorialManager>.Instance.CanUseItemForThisPart(_item))
			return;

		// Mesh, materials and stamina are rebuilt only when the item differs from the current one.
		if(item != _item)
		{
			item = _item;

			if(item != null)
			{
				cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
				item.UpdateMesh(cachedMeshFilter);
				item.UpdateMaterials(cachedRenderer);
			}
			else
			{
				cachedTransforms["Object"].ResetLocal();
				cachedMeshFilter.sharedMesh = null;
			}

			UpdateStamina(item);
		}

		// Worked case: an item whose stamina flag is set gets y = 35, while a null item gets y =
		// 15; x and z are kept.
		cachedTransforms["ObjectHolder"].localPosition = new Vector3(cachedTransforms["ObjectHolder"].localPosition.x, _item != null && _item.CurrentStage.EquipmentData.HasStamina ? staminaOffset : nonStaminaOffset, cachedTransforms["ObjectHolder"].localPosition.z);
	}

	public void UpdateStamina(Item _item)
	{
		if(_item != null)
		{
			if(_item.CurrentStage.EquipmentData.Equiped)
			{
				staminaLabel.text = _item.CurrentStage.EquipmentData.HasStamina ? _item.CurrentStage.StaminaData.Ratio : string.Empty;
				// The refill button appears only for stamina items with Stamina at or below 1.
				cachedTransforms["RefillButton"].gameObject.SetActive(_item.CurrentStage.EquipmentData.HasStamina && _item.CurrentStage.StaminaData.Stamina <= 1);
				refillCostLabel.text = _item.CurrentStage.EquipmentData.HasStamina ? _item.CurrentStage.StaminaData.RefillCostFormatted.ToString() : string.Empty;
			}
			else
			{
				staminaLabel.text = string.Empty;

				// For an unequipped item, stamina is shown in the quick panel only while it is
				// open, and the refill button is left as it was.
				if(quickEquipment.Open)
					quickEquipment.UpdateStamina(_item);
			}
		}
		else
		{
			staminaLabel.text = string.Empty;
			cachedTransforms["RefillButton"].gameObject.SetActive(false);
		}
	}

	public void UseEquipment()
	{
		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();

		Manager<GameManager>.Instance.Player.UseEquipment();
	}

	/// <summary>
	/// Updating stays true until the new item is in use. If something is already equipped, the new
	/// item is queued in ItemToEquip and the old one unequipped; otherwise the new item is equipped
	/// directly.
	/// </summary>
	public IEnumerator EquipItem(Item item)
	{
		updating = true;

		if(quickEquipment.Open)
			quickEquipment.ToggleQuickMenu();
		
		if(Manager<GameManager>.Instance.Player.EquipedItem != null)
		{
			Manager<GameManager>.Instance.Player.ItemToEquip = item;
			Manager<GameManager>.Instance.Player.EquipedItem.Unequip();
		}
		else
			item.Equip();

		// Polls each frame or so until the player is active again, so targeting and use see the
		// newly equipped item.
		while(Manager<GameManager>.Instance.Player.IsInactive)
			yield return new WaitForSeconds(Time.deltaTime);

		Manager<GameManager>.Instance.Player.CharacterActions.SetTargetGridPosition(Manager<GameManager>.Instance.Player.EquipedItem);
		UseEquipment();

		updating = false;

		yield break;
	}

	public void Refill()
	{
		// The cost is the equipped item's RefillCostFormatted in pearls or gems. Filling, the
		// label refresh, hiding the button and saving happen only when the transaction succeeds.
		if(Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems, Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.StaminaData.RefillCostFormatted, false))
		{
			Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.StaminaData.Fill();
			Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(Manager<GameManager>.Instance.Player.EquipedItem);
			cachedTransforms["RefillButton"].gameObject.SetActive(false);

			HandleData.SaveGame();
		}
	}

	#endregion
}
