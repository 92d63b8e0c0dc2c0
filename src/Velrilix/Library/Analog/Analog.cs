using System.Collections.Generic;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.Analog.Events.Base.App;
using UnityEngine;

namespace Velrilix.Library.Analog
{
	/// <summary>
	/// The client of one analytics endpoint: checks each event, stamps it with the time and the
	/// context, and hands it to the controller that sends the batches.
	/// </summary>
	public class Analog
	{
		public EventContext eventContext;
		private readonly bool m_debugLogging;
		private readonly AnalogController m_controller;
		private readonly string m_endpoint;
		private readonly string m_apiKey;
		private readonly AnalogTime m_time;

		public Analog(EventContext context, bool debugLogging, AnalogController controller, string endpoint, string apiKey, AnalogTime time)
		{
			eventContext = context;
			m_debugLogging = debugLogging;
			m_controller = controller;
			m_endpoint = endpoint;
			m_apiKey = apiKey;
			m_time = time != null ? time : new AnalogTime();
		}

		/// <summary>
		/// False, and nothing sent, for an event that does not validate.
		/// </summary>
		public bool Send(BaseEvent eventLog)
		{
			if (eventLog == null || !eventLog.Validate())
			{
				Debug.LogWarning("Analog: invalid event dropped: " + (eventLog == null ? "null" : eventLog.ToJSON()));
				return false;
			}
			eventLog.event_time = m_time.GetDateTime().ToString("o");
			eventLog.context = eventContext;
			if (m_debugLogging)
			{
				Debug.Log("Analog: " + eventLog.ToJSON());
			}
			m_controller.Enqueue(m_endpoint, m_apiKey, eventLog);
			return true;
		}
	}
}
