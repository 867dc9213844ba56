// Stand-in for the file-browser plug-in that the dialog editor's Load and Save buttons open: there is
// no window here, so the host names the file the player would pick.
using UnityEngine;

/// <summary>
/// Receives OpenFileWindow and SaveFileWindow on the editor's object and answers with OpenFile(path)
/// or SaveFile(path), as the browser does once a file is chosen; nothing is answered while no file
/// is chosen.
/// </summary>
public class FileBrowser : MonoBehaviour
{
	/// <summary>
	/// The file the player picks in the next window; set by the host.
	/// </summary>
	public static string ChosenPath;

	private void OpenFileWindow()
	{
		this.Answer("OpenFile");
	}

	private void SaveFileWindow()
	{
		this.Answer("SaveFile");
	}

	private void Answer(string message)
	{
		if (!string.IsNullOrEmpty(ChosenPath))
		{
			this.SendMessage(message, ChosenPath);
		}
	}
}
