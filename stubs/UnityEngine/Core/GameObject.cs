// Stands in for the Unity engine: GameObject, a named holder of components in a transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tag = "Untagged";
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineLoop.Register(this);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		// A GameObject made while instantiating: components are added without messages.
		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			tag = "Untagged";
			m_transform = transform;
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineLoop.Register(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string is stored as the tag, unlike Unity, which throws when the tag is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag { get; set; }

		/// <summary>
		/// Any int is kept as the layer; Unity accepts only 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform parent = m_transform.m_parent;
				return parent == null || parent.m_gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
			{
				return;
			}
			Lifecycle.ChangeHierarchy(this, () => m_activeSelf = value);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (needed != null && needed != componentType && typeof(Component).IsAssignableFrom(needed) && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			if (componentType == typeof(Transform))
			{
				return m_transform;
			}
			if (componentType == typeof(RectTransform))
			{
				if (!(m_transform is RectTransform))
				{
					m_transform.ReplaceWith(new RectTransform());
				}
				return m_transform;
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_gameObject = this;
			m_components.Add(component);
			if (activeInHierarchy)
			{
				Lifecycle.Activate(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					result.Add(c);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren<T>(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result);
			return result.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			result.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children)
			{
				child.m_gameObject.CollectInChildren(type, includeInactive, result);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInParent(typeof(T), includeInactive);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}

		public Component GetComponentInParent(Type type)
		{
			Component[] all = GetComponentsInParent(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInParent(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInParent(Type type)
		{
			return GetComponentsInParent(type, false);
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (includeInactive || t.m_gameObject.activeInHierarchy)
				{
					result.AddRange(t.m_gameObject.GetComponents(type));
				}
			}
			return result.ToArray();
		}

		static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				result[i] = (T)(object)components[i];
			}
			return result;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_destroyed)
				{
					received |= Messages.SendWithValue(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		/// <summary>
		/// The options argument is ignored, so a broadcast that no behaviour receives logs nothing;
		/// Unity logs a no-receiver error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour), false))
			{
				Messages.SendWithValue(c, methodName, parameter);
			}
		}

		/// <summary>
		/// Each object on the way up is sent DontRequireReceiver and options is ignored, so nothing
		/// is logged when no receiver exists, unlike Unity under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				t.m_gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			string[] parts = path.Split('/');
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.m_transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_parent;
					if (t == null || t.name != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && (!fromRoot || t.m_parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here; Unity throws for a tag missing from
		/// the tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (go.activeInHierarchy && go.tag == tag)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
