using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Notifications
{
	/// <summary>
	/// Schedules the game's local notifications while it is in the background: when the game is
	/// paused or quits, each notification the game lists is asked for its data and the ones that
	/// have some are scheduled; when it comes back they are all cancelled. The device's
	/// notification service is not part of this build, so a scheduled notification is kept here
	/// and logged.
	/// </summary>
	public class NotificationManager : MonoBehaviour
	{
		/// <summary>
		/// A notification waiting to be shown, with the group it is shown in.
		/// </summary>
		public class ScheduledNotification
		{
			public Notification notification;
			public NotificationData data;
			public string group;
		}

		private readonly Dictionary<int, ScheduledNotification> m_scheduled = new Dictionary<int, ScheduledNotification>();
		private bool m_enabled = true;

		/// <summary>
		/// A manager of the kind T on its own object, kept across scene loads.
		/// </summary>
		public static NotificationManager Create<T>() where T : NotificationManager
		{
			GameObject managerObject = new GameObject(typeof(T).Name);
			DontDestroyOnLoad(managerObject);
			return managerObject.AddComponent<T>();
		}

		public void SetLocalNotificationsEnabled(bool enabled)
		{
			m_enabled = enabled;
			if (!enabled)
			{
				CancelAllNotifications();
			}
		}

		public List<ScheduledNotification> GetScheduledNotifications()
		{
			return new List<ScheduledNotification>(m_scheduled.Values);
		}

		/// <summary>
		/// Whether local notifications are on for this player.
		/// </summary>
		protected virtual bool LocalPlayerPrefEnabled()
		{
			return m_enabled;
		}

		protected virtual string GetNotificationGroup(int notificationId)
		{
			return Application.productName;
		}

		/// <summary>
		/// What to show for the notification and when; null schedules nothing.
		/// </summary>
		protected virtual NotificationData GetNotificationData(Notification notification)
		{
			return null;
		}

		/// <summary>
		/// The notifications the game may schedule.
		/// </summary>
		protected virtual List<Notification> GetNotifications()
		{
			return new List<Notification>();
		}

		/// <summary>
		/// Replaces any notification scheduled under the same id. False when notifications are off
		/// or the notification has nothing to show.
		/// </summary>
		public bool ScheduleNotification(Notification notification)
		{
			if (!LocalPlayerPrefEnabled())
			{
				return false;
			}
			NotificationData data = GetNotificationData(notification);
			if (data == null)
			{
				return false;
			}
			ScheduledNotification scheduled = new ScheduledNotification { notification = notification, data = data, group = GetNotificationGroup(notification.notificationID) };
			m_scheduled[notification.notificationID] = scheduled;
			DateTime at = DateTimeOffset.FromUnixTimeMilliseconds(data.m_millisecondsSinceEpoch).UtcDateTime;
			Debug.Log(string.Format("Local notification {0} ({1}) scheduled for {2:u} in group {3}: {4}", notification.notificationID, notification.reference, at, scheduled.group, data.m_message));
			return true;
		}

		public void ScheduleAllNotifications()
		{
			foreach (Notification notification in GetNotifications())
			{
				ScheduleNotification(notification);
			}
		}

		public void CancelAllNotifications()
		{
			if (m_scheduled.Count > 0)
			{
				Debug.Log("Local notifications cancelled: " + m_scheduled.Count);
			}
			m_scheduled.Clear();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				ScheduleAllNotifications();
			}
			else
			{
				CancelAllNotifications();
			}
		}

		private void OnApplicationQuit()
		{
			ScheduleAllNotifications();
		}
	}
}
