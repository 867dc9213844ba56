using UnityEngine;

/// <summary>
/// Tutorial step part text box - used to move a text bar up and down which has specific text in it with optional audio
/// </summary>
public class TutorialStepPartTextBox : TutorialStepExecutePart
{
    [SerializeField]
    private string text;

    [SerializeField]
    private string id;


    #region Properties

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }
    #endregion
    public override void Execute(bool priority)
    {
        // The text bar is enabled before it is moved down, so the move applies to a visible bar.
        Manager<TutorialManager>.Instance.LastTextBar.Enable();
        Manager<TutorialManager>.Instance.UpdateTextBar(this, TextBar.MoveTextBar.Down, 0f);

        base.Execute(priority);
    }

    public override void CleanupPart()
    {
        // Cleanup moves the bar back up with this part as owner, undoing the move made in Execute.
        Manager<TutorialManager>.Instance.UpdateTextBar(this, TextBar.MoveTextBar.Up, 0f);

        base.CleanupPart();
    }
}
