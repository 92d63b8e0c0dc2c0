/// <summary>
/// One queued command: CommandProcessorFactory picks its processor by name, and BPLeaderboards
/// stores JSON in data.
/// </summary>
public class QueuedCommand
{
    public int id;
    public string name;
    public string data;
    public bool multiUser;
}
