/*
 * Switches between the in-game view and the world map. ZoomIn opens "WorldMapMenu", turns off the
 * game camera and hides the tutorial arrow, unless the player is inactive. ZoomOut undoes these
 * three steps without any check.
 */
using UnityEngine;


public class WorldMapButton : UIObject
{
    public void ZoomIn()
    {
        // Does nothing while the player is inactive.
        if (!Manager<GameManager>.Instance.Player.IsInactive)
        {
            Manager<MenuManager>.Instance.Set<Menu>("WorldMapMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.SetActive(false);
            Manager<TutorialArrowManager>.Instance.HideArrow();
        }
    }

    public void ZoomOut()
    {

        // The game camera is turned back on before the menu switches to "InGameMenu".
        Manager<GameManager>.Instance.CameraSystem.GameCamera.gameObject.SetActive(true);
        Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        Manager<TutorialArrowManager>.Instance.ShowArrow();
    }


}
