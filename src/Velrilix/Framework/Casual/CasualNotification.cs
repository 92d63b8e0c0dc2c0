using System.Collections.Generic;
using Velrilix.Library.Notifications;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Notification manager of a casual game: the notifications are the local notification
	/// documents; one is shown at the time of its active local notification event.
	/// </summary>
	public class CasualNotification : NotificationManager
	{
		protected LocalNotifications m_localNotifications;
		protected LocalNotificationEvents m_localNotificationEvents;

		public void SetContent(LocalNotifications localNotifications, LocalNotificationEvents localNotificationEvents)
		{
			m_localNotifications = localNotifications;
			m_localNotificationEvents = localNotificationEvents;
		}

		protected override List<Notification> GetNotifications()
		{
			List<Notification> notifications = new List<Notification>();
			if (m_localNotifications != null)
			{
				foreach (RDLocalNotification data in m_localNotifications.GetAll())
				{
					notifications.Add(new Notification { reference = data.reference, notificationID = data.localNotificationId });
				}
			}
			return notifications;
		}

		/// <summary>
		/// The message of the notification at the time of the event that triggers it; nothing
		/// when no event for it lies ahead.
		/// </summary>
		protected override NotificationData GetNotificationData(Notification notification)
		{
			if (m_localNotifications == null || m_localNotificationEvents == null)
			{
				return null;
			}
			RDLocalNotification data = m_localNotifications.Get(notification.reference);
			RDLocalNotificationEvent trigger = m_localNotificationEvents.GetNextEvent(notification.reference);
			if (data == null || trigger == null)
			{
				return null;
			}
			return new NotificationData
			{
				m_message = data.message,
				m_millisecondsSinceEpoch = CasualGame.Get().m_time.UnixMillisecondsSinceEpoch(trigger.scheduledTime)
			};
		}
	}
}
