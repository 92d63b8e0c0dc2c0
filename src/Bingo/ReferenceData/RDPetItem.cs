/*
 * Reference data for one pet: the adventure it goes on, its display name, its species and rarity,
 * and its two icon paths. PetSelectionViewController uses species and rarity to group and order
 * pet cards.
 */
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;

using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class RDPetItem : BaseEntityDocument
	{
		[Description("The adventure associated with this pet")]
		[EntityReference("M29_PetAdventures", true)]
		public string adventureReference = string.Empty;

		[Description("The pet's name as shown to the user")]
		public string display_name = string.Empty;

		[Description("The pet's species name, used to sort pets into groups")]
		public string species      = string.Empty;

		public string inventoryIcon  = string.Empty;
		/// <summary>
		/// PetDetailsView loads detailIcon as the portrait; an empty value leaves the portrait
		/// hidden.
		/// </summary>
		public string detailIcon     = string.Empty;

		[Description("The pet's rarity value, used to sort pets within a species")]
		public int    rarity         = 1;

		public RDPetItem(string _ref)
		{
			reference = _ref;
		}
	}
}
