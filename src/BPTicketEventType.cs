/// <summary>
/// Denotes the supported types of BPTicketEvents.
/// </summary>

public enum BPTicketEventType
{
    /// <summary>
    /// With no Invalid member, an unset value reads as BoosterEvent, which is 0.
    /// </summary>
    BoosterEvent,
    CollectionEvent,
    StageEvent
}
