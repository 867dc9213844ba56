using UnityEngine;

/// <summary>
/// Extension methods for cameras.
/// </summary>
public static class CameraExtensions
{
	/// <summary>
	/// Gets if the world point falls outside the camera's view: beside, above or below the screen,
	/// or behind the camera.
	/// </summary>
	public static bool isWorldPointOutsideScreen(this Camera camera, Vector3 worldPoint)
	{
		Vector3 viewportPoint = camera.WorldToViewportPoint(worldPoint);
		return viewportPoint.z < 0f || viewportPoint.x < 0f || viewportPoint.x > 1f || viewportPoint.y < 0f || viewportPoint.y > 1f;
	}

	/// <summary>
	/// Renders the camera into a small texture, such as the blurred-looking background behind a
	/// popup.
	/// </summary>
	/// <param name="camera">
	///		The camera.
	/// </param>
	/// <param name="downscaleRatio">
	///		The screen size is divided by this.
	/// </param>
	/// <param name="minimumSize">
	///		The smallest width and height of the texture.
	/// </param>
	/// <returns>
	///		A new texture that the caller owns and destroys.
	/// </returns>
	public static Texture2D GetCameraImage(this Camera camera, int downscaleRatio, int minimumSize)
	{
		int width = Mathf.Max(Screen.width / Mathf.Max(downscaleRatio, 1), minimumSize);
		int height = Mathf.Max(Screen.height / Mathf.Max(downscaleRatio, 1), minimumSize);

		RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 24);
		RenderTexture previousTarget = camera.targetTexture;
		RenderTexture previousActive = RenderTexture.active;

		camera.targetTexture = renderTexture;
		camera.Render();

		RenderTexture.active = renderTexture;
		Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		image.Apply();

		camera.targetTexture = previousTarget;
		RenderTexture.active = previousActive;
		RenderTexture.ReleaseTemporary(renderTexture);

		return image;
	}
}
