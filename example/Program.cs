using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads the start scene and runs frames until the start-up path
/// settles at the splash.
/// </summary>
public static class Program
{
	public static void Main()
	{
		StartScene.Build();
		Host.RunSeconds(15f);

		StartGameTransition transition = Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition;
		Debug.Log(string.Format("Connection: {0}; loading bar reads {1}", Manager<ConnectionManager>.Instance.ConnectionType, transition.GetComponentInChildren<LocalizedObject>(true).GetComponent<UILabel>().text));
	}
}
