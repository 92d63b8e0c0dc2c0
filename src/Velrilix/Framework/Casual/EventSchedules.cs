/*
 * Looks up event schedule reference data by reference and wraps each hit in an EventSchedule built
 * with the game's m_time; an unknown reference returns null.
 */
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class EventSchedules : DepotController
	{
		public EventSchedules(DataStoreController controller) : base(controller) { }

		/// <summary>
		/// Reads from the data store on every access, so it always reflects the latest loaded data.
		/// </summary>
		private DepotEntity<RDEventSchedule> m_schedules { 
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).Schedules; }
		}

		public EventSchedule Get(string refernence)
		{
			RDEventSchedule value = m_schedules.Get(refernence);
			if (value == null)
			{
				return null;
			}
			else
			{
				return new EventSchedule(value, CasualGame.Get().m_time);
			}
		}
	}
}
