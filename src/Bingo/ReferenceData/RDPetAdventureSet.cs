/*
 * Reference data shared by all adventure slots: the pet level that unlocks each slot in order, an
 * asset bundle name, and multipliers for adventure and buyout Snack costs.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class RDPetAdventureSet : BaseEntityDocument
	{
		[Description("The Pets Level required to unlock each adventure slot, in order")]
		public List<int> slotUnlockLevels;
		public string    assetBundle;

		[Description("The multiplier for adventure costs (in Snacks)")]
		public float costMultiplier    = 1.0f;

		[Description("The multiplier for buyout costs (in Snacks)")]
		public float buyoutMultiplier    = 1.0f;

		public RDPetAdventureSet( string _refName )
		{
			reference = _refName;
		}
	}
}
