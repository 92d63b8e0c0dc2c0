/*
 * Loads local notification definitions from the server's "local_notifications" list into a store
 * keyed by reference, and looks them up by that reference. Each parsed entry starts from
 * DefaultLocalNotificationData, and entries with an empty reference are dropped. The empty store
 * is not empty: it holds one default entry under the key "reference".
 */
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;


namespace Bingo.Deprecated {

	[System.Obsolete]
	public class NDLocalNotificationsStore : NetworkDataStore {
		public Dictionary<string, LocalNotificationData> localNotifications = new Dictionary<string, LocalNotificationData>();
	}
	
	[System.Obsolete]
	public class NDLocalNotifications : BPNetworkData {
		
		public NDLocalNotifications () {	
		}
		
		protected override bool ValidateResponse (ref object response) {
			Dictionary<string, object> dict = response as Dictionary<string, object>;
			if (dict == null)
				return false;

			return dict.ContainsKey("local_notifications");
		}

		public override string GetDataName () {
			return "nd_local_notifications";
		}

		protected override bool ProcessJSON (ref object response, out NetworkDataStore newDataStore) {
			NDLocalNotificationsStore newLocalNotificationData;
			newDataStore = newLocalNotificationData = new NDLocalNotificationsStore ();

			// Direct casts: a missing list throws, and so does an element that is not a
			// dictionary.
			foreach(Dictionary<string, object> node in (List<object>)((Dictionary<string,object>)response)["local_notifications"]) {
				LocalNotificationData localNotificationData = ParseLocalNotificationData(node);
				if (localNotificationData != null) {
					// Add throws if two entries share a reference.
					newLocalNotificationData.localNotifications.Add(localNotificationData.reference, localNotificationData);
				}
			}
			
			return true;
		}

		protected override NetworkDataStore GenerateEmptyData () {
			NDLocalNotificationsStore ret = new NDLocalNotificationsStore();
			// Lookups of "reference" therefore work before server data is loaded.
			ret.localNotifications.Add("reference", DefaultLocalNotificationData());
			return ret;
		}

		public LocalNotificationData GetLocalNotificationByReference(string reference) {
			// The indexer throws KeyNotFoundException for a reference not in the store.
			return((NDLocalNotificationsStore)GetActiveData()).localNotifications[reference];
		}

		private LocalNotificationData ParseLocalNotificationData(Dictionary<string,object> node) {
			LocalNotificationData data = DefaultLocalNotificationData();
			data.reference = node.AsString("reference", string.Empty);
			if (data.reference == string.Empty) {
				return null;
			}
			
			// A missing id becomes 0 cast to the enum. A missing message becomes "message", not
			// the default's empty string.
			int localNotificationId = node.AsInt("local_notification_id", 0);
			data.localNotificationId = (RDLocalNotification.LocalNotificationId)localNotificationId;
			data.message = node.AsString("message", "message");
			return data;
		}
	
		public static LocalNotificationData DefaultLocalNotificationData() {
			return new LocalNotificationData {
				reference = "reference",
				localNotificationId = Bingo.ReferenceData.RDLocalNotification.LocalNotificationId.CherryPotFull,
				message = string.Empty,
			};
		}
	}

}
