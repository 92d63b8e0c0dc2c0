/*
 * Drives bingo ball calls from elapsed time. Configure schedules the first call one call interval
 * in. Update advances game time in fixed slices and runs ProcessGameLogic on each slice, which
 * calls a ball once the scheduled time is reached. The next call is then scheduled after the
 * longest of the call interval, the powerup call delay and the bingo delay. SkipToNextBallCall and
 * SetCurrentGameTime move the clock directly.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
	public class TimedBingoLogic : GameLogic
	{
        float m_fNextBallCallTime = 0;
        float m_fCurrentGameTime = 0;
		public TimedBingoLogic() : 
			base()
		{

		}
        
        public override void Configure(GameLogicConfig config, GameSummaryData gameSummaryData) 
		{
            base.Configure(config, gameSummaryData);
            m_fNextBallCallTime = config.m_callInterval;
            m_fCurrentGameTime = 0;
		}

        public void SkipToNextBallCall()
        {
            SetCurrentGameTime(m_fNextBallCallTime);
        }

        public void SetCurrentGameTime( float fTime )
        {
            m_fCurrentGameTime = fTime;
        }

        /// <summary>
        /// A 0.02 s frame runs three slices, ending at 0.008, 0.016 and the clamped 0.02. If
        /// ProcessGameLogic returns false, the rest of that frame's time is not consumed.
        /// </summary>
        public override bool Update(float deltaTime)
        {
            if (!base.Update(deltaTime))
                return false;

            float totalTime = m_fCurrentGameTime + deltaTime;

            float timeSlice = 0.008f; //good enough for 120fps?
            while (m_fCurrentGameTime < totalTime)
            {
                //itterate quickly.
                m_fCurrentGameTime += timeSlice;

                //make sure we don't pass the total
                if (m_fCurrentGameTime > totalTime)
                    m_fCurrentGameTime = totalTime;

                //process the logic
                if (!ProcessGameLogic())
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns m_fBingoDelay only after a call that produced bingos; otherwise 0, leaving the
        /// other delays to decide.
        /// </summary>
        protected virtual float GetBingoDelay(int nBallIndex)
        {
            if (m_nNumBingosForLastCall > 0)
                return m_gameConfig.m_fBingoDelay;
            return 0;
        }


        protected override bool ProcessGameLogic()
        {
            if (!base.ProcessGameLogic())
                return false;

            if (m_fNextBallCallTime <= m_fCurrentGameTime)
            {
                bool bWasMoreBalls = CallNewBall();
                if (!bWasMoreBalls)
                {
                    // Running out of balls ends the round, and returning false stops Update's
                    // slicing for this frame.
                    OnRoundEnded();
                    return false;
                }

                float delay = Mathf.Max( m_gameConfig.m_callInterval, m_powerupLogic.GetCallDelay( m_gameData.m_currentBallIndex ) );
                delay = Mathf.Max(delay, GetBingoDelay(m_gameData.m_currentBallIndex));

                m_fNextBallCallTime = m_fCurrentGameTime + delay;
            }

            return true;
        }

	}

}
