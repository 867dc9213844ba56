/*
 * A button that shows one dialog answer and, when selected, passes its stored index to the current
 * dialog menu.
 */
using UnityEngine;

public class AnswerButton : UIObject 
{
	private Dialog.DialogTypes		dialogType;
	private UILabel                 answerLabel;
    private LocalizedObject         answerLocalizedObject;

	private int index = -1;
	public int Index{get{return index;}}
   
   
	public Dialog.DialogTypes DialogType { get { return  dialogType; } }
	
    
    override public void InitializeBase ()
    {
        base.InitializeBase();
        // InitializeBase must run before either UpdateAnswer overload, since it fills the label
        // fields they write to.
        answerLabel = CachedTransform.FindChild("AnswerText").GetComponent<UILabel>();
        answerLocalizedObject = CachedTransform.FindChild("AnswerText").GetComponent<LocalizedObject>();
    }
    public void UpdateAnswer(int _index, Dialog.DialogTypes _dialogType, string _answerText = null, bool localizeString = false)
    {
        index = _index;
		dialogType = _dialogType;

        if(localizeString)
        {
            // With no text given, the dialog type's name in upper case is passed on instead.
            answerLocalizedObject.UpdateLabel(string.IsNullOrEmpty(_answerText) ? dialogType.ToString().ToUpper() : _answerText);
        }
        else
        {
            // Without localization the text is assigned as given, so null clears the label.
            answerLabel.text = _answerText;
        }
    }

	/// <summary>
	/// This overload leaves dialogType unchanged.
	/// </summary>
	public void UpdateAnswer(int _index, DialogAnswerLine answer)
	{
		index = _index;
		if (answer != null)
        {
			Enable();
            answerLabel.text = answer.CleanText;
		}
		else
        {
			// A null answer hides the button, but its index is still updated.
			Disable();
		}
	}

	/// <summary>
	/// The current menu must be a DialogMenu, or the cast throws.
	/// </summary>
	public void SelectAnswer()
	{
		((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).SelectAnswer(index);
	}


}
