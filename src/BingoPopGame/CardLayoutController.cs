/*
 * CreateCards must run before any event arrives. It stores the optional side panel, clones the
 * hidden card template once per card and fills BingoCards. Cell and card events find their card by
 * card index and go only to that card. Ball and more-calls events go to every card. Every forward
 * to the side panel first checks that it was given, since null is allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	/// <summary>
	/// The card area of the game and scratcher views: creates one card view per card in the card
	/// containers, and passes ball, cell, card and winner events on to the cards and the side panel.
	/// </summary>
	public class CardLayoutController : MonoBehaviour
	{
		public CardView m_cardTemplate;
		public List<Transform> m_cardContainers = new List<Transform>();
		public GameObject fastCallStatusObject;
		public bool ShowAutoDaubVisuals = true;
		public bool m_usingRightPanel;

		public List<CardView> BingoCards = new List<CardView>();

		private SidePanelController m_sidePanel;

		public void CreateCards(List<CardData> cards, GameViewController gameViewController, ParticleGameViewController particles, CardView.CellClickedCallback onCellClicked, BPGameLogicConfig config, SidePanelController sidePanel = null)
		{
			m_sidePanel = sidePanel;
			if (m_sidePanel != null)
			{
				m_sidePanel.Configure(gameViewController, config, m_usingRightPanel);
			}

			if (fastCallStatusObject != null)
			{
				// The fast-call status shows only when auto-daub visuals are enabled and the
				// config uses auto daub.
				fastCallStatusObject.SetActive(ShowAutoDaubVisuals && config.UseAutoDaub());
			}
			m_cardTemplate.gameObject.SetActive(false);

			// One delay helper covers the whole set of cards, so each card's daub delay comes from
			// its own card index, not its position in this loop.
			GameAutoDaubDelay daubDelay = new GameAutoDaubDelay(config.m_callInterval, cards.Count, config.UseAutoDaub());
			for (int i = 0; i < cards.Count; i++)
			{
				CardView cardView = Instantiate(m_cardTemplate);
				// Cards beyond the number of containers go under this object; with 3 containers
				// and 4 cards, the fourth card is parented here.
				cardView.transform.SetParent(i < m_cardContainers.Count ? m_cardContainers[i] : transform, false);
				cardView.gameObject.SetActive(true);
				// The cast needs every card to be a BPCardData; any other CardData throws an
				// InvalidCastException.
				cardView.ConfigureCard((BPCardData)cards[i], particles, onCellClicked, config, daubDelay.GetDaubDelayForIndex(cards[i].m_cardIndex), OnCellRewardsVisualized, config.m_gameDauber);
				BingoCards.Add(cardView);
			}
		}

		/// <summary>
		/// Every card gets this callback, so rewards streamed off any daubed cell reach the side
		/// panel.
		/// </summary>
		private void OnCellRewardsVisualized(List<BPCardCellReward> rewards)
		{
			if (m_sidePanel != null)
			{
				m_sidePanel.OnCellRewarded(rewards);
			}
		}

		private CardView GetCard(int cardIndex)
		{
			// Returns null when no card has the index, and callers then skip the event.
			return BingoCards.Find(card => card.m_cardIndex == cardIndex);
		}

		public void OnCellStateChanged(CardCellData cellData)
		{
			CardView card = GetCard(cellData.m_cardIndex);
			if (card == null)
			{
				return;
			}
			card.OnCellStateChanged(cellData);
			// Only a change to a non-Blank state highlights the card.
			if (cellData.m_cellState != CardCellData.CellState.Blank)
			{
				card.HighlightCard();
			}
		}

		public void OnCardStateChanged(CardData cardData)
		{
			CardView card = GetCard(cardData.m_cardIndex);
			if (card != null)
			{
				card.OnCardStateChanged(cardData);
			}
		}

		public void OnBallCalled(BallData ballData)
		{
			foreach (CardView card in BingoCards)
			{
				card.OnBallCalled(ballData);
			}
			if (m_sidePanel != null)
			{
				m_sidePanel.OnBallCalled(ballData);
			}
		}

		public void OnMoreCallsPresented()
		{
			foreach (CardView card in BingoCards)
			{
				card.HighlightPotentialBingos();
			}
		}

		public void OnMoreCallsTriggered()
		{
			foreach (CardView card in BingoCards)
			{
				card.OnMoreCallsTriggered();
			}
		}

		public void OnPlayerBingosChanged(BPGameSummaryData summaryData)
		{
			if (m_sidePanel != null)
			{
				m_sidePanel.OnPlayerBingosChanged(summaryData);
			}
		}

		public void OnWinnersChanged(WinnerData winner)
		{
			if (m_sidePanel != null)
			{
				m_sidePanel.OnWinnersChanged(winner);
			}
		}

		public void OnTreasureChestClicked()
		{
			if (m_sidePanel != null)
			{
				m_sidePanel.TreasureChestClicked();
			}
		}

		public void TransitionIn()
		{
			TransitionView transition = GetComponent<TransitionView>();
			if (transition != null)
			{
				transition.TransitionIn(true);
			}
			if (m_sidePanel != null)
			{
				m_sidePanel.TransitionIn();
			}
		}

		public void TransitionOut()
		{
			TransitionView transition = GetComponent<TransitionView>();
			if (transition != null)
			{
				transition.TransitionOut();
			}
			if (m_sidePanel != null)
			{
				m_sidePanel.TransitionOut();
			}
		}
	}
}
