// Stands in for the Unity engine: how Unity sends its messages (Awake, OnEnable, Start, OnDisable, OnDestroy, ...)
// to scripts, found by reflection at any access level as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		// paramCount -1: a method with no parameters, else one with a single parameter.
		internal static MethodInfo Find(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			MethodInfo found;
			if (s_cache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == Math.Max(paramCount, 0))
					{
						found = m;
						break;
					}
				}
			}
			s_cache[key] = found;
			return found;
		}

		// Calls a message with no parameters; logs what it throws, as Unity does. Returns what the method returns.
		internal static object Call(object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, -1);
			return m == null ? null : Invoke(m, target, null);
		}

		internal static object Call(object target, string name, object value)
		{
			MethodInfo m = value == null ? Find(target.GetType(), name, -1) : null;
			if (m == null)
			{
				m = Find(target.GetType(), name, 1);
				return m == null ? null : Invoke(m, target, new object[] { value });
			}
			return Invoke(m, target, null);
		}

		internal static bool SendWithValue(object target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m != null)
			{
				Invoke(m, target, new object[] { value });
				return true;
			}
			m = Find(target.GetType(), name, -1);
			if (m != null)
			{
				Invoke(m, target, null);
				return true;
			}
			return false;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}

	internal static class Lifecycle
	{
		// A component joins an active hierarchy: Awake once, then OnEnable and a pending Start when enabled.
		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed)
			{
				return;
			}
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				EngineLoop.RegisterBehaviour(mb);
				Messages.Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_onEnableSent && mb.isActiveAndEnabled)
			{
				mb.m_onEnableSent = true;
				Messages.Call(mb, "OnEnable");
				EngineLoop.QueueStart(mb);
			}
		}

		// A component leaves the active hierarchy: OnDisable when it had OnEnable; its coroutines stop.
		internal static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			Coroutines.Stop(mb, r => true);
			if (mb.m_onEnableSent)
			{
				mb.m_onEnableSent = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || b.m_gameObject == null || !b.m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.m_enabled)
			{
				Activate(mb);
			}
			else if (mb.m_onEnableSent)
			{
				mb.m_onEnableSent = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> result = new List<GameObject>();
			AddSubtree(root, result);
			return result;
		}

		static void AddSubtree(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			foreach (Transform child in go.m_transform.m_children)
			{
				AddSubtree(child.m_gameObject, result);
			}
		}

		// Runs a change that may switch activeInHierarchy of root's subtree, and sends the messages that follow.
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			List<GameObject> subtree = Subtree(root);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++)
			{
				before[i] = subtree[i].activeInHierarchy;
			}
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject go = subtree[i];
				bool after = go.activeInHierarchy;
				if (after && !before[i])
				{
					foreach (Component c in go.m_components.ToArray())
					{
						if (go.activeInHierarchy)
						{
							Activate(c);
						}
					}
				}
				else if (!after && before[i])
				{
					foreach (Component c in go.m_components.ToArray())
					{
						Deactivate(c);
					}
				}
			}
		}

		internal static void ActivateTree(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (go.activeInHierarchy)
					{
						Activate(c);
					}
				}
			}
		}
	}
}
