/*
 * Serves feature events from the data store depot. Get pairs a stored RDFeatureEvent with the
 * schedule named by its eventSchedule field and creates a new FeatureEvent on every call.
 * GetActiveFeatureEvents runs Get for each stored document and keeps those active at the given
 * time.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class FeatureEvents : DepotController
	{
		public static string resourceType = "FeatureEvent";

		private EventSchedules eventSchedules;

		/// <summary>
		/// The cast holds because the constructor accepts only a BPDataStoreController.
		/// </summary>
		private DepotEntity<RDFeatureEvent> featureEvents => ((BPDataStoreController)m_dataStoreController).Data.FeatureEvents;

		public FeatureEvents(BPDataStoreController controller, EventSchedules schedules)
			: base((DataStoreController)(object)controller)
		{
			eventSchedules = schedules;
		}

		public FeatureEvent Get(string reference)
		{
			RDFeatureEvent rDFeatureEvent = featureEvents.Get(reference);
			// An unknown reference yields null rather than an event with no data.
			if (rDFeatureEvent == null)
			{
				return null;
			}
			return new FeatureEvent(rDFeatureEvent, eventSchedules.Get(rDFeatureEvent.eventSchedule));
		}

		public List<FeatureEvent> GetActiveFeatureEvents(System.DateTime currentTime)
		{
			List<FeatureEvent> list = new List<FeatureEvent>();
			foreach (RDFeatureEvent document in featureEvents.GetDocuments())
			{
				FeatureEvent featureEvent = Get(document.reference);
				// An event whose schedule reference resolves to null fails this check, so it never
				// appears in the list.
				if (featureEvent.IsActiveByTime(currentTime))
				{
					list.Add(featureEvent);
				}
			}
			return list;
		}
	}
}
