/*
 * A base menu screen that starts hidden. On Enable it refreshes credits and, outside the intro
 * tutorial, tells UpdateVisibility whether a popup is assigned.
 */
using UnityEngine;

public class Menu : UIObject
{
    public override void InitializeBase()
    {
        base.InitializeBase();
        Hide();
    }

    public override void Enable()
    {
        Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();

        if (!Manager<TutorialManager>.Instance.IntroTutorial)
        {
            UpdateVisibility(Manager<MenuManager>.Instance.Popups.Assigned);
        }

        base.Enable();
    }

    /// <summary>
    /// A hook that does nothing here.
    /// </summary>
    public virtual void UpdateVisibility(bool isHidden = false)
    {

    }
}
