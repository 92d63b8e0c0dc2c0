using Velrilix.Core;

namespace Velrilix.Library.Notifications
{
	/// <summary>
	/// Switches the game's local notifications on and off through its notification manager.
	/// </summary>
	public class NotificationsController : VelrilixController
	{
		protected NotificationManager m_localNotificationManager;

		public bool LocalNotificationEnabled { get; private set; }

		/// <summary>
		/// The manager the game created to schedule its local notifications.
		/// </summary>
		public NotificationManager LocalNotificationManager
		{
			get { return m_localNotificationManager; }
		}

		public NotificationsController(NotificationManager localNotificationManager)
		{
			m_localNotificationManager = localNotificationManager;
		}

		public void EnableLocalNotifications(bool enable)
		{
			LocalNotificationEnabled = enable;
			if (m_localNotificationManager != null)
			{
				m_localNotificationManager.SetLocalNotificationsEnabled(enable);
			}
		}
	}
}
