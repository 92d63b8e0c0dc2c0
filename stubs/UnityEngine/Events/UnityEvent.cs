// Stands in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction). Listeners added at run time
// are kept in order and called by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Listeners added at run time are not copied when an object is instantiated, as in Unity.
		[NonSerialized]
		internal List<Delegate> m_listeners = new List<Delegate>();

		protected void Add(Delegate call)
		{
			m_listeners.Add(call);
		}

		protected void Remove(Delegate call)
		{
			int index = m_listeners.IndexOf(call);
			if (index >= 0)
			{
				m_listeners.RemoveAt(index);
			}
		}

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

		// A copy, so a listener may add or remove listeners while the event runs.
		protected Delegate[] Calls()
		{
			return m_listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Remove(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
