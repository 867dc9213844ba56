// Stand-in for Unity's serialization as Instantiate uses it: copying a GameObject hierarchy with its
// components and their serialized fields, references inside the copied hierarchy pointing to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the Serializable / NonSerialized flags are exactly what Unity reads

namespace UnityEngine
{
	/// <summary>
	/// Makes the copies of Object.Instantiate.
	/// </summary>
	internal static class Cloner
	{
		private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children; other objects are copied field by field.
		/// </summary>
		internal static Object Clone(Object original, Transform parent, bool place = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				// This is a shallow copy, so arrays, lists and class instances in the fields stay
				// shared with the original. Unity's copy of such an object gets its own copies of
				// its serialized data.
				Object copy = (Object)memberwiseClone.Invoke(original, null);
				copy.NewIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			root.activeSelfValue = false;
			if (parent != null)
			{
				root.transform.SetParent(parent, false);
			}
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			root.SetActive(source.activeSelf);
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = false;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.isStatic = source.isStatic;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
			{
				if (component is Transform || component.destroyed)
				{
					continue;
				}
				Component added = copy.AddComponent(component.GetType());
				if (component is Behaviour)
				{
					((Behaviour)added).enabled = ((Behaviour)component).enabled;
				}
				map[component] = added;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
				childCopy.activeSelfValue = child.gameObject.activeSelf;
			}
			return copy;
		}

		/// <summary>
		/// Copies the fields Unity would serialize (public or [SerializeField]) of the game's scripts; the
		/// engine's and plug-ins' stand-in components keep their state in private fields, so all of theirs.
		/// </summary>
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = source.GetType(); type != null && type.Assembly != typeof(object).Assembly && !IsEngineBase(type); type = type.BaseType)
			{
				bool all = type.Assembly == typeof(Object).Assembly || type.Assembly.GetName().Name == "Plugins";
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (all ? (field.Attributes & FieldAttributes.NotSerialized) == 0 : Serialization.IsSerialized(field))
					{
						field.SetValue(target, CopyValue(field.GetValue(source), map, depth, all));
					}
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool shallowOther)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			if (depth > 10)
			{
				return null;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1, shallowOther), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth + 1, shallowOther));
				}
				return copy;
			}
			if (Serialization.IsSerializableClass(type))
			{
				object copy = Serialization.CreateInstance(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return shallowOther ? value : null;
		}

		private static bool IsEngineBase(Type type)
		{
			return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform);
		}
	}

	/// <summary>
	/// Unity's rules for which fields are serialized.
	/// </summary>
	internal static class Serialization
	{
		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0)
			{
				return false;
			}
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
			{
				return false;
			}
			return IsSerializableType(field.FieldType, true);
		}

		private static bool IsSerializableType(Type type, bool allowCollection)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsValueType)
			{
				return type.Assembly == typeof(Object).Assembly || (type.Attributes & TypeAttributes.Serializable) != 0;
			}
			if (allowCollection && type.IsArray && type.GetArrayRank() == 1)
			{
				return IsSerializableType(type.GetElementType(), false);
			}
			if (allowCollection && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(type.GetGenericArguments()[0], false);
			}
			return IsSerializableClass(type);
		}

		/// <summary>
		/// A [Serializable] class of the game or a plug-in (not a .NET collection such as Hashtable).
		/// </summary>
		internal static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type)
				&& !type.FullName.StartsWith("System.");
		}

		/// <summary>
		/// As Unity's serializer leaves them: a serialized string, list or array is never null, and a
		/// serialized field of a [Serializable] class holds an instance (to a depth of 7), also inside
		/// the instances and list elements already there.
		/// </summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (target == null || depth > 7)
			{
				return;
			}
			for (Type type = target.GetType(); type != null && type != typeof(object) && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(field) || typeof(Object).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					Type fieldType = field.FieldType;
					object current = field.GetValue(target);
					if (current != null)
					{
						if (current is System.Collections.IList)
						{
							foreach (object element in (System.Collections.IList)current)
							{
								if (element != null && IsSerializableClass(element.GetType()))
								{
									FillDefaults(element, depth + 1);
								}
							}
						}
						else if (IsSerializableClass(fieldType))
						{
							FillDefaults(current, depth + 1);
						}
						continue;
					}
					if (fieldType == typeof(string))
					{
						field.SetValue(target, string.Empty);
					}
					else if (fieldType.IsArray)
					{
						field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
					}
					else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						field.SetValue(target, Activator.CreateInstance(fieldType));
					}
					else if (IsSerializableClass(fieldType))
					{
						object value = CreateInstance(fieldType);
						field.SetValue(target, value);
						FillDefaults(value, depth + 1);
					}
				}
			}
		}

		internal static object CreateInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
		}
	}
}
