/*
 * Keeps a running gem total for the items moved between the collection and the selection badges,
 * and shows it in the price label. MoveToSelection and MoveToInventory change the total by the
 * item's sale price times the stacks the base call moved, and UpdateSelection refreshes the label
 * after each change. Sell pays the total, removes every sold stack from the game and saves.
 */
using UnityEngine;

public class SellPopup : CollectionPopup 
{
	#region Variables

	UILabel priceLabel = null;
	/// <summary>
	/// Sum of StoreSalePrice times stacks for everything currently selected, reset to zero on
	/// disable and after a sale.
	/// </summary>
	int sellPrice = 0;
	#endregion

	#region Main Methods
	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		this.priceLabel = this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/GemPrice/Price").GetComponent<UILabel>();
	}
	
	public override void Disable()
	{
		base.Disable();
		
		this.UpdatePrice(true);
	}
	
	public override void UpdateSelection(ItemBadge selectedBadge)
	{
		base.UpdateSelection(selectedBadge);

		this.UpdatePrice();
	}
	
	protected override ItemBadge MoveToInventory(ItemBadge selectedBadge)
	{
		ItemBadge badge = base.MoveToInventory(selectedBadge);

		if (badge != null) {
			// For example, a sale price of 5 with 3 stacks moved lowers the total by 15, undoing
			// the matching MoveToSelection addition.
			this.sellPrice -= (badge.Item.CurrentStage.StoreData.StoreSalePrice * this.stacksMoved);
        }
		
		return badge;
	}
	
	protected override ItemBadge MoveToSelection(ItemBadge selectedBadge)
	{
		ItemBadge badge = base.MoveToSelection(selectedBadge);
		
		if (badge != null) {
			this.sellPrice += (badge.Item.CurrentStage.StoreData.StoreSalePrice * this.stacksMoved);
		}
		
		return badge;
	}
	
	public virtual void Sell()
	{
		Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(this.sellPrice);
		// The price is paid and reset before the loop, so the label reads 0 while stacks are being
		// removed.
		this.UpdatePrice(true);
		
        foreach (ItemBadge selectedBadge in this.itemSelectionBadges.FindAll(delegate(ItemBadge b) { return b.Occupied; }))
        {
			ItemBadge badge = this.itemBadges.Find(delegate(ItemBadge b) { return (b.Item == selectedBadge.Item); });
			
			// Each removed stack reports one Sell objective update, so selling 4 stacks counts 4
			// times.
			while (selectedBadge.Stacks > 0) {
			    Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Sell, Objective.UpdateTypes.Add, selectedBadge.Item);

				selectedBadge.Item.RemoveObject(true, true);
				--selectedBadge.Stacks;
				
				// When the item reference becomes null after a removal, both the selection badge
				// and the matching collection badge are emptied.
				if (selectedBadge.Item == null) {
					selectedBadge.UpdateBadge(null, false);  
					badge.UpdateBadge(null, true);
				}
			}

			selectedBadge.Clear();
        }
		
		// The game is saved once, after all selected badges are processed.
		HandleData.SaveGame();
	}
	
	protected void UpdatePrice(bool resetPrice = false)
	{
		if (resetPrice) {
			this.sellPrice = 0;
		}
		
		this.priceLabel.text = this.sellPrice.ToString();
	}
	
    protected override void UpdateInactive()
    {
		this.itemBadges.HandleAction(delegate(ItemBadge b) {
			// A badge is shown inactive when it is free or when its EffectiveStacks value reports
			// IsNeutral.
			b.UpdateInactive(b.Free || b.EffectiveStacks.IsNeutral());
		});
    }
	#endregion
}
