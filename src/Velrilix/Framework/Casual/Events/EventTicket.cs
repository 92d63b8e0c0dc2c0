namespace Velrilix.Framework.Casual.Events
{
	/// <summary>
	/// A kind of ticket as the reference data describes it: the event it opens and for how long.
	/// </summary>
	public class EventTicket
	{
		private readonly RDEventTicketItem m_data;

		public EventTicket(RDEventTicketItem data)
		{
			m_data = data;
		}

		public string Reference { get { return m_data.reference; } }
		public string DisplayName { get { return m_data.displayName; } }
		public int EventType { get { return m_data.eventType; } }
		public string EventRef { get { return m_data.eventRef; } }
		public int Duration { get { return m_data.duration; } }
		public string IconPath { get { return m_data.iconPath; } }
		public string AlertRef { get { return m_data.alertRef; } }
	}
}
