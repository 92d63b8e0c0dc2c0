/*
 * Inventory item reference document whose constructor only sets its reference name.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Inventory Items")]
	public class RDUserInventoryItem : BaseEntityDocument
	{
		public RDUserInventoryItem(string _refName)
		{
			reference = _refName;
		}
	}
}
