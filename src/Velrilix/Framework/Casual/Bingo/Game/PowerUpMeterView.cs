/*
 * Base power-up meter item whose Setup and OnPowerupLevelChanged do nothing, so subclasses supply
 * any display of the level.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.Bingo.Logic;

namespace Velrilix.Framework.Casual.Bingo.Game
{
	public class PowerUpMeterView : CasualViewItem
	{
		public PowerUpMeterView()
		{
		}

		public virtual void Setup(int powerupLevel)
		{
		}

		public virtual void OnPowerupLevelChanged(PowerupData powerup)
		{
		}
	}
}
