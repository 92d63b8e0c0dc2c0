/*
 * A plain inventory item whose constant names its kind for type resolution.
 */
using Velrilix.Library.Inventory;

public class CollectibleInfo : Item
{
	public const string InventoryItemType = "CollectibleInfo";

	public CollectibleInfo()
	{
	}
}
