using System.Collections.Generic;
using Velrilix.Library.Inventory.InventoryInternal;

namespace Velrilix.Library.Inventory
{
	/// <summary>
	/// An inventory item of the game; each item kind derives from it and names its type in an
	/// InventoryItemType constant.
	/// </summary>
	public class Item : BaseInventoryItem
	{
		public Item()
		{
		}

		public Item(Dictionary<string, object> viewModel) : base(viewModel)
		{
		}
	}
}
