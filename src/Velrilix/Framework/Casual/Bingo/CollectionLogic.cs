/*
 * Keeps the game data and a config of per-tile collection daub rates, both handed in through the
 * constructor.
 */
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Bingo
{
	public class CollectionLogicConfig
	{
		public List<float> m_collectionTileDaubRate = new List<float>();
	}
	
	public class CollectionLogic {
		GameData m_gameData = null;
		CollectionLogicConfig m_config = null;
		
		public CollectionLogic (GameData gd, CollectionLogicConfig logicConfig) {
			m_gameData = gd;
			m_config = logicConfig;
		}


	}
}
