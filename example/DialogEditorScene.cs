using UnityEngine;

/// <summary>
/// Does Unity's part of loading the dialog editor's scene: the managers DialogEditorManager starts,
/// the "UI" folders MenuManager reads, and the "Main Camera" with the IMGUI editor and its file browser.
/// </summary>
public static class DialogEditorScene
{
	/// <summary>
	/// Builds the scene; the editor opens its first file on the next frame, when
	/// DialogEditorManager.Start runs.
	/// </summary>
	public static void Build()
	{
		GameObject managers = new GameObject("Managers");
		StartScene.Add<DialogEditorManager>(managers, "DialogEditorManager");
		StartScene.Add<MenuManager>(managers, "MenuManager");
		StartScene.Add<LocalizationManager>(managers, "LocalizationManager");

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		StartScene.Add<UITexture>(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image");
		StartScene.Child(ui, "Popups");
		StartScene.Child(ui, "Transitions");

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<DialogEditor>();
		mainCamera.AddComponent<FileBrowser>();
	}
}
