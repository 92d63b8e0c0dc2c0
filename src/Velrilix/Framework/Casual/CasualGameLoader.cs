using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Runs loading events one after another in priority order (lowest first; equal priorities in
	/// the order they were registered). Each event reports its success through the callback it is
	/// given, which starts the next one; after the last, the load-complete callbacks run with
	/// whether every step succeeded.
	/// </summary>
	public class CasualGameLoader
	{
		private class LoadingEvent
		{
			public string tag;
			public Action<Action<bool>> load;
			public int priority;
		}

		private List<LoadingEvent> m_pending = new List<LoadingEvent>();
		private List<Action<bool>> m_onLoadComplete = new List<Action<bool>>();
		private bool m_bLoadingStarted;
		private bool m_bStepRunning;
		private bool m_bComplete;
		// Raised by Cancel, so a step of a cancelled sequence that reports late is ignored.
		private int m_sequence;

		public int LoadSequenceFailures { get; private set; }
		public int TotalSteps { get; private set; }

		public void RegisterLoadingEvent(string tag, Action<Action<bool>> loadEvent, int priority)
		{
			int index = m_pending.FindLastIndex(e => e.priority <= priority) + 1;
			m_pending.Insert(index, new LoadingEvent { tag = tag, load = loadEvent, priority = priority });
			TotalSteps++;
			m_bComplete = false;
		}

		public void RegisterOnLoadComplete(Action<bool> onLoadComplete)
		{
			m_onLoadComplete.Add(onLoadComplete);
		}

		public void LoadNext()
		{
			if (m_bStepRunning)
			{
				return;
			}
			m_bLoadingStarted = true;

			if (m_pending.Count == 0)
			{
				Complete();
				return;
			}

			LoadingEvent next = m_pending[0];
			m_pending.RemoveAt(0);
			m_bStepRunning = true;
			int sequence = m_sequence;
			next.load((bool success) =>
			{
				if (sequence != m_sequence)
				{
					return;
				}
				if (!success)
				{
					LoadSequenceFailures++;
					Debug.LogWarning("CasualGameLoader: step " + next.tag + " (priority " + next.priority + ") failed");
				}
				m_bStepRunning = false;
				LoadNext();
			});
		}

		private void Complete()
		{
			m_bComplete = true;
			Debug.Log("CasualGameLoader: " + TotalSteps + " steps loaded, " + LoadSequenceFailures + " failed");
			List<Action<bool>> callbacks = m_onLoadComplete;
			m_onLoadComplete = new List<Action<bool>>();
			foreach (Action<bool> callback in callbacks)
			{
				callback(LoadSequenceFailures == 0);
			}
		}

		public void Cancel()
		{
			m_sequence++;
			m_pending.Clear();
			m_onLoadComplete.Clear();
			m_bLoadingStarted = false;
			m_bStepRunning = false;
			m_bComplete = false;
			LoadSequenceFailures = 0;
			TotalSteps = 0;
		}

		public bool HasLoadingStarted()
		{
			return m_bLoadingStarted;
		}

		public bool IsGameReady()
		{
			return m_bComplete;
		}

		public int StepsRemaining()
		{
			return m_pending.Count + (m_bStepRunning ? 1 : 0);
		}
	}
}
