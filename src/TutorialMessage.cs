/*
 * Shows tutorial and note messages, handing the enum name, e.g. TutorialSilo, to the base
 * UpdateMessage as its label; the format objects are not used.
 */
using UnityEngine;

public class TutorialMessage : Message {
    public enum MessageTypes {
		TutorialFarming,
		TutorialFishing,
		TutorialBanking,
		TutorialSilo,
		NoteTownhall,
		NoteMuseum
    }

    private MessageTypes messageType;

	public override void InitializeBase() {
		base.InitializeBase();
		
		// As in FeedbackMessage, the continue button's label and localized object both come from
		// the same Title child.
		buttonLabel = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<UILabel>();
		buttonLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<LocalizedObject>();
	}

    public void UpdateMessage(MessageTypes _messageType, params object[] objects) {
        messageType = _messageType;
        string label = messageType.ToString();
        switch (messageType) {
        case MessageTypes.TutorialFarming:
        case MessageTypes.TutorialFishing:
        case MessageTypes.TutorialBanking:
        case MessageTypes.TutorialSilo:
        case MessageTypes.NoteTownhall:
        case MessageTypes.NoteMuseum:
			UpdateMessage(label);
            break;
        }
    }
}
