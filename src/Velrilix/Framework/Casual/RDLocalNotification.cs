using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Provides a reference for a local notification, its ID, and the message to send as a notification
	/// </summary>
	public class RDLocalNotification : BaseEntityDocument
	{
		public string message; //The message to display when the notif is triggered
		public int localNotificationId = -1; //An ID to make sure the notification can be reliably scheduled
		
		/// <summary>
		/// Only the reference is set here; message stays null and localNotificationId stays -1
		/// until assigned.
		/// </summary>
		public RDLocalNotification (string _refName)
		{
			reference = _refName;
		}
	}
}
