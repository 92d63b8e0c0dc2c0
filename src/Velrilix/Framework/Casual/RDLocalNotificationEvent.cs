using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Provides a reference for an event that causes a local notification to get triggered
	/// </summary>
	[Group("Events")]
	public class RDLocalNotificationEvent : BaseEntityDocument
	{
		[Description ("Time to schedule the notification; set to time in the past to cancel the already-scheduled notification")]
		public System.DateTime scheduledTime;
		[EntityReference ("LocalNotifications", true)]
		public string localNotifReference; //The notification to trigger when this event is active
		
		/// <summary>
		/// Only the reference is set. An unset scheduledTime is DateTime.MinValue, which is in the
		/// past, so by the rule above it reads as a cancel.
		/// </summary>
		public RDLocalNotificationEvent (string _refName)
		{
			reference = _refName;
		}

	}
}
