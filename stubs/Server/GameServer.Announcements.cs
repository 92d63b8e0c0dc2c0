// Stands in for the game's server: the announcements shown after loading. The operators publish
// them; each login lists those still running, without the show-once ones the user acknowledged.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private readonly List<JObject> m_announcements = new List<JObject>();
		private readonly Dictionary<string, HashSet<int>> m_ackedAnnouncements = new Dictionary<string, HashSet<int>>();

		/// <summary>An operator publishes an announcement: {id, url, min_view_time, sort_order, only_once, end_at}.</summary>
		public void PublishAnnouncement(JObject announcement)
		{
			lock (m_lock)
			{
				m_announcements.Add(announcement);
			}
		}

		/// <summary>The ids of the announcements the user acknowledged.</summary>
		public List<int> AckedAnnouncements(string userId)
		{
			lock (m_lock)
			{
				HashSet<int> acked;
				return m_ackedAnnouncements.TryGetValue(userId, out acked) ? new List<int>(acked) : new List<int>();
			}
		}

		private void AddAnnouncementRoutes()
		{
			// Body {announcements: [id, ...]}.
			On("POST", "users/{id}/ack_announcements", call => WithUser(call, user =>
			{
				HashSet<int> acked;
				if (!m_ackedAnnouncements.TryGetValue(user.Id, out acked))
				{
					acked = m_ackedAnnouncements[user.Id] = new HashSet<int>();
				}
				foreach (JToken id in call.Body["announcements"] as JArray ?? new JArray())
				{
					acked.Add((int)id);
				}
				return new Reply(new JObject { ["acked"] = new JArray(acked) });
			}));
		}

		/// <summary>The announcements for the user's login: not ended, and show-once ones not yet acknowledged.</summary>
		private JArray AnnouncementsFor(User user)
		{
			HashSet<int> acked;
			m_ackedAnnouncements.TryGetValue(user.Id, out acked);
			JArray list = new JArray();
			foreach (JObject announcement in m_announcements)
			{
				bool ended = (DateTime?)announcement["end_at"] < DateTime.UtcNow;
				bool seen = (bool?)announcement["only_once"] == true && acked != null && acked.Contains((int)announcement["id"]);
				if (!ended && !seen)
				{
					list.Add(announcement);
				}
			}
			return list;
		}
	}
}
