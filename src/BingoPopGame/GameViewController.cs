/*
 * Connects the game controller to the visible game view. OnGameCreated must run first, because it
 * stores the controllers, builds the cards and sets up the top bar, the particle streams and the
 * jackpot view. After that, game events are passed on to the card area, the top bar and the side
 * panel. The round-end path reveals near bingos once and offers extra calls based on that count.
 * Player actions such as cell taps, purchases and pausing are sent back to the game controller.
 */
using Velrilix.Library.Animation;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.Audio;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class GameViewController : CasualViewController
	{
        public CardLayoutController CardArea;

		public SidePanelController m_sidePanelController;

		public TopBarController m_topBarController;
		public GameObject m_RightPanel;

		public ParticleGameViewController m_ParticleStreamController;
        public CountdownView m_countdownView;
        public JackpotGameViewController m_jackpotViewController;

        private GameController m_gameController;
	    private GameSceneController m_gameSceneController;
		public void QuitGame()
		{
		    m_gameSceneController.QuitGame();
		}

	    /// <summary>
	    /// Ensures the near-bingo presentation and count are computed only once per game.
	    /// </summary>
	    private bool m_bNearBingosShown;
	    private bool m_bExtraCallsOfferShown;
        private int m_TotalNearBingos;

        public void OnTreasureChestClicked()
        {
            CardArea.OnTreasureChestClicked();
        }

		public void OnGameCreated(List<CardData> cards, GameController gameController, GameSceneController gameSceneController)
		{
            m_gameSceneController = gameSceneController;
            m_gameController = gameController;

		    CardArea.CreateCards(cards, this, m_ParticleStreamController, OnCellClicked, m_gameController.m_gameConfig, m_sidePanelController);

			m_topBarController.Configure(this, gameController.m_gameConfig);
            m_ParticleStreamController.Configure(m_topBarController.m_TreasureChest, m_topBarController.m_powerupView.gameObject, m_topBarController.RewardParticlesTriggered );
		    m_countdownView.gameObject.SetActive(true);

            // The jackpot view is initialised only when the BingoPop app object exists. Otherwise
            // it is hidden.
            if (m_jackpotViewController != null)
            {
                if (BingoPop.Get() != null)
                {
                    m_jackpotViewController.Initialize(m_gameController.m_gameConfig);
                }
                else
                {
                    m_jackpotViewController.gameObject.SetActive(false);
                }
            }
		}

        public void PurchaseExtraCalls()
        {
            m_gameController.PurchaseExtraCalls();
        }

	    /// <summary>
	    /// The side panel hears about both outcomes. Cards stop their near-bingo loop and the calls
	    /// panel returns only on a successful purchase.
	    /// </summary>
	    public void OnExtraCallsPurchased(bool bWasPurchased, int numberPurchased)
	    {
            m_sidePanelController.OnExtraCallsPurchased(bWasPurchased);
            if (bWasPurchased)
            {
                CardArea.OnMoreCallsTriggered();
                m_topBarController.ReintroduceCallsPanel(numberPurchased);
            }
	    }

	    /// <summary>
	    /// Passes column first, then row, then card index, matching OnCellTouched's parameter
	    /// order. Touches are logged and dropped before OnGameCreated has run.
	    /// </summary>
	    public void OnCellClicked(CardView card, CardCellView cellView)
	    {
            if (m_gameController != null)
            {
                var column = cellView.m_column;
                var row = cellView.m_row;
                var card_index = card.m_cardIndex;

                m_gameController.OnCellTouched(column, row, card_index);
            }
            else
            {
                 Debug.Log("No game controller present to handle touch events");
            }
        }

		public void OnPowerupChanged(PowerupData powerupData)
		{
			if (m_topBarController != null)
			{
				m_topBarController.OnPowerupChanged(powerupData);
			}
		}

		/// <summary>
		/// Each ball is sent to the top bar and to the cards in list order. The caller voice plays
		/// only when the BingoPop app object is present.
		/// </summary>
		public void OnBallCalled(IList<BallData> ballData, IList<BallData> nextBallData)
		{
			foreach (BallData ball in ballData)
			{
                m_topBarController.OnBallCalled( ball );
			    CardArea.OnBallCalled(ball);

	            if (BingoPop.Get() != null)
	            {
	                m_gameController.m_gameConfig.StageData.PlayCallerSoundForBall(ball.m_column, ball.m_callNumber);
	            }
            }
		}

		public void OnCellStateChanged(CardCellData cellData) 
		{
            CardArea.OnCellStateChanged(cellData);
		}

        /// <summary>
        /// The jackpot flash starts only for cards configured as jackpot cards. It needs exactly
        /// four bingos, so a fifth bingo does not restart it.
        /// </summary>
        public void OnCardStateChanged(CardData cardData)
        {
            CardArea.OnCardStateChanged(cardData);
            if (m_gameController.m_gameConfig.GetCardIndexesOfJackpotCards().Contains(cardData.m_cardIndex))
            {
                if (cardData.GetBingoCount() == 4)
                {
                    BPCardData jackpotCardData = cardData as BPCardData;
                    if (jackpotCardData != null)
                    {
                        if (m_jackpotViewController != null)
                        {
                            m_jackpotViewController.StartJackpotFlash(jackpotCardData);
                        }
                    }
                }
            }
        }

        public void OnPlayerBingosChanged(BPGameSummaryData summaryData)
        {
            CardArea.OnPlayerBingosChanged(summaryData);
        }

        public void OnWinnersChanged(WinnerData winner)
        {
            m_topBarController.OnWinnersChanged(winner);
            CardArea.OnWinnersChanged(winner);
        }

        /// <summary>
        /// A non-negative time updates the countdown. A negative time means the round has begun:
        /// the start sound plays and the countdown is hidden.
        /// </summary>
        public void OnRoundStarting(float timeUntilStart)
        {
            if (timeUntilStart >= 0)
            {
                m_countdownView.SetValue(timeUntilStart);
            }
            else
            {
                if (BingoPop.Get() != null)
                {
                    BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnGameStart);
                }
                m_countdownView.gameObject.SetActive(false);
            }
        }
		
		public void OnRoundEnded(float timeLeft, bool showExtraCalls)
		{
            var config = m_gameController.m_gameConfig;

		    m_topBarController.OnRoundEnded(timeLeft);

			if (showExtraCalls)
			{
				// ShowNearBingos must come first, because it fills m_TotalNearBingos, which the
				// extra-calls offer then uses.
				ShowNearBingos();
                m_sidePanelController.UpdateExtraCalls(config.m_availableExtraCalls, m_TotalNearBingos, config.m_extraCallCherryCost, config.m_extraCallStoreItem, config.m_extraCallsByIAP);
			}
		}

        public void ShowNearBingos()
        {
            if (m_bNearBingosShown == true)
            {
                return;
            }
            m_bNearBingosShown = true;
            m_TotalNearBingos = m_gameController.GetNearBingoCount();
            CardArea.OnMoreCallsPresented();
        }

        public void TransitionViewsIn()
        {
            m_topBarController.TransitionIn();
            CardArea.TransitionIn();
            m_RightPanel.GetComponent<TransitionView>().TransitionIn(true);
        }

        public void TransitionViewsOut()
        {
            m_topBarController.TransitionOut();
            CardArea.TransitionOut();
            m_RightPanel.GetComponent<TransitionView>().TransitionOut();
        }

        public void PauseGameCountdown()
        {
            m_gameController.PauseGameCountdown();
        }

        public void ResumeGameCountdown()
        {
            m_gameController.ResumeGameCountdown();
        }
	}
}
