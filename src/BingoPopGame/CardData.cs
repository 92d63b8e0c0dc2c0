using System.Collections.Generic;
using Bingo.ReferenceData;
using System;

/**
 * Represents the data associated with a single bingo card.
 */
namespace BingoPopGame
{ 
    #region CardData

    /**
    * Represents all of the data associated with a single bingo card (which may
    * include multiple cells).
    */
    public class CardData : IBingoValidatorInterface
    {
        //The 2 dimensional list of data on a board.
        public List<List<CardCellData>> m_cells = new List<List<CardCellData>>();

        //The number of columns on the board.
        public int m_columnCount;

        //The index of this card in the array of all cards.
        public int m_cardIndex = -1;

        //The list of all of the "locked" types of compleated bingos.
        public List<BingoData> m_validBingos = new List<BingoData>();

        //The list of all of the "candidate" bingos that are currently in the process of being marked off
        public List<BingoData> m_nearBingos = new List<BingoData>();

        //The number of total bingos that the player can make with this card.
        public int m_maxBingos = 4;

        Action<CardCellData, bool> m_onCellStateChanged = null;
        Action<CardData> m_onCardStateChanged = null;

        public bool m_isJackpotCard;
        public int  m_specialObjectsCollected;
        public bool m_jackpotBingoShown;

        Dictionary<int, List<CardCellData>> emptyCellBucket = new Dictionary<int, List<CardCellData>>();

        /**
        * Constructs the card data
        * @param columnCount - The amount of columns on the card.
        * @param rowCount - The amount of rows on the card.
        * @param cardIndex - The index of this card.
        * @param maxBingos - The maximum number of bingos that the player can get with this card.
        * @param bEnableAutoDaub - Enables auto daubing of all cells.
        * @param bIsJackpotCard - Whether or not this is a jackpot bingo card.
        * @param onCellStateChanged - The method to invoke when a cell changes its state.
        * @param onCardStateChanged - The method to invoke when the card changes its state.
        * @param cellNumbers - A 2 dimensional array of numbers that this card should use instead of random ones.
        * @param rngFeatureEnabled - Whether or not the rng card generation feature is enabled.
        */
        public CardData(int columnCount, int rowCount, int cardIndex, int maxBingos, bool bEnableAutoDaub, bool bIsJackpotCard, Action<CardCellData, bool> onCellStateChanged, Action<CardData> onCardStateChanged, DauberStyle dauberStyle, int[,] cellNumbers = null, bool rngFeatureEnabled = false)
        {
            m_columnCount           = columnCount;
            m_maxBingos             = maxBingos;
            m_cardIndex             = cardIndex;
            m_onCardStateChanged    = onCardStateChanged;
            m_onCellStateChanged    = onCellStateChanged;

            m_isJackpotCard = bIsJackpotCard;

            if (rngFeatureEnabled)
            {
                ConstructCardCellData(columnCount, rowCount, bEnableAutoDaub, onCellStateChanged, dauberStyle, cellNumbers);
            }
            else
            {
                ConstructCardCellData(columnCount, rowCount, bEnableAutoDaub, onCellStateChanged, dauberStyle);
            }
        }

        protected virtual void ConstructCardCellData(int columnCount, int rowCount, bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, DauberStyle dauberStyle, int[,] cellNumbers = null)
        {
            // Rebuilds the grid from scratch, so calling this again discards any cells, daubs and
            // rewards already on the card.
            m_cells = new List<List<CardCellData>>();

            // Foreach. Generated blocks.
            for (int i = 0; i < columnCount; i++)
            {
                m_cells.Add(new List<CardCellData>());

                var randomNumbers = new List<int>();

                // Random numbers are generated once per column, so each column holds distinct
                // numbers from its own range.
                if (cellNumbers == null)
                {
                    randomNumbers = GenerateRandomCardNumbers(i, columnCount);
                }

                for (int j = 0; j < rowCount; j++)
                {
                    // Supplied numbers are indexed [column, row] and must be at least columnCount
                    // by rowCount, or indexing throws.
                    if (cellNumbers != null)
                    {
                        // Cells report to this card's OnCellStateChanged wrapper, not straight to
                        // the constructor's callback, so a throwing handler is caught and logged
                        // there.
                        m_cells[i].Add(new CardCellData(cellNumbers[i, j], i, j, m_cardIndex, OnCellStateChanged, bEnableAutoDaub, dauberStyle));
                    }
                    else
                    {
                        // This reads only the first rowCount entries of the shuffled column range,
                        // so rowCount must not exceed MaxBallCallCount / columnCount.
                        m_cells[i].Add(new CardCellData(randomNumbers[j], i, j, m_cardIndex, OnCellStateChanged, bEnableAutoDaub, dauberStyle));
                    }
                }
            }
        }

        /// <summary>
        /// Splits the ball range evenly across columns. With 75 balls and 5 columns each column
        /// gets 15 numbers; column 2 gets 31 to 45.
        /// </summary>
        protected virtual List<int> GenerateRandomCardNumbers(int column, int columnCount)
        {
            // Integer division drops the remainder, so if the column count does not divide
            // MaxBallCallCount evenly, the top numbers never appear on a card.
            int ballCount       = GameData.MaxBallCallCount / columnCount;
            int columnStartingNumber    = 1 + ballCount * column;


            List<int> columnRandomNumbers = new List<int>();

            for (int i = 0; i < ballCount; i++)
            {
                columnRandomNumbers.Add(columnStartingNumber + i);
            }

            ArrayHelper.Shuffle(ref columnRandomNumbers);

            return columnRandomNumbers;
        }

        /**
        * Gets the number of bingos that this card has marked as valid
        * @return int
        */
        public int GetBingoCount()
        {
            return m_validBingos.Count;
        }

        /**
        * 
        * Card logic that should be handled for every card gets processed here.
        *
        * @param float - The amount of time that has transpired since the last
        * 	update.
        * @return void
        */
        public void Update(float deltaTime)
        {
        }

        /**
        * Called when there is a change to the valid bingos for this card, 
        * updates the list of the valid bingos.
        * @param List<BingoData> - The list of bingos that are valid.
        * @return bool - Whether or not the bingo count was changed.
        */
        public bool UpdateBingoCount(List<BingoData> bingos)
        {
            // A locked card returns false before anything is daubed, so bingo cells on it stay as
            // they are.
            if (m_validBingos.Count >= m_maxBingos)
            {
                return false;
            }

            // This trims the caller's list in place, dropping entries from the end until at most
            // m_maxBingos remain.
            while (bingos.Count > m_maxBingos)
            {
                //Trim the list of bingos down to a list of max bingos long.
                bingos.RemoveAt(bingos.Count - 1);
            }

            // Daub all bingo cells
            foreach (BingoData bingoData in bingos)
            {
                foreach (BingoDataCell cell in bingoData.m_patternCells)
                {
                    // Pattern cells carry row and column, and IsCellDaubed takes (row, column)
                    // while DaubCard takes (column, row), so the argument order differs between
                    // the two calls.
                    if (!IsCellDaubed(cell.m_row, cell.m_column))
                    {
                        // These daubs pass validateBingo false so that filling in a pattern does
                        // not start another bingo check from inside this one.
                        DaubCard(cell.m_column, cell.m_row, false, false);
                    }
                }
            }

            // Only a change in count counts as new. A different set of the same size leaves
            // m_validBingos as it was and raises no card event.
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
                m_onCardStateChanged.Invoke(this);
            }
        }

        /**
        * Determines whether or not the card is locked, meaning that no bingos
        * may be earned.
        * @return bool - Whether or not the card is currently locked.
        */
        public bool IsCardLocked()
        {
            return m_validBingos.Count >= m_maxBingos;
        }

        /**
        * Gets a random undaubbed cell from this card.
        * @return CardCellData - A random undaubbed cell from this card.
        */
        public CardCellData GetUndaubbedCell()
        {
            List<CardCellData> undubbedCells = new List<CardCellData>();

            foreach (List<CardCellData> col in m_cells)
            {
                foreach (CardCellData cell in col)
                {
                    // A cell whose number was already called is left out even while still Blank,
                    // so only cells the player could not yet daub are picked.
                    if (cell.m_cellState == CardCellData.CellState.Blank && !cell.m_numberCalled)
                    {
                        undubbedCells.Add(cell);
                    }
                }
            }

            // If no cell qualifies, Random.Range(0, 0) returns 0 and indexing the empty list
            // throws.
            return undubbedCells[UnityEngine.Random.Range(0, undubbedCells.Count)];
        }

        public List<CardCellData> GetUniqueUndaubbedCells(int nNumCells)
        {
            List<CardCellData> undubbedCells = new List<CardCellData>();

            foreach (List<CardCellData> col in m_cells)
            {
                foreach (CardCellData cell in col)
                {
                    if (cell.m_cellState == CardCellData.CellState.Blank && !cell.m_numberCalled)
                    {
                        undubbedCells.Add(cell);
                    }
                }
            }

            List<CardCellData> returnUndubbedCells = new List<CardCellData>();

            // Picks without repeats and stops early when cells run out, so the result can hold
            // fewer than nNumCells cells.
            for (int i = 0; i < nNumCells; ++i)
            {
                if (undubbedCells.Count == 0)
                    break;

                CardCellData picked = undubbedCells[UnityEngine.Random.Range(0, undubbedCells.Count)];
                undubbedCells.Remove(picked);

                returnUndubbedCells.Add(picked);
            }

            return returnUndubbedCells;
        }

        public CardCellData GetEmptiestCell()
        {
            emptyCellBucket.Clear();

            // Starts above any expected count. A card whose Blank cells all hold more than 99
            // rewards finds no key here and the lookup below throws.
            int nMinRewards = 99;

            foreach (List<CardCellData> col in m_cells)
            {
                foreach (CardCellData cell in col)
                {
                    int rewardsInThisCell = cell.GetCellRewards().Count;

                    // is a valid location to place this reward
                    if (cell.m_cellState == CardCellData.CellState.Blank && rewardsInThisCell <= nMinRewards)
                    {
                        nMinRewards = rewardsInThisCell;

                        if (!emptyCellBucket.ContainsKey (rewardsInThisCell))
                        {
                            emptyCellBucket.Add (rewardsInThisCell, new List<CardCellData>());
                        }

                        emptyCellBucket[rewardsInThisCell].Add(cell);
                    }
                }
            }

            // This throws if no Blank cell exists, because the key is never added.
            List<CardCellData> bestSpotsSorted = emptyCellBucket[nMinRewards];

            return bestSpotsSorted [UnityEngine.Random.Range (0, bestSpotsSorted.Count)];
        }

        /**
        * Places the rewards in cellRewards on every cell in the card, for jackpot cards.
        * @param List<GameRewardData> cellRewards
        * @return void
        */
        public void PlaceRewardsOnEveryCell(List<GameRewardData> cellRewards)
        {
            foreach (List<CardCellData> col in m_cells)
            {
                foreach (CardCellData cell in col)
                {
                    if (cell.m_cellState != CardCellData.CellState.Blank)
                        continue;

                    foreach(var r in cellRewards)
                    {
                        // Each cell gets its own clone, so granting or clearing rewards on one
                        // cell leaves the others untouched.
                        cell.AddReward(r.Clone());
                    }
                }
            }
        }

        public virtual void DaubBestCell()
        {
            CardCellData undaubbedCell = GetUndaubbedCell();
            undaubbedCell.DaubCell(true, true);
        }

        /**
        * Places the rewards for a powerup on an empty (no rewards) spot on the card.
        * @param GameRewardData reward
        * @return void
        */
        public void SpawnRewardOnCard(GameRewardData reward)
        {
            CardCellData cell = GetEmptiestCell();
            cell.AddReward(reward);
        }

        /**
        * Given a new ball call, this should loop through its own grid and daub it in accordingly.
        * @param BallData newBall
        * @return void
        */
        public void OnBallCalled(BallData newBall)
        {
            // Ball calls are ignored once the card is locked, so its cells no longer learn which
            // numbers were called.
            if (m_validBingos.Count >= m_maxBingos)
            {
                return;
            }

            // A ball's column comes from its number, so a card with fewer columns than the ball
            // split logs this and skips the ball.
            if ((newBall.m_column < 0) || newBall.m_column >= m_cells.Count)
            {
                UnityEngine.Debug.LogWarning("Invalid column: " + newBall.m_column);
                return;
            }

            foreach (CardCellData data in m_cells[newBall.m_column])
            {
                data.OnBallCalled(newBall);
            }
        }

        /**
        * Represents the player daubing on a card. trigger Bingo check
        * @param int column - The column to daub in.
        * @param int row - The row to daub in.
        * @param bool isFreeDaub - Whether or not this is a free daub.
        * @param bool validateBingo - If this is a daub that validates bingo.
        * @return void
        */
        public void DaubCard(int column, int row, bool isFreeDaub = false, bool validateBingo = true)
        {
            if (IsCardLocked())
            {
                return;
            }

            // Only the upper bounds are checked; a negative column or row still throws.
            if (column >= m_cells.Count)
            {
                UnityEngine.Debug.LogWarning("Invalid column daub: " + column);
                return;
            }

            if (row >= m_cells[column].Count)
            {
                UnityEngine.Debug.LogWarning("Invalid row daub: " + row);
                return;
            }

            m_cells[column][row].DaubCell(isFreeDaub, validateBingo);
        }

        /**
        * Represents a change in a cell on the called level.
        * @param CardCellData cellData - The new data
        * @param bool validateBingo - Whether or not to validate a new bingo.
        * @return void
        */
        public virtual void OnCellStateChanged(CardCellData cellData, bool validateBingo)
        {
            if (m_onCellStateChanged != null)
            {
                // A handler exception is logged rather than rethrown, so a fault in bingo checking
                // or rewards does not stop the daub itself.
                try
                {
                    m_onCellStateChanged.Invoke(cellData, validateBingo);
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogWarning(ex.Message);
                }
            }
        }

        /**
        * Determines whether or not the cell at the specified located has been
        * daubed.
        * @param int row - The row in which the cell resides, 0 based.
        * @param int column - The column in which the cell resides, 0 based.
        * @return bool - Whether or not the cell has been daubed.
        */
        public bool IsCellDaubed(int row, int column)
        {
            // Any state other than Blank, FreeDaub included, counts as daubed.
            return m_cells[column][row].m_cellState != CardCellData.CellState.Blank;
        }

        /**
        * Retrieves the number associated with the cell of the specified row and
        * column.
        * @param int row - The row in which the cell resides, 0 based.
        * @param int column - The column in which the cell resides, 0 based.
        * @return int - The stored number.
        */
        public int GetCellNumber(int row, int column)
        {
            return m_cells[column][row].m_callNumber;
        }

        /**
        * Determines whether or not the cell at the specified location has is
        * a free daub.
        * @param int row - The row in which the cell resides, 0 based.
        * @param int column - The column in which the cell resides, 0 based.
        * @return int - Whether or not the cell is a free daub.
        */
        public bool IsFreeDaub(int row, int column)
        {
            return m_cells[column][row].m_cellState == CardCellData.CellState.FreeDaub;
        }

        /**
        * Determines whether or not the cell at the specified location is
        * an instant Bingo.
        * @param int row - The row in which the cell resides, 0 based.
        * @param int column - The column in which the cell resides, 0 based.
        * @return int - Whether or not the cell is an instant bango.
        */
        public bool IsInstantBingo(int row, int column)
        {
            return m_cells[column][row].m_instantBingo;
        }

        /**
        * Gets the number of columns that the card contains.
        * @return int
        */
        public int GetColumnCount()
        {
            return m_cells.Count;
        }

        /**
        * Gets the number of rows that the card contains.
        * @return int
        */
        public int GetRowCount()
        {
            // Assumes every column has the same number of rows; throws if the card has no columns.
            return m_cells[0].Count;
        }

        /**
        * Determines whether or not the cell at the specified location is
        * a special bingo cell.
        * @param int row - The row in which the cell resides, 0 based.
        * @param int column - The column in which the cell resides, 0 based.
        * @return int - Whether or not the cell is a special bingo cell.
        */
        public bool IsSpecialBingo(int row, int column)
        {
            return m_cells[column][row].m_specialBingo;
        }
    }

    #endregion

}
