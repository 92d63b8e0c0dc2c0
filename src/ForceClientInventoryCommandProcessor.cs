/*
 * Command processor that logs an error, queues the command's acknowledgement on the atomic route,
 * and dispatches that route with ProcessNextCommand as its callback.
 */
using fastJSON;
using Velrilix.Core;
using Velrilix.Core.Extensions;

public class ForceClientInventoryCommandProcessor : CommandProcessorBase
{
    public ForceClientInventoryCommandProcessor ()
    {
    }
    
    public override void Process()
    {
        UnityEngine.Debug.LogError("ForceClientInventoryCommandProcessor HAS BEEN REMOVED!");
        CommandQueue.AcknowledgeCommand(Command, true);
        BingoPop.Get().atomicRouteController.DispatchRequest(CommandQueue.ProcessNextCommand);
    }
}
