/*
 * Looks up a local-notification reference document by its id through a linear scan, returning the
 * first match or null when none has that id.
 */
using Velrilix.Library;
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class LocalNotifications : DepotController<BPDataStoreController>
	{
		public LocalNotifications(BPDataStoreController controller) : base(controller)
		{
		}
		
		public RDLocalNotification GetLocalNotificationById(RDLocalNotification.LocalNotificationId localNotificationId)
		{
			foreach (RDLocalNotification localNotification in m_dataStoreController.Data.LocalNotifications.GetDocuments())
			{
				if (localNotification.localNotificationId == localNotificationId)
				{
					return localNotification;
				}
			}
			return null;
		}
	}
}
