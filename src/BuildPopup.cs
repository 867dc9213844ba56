/*
 * Shows the cost and next-stage description for upgrading a structure, borrowing the structure's
 * preview object into the popup while it is open and returning it on Close. Build pays the upgrade
 * cost in the stage's currency. If the payment succeeds, it starts the upgrade, closes the popup
 * and saves.
 */
using UnityEngine;

public class BuildPopup : Popup
{
	private Structure structure;
	
	/// <summary>
	/// Write-only. It must be set before Enable, which reads it straight away.
	/// </summary>
	public Structure Structure
	{
		set
		{
			structure = value;
		}
	}
	
	public override void Enable ()
	{
		UpdateInformation();
		
		base.Enable ();
	}
	
	private void UpdateInformation()
	{
		string shortDescription = structure.LocalizedShortDescription(structure.NextStage);
		
		cachedTransforms["PopupPanel"].FindChild("Content/Header").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, shortDescription);
		cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<UILabel>().text = structure.LocalizedDescription(structure.NextStage);
				
		Transform preview = cachedTransforms["PopupPanel"].FindChild("Content/Preview/Object");
				
		// The current stage's preview object is reparented under the popup and restored to its
		// saved local transform. Close hides it and gives it back to the structure's parent.
		structure.CurrentStage.StructurePreview.parent = preview;
		structure.CurrentStage.StructurePreviewTransform.RestoreLocal(structure.CurrentStage.StructurePreview);

		structure.CurrentStage.StructurePreview.gameObject.SetActive(true);
		

		preview.parent.FindChild("ShortDescription").GetComponent<UILabel>().text = shortDescription;
		
		Transform gemPrice = cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Content/GemPrice");
		Transform pearlPrice = cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Content/PearlPrice");
		
		// Only the price row for the upgrade currency is shown; a currency other than gems or
		// pearls leaves both rows hidden.
		gemPrice.gameObject.SetActive(structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Gems);
		pearlPrice.gameObject.SetActive(structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Pearls);
		
		switch(structure.CurrentStage.UpgradeCurrencyType)
		{
			case Currency.Types.Gems: gemPrice.FindChild("Price").GetComponent<UILabel>().text = structure.CurrentStage.UpgradeCost.ToString();
				gemPrice.GetComponent<CenterContent>().Center();
				break;
			
			case Currency.Types.Pearls: pearlPrice.FindChild("Price").GetComponent<UILabel>().text = structure.CurrentStage.UpgradeCost.ToString();
				pearlPrice.GetComponent<CenterContent>().Center();
				break;
		}
	}
	
	public void Build()
	{
		// HandleTransaction reports whether the payment went through. When it fails, nothing else
		// happens and the popup stays open.
		if(Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(structure.CurrentStage.UpgradeCurrencyType, structure.CurrentStage.UpgradeCost))
		{
			structure.StartUpgrading();
			Close();
			
			HandleData.SaveGame();
		}
	}
	
	public override void Close ()
	{
		structure.CurrentStage.StructurePreview.gameObject.SetActive(false);
		structure.CurrentStage.StructurePreview.parent = structure.CachedTransform.parent;
		
		base.Close ();
	}
}
