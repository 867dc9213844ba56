// Stand-in for the Facebook SDK for Unity's FBResult: the answer to a Facebook request.
using UnityEngine;

/// <summary>
/// The answer to a login, Graph API call or app request: the response body, an error if the
/// request failed, and the image when the response is one.
/// </summary>
public class FBResult
{
	private readonly string text;
	private readonly string error;
	private readonly Texture2D texture;

	public FBResult(string text, string error = null, Texture2D texture = null)
	{
		this.text = text;
		this.error = error;
		this.texture = texture;
	}

	/// <summary>
	/// The response body, JSON for the Graph API.
	/// </summary>
	public string Text
	{
		get { return this.text; }
	}

	/// <summary>
	/// Why the request failed; null when it succeeded.
	/// </summary>
	public string Error
	{
		get { return this.error; }
	}

	/// <summary>
	/// The image of an image response; null otherwise.
	/// </summary>
	public Texture2D Texture
	{
		get { return this.texture; }
	}
}
