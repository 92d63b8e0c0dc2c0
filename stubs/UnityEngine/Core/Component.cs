// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, Invoke timers, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized]
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject == null ? null : m_gameObject.m_transform; }
		}

		internal override string GetName()
		{
			return m_gameObject == null ? base.GetName() : m_gameObject.name;
		}

		internal override void SetName(string value)
		{
			if (m_gameObject == null)
			{
				base.SetName(value);
			}
			else
			{
				m_gameObject.name = value;
			}
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			m_gameObject.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				Lifecycle.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool m_awoken;
		[NonSerialized]
		internal bool m_started;
		[NonSerialized]
		internal bool m_onEnableSent;

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messages.Call(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine started = StartCoroutine(routine);
			if (started != null)
			{
				started.m_methodName = methodName;
			}
			return started;
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, c => c.m_methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Coroutines.Stop(this, c => true);
		}
	}
}
