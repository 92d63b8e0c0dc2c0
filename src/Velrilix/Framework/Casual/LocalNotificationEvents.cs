using System;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The events that time local notifications. An event whose time has passed schedules nothing.
	/// </summary>
	public class LocalNotificationEvents : DepotController
	{
		public LocalNotificationEvents(DataStoreController controller) : base(controller) { }

		private DepotEntity<RDLocalNotificationEvent> m_events
		{
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).LocalNotificationEvents; }
		}

		/// <summary>
		/// The earliest event still to come for the notification; null when none is.
		/// </summary>
		public RDLocalNotificationEvent GetNextEvent(string localNotificationReference)
		{
			DateTime now = CasualGame.Get().m_time.UtcNow();
			RDLocalNotificationEvent next = null;
			foreach (RDLocalNotificationEvent notificationEvent in m_events.GetDocuments())
			{
				if (notificationEvent.localNotifReference == localNotificationReference && notificationEvent.scheduledTime > now && (next == null || notificationEvent.scheduledTime < next.scheduledTime))
				{
					next = notificationEvent;
				}
			}
			return next;
		}
	}
}
