using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Builds MiniEvent objects from reference data and their schedules.
	/// </summary>
	public class MiniEvents : DepotController
	{
		public static string resourceType = "MiniEvent";

		public MiniEvents(BPDataStoreController controller) : base(controller)
		{
		}

#pragma warning disable 612
		private DepotEntity<RDMiniEvent> m_MiniEvents { get { return ((BPDataStoreController)m_dataStoreController).Data.MiniEvents; } }
#pragma warning restore 612

		/// <summary>
		/// Null when the event or its schedule is absent.
		/// </summary>
		public MiniEvent Get(string reference)
		{
			RDMiniEvent data = m_MiniEvents.Get(reference);
			if (data == null)
			{
				return null;
			}
			EventSchedule schedule = BingoPop.Get().m_schedules.Get(data.eventSchedule);
			if (schedule == null)
			{
				return null;
			}
			return new MiniEvent(data, schedule);
		}

		public List<MiniEvent> GetActiveMiniEvents(DateTime currentTime)
		{
			List<MiniEvent> events = new List<MiniEvent>();
			foreach (RDMiniEvent data in m_MiniEvents.GetDocuments())
			{
				MiniEvent miniEvent = Get(data.reference);
				if (miniEvent != null && miniEvent.IsResourceActive(currentTime))
				{
					events.Add(miniEvent);
				}
			}
			return events;
		}

		/// <summary>
		/// The drivers of the events active at currentTime; for a driver set by two events, the
		/// first in document order wins.
		/// </summary>
		public Dictionary<string, string> GetAltValueDrivers(DateTime currentTime)
		{
			Dictionary<string, string> drivers = new Dictionary<string, string>();
			foreach (MiniEvent miniEvent in GetActiveMiniEvents(currentTime))
			{
				foreach (KeyValuePair<string, string> driver in miniEvent.Data.altValueDrivers)
				{
					if (!drivers.ContainsKey(driver.Key))
					{
						drivers.Add(driver.Key, driver.Value);
					}
				}
			}
			return drivers;
		}
	}
}
