/*
 * Routes game events from the GameController to the GameView. OnGameCreated stores the controller
 * and audio references, sets the view up and shows it. Every other handler passes its arguments
 * straight to the matching GameView method, and drops the event when m_gameView is unassigned. The
 * menu handlers only log or do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
    public class GameViewController : CasualViewController
    {
        /// <summary>
        /// Assigned in OnGameCreated and null before that. Subclasses read the game config and
        /// summary data through it.
        /// </summary>
        protected GameController m_gameController;
        protected VelrilixSoundController m_audioController;

        public GameView m_gameView;

        public override void Initialize(CasualSceneController parentController)
        {
            base.Initialize(parentController);
        }

        public virtual void OnGameCreated(List<CardData> cards, GameController cntrl, GameSceneController sceneCntrl, VelrilixSoundController audioCntrl)
        {
            m_gameController = cntrl;

            m_audioController = audioCntrl;

            // The controller and audio references are kept even when no view is assigned, so
            // subclasses can still use them.
            if (null != m_gameView)
            {
                m_gameView.Setup(cards, cntrl, audioCntrl);
                // This is the only place the view is shown. Hiding is left to GameView's round-end
                // timeout.
                m_gameView.Show();
            }
        }


        public virtual void OnRoundStarting(float timeUntilStart)
        {
            if (null != m_gameView)
            {
                m_gameView.OnRoundStarting(timeUntilStart);
            }
        }

        /// <summary>
        /// This controller changes no state at round end; the view schedules its own hide.
        /// </summary>
        public virtual void OnRoundEnded(float timeUntilQuit)
        {
            if (null != m_gameView)
            {
                m_gameView.OnRoundEnded(timeUntilQuit);
            }
        }

        public virtual void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
        {
            if (null != m_gameView)
            {
                m_gameView.OnBallCalled(ballData, nextBallData);
            }
        }

        public virtual void OnCellStateChanged(CardCellData cellData)
        {
            if (null != m_gameView)
            {
                m_gameView.OnCellStateChanged(cellData);
            }
        }

        public virtual void OnCardStateChanged(CardData cardData)
        {
            if (null != m_gameView)
            {
                m_gameView.OnCardStateChanged(cardData);
            }
        }

        public virtual void OnCellRewardAdded(CardCellData cellData)
        {
            if (null != m_gameView)
            {
                m_gameView.OnCellRewardAdded(cellData);
            }
        }

        public virtual void OnPowerupsRolled(List<PowerupData> powerups)
        {
            if (null != m_gameView)
            {
                m_gameView.OnPowerupsRolled(powerups);
            }
        }

        public virtual void OnPowerupActivated(PowerupData powerup)
        {
            if (null != m_gameView)
            {
                m_gameView.OnPowerupActivated(powerup);
            }
        }

        public virtual void OnPowerupLevelChanged(PowerupData powerup)
        {
            if (null != m_gameView)
            {
                m_gameView.OnPowerupLevelChanged(powerup);
            }
        }

        /// <summary>
        /// The counts are forwarded, but GameView's own handler ignores them, so a GameView
        /// subclass is needed to display them.
        /// </summary>
        public virtual void OnBingosChanged(int nNumBingos, int nCurrentWin)
        {
            if (null != m_gameView)
            {
                m_gameView.OnBingosChanged(nNumBingos, nCurrentWin);
            }
        }

        /// <summary>
        /// Resume does nothing, and settings, help and exit below only log the click, so any real
        /// menu handling comes from subclasses.
        /// </summary>
        public virtual void OnMenuResume()
        {

        }

        public virtual void OnMenuSettings()
        {
            Debug.Log("Clicked on Settings Menu");
        }

        public virtual void OnMenuHelp()
        {
            Debug.Log("Clicked on Help Menu");
        }

        public virtual void OnMenuExit()
        {
            Debug.Log("Clicked on Exit Menu");
        }
    }
}
