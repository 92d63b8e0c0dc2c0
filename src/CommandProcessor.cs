
/// <summary>
/// Base class for queued-command handlers. The factory calls Initialize before returning one, and
/// Process does nothing unless overridden.
/// </summary>
public class CommandProcessorBase
{
    /// <summary>
    /// The command we're processing
    /// </summary>
    protected QueuedCommand Command;

    /// <summary>
    /// The command queue itself, so we can test status, etc.
    /// </summary>
    protected CommandQueueController CommandQueue;

    public CommandProcessorBase() {}

    /// <summary>
    /// Sets up the data we'll need once it's time to process something.
    /// </summary>
    public virtual void Initialize(CommandQueueController controller, QueuedCommand command)
    {
        Command = command;
        CommandQueue = controller;
    }

    /// <summary>
    /// Process the next command in the queue.
    /// </summary>
    public virtual void Process()
    {
    }
}

public class CommandProcessorFactory
{
    CommandQueueController CommandQueue;

    public CommandProcessorFactory(CommandQueueController controller)
    {
        CommandQueue = controller;
    }

    /// <summary>
    /// Returns a command processor based on input command data.
    /// NOT THREAD SAFE
    /// </summary>
    public CommandProcessorBase GetProcessorForCommand(QueuedCommand command)
    {
        CommandProcessorBase processor = null;
        // Unknown command names return null, so callers must check before calling Process.
        switch(command.name)
        {
            case "leaderboard":
                processor = new LeaderboardCommandProcessor();
            break;
            case "inventory_update":
                processor = new InventoryCommandProcessor();
            break;
            case "force_backend_inventory":
                processor = new ForceBackendInventoryCommandProcessor();
            break;
            case "force_client_inventory":
                processor = new ForceClientInventoryCommandProcessor();
            break;
            default:
                processor = null;
            break;
        }
        if(processor != null)
        {
            // Initialized here so Process can rely on Command and CommandQueue being set.
            processor.Initialize(CommandQueue, command);
        }
        return processor;
    }
}
