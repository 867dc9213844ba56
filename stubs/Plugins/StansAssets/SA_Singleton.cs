// Stand-in for Stan's Assets' SA_Singleton<T>: the MonoBehaviour singleton base of their plug-ins.
using UnityEngine;

/// <summary>
/// A MonoBehaviour that has one instance: the one in the scene, or a new GameObject carrying it.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T current;

	/// <summary>
	/// The instance: found in the scene, or created on a new GameObject named after T.
	/// </summary>
	public static T instance
	{
		get
		{
			if (current == null)
			{
				current = Object.FindObjectOfType(typeof(T)) as T;
				if (current == null)
				{
					current = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return current;
		}
	}
}
