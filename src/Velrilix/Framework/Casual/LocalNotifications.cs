/*
 * Looks up local notification documents from the casual data store, one by reference or all of
 * them, rereading the store's depot on each access.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The local notification documents: the message and id of each notification.
	/// </summary>
	public class LocalNotifications : DepotController
	{
		public LocalNotifications(DataStoreController controller) : base(controller) { }

		private DepotEntity<RDLocalNotification> m_notifications
		{
			// The cast expects the base store data to be a CasualDataStoreModel; any other model
			// type throws InvalidCastException here.
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).LocalNotifications; }
		}

		public RDLocalNotification Get(string reference)
		{
			return m_notifications.Get(reference);
		}

		public List<RDLocalNotification> GetAll()
		{
			return m_notifications.GetDocuments();
		}
	}
}
