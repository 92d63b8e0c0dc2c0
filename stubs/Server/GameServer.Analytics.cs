// Stands in for the game's server: the analytics events the game posts to the user-analytics
// service, kept in the order they came.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private readonly List<JObject> m_analyticsEvents = new List<JObject>();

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
		}
	}
}
