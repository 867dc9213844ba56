/*
 * Debug menu entry bound to a numeric key and an optional DebugOption. A button with no option
 * stays disabled. Handle either opens the option's sub-options in the debug popup or logs its
 * title.
 */
using UnityEngine;

public class DebugButton : UIObject
{
    #region Variables (private)

    private DebugOption option;
    private UILabel textLabel;

    private int keyIndex = -1;
    private string baseText = string.Empty;

    #endregion


    #region Properties

    public DebugOption Option { get { return option; } }

    #endregion


    #region UIElement Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        textLabel = CachedTransform.FindChild("Title").GetComponent<UILabel>();
    }

    public void Initialize(int _keyIndex)
    {
        keyIndex = _keyIndex;
        // For example, keyIndex 3 gives the prefix "[3] " before the option title.
        baseText = "[" + keyIndex + "] ";

        // Starts disabled until UpdateButton supplies an option.
        Disable();
    }

    public void UpdateButton(DebugOption _option)
    {
        option = _option;

        if (option != null)
        {
            textLabel.text = baseText + option.Title;

            Enable();
        }
        else
            Disable();
    }

    public void Handle()
    {
        // Assumes option is set; a leaf option with no SubOptions only writes its title to the
        // log.
        if (option.SubOptions != null)
            Manager<MenuManager>.Instance.Get<DebugPopup>("DebugPopup").UpdateOptions(option.SubOptions);

        else
            Debug.Log(option.Title);
    }

    #endregion
}
