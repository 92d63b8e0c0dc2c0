/*
 * Reference-data document that pairs a local notification id with its message text. ConvertFromND
 * copies the reference, id and message from a LocalNotificationData and enables the document; the
 * id enum names two cherry-pot-full cases.
 */
using Bingo.Deprecated;
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class RDLocalNotification : BaseEntityDocument
	{
		public enum LocalNotificationId
		{
			CherryPotFull,
			CherryPotFullOnExit,
		}

		public LocalNotificationId localNotificationId;
		public string message;

		public RDLocalNotification(string _refName)
		{
			reference = _refName;
		}

		public static RDLocalNotification ConvertFromND(LocalNotificationData oldLocalNotification)
		{
			RDLocalNotification newData = new RDLocalNotification(oldLocalNotification.reference);
			newData.localNotificationId = oldLocalNotification.localNotificationId;
			newData.message = oldLocalNotification.message;
			newData.enabled = true;
			return newData;
		}
	}
}
