/*
 * Clock adapter: every GetDateTime call asks the wrapped CasualGame for its current time, so
 * analog timing follows the game.
 */
using System;
using Velrilix.Library.Analog;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Time for a casual game
	/// </summary>
	public class CasualTime : AnalogTime
    {
        private CasualGame m_game;

        public CasualTime(CasualGame game)
        {
            m_game = game;
        }

		public override DateTime GetDateTime()
		{
            return m_game.GetCurrentTime();
        }
	}
}
