using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	public class FiftyFiftyLogic : BonusRoundLogic
	{
		/// <summary>
		/// Generate a win/lose and a value for the round given all possible outcomes
		/// Override this to return other kinds of data beyond a W/L
		/// </summary>
		protected override void PlayRound()
		{
			int nCurrentRound = GetCurrentRoundNumber();

			// generate a win chance for this round with the odds provided
			bool bRoundWin = false;

			// A round beyond the end of the odds list always loses.
			if(m_config.m_winOddsPerRound.Count > nCurrentRound)
			{
				// Win when a uniform roll falls below this round's odds, e.g. odds 0.5 win about
				// half the time.
				bRoundWin = UnityEngine.Random.Range(0.0f, 1.0f) < m_config.m_winOddsPerRound[nCurrentRound];
			}

			// generate a value for the round, weighted to the input weights given
			string sItemRef = null;
			// The integer Random.Range excludes its maximum, so the roll runs from 0 to the total
			// weight minus one.
			int nDieRoll = UnityEngine.Random.Range(0, m_data.m_totalWeight);
			float fValue = 0.0f;

			for(int i = 0; i < m_config.m_values.Count; i++)
			{
				nDieRoll -= m_config.m_values[i].m_nWeight;

				if(nDieRoll < 0)
				{
					fValue = m_config.m_values[i].m_fValue;
					sItemRef = m_config.m_values[i].m_sItemRef;
					break;
				}
			}

			// A prize is picked even on a loss; the win flag travels with it. The base call then
			// fires the round-end callback with this outcome.
			m_data.SetRoundOutcome(bRoundWin, fValue, sItemRef);
			base.PlayRound();
		}
	}
}
