/*
 * Announces an unlocked theme. Setting Theme loads that theme's event item IDs; Enable shows them
 * as item badges and moves the theme's pack object under this popup's Themepack holder. Share
 * closes the popup when share messages are off, and otherwise starts FacebookManager's share popup
 * on FacebookManager's own coroutine runner.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeUnlockedPopup : RewardPopup
{
  private ItemInformationData.Themes theme;
  private List<string> themeEventItems = new List<string>();

  public ItemInformationData.Themes Theme
  {
    set
    {
      // The reload is skipped only when the theme is unchanged and its list is non-empty, so an
      // empty list is fetched again.
      if (theme == value && themeEventItems.Count > 0)
        return;
      theme = value;
      themeEventItems = new List<string>(((ItemResources) Manager<GameManager>.Instance.ItemSystem.Resources).GetThemeEventItems(theme, true));
    }
  }

  public override void InitializeBase()
  {
    base.InitializeBase();
    cachedTransforms.Add("Themepack", cachedTransforms["PopupPanel"].FindChild("Content/Themepack"));
  }

  public override void Enable()
  {
    base.Enable();
    // Passing reset true fills the badges from the first slot, and the items are shown as not yet
    // rewarded.
    UpdateItems(themeEventItems, false, true);
    UpdateTheme();
  }

  private void UpdateTheme()
  {
    Transform transform = Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemePackChild;
    // All existing children are hidden first, so only the current theme's pack is visible. Earlier
    // packs stay parented here but inactive.
    foreach (Transform child in cachedTransforms["Themepack"])
      child.gameObject.SetActive(false);
    transform.parent = cachedTransforms["Themepack"];
    transform.ResetLocal();
    transform.gameObject.SetActive(true);
    SetLayer(transform.gameObject);
  }

  public void Share()
  {
    if (!Manager<DataManager>.Instance.Options.ShareMessages)
      Close();
    else
      Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Unlock, theme.ToString().ToUpper(), FacebookManager.ScreenshotType.GetScreenshotFromObjectId, this, null));
  }
}
