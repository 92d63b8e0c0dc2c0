using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	public class PrizeWheelLogic : BonusRoundLogic
	{		
		/// <summary>
		/// Generate a win/lose and a value for the round given all possible outcomes
		/// Override this to return other kinds of data beyond a W/L
		/// </summary>
		protected override void PlayRound()
		{
			if(m_config != null && m_config.m_values != null)
			{
				// generate a value for the round, weighted to the input weights given
				string sItemRef = null;
				float fValue = 0.0f;
				// Float roll from 0 up to the total weight. E.g. with weights 5, 3 and 2 a roll of
				// 6.5 passes the first entry and picks the second.
				float fDieRoll = UnityEngine.Random.Range(0.0f, (float)m_data.m_totalWeight);

				for(int i = 0; i < m_config.m_values.Count; i++)
				{
					fDieRoll -= (float)m_config.m_values[i].m_nWeight;

					if(fDieRoll <= 0.0f)
					{
						sItemRef = m_config.m_values[i].m_sItemRef;
						fValue = m_config.m_values[i].m_fValue;
						break;
					}
				}

				m_data.SetRoundOutcome(true, fValue, sItemRef);
			}
			else
			{
				// Without a prize list the round is a loss with no item, which the round-end
				// handling logs as an invalid reward.
				m_data.SetRoundOutcome(false, 0.0f, null);
			}

			// play the round with everything built out
			base.PlayRound();
		}
	}
}
