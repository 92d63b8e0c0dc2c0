/*
 * Reference-data record for an event ticket: its display name, the event type and specific event
 * it activates, its duration in seconds, its inventory icon and an optional alert.
 */
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Events
{
	[Group("Events")]
	public class RDEventTicketItem : BaseEntityDocument
	{
		[Description("The user-facing name for this ticket")]
		public string displayName;
		
		[Description("The type of event to be activated")]
		[DropdownName("eventTicketType")]
		public int eventType;
		
		[Description("The reference to the specific event to be activated")]
		public string eventRef;
		
		[Description("The ticket's duration IN SECONDS")]
		public int duration;
		
		[Description("The path to this ticket's inventory icon")]
		public string iconPath;
		
		[Description("The alert to show on ticket activation (if applicable)")]
		[EntityReference("Alerts", true)]
		public string alertRef;

		/// <summary>
		/// Only the reference is set here; the strings stay null and the type and duration stay 0
		/// until filled in.
		/// </summary>
		public RDEventTicketItem(string _refName)
		{
			reference = _refName;
		}
	}
}
