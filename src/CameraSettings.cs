/*
 * Keeps a static table of the three camera presets and the one currently in use. Initialize fills
 * the table and selects the mode stored in the saved options. A second Initialize call throws,
 * because Dictionary.Add rejects duplicate keys. SetCamera swaps the active preset and pushes it
 * to the game camera through SetInside.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraSettings {

	private static Dictionary<CameraOption.Modes, CameraOption> cameraOptions = new Dictionary<CameraOption.Modes, CameraOption>();
	public static Dictionary<CameraOption.Modes, CameraOption> CameraOptions { get { return CameraSettings.cameraOptions; } }

	private static CameraOption currentCameraOption = null;
	public static CameraOption CurrentCameraOption { get { return CameraSettings.currentCameraOption; } }

	public static void Initialize() {
		CameraSettings.cameraOptions.Add(
			CameraOption.Modes.Close,
			new CameraOption(
				CameraOption.Modes.Close,
				60,
				60,
				4.2f,
				5.5f,
				new Vector3(46f, 320f, 0),
				new Vector3(55f, 320f, 0),
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f)
			)
		);
		
		CameraSettings.cameraOptions.Add(
			CameraOption.Modes.Medium,
			new CameraOption(
				CameraOption.Modes.Medium,
				60,
				60,
				6.3f,
				7.75f,
				new Vector3(46f, 320f, 0),
				new Vector3(63f, 320f, 0),
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f)
			)
		);
		
		CameraSettings.cameraOptions.Add(
			CameraOption.Modes.Far,
			new CameraOption(
				CameraOption.Modes.Far,
				60,
				60,
				8.4f,
				11f,
				new Vector3(60f, 320f, 0),
				new Vector3(70f, 320f, 0),
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f)
			)
		);

		CameraSettings.SetCamera(Manager<DataManager>.Instance.Options.CameraMode);
	}

	public static void SetCamera(CameraOption.Modes mode) {
		// Selecting the current mode again does nothing. The first call always applies, because
		// the current option starts null. A mode not in the table throws KeyNotFoundException.
		if(CameraSettings.currentCameraOption == null || CameraSettings.currentCameraOption.Mode != mode) {
			CameraSettings.currentCameraOption = CameraSettings.cameraOptions[mode];
			// Reaches the game manager, camera system and player. Initialize ends with this call,
			// so those must exist before Initialize runs.
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(Manager<GameManager>.Instance.Player.Inside);
		}
	}

}
