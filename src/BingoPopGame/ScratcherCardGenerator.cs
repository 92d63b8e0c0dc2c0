/*
 * Creates the ball list and scratcher cards for a round. ConfigureCards stores the config first,
 * because ConfigureBalls reads its column count. It then returns one ball for each number from 1
 * to GameData.MaxBallCallCount and one CardDataScratchers per configured card, indexed from 0,
 * with the state callbacks passed through.
 */
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
    public class ScratcherCardGenerator : ICardGenerator
    {
        public GameLogicConfig m_gameConfig { get; set; }
        
        public void ConfigureCards(GameLogicConfig gameConfig, System.Action<CardData> onCardStateChanged, System.Action<CardCellData> onCellRewardAdded, System.Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData)
        {
            m_gameConfig = gameConfig;
            
            ballData = ConfigureBalls();
            cardData = new List<CardData>();

            for (int i = 0; i < gameConfig.m_totalCards; i++)
            {
                // Every card gets the same settings and callbacks; only the index i differs.
                cardData.Add(new CardDataScratchers(gameConfig.m_columns, gameConfig.m_rows, i, gameConfig.m_maxBingosPerCard, gameConfig.UseAutoDaub(), false, onCellStateChanged, onCardStateChanged));
            }
        }

        protected List<BallData> ConfigureBalls()
        {
            var ballDatas = new List<BallData>();

            for (int i = 1; i <= GameData.MaxBallCallCount; i++)
            {
                ballDatas.Add(new BallData(i, i, m_gameConfig.m_columns) );
            }
            
            return ballDatas;
        }
    }
}
