using UnityEngine;
using System.IO;

/// <summary>
/// Screen Shot Maker.
/// Saves a PNG file of the game window when the capture bool is true
/// Useful for youtube!
/// </summary>
public class CaptureSequence : MonoBehaviour 
{
	// Enables the capture of game frames to png
	public bool capture;
	
	/// <summary>
	/// Every captured frame is named with a six-digit frame count, e.g. SequenceName_000123.png.
	/// </summary>
	string path;
	public string folder = "Trailer";
	public string sequenceName = "SequenceName";
	public int frameRate = 60;
	public int sizeMultiplier = 1;
	
	string lastFolder = string.Empty;
	
	void Start()
	{
		// Set the capture framerate to the requested value (trailer vids etc.)
		Time.captureFramerate = frameRate;
		SetFolder();
	}
	
	void SetFolder()
	{
		// If the folder has changed then create a new folder!
		if (folder != lastFolder)
		{
			// A relative folder is created relative to the process working directory.
			Directory.CreateDirectory(folder);
			lastFolder = folder;
		}
	}
	
	void Update()
	{
		// Tap F12 to toggle capturing
		if (Input.GetKeyUp(KeyCode.F12))
		{
			if (capture == false)
			{
				// Create a new folder if we're not currently taking Screenshots
				SetFolder();
				capture = true;
			}
			else if (capture == true)
			{
				// Stop taking the screenshots if we are
				capture = false;
			}

			print("Capture = " + capture + " folder = " + folder);
		}
		
		if (capture)
		{	
			path = string.Format("{0}/{1}_{2:D06}.png", folder, sequenceName, Time.frameCount);
			// sizeMultiplier scales the output resolution; 2 on a 1920x1080 window saves
			// 3840x2160.
			Application.CaptureScreenshot(path, sizeMultiplier);
		}
	}
}
