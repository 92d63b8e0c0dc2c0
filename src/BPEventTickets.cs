/*
 * Event ticket set that reports collection ticket type 1 and hands the data store controller to
 * its base.
 */
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.ReferenceData;

public class BPEventTickets : EventTickets
{
	public override int CollectionEventTicketType => 1;

	public BPEventTickets(DataStoreController controller)
		: base(controller)
	{
	}
}
