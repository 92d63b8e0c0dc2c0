/*
 * Power-up callbacks for activation and level changes; both stay null until assigned.
 */
using System;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
	public struct PowerupCallbackData
	{
		public Action<PowerupData> m_OnPowerupActivated;
		public Action<PowerupData> m_OnPowerupLevelChanged;
	}
}
