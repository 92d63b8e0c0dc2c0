using Velrilix.Library.ReferenceData.ReferenceValue;

namespace Velrilix.Library.Enums
{
    /// <summary>
    /// Event ticket types as the int values tickets carry (see TicketType).
    /// </summary>
    public static class RDEventType
    {
        public static class EventType
        {
            public const int Collection = (int)TicketType.Collection;
            public const int Stage = (int)TicketType.Stage;
            public const int TileBooster = (int)TicketType.TileBooster;
        }
    }
}
