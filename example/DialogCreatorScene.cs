using UnityEngine;

/// <summary>
/// Does Unity's part of loading the deprecated dialog creator's scene: the "Main Camera" with the
/// IMGUI creator and its file browser. The creator needs no managers; its Awake warns that it is
/// deprecated and opens a new dialog.
/// </summary>
public static class DialogCreatorScene
{
	public static void Build()
	{
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<DialogCreator>();
		mainCamera.AddComponent<FileBrowser>();
	}
}
