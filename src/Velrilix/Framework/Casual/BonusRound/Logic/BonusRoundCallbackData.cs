/*
 * Bundles the bonus-round callbacks: game start, a round's start by int, and a round's end with
 * its win result.
 */
using System;

namespace Velrilix.Framework.Casual.BonusRound.Logic
{
	public struct BonusRoundCallbackData
	{
		public Action				m_onGameStarted;
		public Action<int>			m_onRoundStarted;
		public Action<int, BonusRoundData.WinResult>		m_onRoundEnded;
	}
}
