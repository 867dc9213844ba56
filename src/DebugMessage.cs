/*
 * Message subclass for a single type, CreateObject; UpdateMessage only records the chosen type,
 * and every other override defers straight to Message.
 */
using UnityEngine;

public class DebugMessage : Message {
    public enum MessageTypes {
        CreateObject
    }

    private MessageTypes type;

    public override void InitializeBase() {
        base.InitializeBase();
    }

    protected override void Initialize() {
        base.Initialize();
    }

    public void UpdateMessage(MessageTypes _type) {
        type = _type;

        switch (type) {
            case MessageTypes.CreateObject:
                break;
        }
    }

    public override void Continue() {
        base.Continue();
    }

    public override void Close() {
        base.Close();
    }
}
