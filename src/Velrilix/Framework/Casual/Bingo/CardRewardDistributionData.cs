/*
 * Bundles the cell positions chosen for powerups and for collection items on one card. The
 * parameterless constructor starts with empty lists; the other keeps the given list references
 * exactly as passed, null included.
 */
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Bingo
{	
	public class CardRewardDistributionData
	{
		public List<PowerupLocation> m_powerupLocations;
		public List<TileLocation> m_collectionItemLocations;
		
		public CardRewardDistributionData()
		{
			m_powerupLocations = new List<PowerupLocation>();
			m_collectionItemLocations = new List<TileLocation>();
		}

		public CardRewardDistributionData(List<PowerupLocation> powerups, List<TileLocation> collects)
		{
			m_powerupLocations = powerups;
			m_collectionItemLocations = collects;
		}
	}
}
