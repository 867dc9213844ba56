/*
 * Confirms a structure upgrade. Structure must be set before Enable, which fills the header,
 * message, before and after previews and the price from the structure's stages. Build charges the
 * upgrade cost and starts upgrading. The preview objects are borrowed from the structure by
 * reparenting them into this popup, and Close hides them and returns them to the structure's
 * parent.
 */
using UnityEngine;

public class UpgradePopup : Popup
{
  private Structure structure;
  private LocalizedObject upgradeTitleLocalizedObject;
  private UILabel upgradeMessageLabel;
  private UILabel nowDescription;
  private UILabel afterDescription;
  private UILabel gemPrice;
  private UILabel pearlPrice;

  public Structure Structure
  {
    set
    {
      structure = value;
    }
  }

  public override void InitializeBase()
  {
    base.InitializeBase();
    cachedTransforms.Add("NowObject", cachedTransforms["PopupPanel"].FindChild("Content/Preview/Now/Object"));
    cachedTransforms.Add("AfterObject", cachedTransforms["PopupPanel"].FindChild("Content/Preview/After/Object"));
    cachedTransforms.Add("GemPrice", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Content/GemPrice"));
    cachedTransforms.Add("PearlPrice", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Content/PearlPrice"));
    upgradeTitleLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/Header").GetComponent<LocalizedObject>();
    upgradeMessageLabel = cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<UILabel>();
    nowDescription = cachedTransforms["NowObject"].parent.FindChild("ShortDescription").GetComponent<UILabel>();
    afterDescription = cachedTransforms["AfterObject"].parent.FindChild("ShortDescription").GetComponent<UILabel>();
    gemPrice = cachedTransforms["GemPrice"].FindChild("Price").GetComponent<UILabel>();
    pearlPrice = cachedTransforms["PearlPrice"].FindChild("Price").GetComponent<UILabel>();
  }

  public override void Enable()
  {
    base.Enable();
    UpdateInformation();
    // Only the price holder made active by UpdateInformation is centred. Currency types other than
    // gems or pearls leave both hidden.
    if (cachedTransforms["GemPrice"].gameObject.activeSelf)
      cachedTransforms["GemPrice"].GetComponent<CenterContent>().Center();
    if (!cachedTransforms["PearlPrice"].gameObject.activeSelf)
      return;
    cachedTransforms["PearlPrice"].GetComponent<CenterContent>().Center();
  }

  private void UpdateInformation()
  {
    // The NextStage short description serves as both the header and the "after" label.
    string message = structure.LocalizedShortDescription(structure.NextStage);
    upgradeTitleLocalizedObject.UpdateLabel(string.Empty, message);
    upgradeMessageLabel.text = structure.LocalizedDescription(structure.NextStage);
    // The "now" side shows PreviousStage and the "after" side shows CurrentStage. After each
    // reparent, the stage's stored StructurePreviewTransform is applied to the preview.
    structure.PreviousStage.StructurePreview.parent = cachedTransforms["NowObject"];
    structure.PreviousStage.StructurePreviewTransform.RestoreLocal(structure.PreviousStage.StructurePreview);
    structure.PreviousStage.StructurePreview.gameObject.SetActive(true);
    nowDescription.text = structure.LocalizedShortDescription(structure.CurrentStage);
    structure.CurrentStage.StructurePreview.parent = cachedTransforms["AfterObject"];
    structure.CurrentStage.StructurePreviewTransform.RestoreLocal(structure.CurrentStage.StructurePreview);
    structure.CurrentStage.StructurePreview.gameObject.SetActive(true);
    afterDescription.text = message;
    cachedTransforms["GemPrice"].gameObject.SetActive(structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Gems);
    cachedTransforms["PearlPrice"].gameObject.SetActive(structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Pearls);
    // Both labels receive the cost; whichever holder is inactive stays hidden.
    gemPrice.text = structure.CurrentStage.UpgradeCost.ToString();
    pearlPrice.text = structure.CurrentStage.UpgradeCost.ToString();
  }

  public void Build()
  {
    // If the transaction fails, nothing else happens and the popup stays open.
    if (!Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(structure.CurrentStage.UpgradeCurrencyType, structure.CurrentStage.UpgradeCost, false))
      return;
    // The order is: start upgrading, close (which returns the previews), add the story
    // notification, then save.
    structure.StartUpgrading();
    Close();
    Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Upgrade);
    HandleData.SaveGame();
  }

  public override void Close()
  {
    // The previews go back under the structure's parent and are deactivated before the base close
    // runs.
    structure.PreviousStage.StructurePreview.gameObject.SetActive(false);
    structure.PreviousStage.StructurePreview.parent = structure.CachedTransform.parent;
    structure.CurrentStage.StructurePreview.gameObject.SetActive(false);
    structure.CurrentStage.StructurePreview.parent = structure.CachedTransform.parent;
    base.Close();
  }
}
