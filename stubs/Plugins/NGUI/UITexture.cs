// Stands in for NGUI's UITexture: a widget showing a whole texture.
using UnityEngine;

/// <summary>
/// A widget that draws a single texture.
/// </summary>
public class UITexture : UIWidget
{
	[SerializeField] private Texture mTexture;

	/// <summary>
	/// The texture drawn.
	/// </summary>
	public Texture mainTexture
	{
		get { return this.mTexture; }
		set { this.mTexture = value; }
	}
}
