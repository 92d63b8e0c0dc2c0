/*
 * Keeps one list of events per endpoint, along with the API key last given for it. Update is fed
 * each frame's deltaTime, and once ten seconds have built up it posts every non-empty list. Each
 * send swaps in a fresh list and puts the events, in parsed JSON form, under "events" with an
 * X-Api-Key header. A failed batch is put back at the front of its endpoint's list.
 */
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.Web;
using UnityEngine;

namespace Velrilix.Library.Analog
{
	/// <summary>
	/// Sends the queued events of each endpoint as one batch every few seconds through the game's
	/// web controller; a failed batch is queued again.
	/// </summary>
	public class AnalogController : VelrilixController
	{
		private const float SendInterval = 10f;
		/// <summary>
		/// At this many events, Enqueue removes the oldest (index 0) before adding, so the 1001st
		/// event pushes out the first.
		/// </summary>
		private const int MaxQueued = 1000;

		private readonly Dictionary<string, List<BaseEvent>> m_queues = new Dictionary<string, List<BaseEvent>>();
		private readonly Dictionary<string, string> m_apiKeys = new Dictionary<string, string>();
		private float m_timeSinceSend;

		public void Enqueue(string endpoint, string apiKey, BaseEvent eventLog)
		{
			if (!m_queues.ContainsKey(endpoint))
			{
				m_queues[endpoint] = new List<BaseEvent>();
			}
			List<BaseEvent> queue = m_queues[endpoint];
			if (queue.Count >= MaxQueued)
			{
				queue.RemoveAt(0);
			}
			queue.Add(eventLog);
			m_apiKeys[endpoint] = apiKey;
		}

		public override void Update(float deltaTime)
		{
			m_timeSinceSend += deltaTime;
			if (m_timeSinceSend < SendInterval)
			{
				return;
			}
			// Reset to zero, not reduced by the interval: with 9.9 s built up and a 0.5 s frame,
			// the 0.4 s over is dropped.
			m_timeSinceSend = 0f;
			// The keys are copied because the loop assigns m_queues[endpoint], which would break
			// enumeration of the live key collection.
			foreach (string endpoint in new List<string>(m_queues.Keys))
			{
				List<BaseEvent> batch = m_queues[endpoint];
				if (batch.Count == 0 || string.IsNullOrEmpty(endpoint))
				{
					continue;
				}
				m_queues[endpoint] = new List<BaseEvent>();
				List<object> events = new List<object>();
				foreach (BaseEvent eventLog in batch)
				{
					events.Add(JSONHelper.ParseLegacy(eventLog.ToJSON()));
				}
				Dictionary<string, string> headers = new Dictionary<string, string> { { "X-Api-Key", m_apiKeys[endpoint] } };
				string target = endpoint;
				VelrilixWebController.Get().Send(target, VelrilixRequestType.POST, new Dictionary<string, object> { { "events", events } }, (success, request) =>
				{
					if (!success)
					{
						Debug.LogWarning("Analog: sending " + batch.Count + " events failed; queued again");
						// Inserting at 0 puts the failed events ahead of those queued since, so
						// the next batch sends them first.
						m_queues[target].InsertRange(0, batch);
					}
				}, headers, false);
			}
		}
	}
}
