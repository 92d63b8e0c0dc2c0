/*
 * Drives a bingo round on a fixed internal clock. Update splits each frame's time into
 * 0.008-second steps and runs ProcessGameLogic once per step; each step calls a ball when the next
 * call time is reached and lets the bot controller check for winners. Configure sets the first
 * call time and builds the bot controller, OnGameStarted replaces that time with the initial
 * interval, and AddWinner adds medal rewards for the local player.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Library.Animation;
using Object = UnityEngine.Object;

namespace BingoPopGame
{
    public class GameLogicBingo : BPGameLogic
    {
        float m_currentGameTime;
        BingoCallbackData m_callbacks;
        /// <summary>
        /// Game time at which the next ball is due; MaxValue means no call happens until Configure
        /// or OnGameStarted sets it.
        /// </summary>
        float m_nextBallCallTime = float.MaxValue;
        
        public GameLogicBingo() : base()
        {

        }

        public float GetGameTime()
        {
            return m_currentGameTime;
        }

        public override void Configure(BPGameLogicConfig logicData, BPGameSummaryData gameSummaryData)
        {
            m_nextBallCallTime = logicData.m_callInterval;
            m_gameData = new BPGameData(logicData, gameSummaryData);
            base.Configure(logicData, gameSummaryData);

            // Keeps the interval between later calls at 0.3 seconds or more; the first call time
            // above is taken before this clamp.
            if (m_gameConfig.m_callInterval < 0.3f)
            {
                m_gameConfig.m_callInterval = 0.3f; 
            }

            m_robotController = new GameBotController(this, logicData.m_botTimingData, logicData.m_callInterval);
        }

        public override void OnGameStarted()
        {
            m_nextBallCallTime = m_gameConfig.m_InitialCallInterval;

            base.OnGameStarted();

            //  add free cell if needed
            if (m_gameConfig.m_bFreeCenterDaub)
            {
                foreach (BPCardData card in m_gameData.m_bingoCards)
                {
                    // Adds a free daub at index (2, 2) on each card.
                    card.AddFreeDaub(2, 2, true);
                }
            }
        }
        
        public override void AddWinner(WinnerData winner, bool firstBingo)
        {
            base.AddWinner(winner, firstBingo);

            bool gotFreeCalls = m_gameSummaryData.m_extraCallsPurchased;

            List<BPCardCellReward> rewards = null;

            // Medals go only to the local player, never in a resumed game or when no BingoPop
            // instance exists; ranks outside 1 to 3 get nothing.
            if (winner.m_isLocalPlayer && !m_gameConfig.isResumedGame && BingoPop.Get() != null)
            {
                switch (winner.m_rank)
                {
                    case 1:
                        rewards = m_gameConfig.GetBingoMedalReward(EBPRewardType.BingoMedal1);
                        break;
                    case 2:
                        rewards = m_gameConfig.GetBingoMedalReward(EBPRewardType.BingoMedal2);
                        break;
                    case 3:
                        rewards = m_gameConfig.GetBingoMedalReward(EBPRewardType.BingoMedal3);
                        break;
                    default:
                        break;
                }

                if (rewards != null)
                {
                    m_gameSummaryData.AddRewards(rewards, gotFreeCalls);
                }
            }
        }

        public override bool Update(float deltaTime)
        {
            if (!base.Update(deltaTime))
            {
                return false;
            }

            float targetTime = m_currentGameTime + deltaTime;

            float increment = 0.008f;

            // For a deltaTime of 0.02 starting at 0, steps land near 0.008 and 0.016 and then
            // clamp to 0.02, giving three logic passes.
            while (m_currentGameTime < targetTime)
            {
                m_currentGameTime += increment;

                if (m_currentGameTime > targetTime)
                {
                    m_currentGameTime = targetTime;
                }

                if (ProcessGameLogic() == false)
                {
                    // A false pass stops stepping for this frame, with the clock left at that
                    // step.
                    break;
                }
            }

            return true;
        }

        protected override bool ProcessGameLogic()
        {
            if (!base.ProcessGameLogic())
            {
                return false;
            }

            if (m_nextBallCallTime <= m_currentGameTime)
            {
                bool result = CallNewBall();

                if (result == false)
                {
                    OnRoundEnded();
                    return false;
                }

                // The next call counts from the step that made this call: with a 0.3 interval, a
                // call at 1.004 is followed near 1.304.
                m_nextBallCallTime = m_currentGameTime + m_gameConfig.m_callInterval;
            }

            m_robotController.CheckForWinners(m_currentGameTime);

            return true;
        }
    }
}
