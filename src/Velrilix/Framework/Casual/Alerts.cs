using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The alerts of the reference data, with their schedules. Alert objects are kept per reference
	/// so the session's shown flag lasts; a data update rebuilds them.
	/// </summary>
	public class Alerts : DepotController
	{
		private EventSchedules m_schedules;
		private Dictionary<string, Alert> m_alerts = new Dictionary<string, Alert>();

		public Alerts(DataStoreController controller, EventSchedules schedules) : base(controller)
		{
			m_schedules = schedules;
		}

		private DepotEntity<RDAlert> m_Alerts { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).Alerts; } }

		public override void OnDataUpdated()
		{
			base.OnDataUpdated();
			m_alerts.Clear();
		}

		/// <summary>
		/// Null for an unknown reference, or when the alert names a schedule that does not exist.
		/// </summary>
		public Alert GetAlert(string reference)
		{
			Alert alert;
			if (reference != null && m_alerts.TryGetValue(reference, out alert))
			{
				return alert;
			}
			RDAlert data = m_Alerts.Get(reference);
			if (data == null)
			{
				return null;
			}
			EventSchedule schedule = null;
			if (!string.IsNullOrEmpty(data.eventSchedule))
			{
				schedule = m_schedules.Get(data.eventSchedule);
				if (schedule == null)
				{
					return null;
				}
			}
			alert = new Alert(data, schedule);
			m_alerts[reference] = alert;
			return alert;
		}

		/// <summary>
		/// Active alerts the player has not viewed yet, in document order.
		/// </summary>
		public List<Alert> GetAlertsToShow()
		{
			List<Alert> result = new List<Alert>();
			foreach (RDAlert data in m_Alerts.GetDocuments())
			{
				Alert alert = GetAlert(data.reference);
				if (alert != null && alert.IsActive() && !alert.IsViewed())
				{
					result.Add(alert);
				}
			}
			return result;
		}
	}
}
