/*
 * A bare inventory item tagged with a type-name constant for kind lookup.
 */
using Velrilix.Library.Inventory;

public class Powerup : Item
{
	public const string InventoryItemType = "Powerup";

	public Powerup () {}
}
