/*
 * Inventory-item reference data for a timed drip: its duration, weekly popup count, popup
 * background and a reward group name that defaults to empty.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	[Group("Inventory Items")]
	public class RDDripItem : BaseEntityDocument
	{
		[Description("duration in days")]
		public int numDays;
		
		[Description("number of times the popup is shown per week")]
		public int popupsPerWeek;
		
		[Description("External URL for the Popups Background")]
		public string popupBackgroundPath;

		[EntityReference("RewardGroups",true)]
		public string rewardGroupName = string.Empty;
		
		public RDDripItem(string _refName)
		{
			reference = _refName;
		}

	}

}
