// Stand-in for the UnityEngine attributes the scripts carry (inspector and component hints).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Marks a private field as serialized: Instantiate copies it and Resources data may set it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Hides a serialized field from the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Names components the script expects beside it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
			this.m_Type0 = requiredComponent;
		}

		public Type m_Type0;
	}

	/// <summary>
	/// Places the script in the editor's component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
			this.componentMenu = menuName;
		}

		public string componentMenu;
	}

	/// <summary>
	/// Lets the script run in the editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>
	/// The base of custom inspector drawers' attributes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
