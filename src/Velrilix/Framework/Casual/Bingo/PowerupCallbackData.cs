/*
 * Bundles the powerup callbacks: a rolled list, one powerup activated, and one powerup's level
 * change.
 */
using System;
using System.Collections.Generic;
namespace Velrilix.Framework.Casual.Bingo {
	public struct PowerupCallbackData {
		public Action<List<PowerupData>> m_OnPowerupsRolled;
		public Action<PowerupData> m_OnPowerupActivated;
		public Action<PowerupData> m_OnPowerupLevelChanged;
	}
}
