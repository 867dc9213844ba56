/*
 * Reading this sign loads its configured message type into the TutorialMessage and then displays
 * that message.
 */
using UnityEngine;

public class TutorialSign : Entity
{
	[SerializeField]
	private TutorialMessage.MessageTypes messageType;

	public override void Read ()
	{
		((TutorialMessage)Manager<MenuManager>.Instance.Get<Message> ("TutorialMessage")).UpdateMessage (messageType);
		Manager<MenuManager>.Instance.Set<Message> ("TutorialMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}
}
