// Stand-in for the UnityEngine.UI namespace, which a file imports without using any of its types.

namespace UnityEngine.UI
{
	/// <summary>
	/// Marks the namespace (Unity's uGUI is not used by the game).
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
