// Stands in for the Unity engine: Object.Instantiate. A copy of a GameObject gets its children and components;
// component fields are copied as Unity serializes them (public or [SerializeField] fields of scripts, every field
// of the engine's own components), with references to the original's own objects re-pointed at the copy's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Instantiator
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			clone.name = source.name + "(Clone)";
			// The copy keeps the original's local position, rotation and scale (under the given parent, if any).
			Transform t = clone.m_transform;
			if (parent != null)
			{
				t.Link(parent);
				if (worldPositionStays)
				{
					t.position = source.m_transform.position;
					t.rotation = source.m_transform.rotation;
				}
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			if (clone.activeInHierarchy)
			{
				Lifecycle.ActivateTree(clone);
			}
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			Transform sourceTransform = source.m_transform;
			Transform transform = (Transform)Activator.CreateInstance(sourceTransform.GetType(), true);
			GameObject go = new GameObject(source.name, transform);
			go.m_activeSelf = source.m_activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[sourceTransform] = transform;
			foreach (Component c in source.m_components)
			{
				if (c == (object)sourceTransform || c.m_destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in sourceTransform.m_children)
			{
				GameObject childCopy = CloneTree(child.m_gameObject, map);
				childCopy.m_transform.Link(transform);
			}
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly)
					{
						continue;
					}
					if (!engineType && !IsSerialized(f))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type type)
		{
			// An array of arrays or a List of Lists passes this check, because it recurses into
			// the element type, so such fields are copied; Unity does not serialize nested
			// collections, so its Instantiate does not carry them over.
			if (type.IsArray)
			{
				return IsSerializableType(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(type.GetGenericArguments()[0]);
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType)
			{
				return false;
			}
			// Any struct type counts as serialized here, while Unity serializes a script's own
			// struct types only when they carry [Serializable].
			return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
			{
				return value;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (depth > 7)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			// A struct comes back as it is, so any object reference inside it still points at the
			// original's object rather than the copy's; Unity's Instantiate re-points references
			// inside serialized structs as well.
			return value;
		}
	}
}
