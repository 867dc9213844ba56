/*
 * A base popup that starts hidden and caches its panel and title transforms. Enable updates the
 * drag camera, closes the open quick inventory or equipment menu, hides the XP bar, turns the
 * image background on, reports OpenPopup to the tutorial and syncs the save. Close does the
 * reverse, bringing the XP bar back 10 frames later through a coroutine stored in
 * MenuManager.EnableObjectCoroutine.
 */
using UnityEngine;
using System.Collections;

public class Popup : UIObject
{
    [SerializeField] private bool ignoreBaseUi;
    public bool IgnoreBaseUi { get { return ignoreBaseUi; } }

    public override bool IgnoreBase
    {
        get { return ignoreBaseUi; }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();
        Hide();

        // The key checks let a subclass cache these first, or let initialization run again,
        // without Dictionary.Add throwing.
        if (!cachedTransforms.ContainsKey("PopupPanel"))
        {
            cachedTransforms.Add("PopupPanel", CachedTransform.FindChild("Anchor_Top/PopupPanel"));
        }
        if (!cachedTransforms.ContainsKey("TitleBar"))
        {
            cachedTransforms.Add("TitleBar", cachedTransforms["PopupPanel"].FindChild("TitleBar/Title/Title"));
        }
    }

    public override void Enable()
    {
        base.Enable();
        UpdateDragCamera();

        if (Manager<MenuManager>.Instance.QuickInventory.Open)
        {
            Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenuWithReset(true);
        }
        if (Manager<MenuManager>.Instance.QuickEquipment.Open)
        {
            Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
        }

        // Clearing the field is what cancels a pending EnableAfter from an earlier Close, since
        // that loop exits once it sees null; without it, the XP bar could come back while this
        // popup is open.
        if (Manager<MenuManager>.Instance.EnableObjectCoroutine != null)
        {
            StopCoroutine(Manager<MenuManager>.Instance.EnableObjectCoroutine);
            Manager<MenuManager>.Instance.EnableObjectCoroutine = null;
        }
        Manager<MenuManager>.Instance.InGameMenu.XPBar.gameObject.SetActive(false);
        Manager<MenuManager>.Instance.HandleImageBackground(true);
        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenPopup, this.name);
        Manager<ParseManager>.Instance.SyncSaveGame();
    }

    public virtual void Close()
    {
        // The coroutine is stored in the shared field before it starts, and it runs on MenuManager
        // rather than on this popup.
        Manager<MenuManager>.Instance.StartCoroutine(Manager<MenuManager>.Instance.EnableObjectCoroutine = EnableAfter(10, Manager<MenuManager>.Instance.InGameMenu.XPBar.gameObject));
        Manager<MenuManager>.Instance.HandleImageBackground(false);
        Manager<MenuManager>.Instance.Set<Popup>(string.Empty, MenuManager.TransitionTypes.None);

        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClosePopup, this.name);
    }

    /// <summary>
    /// It yields once per frame, frames times, then activates the object, so 10 gives activation on
    /// the tenth resume. A later Close overwrites the field but doesn't stop this run, which only
    /// checks for null.
    /// </summary>
    IEnumerator EnableAfter(int frames, GameObject go)
    {
        var remainingFrames = frames;
        while (remainingFrames > 0)
        {
            if (Manager<MenuManager>.Instance.EnableObjectCoroutine == null)
            {
                yield break;
            }
            remainingFrames--;
            yield return null;
        }
        go.SetActive(true);
    }
}
