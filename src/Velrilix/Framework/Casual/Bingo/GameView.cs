/*
 * The top-level game screen, which fans controller events out to three optional children: the call
 * ball, the card area and the powerup meter. Each child is null-checked, so a scene may leave any
 * of them unassigned. Setup gives each child its part of the game configuration. It also clears
 * the flag that limits OnRoundEnded to one hide timeout per setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
    public class GameView : CasualView
    {
        public CallBallView m_CallBall;
        public CardAreaView m_Cards;
        public PowerUpMeterView m_PowerupMeterView;

        private bool m_bTimeoutSet;

        public virtual void Setup(List<CardData> cards, GameController cntrl, VelrilixSoundController audio)
        {
            if (null != m_CallBall)
            {
                // The call-ball countdown starts from the configured total ball count.
                m_CallBall.Setup(cntrl.m_gameConfig.m_totalBalls);
            }
            if (m_Cards != null)
            {
                m_Cards.Setup(cards, cntrl.m_gameConfig.m_callInterval, cntrl, audio);
            }

            if (null != m_PowerupMeterView)
            {
                // The meter receives the controller's powerup interval and the number of powerups
                // the config lists.
                m_PowerupMeterView.Setup(cntrl.GetPowerupInterval(), cntrl.m_gameConfig.GetPowerups().Count, audio);
            }

            m_bTimeoutSet = false;
        }

        public virtual void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
        {
            // A null or empty batch is rejected before any child is touched, so neither the cards
            // nor the call ball see it.
            if (ballData == null || ballData.Count == 0)
            {
                Debug.LogError("Invalid ball data");
                return;
            }

            if (null != m_Cards)
            {
                // The card area gets the raw batch, including nextBallData. The call ball only
                // gets a converted copy of the current balls.
                m_Cards.OnBallCalled(ballData, nextBallData);
            }

            if (null != m_CallBall)
            {
                List<CallBallView.CallBallData> views = new List<CallBallView.CallBallData>();

                for (int i = 0; i < ballData.Count; ++i)
                {
                    // Null entries are logged and dropped here, so the call ball may receive fewer
                    // records than the card area did.
                    if (ballData[i] == null)
                    {
                        Debug.LogError("Invalid ball data");
                        continue;
                    }

                    // m_callIndex becomes the call ball's callCount, which its countdown subtracts
                    // from the total.
                    views.Add(new CallBallView.CallBallData(ballData[i].m_column, ballData[i].m_callNumber,
                        ballData[i].m_callIndex));
                }
                m_CallBall.OnBallCalled(views);
            }
        }

        public virtual void OnCellStateChanged(CardCellData cellData)
        {
            if (null != m_Cards)
            {
                m_Cards.OnCellStateChanged(cellData);
            }
        }

        public virtual void OnRoundEnded(float timeUntilQuit)
        {
            if (!m_bTimeoutSet)
            {
                // Hides the whole view timeUntilQuit seconds later. The flag stops repeated
                // round-end events from scheduling more hides.
                VelrilixTimer.SetTimeout(timeUntilQuit, () => Hide());

                m_bTimeoutSet = true;
            }
        }

        public virtual void OnRoundStarting(float timeUntilStart)
        {

        }

        public virtual void OnCardStateChanged(CardData cardData)
        {
            if (null != m_Cards)
            {
                m_Cards.OnCardStateChanged(cardData);
            }
        }

        public virtual void OnCellRewardAdded(CardCellData cellData)
        {
            if (null != m_Cards)
            {
                m_Cards.OnCellRewardAdded(cellData);
            }
        }

        public virtual void OnPowerupLevelChanged(PowerupData powerup)
        {
            if (null != m_PowerupMeterView)
            {
                m_PowerupMeterView.OnPowerupLevelChanged(powerup);
            }
        }

        /// <summary>
        /// Rolled powerups reach no child here, unlike activation and level changes. Only a
        /// subclass override reacts to them.
        /// </summary>
        public virtual void OnPowerupsRolled(List<PowerupData> powerups)
        {
        }

        public virtual void OnPowerupActivated(PowerupData powerup)
        {
            if (null != m_PowerupMeterView)
            {
                m_PowerupMeterView.OnPowerupActivated(powerup);
            }
        }

        /// <summary>
        /// Bingo changes are not shown by the base view, so a subclass must override this to
        /// display the count or the win.
        /// </summary>
        public virtual void OnBingosChanged(int nNumBingos, int nCurrentWin)
        {

        }
    }
}
