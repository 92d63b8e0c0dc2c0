/*
 * Relays game-logic events to a GameView. OnGameCreated stores the game controller and sound
 * controller, then hands the cards to the view and shows it. Each later event handler forwards its
 * arguments to the view only when m_gameView is assigned, so a controller with no view ignores
 * events instead of failing. Menu handlers only log or do nothing, and GetTestConfig returns null;
 * all are virtual so subclasses can replace them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.Bingo.Logic;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo.Game
{
    public class GameViewController : CasualViewController
    {
        /// <summary>
        /// Both stay null until OnGameCreated assigns them; nothing in this class reads them back.
        /// </summary>
        protected GameController m_gameController;
        protected VelrilixSoundController m_audioController;


        /// <summary>
        /// The user interface for this game
        /// </summary>
        public GameView m_gameView;
        
        public GameViewController()
        {

        }


        public override void Initialize(CasualSceneController parentController)
        {
			base.Initialize(parentController);
        }

        /// <summary>
        /// Called when the controller has finished building the cards.
        /// </summary>
        /// <param name="cards">All of the cards that were created.</param>
        public virtual void OnGameCreated(IList<CardData> cards, GameController cntrl, GameSceneController sceneCntrl, VelrilixSoundController audioCntrl)
        {   
            m_gameController = cntrl;
            m_audioController = audioCntrl;

			// The view is a public field that may be left unassigned; the controllers above are
			// stored even then.
			if (null != m_gameView)
			{
				m_gameView.Setup(cards, cntrl, audioCntrl);
				m_gameView.Show();
			}
        }

		/// <summary>
		/// Returns null here; a subclass can override it to supply a fixed configuration.
		/// </summary>
		public virtual GameLogicConfig GetTestConfig()
		{
			return null;
		}

        public virtual void OnRoundStarting(float timeUntilStart)
        {
			if (null != m_gameView)
			{
				m_gameView.OnRoundStarting(timeUntilStart);
			}
        }

        public virtual void OnRoundEnded(float timeUntilQuit)
        {
			if (null != m_gameView)
			{
				m_gameView.OnRoundEnded(timeUntilQuit);
			}
        }

        public virtual void OnBallCalled(BallData ballData, BallData nextBallData)
        {   
			if (null != m_gameView)
			{
				m_gameView.OnBallCalled(ballData, nextBallData);
			}
        }

        public virtual void OnCellStateChanged( CardCellData cellData)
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
			if(null != m_gameView)
			{
				m_gameView.OnCellRewardAdded(cellData);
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
        /// Passes the bingo count and current win through unchanged, behind the same null guard as
        /// the other handlers.
        /// </summary>
        public virtual void OnBingosChanged(int nNumBingos, int nCurrentWin)
        {
			if (null != m_gameView)
			{
				m_gameView.OnBingosChanged(nNumBingos, nCurrentWin);
			}
        }

        /// <summary>
        /// Resume has no default behavior, unlike the other menu handlers, which log a message.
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
