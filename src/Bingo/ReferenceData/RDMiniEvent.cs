using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// A short event shown as a HUD icon while its schedule is active. While active, its alt value
	/// drivers join the player's test groups sent with reference data queries, so the server can
	/// answer with the event's values.
	/// </summary>
	[Group("Events")]
	public class RDMiniEvent : BaseEntityDocument
	{
		public string alertURL;
		[EntityReference("Schedules", false)]
		public string eventSchedule;
		[EntityReference("M25_HudIcons", true)]
		public string hudIconReference = "default";
		public int displayPriority = 1;
		[Description("Driver name -> value, in force while the event is active")]
		public Dictionary<string, string> altValueDrivers = new Dictionary<string, string>();
	}
}
