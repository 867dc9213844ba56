using UnityEngine;
using Xunit;

/// <summary>
/// Job 10: interacting with a nearby entity reads it; the sign's Read override opens its message.
/// </summary>
public class InteractionTests : GameTest
{
	public override void Dispose()
	{
		TestWorld.Clear();
		base.Dispose();
	}

	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	/// <summary>
	/// The tutorial message (not in the start scene): title, text and continue button.
	/// </summary>
	private static TutorialMessage AddTutorialMessage()
	{
		GameObject message = StartScene.Child(GameObject.Find("UI"), "Messages/TutorialMessage");
		foreach (string path in new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" })
		{
			StartScene.Add<UILabel>(message, "Anchor_Top/PopupPanel/" + path).gameObject.AddComponent<LocalizedObject>();
		}
		TutorialMessage tutorialMessage = message.AddComponent<TutorialMessage>();
		Menus.Messages.Add("UI/Messages", UIObject.ObjectTypes.Message);
		return tutorialMessage;
	}

	[Fact]
	public void Interacting_SignBesideThePlayerOpensItsTutorialMessage()
	{
		TestWorld world = TestWorld.Build();
		TutorialMessage message = AddTutorialMessage();
		GameObject signObject = new GameObject("MuseumSign");
		signObject.SetActive(false);
		TutorialSign sign = signObject.AddComponent<TutorialSign>();
		sign.Property = Entity.Properties.Read;
		TestWorld.Set(sign, "messageType", TutorialMessage.MessageTypes.NoteMuseum);
		signObject.transform.position = world.Player.CachedTransform.position + new Vector3(0f, 0f, 0.5f);
		signObject.SetActive(true);

		world.Player.InteractWithEntity(sign);

		Assert.Equal(Character.Modes.Interacting, world.Player.Mode);
		Assert.Same(message, Menus.Messages.Current);
		Assert.Equal("NoteMuseum", message.transform.Find("Anchor_Top/PopupPanel/Content/MessageArea/Message").GetComponent<LocalizedObject>().FileName);
	}
}
