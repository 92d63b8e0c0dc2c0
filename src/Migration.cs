/*
 * Base for inventory migrations. Subclasses supply a reference and Run, and the error message is
 * built from that reference.
 */
using Velrilix.Library.PopInventory;
public abstract class Migration 
{
    public abstract string reference();

    public abstract bool Run(InventoryController inventoryController);

    protected Migration() {}

    public virtual bool IsValid()
    {
        return true;
    }

    public virtual string errorMessage()
    {
        return reference() + " inventory migration did not complete successfully";
    }
}
