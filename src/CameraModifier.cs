/*
 * Drives the game camera of a CameraSystem from the keyboard; its owner must call Update every
 * frame because this is a plain class. On release, C toggles the follow component, and Equals and
 * Minus step one unit along the camera's view. While held, WASD nudge the camera along the world X
 * and Z axes.
 */
using UnityEngine;

public class CameraModifier {

	private CameraSystem cameraSystem;

	public CameraModifier(CameraSystem cameraSystem) {
		this.cameraSystem = cameraSystem;
	}

	/// <summary>
	/// 0.025 units per call while a key is held, so speed depends on frame rate. At 60 fps that is
	/// 1.5 units per second.
	/// </summary>
	private Vector3 horizontalTranslate = new Vector3(0.025f, 0f, 0f);
	private Vector3 verticalTranslate = new Vector3(0f, 0f, 0.025f);

	public void Update() {
		if(Input.GetKeyUp(KeyCode.C)) {
			// Disabling the follow component makes CameraFollow.Follow return early, so manual
			// moves are not overwritten.
			cameraSystem.GameCameraFollow.enabled = !cameraSystem.GameCameraFollow.enabled;
		}
		
		if(Input.GetKeyUp(KeyCode.Equals)) {
			cameraSystem.GameCameraTransform.position += cameraSystem.GameCameraTransform.forward;
		}
		
		if(Input.GetKeyUp(KeyCode.Minus)) {
			cameraSystem.GameCameraTransform.position -= cameraSystem.GameCameraTransform.forward;
		}
		
		if(Input.GetKey(KeyCode.W)) {
			cameraSystem.GameCameraTransform.position += verticalTranslate;
		}

		if(Input.GetKey(KeyCode.S)) {
			cameraSystem.GameCameraTransform.position -= verticalTranslate;
		}

		if(Input.GetKey(KeyCode.A)) {
			cameraSystem.GameCameraTransform.position -= horizontalTranslate;
		}
		
		if(Input.GetKey(KeyCode.D)) {
			cameraSystem.GameCameraTransform.position += horizontalTranslate;
		}
	}
}
