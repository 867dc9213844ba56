using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A floater the player clicks: it interacts with its entity, uses the equipped (or suggested)
/// tool on its spot, or drops the quick inventory selection, depending on its ButtonFloaterType.
/// Draggable ones (IsDraggable) are moved while pressed.
/// It can show a pearl cost in a "Pearls" child (label "Pearls/Amount").
/// </summary>
public class ButtonFloater : MovableButtonFloater
{
	/// <summary>
	/// What a click does; FloaterData keeps an entity's buttons sorted in this order.
	/// </summary>
	public enum ButtonFloaterTypes
	{
		Action,
		Equipment,
		SuggestedEquipment,
		Drop,
		Grab,
		Move
	}

	protected ButtonFloaterTypes buttonFloaterType = ButtonFloaterTypes.Action;

	private UILabel pearlsLabel;

	public ButtonFloaterTypes ButtonFloaterType
	{
		get { return buttonFloaterType; }
		set { buttonFloaterType = value; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		Transform pearls = CachedTransform.FindChild("Pearls");

		if (pearls != null && !cachedTransforms.ContainsKey("Pearls"))
		{
			cachedTransforms.Add("Pearls", pearls);
			Transform amount = pearls.FindChild("Amount");
			pearlsLabel = amount != null ? amount.GetComponent<UILabel>() : null;
			pearls.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Bounds of the layout under the child path made of the given parts ("Owned", "Purchase").
	/// </summary>
	protected Bounds CreateBounds(ref Vector3 originalBoundsScale, string[] path)
	{
		return CreateBounds(ref originalBoundsScale, string.Join("/", path));
	}

	/// <summary>
	/// Side arrows of the layout under the child path made of the given parts.
	/// </summary>
	protected Dictionary<TargetDirections, FloaterSide> CreateSides(string[] path)
	{
		return CreateSides(string.Join("/", path));
	}

	/// <summary>
	/// Runs the button's action; called by the NGUI click and by the subclasses after their own
	/// checks.
	/// </summary>
	public virtual void Interact()
	{
		Player player = Manager<GameManager>.Instance.Player;

		switch (buttonFloaterType)
		{
			case ButtonFloaterTypes.Equipment:
				player.CharacterActions.TargetPosition = worldPosition;
				player.UseEquipment();
				break;
			case ButtonFloaterTypes.SuggestedEquipment:
				Item suggested = Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;

				if (suggested != null)
				{
					player.CharacterActions.TargetPosition = worldPosition;

					if (suggested.CurrentStage.EquipmentData.UseIfSuggested)
					{
						Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(suggested));
					}
					else
					{
						Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton(suggested.CurrentStage.EquipmentData.Action));
					}
				}
				break;
			case ButtonFloaterTypes.Drop:
				Manager<MenuManager>.Instance.QuickInventory.UseSelection();
				break;
			case ButtonFloaterTypes.Move:
				// A move button is only dragged.
				break;
			default:
				if (entity != null)
				{
					player.InteractWithEntity(entity);
				}
				break;
		}
	}

	/// <summary>
	/// NGUI press on the button's collider: a draggable button follows the pointer until release.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			StartMovement();
		}
		else
		{
			StopMovement();
		}
	}

	/// <summary>
	/// NGUI click on the button's collider (NGUI sends none after a drag).
	/// </summary>
	private void OnClick()
	{
		Interact();
	}

	/// <summary>
	/// Shows the pearl cost of the action on the button.
	/// </summary>
	public virtual void UpdatePearls(int amount)
	{
		if (cachedTransforms.ContainsKey("Pearls"))
		{
			cachedTransforms["Pearls"].gameObject.SetActive(true);

			if (pearlsLabel != null)
			{
				pearlsLabel.text = amount.ToString();
			}
		}
	}

	/// <summary>
	/// Hides the pearl cost again.
	/// </summary>
	public virtual void RemovePearls()
	{
		if (cachedTransforms.ContainsKey("Pearls"))
		{
			cachedTransforms["Pearls"].gameObject.SetActive(false);
		}
	}
}
