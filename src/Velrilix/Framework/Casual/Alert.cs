using UnityEngine;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// A live alert: its document and schedule, whether the player has viewed it (kept in
	/// PlayerPrefs) and whether it was shown in this session.
	/// </summary>
	public class Alert
	{
		private const string ViewedKey = "alert_viewed_{0}";
		private RDAlert m_data;
		private EventSchedule m_schedule;
		private bool m_shownThisSession;

		public Alert(RDAlert data, EventSchedule schedule)
		{
			m_data = data;
			m_schedule = schedule;
		}

		public string reference { get { return m_data.reference; } }

		public string imageUrl { get { return m_data.imageUrl; } }

		/// <summary>
		/// An alert without a schedule is always active.
		/// </summary>
		public bool IsActive()
		{
			return m_schedule == null || m_schedule.IsActive();
		}

		public bool IsViewed()
		{
			return PlayerPrefs.GetInt(string.Format(ViewedKey, reference)) > 0;
		}

		public void UpdateViewed()
		{
			PlayerPrefs.SetInt(string.Format(ViewedKey, reference), 1);
		}

		public bool HasShownThisSession()
		{
			return m_shownThisSession;
		}

		public void MarkShown()
		{
			m_shownThisSession = true;
		}
	}
}
