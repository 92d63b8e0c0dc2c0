/*
 * Sets up a round's cards and ball sequence without supplying card numbers. ConfigureCards stores
 * the config and creates one BPCardData per card with its jackpot flag. ConfigureBalls then builds
 * the ball list from rigged-game data or from random numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
	public class BPStandardCardGenerator : ICardGenerator
	{
		public BPStandardCardGenerator() {}

		public GameLogicConfig m_gameConfig {get; set;}

		public void ConfigureCards(GameLogicConfig gameConfig, System.Action<CardData> onCardStateChanged, 
			System.Action<CardCellData> onCellRewardAdded, System.Action<CardCellData, bool> onCellStateChanged, 
			out List<BallData> ballData, out List<CardData> cardData)
		{
			// This is stored first because ConfigureBalls reads m_totalBalls from this property.
			m_gameConfig = gameConfig;
			BPGameLogicConfig bpConfig = m_gameConfig as BPGameLogicConfig;

			List<int> jackpotCards = new List<int>();
			if (bpConfig == null)
			{
				Debug.LogError("Non BPGameLogic passed into BPStandardCardGenerator. Jackpot cards and rigged games disabled.");
			}
			else
			{
				jackpotCards = bpConfig.GetCardIndexesOfJackpotCards();
			}

			// setup cards
			cardData = new List<CardData>();
			for (int i= 0; i < gameConfig.m_totalCards; i++)
			{
				bool jackpotCard = jackpotCards.Contains(i);
				// Numbers are passed as null here, unlike the RNG generator, which supplies them.
				cardData.Add(new BPCardData(gameConfig.m_columns, gameConfig.m_rows, i,
					gameConfig.m_maxBingosPerCard, gameConfig.UseAutoDaub(), jackpotCard,
					onCellStateChanged, onCardStateChanged, null, null));
			}

			ballData = ConfigureBalls(bpConfig, cardData);
		}

		protected List<BallData> ConfigureBalls(BPGameLogicConfig bpConfig, List<CardData> bingoCards)
		{
			List<BallData> ballData = new List<BallData>();
			// Rigging is used only when the config is a BPGameLogicConfig, has rigged data, and
			// that data says to rig; otherwise the balls are random.
			if (bpConfig != null && bpConfig.m_riggedGameData != null && bpConfig.m_riggedGameData.ShouldRigNumbers())
			{
				ballData = BingoPop.Get().riggedGames.GetRiggedBingoNumbers(bpConfig.m_riggedGameData, bingoCards, m_gameConfig.m_totalBalls);
			}
			else
			{
				int[] randomNumbers = ArrayHelper.RandomRange(1, GameData.MaxBallCallCount+1);
				// Each ball takes its value from the random array and its call order from i.
				for (int i = 0; i < GameData.MaxBallCallCount; i++)
				{
					ballData.Add(new BallData(randomNumbers[i], i, 5));
				}
			}

			return ballData;
		}
	}
}
