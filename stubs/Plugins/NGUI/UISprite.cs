// Stands in for NGUI's UISprite: a widget showing a sprite of an atlas.
using UnityEngine;

/// <summary>
/// A widget that draws one sprite of an atlas.
/// </summary>
public class UISprite : UIWidget
{
}
