using Velrilix.Library.ReferenceData;

/// <summary>
/// Reference data for a test inventory item.
/// </summary>
public class RDTestInventoryItem : BaseEntityDocument 
{
	public const string InventoryItemType = "TestInventoryItem";
	
	public RDTestInventoryItem(string _refName)
	{
		reference = _refName;
	}
}
