/// <summary>
/// Command processor whose Process performs no work.
/// </summary>
public class ForceBackendInventoryCommandProcessor : CommandProcessorBase
{
    public ForceBackendInventoryCommandProcessor ()
    {
    }
    
    public override void Process()
    {
    }
}
