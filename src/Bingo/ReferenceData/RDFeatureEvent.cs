/*
 * Reference data record for a feature event. Within the shown code, FeatureEvent and FeatureEvents
 * read its type, eventSchedule, featureDisplayOrder, hudIconReference and reference fields. The
 * HUD icon reference defaults to "default".
 */
using System;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Events")]
	public class RDFeatureEvent : BaseEntityDocument
	{
		public FeatureType type;

		[Deprecated("Not used anymore, delete when off 4.4")]
		public bool isTimed;

		[EntityReference("Schedules", true)]
		public string eventSchedule;

		[Deprecated("Use EventSchedule instead")]
		public DateTime start;

		[Deprecated("Use EventSchedule instead")]
		public DateTime end;

		[Description("Sorting priority relative to other feature events")]
		public int featureDisplayOrder;

		[EntityReference("M25_HudIcons", true)]
		public string hudIconReference = "default";

		/// <summary>
		/// The reference name is the key that FeatureEvents.Get looks the record up by.
		/// </summary>
		public RDFeatureEvent(string refName)
		{
			reference = refName;
		}
	}
}
