using System.Collections.Generic;
using Bingo.ReferenceData;
using System;

namespace BingoPopGame
{

    #region CardGeneratorClasses

    public abstract class CardGenerator
    {
        public int cardCount = 1;
        public int columnCount = 5;
        public int rowCount = 5;

        public int maxBingos;

        public bool bEnableAutoDaub;

        public bool jackpotCard;

        public DauberStyle dauberStyle = new DauberStyle(string.Empty, null, string.Empty);

        public abstract void ConfigureCards(GameLogicConfig gameConfig, Action<CardData> onCardStateChanged, Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData);

        protected abstract List<BallData> ConfigureBalls(GameLogicConfig gameConfig, List<CardData> bingoCards = null);
    }

    /*
    * Represents a single ball that the game is handling.
    */
    public class BallData
    {
        //The column that the ball belongs to.
        public int m_column;

        //The integer for the number on the ball.
        public int m_callNumber;

        //The index of this ball in the game.
        public int m_callIndex;

        /**
        * Constructs a new BallData.
        * @param int callNumber - The number on the ball.
        * @param int columnCount - The number of columns that the ball is in.
        */
        public BallData(int callNumber, int callIndex, int columnCount)
        {
            m_callNumber    = callNumber;
            m_callIndex     = callIndex;

            // Must use the same split as GenerateRandomCardNumbers so a ball maps to the column
            // holding its number. With 75 balls and 5 columns, ball 16 gives floor(15/15) = column
            // 1.
            int CellCountInColumn = GameData.MaxBallCallCount / columnCount;

            m_column        = UnityEngine.Mathf.FloorToInt((float)(callNumber - 1) / (float)CellCountInColumn);
        }
    }

    #endregion
}
