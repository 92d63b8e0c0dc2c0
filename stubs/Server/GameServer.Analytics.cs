// Stands in for the game's server: the analytics events the game posts to the user-analytics
// service, and the legacy event logs it posts to the user's logs, each kept in the order they came.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private readonly List<JObject> m_analyticsEvents = new List<JObject>();
		private readonly List<JObject> m_eventLogs = new List<JObject>();

		/// <summary>The events received, oldest first, each as the game sent it (event_info, event_time).</summary>
		public List<JObject> AnalyticsEvents
		{
			get
			{
				lock (m_lock)
				{
					return new List<JObject>(m_analyticsEvents);
				}
			}
		}

		/// <summary>The legacy event logs received, oldest first, each as the game sent it (event_type, event_name, event_data, ...).</summary>
		public List<JObject> EventLogs
		{
			get
			{
				lock (m_lock)
				{
					return new List<JObject>(m_eventLogs);
				}
			}
		}

		private void AddAnalyticsRoutes()
		{
			// Body {events: [event, ...]}: the batch the game's analytics queue posts.
			On("POST", "user_analytics/events", call =>
			{
				JArray events = call.Body["events"] as JArray;
				if (events == null)
				{
					return Reply.Error(400, "no events");
				}
				foreach (JObject ev in events.Children<JObject>())
				{
					m_analyticsEvents.Add(ev);
				}
				return new Reply(new JObject { ["received"] = events.Count });
			});
			// Body {logs: [log, ...]}: the batch the legacy event logger (BPAnalyticsLogger) posts.
			On("POST", "users/{id}/logs", call => WithUser(call, user =>
			{
				JArray logs = call.Body["logs"] as JArray;
				if (logs == null)
				{
					return Reply.Error(400, "no logs");
				}
				foreach (JObject log in logs.Children<JObject>())
				{
					m_eventLogs.Add(log);
				}
				return new Reply(new JObject { ["received"] = logs.Count });
			}));
		}
	}
}
