/*
 * Drives a bingo round on a clock. Each Update advances game time in fixed 0.008-second steps up
 * to the frame's delta, and every step runs ProcessGameLogic, which calls a ball once the clock
 * reaches the scheduled time. Each call schedules the next one at least m_callInterval later, or
 * later still if the powerup delay is longer. When no ball is left, the round ends and stepping
 * stops. Configure must run first to set the first call time.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Bingo.Models;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class TimedBingoLogic : GameLogic
    {
        #region Variables
        private float m_fNextBallCallTime;

        private float m_fCurrentGameTime;


        #endregion

        #region Logic

        public TimedBingoLogic() : base()
        {
            
        }

        public override void Configure(GameLogicConfig config, GameSummaryData gameSummaryData)
        {
            base.Configure(config, gameSummaryData);

            m_fNextBallCallTime = config.m_callInterval;

            m_fCurrentGameTime = 0;
        }

        public override bool Update(float deltaTime)
        {
            if (!base.Update(deltaTime))
                return false;

            float fEndTime = m_fCurrentGameTime + deltaTime;

            float fSimulationSpeed = 0.008f; //- In Seconds

            while (m_fCurrentGameTime < fEndTime)
            {
                //Iterate game!

                m_fCurrentGameTime += fSimulationSpeed;
                // The last step is clamped to the frame's end; a delta of 0.02 runs steps at
                // 0.008, 0.016 and 0.02.
                if (m_fCurrentGameTime > fEndTime)
                    m_fCurrentGameTime = fEndTime;

                //- Do Logic - 
                if (!ProcessGameLogic())
                    break;

            }

            return true;
        }

        protected override bool ProcessGameLogic()
        {
            if (!base.ProcessGameLogic())
                return false;

            if (m_fNextBallCallTime <= m_fCurrentGameTime)
            {

                if (!CallNewBall())
                {
                    //- No More Balls! - 

                    OnRoundEnded();

                    return false;
                }

                m_fNextBallCallTime = m_fCurrentGameTime + Mathf.Max(m_gameConfig.m_callInterval, m_powerupLogic.GetCallDelay(m_gameData.m_currentBallIndex));
            }

            return true;
        }

        #endregion
    }
}
