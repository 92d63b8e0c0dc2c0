/*
 * A bare inventory item tagged with a type-name constant for kind lookup.
 */
using Velrilix.Library.Inventory;

public class DailyBonusItem : Item
{
	public const string InventoryItemType = "DailyBonusItem";

	public DailyBonusItem () {}
}
