/*
 * Inventory-item reference data linking a daily bonus to a reward group by name, with a maximum
 * quantity.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Inventory Items")]
    public class RDDailyBonusItem : BaseEntityDocument
    {
		[EntityReference("RewardGroups",true)]
		public string rewardGroupName = string.Empty;

		public int maxQuantity;

		public RDDailyBonusItem(string _refName)
        {
			reference = _refName;        
        }
            
        
    }
}
