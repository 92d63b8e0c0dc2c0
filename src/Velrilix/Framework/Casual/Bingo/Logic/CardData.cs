/*
 * Models one bingo card as a grid of CardCellData held column-first, m_cells[column][row], and
 * exposes it to BingoValidator through IBingoValidatorInterface, whose methods take row before
 * column. The constructor fills the grid from supplied numbers or from a shuffled number range per
 * column. Each cell reports state changes to this card's OnCellStateChanged, which forwards them
 * to the owner's callback, while reward notices go straight to the owner. Called balls reach only
 * the cells in the ball's column. Validation results come back through UpdateBingoCount, which
 * daubs the pattern cells and stores the bingos; once m_maxBingos is reached the card is locked
 * and ignores balls and DaubCard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class CardData : IBingoValidatorInterface
    {
        /// <summary>
        /// The outer list is columns and the inner list is rows; every accessor here indexes column
        /// first.
        /// </summary>
        public List<List<CardCellData>> m_cells = new List<List<CardCellData>>();
        /// <summary>
        /// Kept from the constructor; GetColumnCount reads m_cells.Count instead.
        /// </summary>
        public int m_columnCount;
        public int m_cardIndex = -1;


        /// <summary>
        /// Replaced wholesale by UpdateBingoCount; its count against m_maxBingos decides whether
        /// the card is locked.
        /// </summary>
        public List<BingoData> m_validBingos = new List<BingoData>();
        public List<BingoData> m_nearBingos = new List<BingoData>();

        /// <summary>
        /// The constructor overwrites this default.
        /// </summary>
        public int m_maxBingos = 4;


        // cell changed state callback
        private Action<CardCellData, bool> m_onCellStateChanged;
        private Action<CardCellData> m_onCellRewardAdded;
        private Action<CardData> m_onCardStateChanged;

        public int m_specialObjectsCollected;

        public CardData(int columnCount, int rowCount, int cardIndex, int maxBingos, 
            bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardData> onCardStateChanged, 
            int[,] cellNums = null)
        {
            m_columnCount = columnCount;
            m_maxBingos = maxBingos;
            m_cardIndex = cardIndex;
            m_onCardStateChanged = onCardStateChanged;
            m_onCellStateChanged = onCellStateChanged;
            m_onCellRewardAdded = onCellRewardAdded;

            // This is a virtual call from the constructor, so an override runs before any derived
            // constructor body. The fields above are already set by then, including m_cardIndex,
            // which each cell copies.
            ConstructCardCellData(columnCount, rowCount, 
                bEnableAutoDaub, onCellStateChanged, onCellRewardAdded, cellNums);
        }

        protected virtual void ConstructCardCellData(int columnCount, int rowCount, 
            bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, 
            int[,] cellNums = null)
        {
            m_cells = new List<List<CardCellData>>();
            for (int column = 0; column < columnCount; ++column)
            {
                m_cells.Add(new List<CardCellData>());
                List<int> cards = new List<int>();
                // Random numbers are drawn per column only when no grid is given; a given grid is
                // indexed [column, row].
                if (cellNums == null)
                {
                    cards = GenerateRandomCardNumbers(column, columnCount);
                }
                for (int row = 0; row < rowCount; ++row)
                {
                    if(cellNums != null)
                    {
                        // Cells report state to this card's own handler, which lets subclasses
                        // override it, while the reward callback is passed through untouched.
                        m_cells[column].Add(new CardCellData(
                            cellNums[column, row], column, row, m_cardIndex, 
                            OnCellStateChanged, 
                            onCellRewardAdded, bEnableAutoDaub));
                    }
                    else
                    {
                        // Uses the first rowCount shuffled numbers, so rowCount must not exceed
                        // the numbers per column or this index throws.
                        m_cells[column].Add(new CardCellData(
                            cards[row], column, row, m_cardIndex, 
                            OnCellStateChanged, 
                            onCellRewardAdded, bEnableAutoDaub));
                    }
                    
                }
            }
        }
        protected virtual List<int> GenerateRandomCardNumbers(int column, int columnCount)
        {
            // Integer division splits the ball range evenly and drops any remainder. For example,
            // a total of 50 over 5 columns gives 10 per column, and column 2 starts at 1 + 10 * 2
            // = 21, holding 21 to 30.
            int maxBallsPerColumn = GameData.MaxBallCallCount/ columnCount;
            int minNumber = 1 + maxBallsPerColumn * column;
            List<int> list = new List<int>();
            for (int row = 0; row < maxBallsPerColumn; row++)
            {
                list.Add(minNumber+row);
            }
            // ListHelper.Shuffle is given the list before it is returned, so the rows receive the
            // range's numbers in the order it leaves them.
            ListHelper.Shuffle(list);
            return list;
        }

        /// <summary>
        /// Number of bingos this card has won
        /// </summary>
        /// <returns></returns>
        public int GetBingoCount()
        {
            return m_validBingos.Count;
        }

        public void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Find the cell with the least rewards on it.
        /// </summary>
        /// <returns>The cell to modify</returns>
        public CardCellData GetCellWithLeastRewardItems()
        {
            Dictionary<int, List<CardCellData>> cellsByRewardCount = new Dictionary<int, List<CardCellData>>();
            // Starts at 99 and drops to the lowest count found so far; buckets made for higher
            // counts before a lower one is found stay in the dictionary but are not read.
            int leastRewardsCount = 99;

            // NOTE: We are SKIPPING cells that are daubed. We do not change the rewards of dauber cells - the user has
            //  already seen them and played.
            foreach (List<CardCellData> columnCells in m_cells)
            {
                foreach (CardCellData cell in columnCells)
                {
                    IList<CardCellReward> cellRewards = cell.GetCellRewards();
                    int rewardCount = 0;
                    if (null != cellRewards)
                    {
                        rewardCount = cell.GetCellRewards().Count;
                    }

                    // Only Blank cells are candidates; daubed cells keep their rewards as they
                    // are.
                    if (cell.m_cellState != CardCellData.CellState.Blank)
                    {
                        continue;
                    }

                    // Ties and lower counts pass. For counts 2, 1, 1, 3 in scan order, the minimum
                    // goes 2, 1, 1, the 3 is skipped, and the pick is one of the two cells in
                    // bucket 1.
                    if (rewardCount > leastRewardsCount)
                    {
                        continue;
                    }

                    leastRewardsCount = rewardCount;

                    if (cellsByRewardCount.ContainsKey(rewardCount) == false)
                    {
                        cellsByRewardCount.Add(rewardCount, new List<CardCellData>());
                    }

                    cellsByRewardCount[rewardCount].Add(cell);
                }
            }

            // Random.Range with ints excludes its upper bound. If no cell is Blank, no bucket for
            // 99 exists and this lookup throws KeyNotFoundException.
            return cellsByRewardCount[leastRewardsCount][UnityEngine.Random.Range(0, cellsByRewardCount[leastRewardsCount].Count)];

        }

        /// <summary>
        /// Adds a reward to this card. This tells the card what new rewards exist.
        /// As rewards get added, the tiles are set to start showing rewards under them.
        /// </summary>
        /// <param name="reward"></param>
        public void SpawnRewardOnCard(CardCellReward reward)
        {
            // AddReward on the chosen cell raises the reward callback and may make the cell an
            // instant bingo.
            CardCellData cell = GetCellWithLeastRewardItems();
            cell.AddReward(reward);
        }

        /// <summary>
        /// Takes the complete current bingo list rather than only new ones, trims it to m_maxBingos
        /// in place, daubs every pattern cell, and returns true only when the stored count changes.
        /// </summary>
        public bool UpdateBingoCount( List<BingoData> bingos)
        {
            //full up!
            if (m_validBingos.Count >= m_maxBingos)
            {
                return false;
            }

            //don;t let us go over this bingo!
            while(bingos.Count > m_maxBingos)
            {
                bingos.RemoveAt(bingos.Count-1);
            }

            //now go through our new bingos and make sure they're all tagged
            foreach(BingoData bd in bingos)
            {
                foreach(BingoDataCell bc in bd.m_patternCells)
                {
                    // IsCellDaubed takes (row, column) and DaubCard takes (column, row). The daub
                    // is a normal one, with validateBingo false passed on to the state-changed
                    // callback.
                    if(!IsCellDaubed(bc.m_row, bc.m_column))
                    {
                        DaubCard(bc.m_column, bc.m_row, false, false);
                    }
                }
            }

            // Only a count change replaces the stored list. With 1 stored and 2 passed, it stores
            // both, notifies and returns true; the same count with different patterns returns
            // false.
            if (bingos.Count != m_validBingos.Count)
            {
                m_validBingos.Clear();
                m_validBingos.AddRange(bingos);
                OnCardStateChanged();
                return true;
            }

            return false;
        }


        protected void OnCardStateChanged()
        {
            if (m_onCardStateChanged != null)
            {
                m_onCardStateChanged(this);
            }
        }

        public bool IsCardLocked()
        {
            return (m_validBingos.Count >= m_maxBingos);
        }

        /// <summary>
        /// returns a random cell that should be considered for powerups
        /// </summary>
        /// <returns></returns>
        public CardCellData GetUndaubbedCell()
        {
            List<CardCellData> possibleCells = new List<CardCellData>();
            foreach (List<CardCellData> columnCells in m_cells)
            {
                foreach (CardCellData cell in columnCells)
                {
                    // Candidates are Blank cells whose number has not been called, so a called but
                    // undaubed cell is skipped.
                    if (cell.m_cellState == CardCellData.CellState.Blank && 
                        cell.m_numberCalled == false)
                    {
                        possibleCells.Add(cell);
                    }
                }
            }

            // With no candidates, Random.Range(0, 0) gives 0 and indexing the empty list throws
            // ArgumentOutOfRangeException.
            CardCellData cellToDaub = possibleCells[UnityEngine.Random.Range(0, possibleCells.Count)];

            return cellToDaub;
        }

        /// <summary>
        /// Returns multiple cells for a golden across cards
        /// </summary>
        /// <param name="nNumCells"></param>
        /// <returns></returns>
        public List<CardCellData> GetUniqueUndaubbedCells(int nNumCells)
        {
            List<CardCellData> possibleCells = new List<CardCellData>();
            foreach (List<CardCellData> columnCells in m_cells)
            {
                foreach (CardCellData cell in columnCells)
                {
                    if (cell.m_cellState == CardCellData.CellState.Blank &&
                        cell.m_numberCalled == false)
                    {
                        possibleCells.Add(cell);
                    }
                }
            }

            List<CardCellData> uniqueCells = new List<CardCellData>();
            // Each pick is removed from the pool, so no cell repeats; asking for 5 with 3
            // candidates returns those 3.
            for(int i = 0; i < nNumCells; i++)
            {
                if(possibleCells.Count <= 0)
                {
                    return uniqueCells;
                }

                CardCellData cellData = possibleCells[UnityEngine.Random.Range(0, possibleCells.Count)];
                possibleCells.Remove(cellData);
                uniqueCells.Add(cellData);
            }

            return uniqueCells;
        }


        /// <summary>
        /// Goes to the cell directly, so unlike DaubCard it does not check IsCardLocked; the cell
        /// becomes FreeDaub.
        /// </summary>
        virtual public void DaubBestCell()
        {
            CardCellData cellToDaub = GetUndaubbedCell();
            cellToDaub.DaubCell(true);
        }

        /// <summary>
        /// Receiver for when a ball is called
        /// </summary>
        /// <param name="newBall">The newly called ball data</param>
        public void OnBallCalled(BallData newBall)
        {
            // A locked card ignores further balls.
            if(m_validBingos.Count >= m_maxBingos)
            {
                return;
            }

            // Only the column index is checked here; each cell compares the ball's number with its
            // own.
            if (newBall.m_column < 0 || newBall.m_column >= m_cells.Count)
            {
                Debug.LogWarning("Invalid column: " + newBall.m_column);
                return;
            }

            //does our card have this ball on it?
            //the check handles checking row, so we can
            //just pass the ball call to each cell in that column
            foreach (CardCellData cellData in m_cells[newBall.m_column])
            {
                cellData.OnBallCalled(newBall);
            }   
        }

        public void DaubCard(int column, int row, bool isFreeDaub = false, bool validateBingo = true)
        {
            // Locked cards ignore daubs. Arguments are (column, row), the reverse of the interface
            // methods below.
            if(IsCardLocked())
            {
                return;
            }

            if (column >= m_cells.Count)
            {
                Debug.LogWarning("Invalid column daub: " + column);
                return;
            }

            if (row >= m_cells[column].Count)
            {
                Debug.LogWarning("Invalid row daub: " + row);
                return;
            }

            m_cells[column][row].DaubCell(isFreeDaub, validateBingo);
        }

        /// <summary>
        /// Receives a notification that a specific cell has changed state
        /// </summary>
        /// <param name="cellData">the changed cell</param>
        virtual public void OnCellStateChanged(CardCellData cellData, bool validateBingo)
        {
            // Exceptions from the owner's callback are logged, so a cell's state change still
            // completes.
            if (m_onCellStateChanged != null)
            {
                try
                {
                    m_onCellStateChanged(cellData, validateBingo);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex.Message);
                }
            }
        }


        virtual public void OnCellRewardAdded(CardCellData cellData)
        {
            // Forwards without catching exceptions, unlike OnCellStateChanged.
            if(m_onCellRewardAdded != null)
            {
                m_onCellRewardAdded(cellData);
            }
        }

        #region IBingoValidatorInterface
        /// <summary>
        /// checks to see if this cell has been daubed
        /// </summary>
        /// <param name="row">the cell row</param>
        /// <param name="column">the cell column</param>
        /// <returns></returns>
        public bool IsCellDaubed(int row, int column)
        {
            // Any non-Blank state, including FreeDaub and Bingo, counts as daubed.
            return ((m_cells[column][row].m_cellState) != CardCellData.CellState.Blank);
        }

        public int GetCellNumber(int row, int column)
        {
            return m_cells[column][row].m_callNumber;
        }

        public bool IsFreeDaub(int row, int column)
        {
            return (m_cells[column][row].m_cellState == CardCellData.CellState.FreeDaub);
        }

        public bool IsInstantBingo(int row, int column)
        {
            return (m_cells[column][row].m_instantBingo);
        }

        public int GetColumnCount()
        {
            return m_cells.Count;
        }

        public int GetRowCount()
        {
            // Reads the first column's length, so a card with no columns throws here.
            return m_cells[0].Count;
        }

        /// <summary>
        /// Gets a string representation of this card.
        /// Used mostly for debugging output.
        /// </summary>
        /// <returns>The string representing the card</returns>
        public string GetString()
        {
            System.Text.StringBuilder outputBuilder = new System.Text.StringBuilder();

            int rowCount = GetRowCount();
            int columnCount = GetColumnCount();

            // The header always names five columns whatever the count; numbers are left-padded to
            // width 2.
            outputBuilder.AppendLine(" B | I | N | G | O ");
            for (int row = 0; row < rowCount; ++row)
            {
                for (int column = 0; column < columnCount; ++column)
                {
                    outputBuilder.Append(m_cells[column][row].m_callNumber.ToString().PadLeft(2,' '));
                    if (column != columnCount-1)
                    {
                        outputBuilder.Append("|");
                    }
                }
                outputBuilder.AppendLine();
            }

            return outputBuilder.ToString();
        }
        #endregion
    }

}
