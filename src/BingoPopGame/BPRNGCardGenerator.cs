/*
 * Builds the game's cards when numbers come from the RNG generator. CreateCards asks the base
 * class for each card's cell numbers and wraps them in BPCardData, flagging the cards the config
 * marks as jackpot cards.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework.Casual;

namespace BingoPopGame
{
	public class BPRNGCardGenerator : RNGCardGenerator
	{
		
		public BPRNGCardGenerator() : base()
		{
		}

		protected override void CreateCards(List<CardData> cardData, List<BaseRNGCardGenerator.CardInfo> cardInfos, 
			List<List<KeyValuePair<int, int>>> calledNumbers, List<List<int>> uncalledNumbers, List<List<int>> columnIndexMin, 
			Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount, 
			Dictionary<int, int> powerupNums, List<int> originalBingoPatterns,
			System.Action<CardData> onCardStateChanged, System.Action<CardCellData> onCellRewardAdded, System.Action<CardCellData, bool> onCellStateChanged)
		{
			List<int> jackpotCards = new List<int>();
			BPGameLogicConfig bpConfig = m_gameConfig as BPGameLogicConfig;
			// Without a BPGameLogicConfig the jackpot list stays empty, so no card is flagged, and
			// generation still goes on.
			if (bpConfig == null)
			{
				Debug.LogError("Non BPGameLogic passed into BPRNGCardGenerator. Jackpot cards disabled.");
			}
			else
			{
				jackpotCards = bpConfig.GetCardIndexesOfJackpotCards();
			}

			// cardInfos must hold at least m_totalCards entries, since it is indexed by card
			// number.
			for (int i = 0; i < m_gameConfig.m_totalCards; i++)
			{
				int[,] numbers = GetCellNumbers(cardInfos[i], calledNumbers, uncalledNumbers, i, columnIndexMin, daubCount, bingoDaubCount, powerupNums, originalBingoPatterns);
				bool jackpotCard = jackpotCards.Contains(i);
				cardData.Add(new BPCardData(m_gameConfig.m_columns, m_gameConfig.m_rows, i, m_gameConfig.m_maxBingosPerCard, m_gameConfig.UseAutoDaub(), 
					jackpotCard, onCellStateChanged, onCardStateChanged, numbers, null));
			}
		}
	}
}
