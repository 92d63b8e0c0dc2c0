/// <summary>
/// Holds the string names used for forced logout, mutex violation and blocked inventory fetch log
/// entries.
/// </summary>
public static class LogNames
{
    public static string ForcedLogout = "forced_logout";
    public static string MutexViolation = "mutex_violation";
    public static string FetchInventoryBlocked = "fetch_inventory_blocked";
}
