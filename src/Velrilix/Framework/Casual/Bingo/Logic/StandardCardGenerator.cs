/*
 * Sets up a standard game: m_totalCards cards created without supplied cell numbers, plus a ball
 * list of MaxBallCallCount entries. Each BallData takes the number at position i of the list
 * ListHelper.RandomRange(1, MaxBallCallCount + 1) returns, with i as its index. No numbers are
 * planned around winning lines, and the configured column count is not used for the balls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo.Models;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class StandardCardGenerator : CardGenerator
    {
        public StandardCardGenerator() : base()
        {

        }

        public override void ConfigureCards(GameLogicConfig gameConfig, Action<CardData> onCardStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData)
        {
            m_gameConfig = gameConfig;

            //Create CardData
            cardData = new List<CardData>();

            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                cardData.Add(new CardData(m_gameConfig.m_columns, m_gameConfig.m_rows, i, m_gameConfig.m_maxBingosPerCard, m_gameConfig.UseAutoDaub(), onCellStateChanged, onCellRewardAdded, onCardStateChanged));
            }

            ballData = ConfigureBalls();
        }

        protected override List<BallData> ConfigureBalls()
        {
            List<BallData> returnList = new List<BallData>();
            List<int> l = ListHelper.RandomRange(1, GameData.MaxBallCallCount + 1);
            for (int i = 0; i < GameData.MaxBallCallCount; i++)
            {
                returnList.Add(new BallData(l[i], i, 5));       // The 5 on the end is for the standard 5x5 bingo game
            }

            return returnList;
        }
    }
}
