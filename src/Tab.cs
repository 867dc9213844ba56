/*
 * A base for tabs: Enable calls the UpdateResolution hook after the base enable, and
 * UpdateDragCamera stretches a drag camera's viewport for the current resolution factor.
 */
using UnityEngine;

public class Tab : UIObject
{
    /// <summary>
    /// The first call caches the camera rect's x and width. With width W and factor R, the new
    /// width is 1 − (1 − cachedWidth) / R, so 0.8 with R = 2 becomes 0.9, and x 0.2 becomes 0.1.
    /// </summary>
    protected void UpdateDragCamera(UICamera dragCamera)
    {
        if (!isCached)
        {
            cachedX = dragCamera.GetComponent<Camera>().rect.x;
            cachedWidth = dragCamera.GetComponent<Camera>().rect.width;
            isCached = true;
        }

        float viewportStart = cachedX / Manager<MenuManager>.Instance.ResolutionFactor;

        float removedUnitsWidth = Manager<MenuManager>.Instance.Root.DefaultWidth - cachedWidth * Manager<MenuManager>.Instance.Root.DefaultWidth;
        float targetWidth = Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor - removedUnitsWidth;
        float viewportWidth = targetWidth / (Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor);

        dragCamera.GetComponent<Camera>().rect = new Rect(viewportStart, dragCamera.GetComponent<Camera>().rect.y, viewportWidth, dragCamera.GetComponent<Camera>().rect.height);
    }

    public override void Enable()
    {
        base.Enable();
        UpdateResolution();
    }

    public virtual void UpdateResolution()
    {

    }

    public virtual void ResetTab()
    {

    }
}
