namespace Velrilix.Library.ReferenceData.ReferenceValue
{
    /// <summary>
    /// The values of an event ticket's eventType (RDEventTicketItem): the kind of event a ticket
    /// activates. Collection is 1, the value BPEventTickets gives collection tickets.
    /// </summary>
    public enum TicketType
    {
        None = 0,
        Collection = 1,
        Stage = 2,
        TileBooster = 3,
    }
}
