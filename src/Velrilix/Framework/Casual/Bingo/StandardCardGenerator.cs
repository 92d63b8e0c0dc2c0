/*
 * Builds plain bingo cards and a ball sequence. ConfigureCards stores the config and creates
 * m_totalCards cards, indexed from 0, through the overridable CreateCard with the caller's
 * callbacks. It then fills ballData from ConfigureBalls. Each CardData is created with its last
 * two constructor arguments set to null.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{
    public class StandardCardGenerator : ICardGenerator
    {
        public StandardCardGenerator()
        {
        }

        /// <summary>
        /// Set by ConfigureCards before any card is created, since CreateCard and ConfigureBalls
        /// read from it.
        /// </summary>
        public GameLogicConfig m_gameConfig { get; set; }

        public virtual void ConfigureCards(GameLogicConfig gameConfig, Action<CardData> onCardStateChanged, Action<CardCellData> onCellRewardAdded
                                   , Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData)
        {
            m_gameConfig = gameConfig;
            cardData = new List<CardData>();
            for (int i = 0; i < m_gameConfig.m_totalCards; ++i)
            {
                cardData.Add(CreateCard(i, onCardStateChanged, onCellRewardAdded, onCellStateChanged));
            }
            ballData = ConfigureBalls();
        }

        protected virtual CardData CreateCard(int index, Action<CardData> onCardStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardCellData, bool> onCellStateChanged)
        {
            CardData card = new CardData(m_gameConfig.m_columns, m_gameConfig.m_rows, index
                                         , m_gameConfig.m_maxBingosPerCard, m_gameConfig.UseAutoDaub(), onCellStateChanged, onCellRewardAdded,
                                         onCardStateChanged, null, null);
            return card;
        }

        /// <summary>
        /// Setups the balls.
        /// </summary>
        /// <returns>The balls.</returns>
        protected List<BallData> ConfigureBalls()
        {
            List<BallData> ballsConfigured = new List<BallData>();
            // Wraps each entry of the list returned by ListHelper.RandomRange(1, MaxBallCallCount
            // + 1) as a BallData with its call index i and a fixed 5. The list must hold at least
            // MaxBallCallCount entries.
            List<int> balls = ListHelper.RandomRange(1, GameData.MaxBallCallCount + 1);
            for (int i = 0; i < GameData.MaxBallCallCount; i++)
            {
                ballsConfigured.Add(new BallData(balls[i], i, 5));
            }
            return ballsConfigured;
        }
    }
}
