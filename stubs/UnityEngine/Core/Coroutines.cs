// Stands in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_waitUntil;
		internal int m_stepFrame;
		internal bool m_done;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_routine = routine;
			c.m_methodName = methodName;
			c.m_stack.Push(routine);
			s_running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.m_owner == (object)owner && match(c))
				{
					Finish(c);
				}
			}
		}

		internal static void Clear()
		{
			s_running.Clear();
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			c.m_stack.Clear();
			s_running.Remove(c);
		}

		// Runs the coroutine on to its next yield (into nested IEnumerators at once, as Unity starts them).
		static void Step(Coroutine c)
		{
			c.m_stepFrame = Time.frameCount;
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_done)
				{
					return;
				}
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					c.m_stack.Push((IEnumerator)current);
					continue;
				}
				c.m_wait = current;
				if (current is WaitForSeconds)
				{
					c.m_waitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object wait = c.m_wait;
			if (wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || c.m_stepFrame >= Time.frameCount)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= c.m_waitUntil;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			return true;
		}

		// Resumes every coroutine whose wait is over (endOfFrame: those waiting for the end of the frame).
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.m_done)
				{
					continue;
				}
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, endOfFrame))
				{
					Step(c);
				}
			}
		}
	}
}
