/*
 * Holds per-round state for the bingo game on top of GameData: the extra calls left, seeded from
 * the logic config, and the list of winners. CreateCard picks a card generator, ReportWinner
 * stores a winner and counts a round bingo, and RecordNewBingo forwards a card's bingo count to
 * BPGameSummaryData.
 */
using BingoPopGame;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	public class BPGameData : GameData
	{
		public int m_availableExtraCalls;

		public List<WinnerData> m_winners = new List<WinnerData>();
        public BPGameData(BPGameLogicConfig logicData, BPGameSummaryData gameSummaryData)
            : base(logicData, gameSummaryData)
        {
            m_availableExtraCalls = logicData.m_availableExtraCalls;
        }

        public override ICardGenerator CreateCard()
        {
            BPGameLogicConfig bpLogicConfig = m_logicData as BPGameLogicConfig;

            // Rigged numbers force the standard generator even when the RNG feature is enabled.
            // For example, RNG on plus rigging yields BPStandardCardGenerator.
            bool shouldRigGameCards = bpLogicConfig.m_riggedGameData != null && bpLogicConfig.m_riggedGameData.ShouldRigNumbers();

            //When we are debugging, we will use the non-rng features
            if (bpLogicConfig.m_rngFeatureEnabled && !shouldRigGameCards)
            {
                return new BPRNGCardGenerator();
            }
            else
            {
                return new BPStandardCardGenerator();
            }
        }

		public void ReportWinner(WinnerData winnerData)
		{
			m_winners.Add(winnerData);
			m_totalRoundBingos += 1;
		}

		public void RecordNewBingo(CardData cardData, bool fromExtraCalls)
		{
			var summaryData = m_gameSummaryData as BPGameSummaryData;
			if (summaryData != null) 
			{
				summaryData.UpdateTotalBingos(cardData.m_cardIndex, cardData.m_validBingos.Count, fromExtraCalls);
			}
		}
	}
}
