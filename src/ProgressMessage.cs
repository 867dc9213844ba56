/*
 * Shows a progress message for one of the listed MessageTypes, passing the enum name, e.g.
 * PleaseWait, to the base UpdateMessage as its label; the format objects are ignored.
 */
using UnityEngine;

public class ProgressMessage : Message {
    public enum MessageTypes {
        HandlingPurchase,
		Reconnecting,
        RedeemingVoucher,
        ChangingLanguage,
        SendingGift,
        ConnectingToChat,
        RetrievingRooms,
        JoiningRoom,
        RestartGame,
        PleaseWait
    }

    private MessageTypes messageType = MessageTypes.Reconnecting;

    /// <summary>
    /// Lets callers check which progress message is currently set; before any update it reads
    /// Reconnecting.
    /// </summary>
    public MessageTypes MessageType {
        get { return messageType; }
    }

    public void UpdateMessage(MessageTypes _messageType, params object[] objects) {
        messageType = _messageType;
        string label = messageType.ToString();
        // A member added to the enum but not to this switch only changes MessageType.
        switch (messageType) {
        case MessageTypes.HandlingPurchase:
        case MessageTypes.Reconnecting:
        case MessageTypes.RedeemingVoucher:
        case MessageTypes.ChangingLanguage:
        case MessageTypes.SendingGift:
        case MessageTypes.ConnectingToChat:
        case MessageTypes.RetrievingRooms:
        case MessageTypes.JoiningRoom:
        case MessageTypes.RestartGame:
        case MessageTypes.PleaseWait:
            UpdateMessage(label);
            break;
        }
    }
}
