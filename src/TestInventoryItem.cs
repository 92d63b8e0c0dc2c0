/*
 * An item whose GetItemType override returns its own type-name constant.
 */
using Velrilix.Library.Inventory;

public class TestInventoryItem : Item
{
	public const string InventoryItemType = "TestInventoryItem";

	public TestInventoryItem () {}

	public override string GetItemType() { 
		return InventoryItemType;
	}

}
