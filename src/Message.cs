/*
 * A message popup whose title, body and button text come from raw strings or from localization
 * files. InitializeBase caches the panel under "Anchor_Top/PopupPanel" and looks up the title and
 * message label and localization components beneath it. Close clears MenuManager's Message slot.
 */
using UnityEngine;

public class Message : UIObject
{
    protected UILabel titleLabel;
    protected UILabel messageLabel;
    protected UILabel buttonLabel;

    protected LocalizedObject titleLocalizedObject;
    protected LocalizedObject messageLocalizedObject;
    protected LocalizedObject buttonLocalizedObject;

    public override void InitializeBase()
    {
        base.InitializeBase();

        // Dictionary.Add throws on a duplicate key, so this initialization must run only once per
        // instance.
        cachedTransforms.Add("PopupPanel", CachedTransform.FindChild("Anchor_Top/PopupPanel"));

        titleLabel = cachedTransforms["PopupPanel"].FindChild("TitleBar/Title/Title").GetComponent<UILabel>();
        messageLabel = cachedTransforms["PopupPanel"].FindChild("Content/MessageArea/Message").GetComponent<UILabel>();

        titleLocalizedObject = cachedTransforms["PopupPanel"].FindChild("TitleBar/Title/Title").GetComponent<LocalizedObject>();
        messageLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/MessageArea/Message").GetComponent<LocalizedObject>();
    }

    /// <summary>
    /// A label keeps its current text when the new text is null or empty, and null labels are
    /// skipped.
    /// </summary>
    public void UpdateMessage(string title, string message, string buttonText = null)
    {
        UpdateLabel(titleLabel, title);
        UpdateLabel(messageLabel, message);
        UpdateLabel(buttonLabel, buttonText);
    }

    /// <summary>
    /// The same localization file is used for the title, message and button.
    /// </summary>
    public void UpdateMessage(string fileName)
    {
        UpdateLocalizedTitle(fileName);
        UpdateLocalizedMessage(fileName);
        UpdateLocalizedButton(fileName);
    }

    public void UpdateLocalizedTitle(string fileName, params object[] objects)
    {
        UpdateLocalizedObject(titleLocalizedObject, fileName, objects);
    }

    public void UpdateLocalizedMessage(string fileName, params object[] objects)
    {
        UpdateLocalizedObject(messageLocalizedObject, fileName, objects);
    }

    public void UpdateLocalizedButton(string fileName, params object[] objects)
    {
        UpdateLocalizedObject(buttonLocalizedObject, fileName, objects);
    }

    protected void UpdateLabel(UILabel label, string text)
    {
        if (label != null && !string.IsNullOrEmpty(text))
        {
            label.text = text;
        }
    }

    /// <summary>
    /// The localized object is pointed at the file first, then relabelled with an empty key and the
    /// format objects.
    /// </summary>
    protected void UpdateLocalizedObject(LocalizedObject localizedObject, string fileName, params object[] objects)
    {
        if (localizedObject != null)
        {
            localizedObject.UpdateLocalizationFile(fileName);
            localizedObject.UpdateLabel(string.Empty, objects);
        }
    }

    /// <summary>
    /// By default, continuing just closes the message.
    /// </summary>
    public virtual void Continue()
    {
        Close();
    }

    public virtual void Close()
    {
        Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None);
    }
}
