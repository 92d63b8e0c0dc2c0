/*
 * Sends game events to scoreboard listeners. A listener registers once, and each DispatchEvent
 * call wraps the type and value in one event object that every listener receives.
 */
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Hands each event the game dispatches to every registered listener, in the order they
	/// registered.
	/// </summary>
	public class ScoreboardEventBusController : VelrilixController
	{
		private readonly List<IScoreboardEventBusListener> m_listeners = new List<IScoreboardEventBusListener>();

		public void RegisterListener(IScoreboardEventBusListener listener)
		{
			// Registering a listener twice does not make it receive each event twice.
			if (!m_listeners.Contains(listener))
			{
				m_listeners.Add(listener);
			}
		}

		public void DispatchEvent(int eventType, int eventValue)
		{
			ScoreboardEventBusEvent busEvent = new ScoreboardEventBusEvent(eventType, eventValue);
			// The loop runs over a copy of the list, so a listener that registers another during
			// dispatch does not break it. The new listener only receives later events.
			foreach (IScoreboardEventBusListener listener in new List<IScoreboardEventBusListener>(m_listeners))
			{
				listener.OnScoreboardEventBusDispatch(busEvent);
			}
		}

		public void DispatchEvents(IDictionary<int, int> events)
		{
			foreach (KeyValuePair<int, int> busEvent in events)
			{
				DispatchEvent(busEvent.Key, busEvent.Value);
			}
		}
	}
}
