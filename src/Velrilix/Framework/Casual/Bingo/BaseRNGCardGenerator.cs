/*
 * Generates random bingo cards and a matching ball-call order so that each card ends with a chosen
 * number of bingos. Card layouts are bitmasks over the grid in row-major order, with the most
 * significant bit first. ConfigureCards parses the configured patterns and rolls a bingo target
 * for each card. It then searches for a union of patterns that completes exactly that target, and
 * adds one blocking cell to every other pattern. Per-column limits taken from all cards decide
 * which numbers are called, GetCellNumbers fills each card from the called and uncalled pools
 * while counting daubs, and FinalizeRNGBalls reorders the calls by those counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
    /// <summary>
    /// Every helper reads m_gameConfig, so ConfigureCards sets it before calling any of them;
    /// subclasses supply powerup and collection placement through the abstract hooks, which run at
    /// fixed points in that flow.
    /// </summary>
    public abstract class BaseRNGCardGenerator : ICardGenerator
    {
        /// <summary>
        /// Bingo target for each card, in generation order; filled by GetNumberOfBingos and sorted
        /// descending when balls are scarce.
        /// </summary>
        protected List<int> bingoWins;

        public GameLogicConfig m_gameConfig { get; set; }

        /// <summary>
        /// Per-card plan: winningPattern marks cells that receive called numbers; emptyPattern
        /// marks cells that receive uncalled numbers so no extra pattern can complete.
        /// </summary>
        protected class CardInfo
        {
            public int winningPattern;
            public int emptyPattern;
            public CardRewardDistributionData rewardCells;

            public CardInfo(int winning, int empty, CardRewardDistributionData cells = null)
            {
                winningPattern = winning;
                emptyPattern = empty;
                rewardCells = cells;
            }
        }


        #region ICardGenerator implementation

        /// <summary>
        /// Fills cardData in card order and ballData in call order; the three callbacks are passed
        /// on to each CardData.
        /// </summary>
        public virtual void ConfigureCards(
            GameLogicConfig gameConfig,
            System.Action<CardData> onCardStateChanged,
            System.Action<CardCellData> onCellRewardAdded,
            System.Action<CardCellData, bool> onCellStateChanged,
            out List<BallData> ballData,
            out List<CardData> cardData)
        {
            m_gameConfig = gameConfig;

            cardData = new List<CardData>();

            // One zero per column; passed to the restricted search as its running per-column ball
            // minimum, which each accepted restricted card raises in place.
            List<int> undaubedPatterns = new List<int>(new int[m_gameConfig.m_columns]);

            List<int> emptyPatterns;
            // emptyPatterns receives the plain bitmasks; origPatterns pairs each bitmask with the
            // weight used for shuffling.
            List<KeyValuePair<int, float>> origPatterns = ProcessBingoPatterns(out emptyPatterns);
            List<List<int>> currentColumnIndexConfigs = new List<List<int>>();
            for (int i = 0; i < m_gameConfig.m_columns; i++)
            {
                currentColumnIndexConfigs.Add(new List<int>());
            }

            bingoWins = GetNumberOfBingos();

            List<CardInfo> cardInfos = new List<CardInfo>();

            bool shouldShuffle = false;

            // Restricted mode applies when fewer balls are called than there are non-free cells.
            // For example, 5x5 with a free center has 24 cells, so 20 balls triggers it. Sorting
            // the targets descending makes the cards with the most bingos search first and set the
            // column minimums that later cards are checked against.
            if (m_gameConfig.m_totalBalls < m_gameConfig.m_rows * m_gameConfig.m_columns - System.Convert.ToInt32(m_gameConfig.m_bFreeCenterDaub))
            {
                shouldShuffle = true;
                bingoWins.Sort();
                bingoWins.Reverse();
            }

            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                // A fresh copy for each card keeps any edits the hooks make to the list local to
                // this card.
                List<KeyValuePair<int, float>> shuffledOrigPatterns = new List<KeyValuePair<int, float>>(origPatterns);

                int wInx = 0;
                int eInx = 0;
                int bingosLeft = bingoWins[i];

                // SetupPowerups may lower bingosLeft and outputs the starting winning bitmask in
                // wInx, which the pattern search then extends.
                List<PowerupLocation> powerupCells = SetupPowerups(currentColumnIndexConfigs, ref bingosLeft, shuffledOrigPatterns, out wInx);

                List<TileLocation> rewardCells = SetupCollectionItems();

                CardRewardDistributionData tempRewardCells = new CardRewardDistributionData(powerupCells, rewardCells);

                bool found = false;

                // The weighted shuffle decides which pattern combination the search reaches first,
                // so different draws give different winning layouts.
                List<int> shuffledPatterns = RNGShuffleBingoPatterns(new List<KeyValuePair<int, float>>(shuffledOrigPatterns));

                // A zero target skips the search. wInx then stays at what SetupPowerups returned,
                // and it also keeps that value if the search finds nothing.
                if (bingoWins[i] > 0)
                {
                    if (shouldShuffle)
                    {
                        // The second wInx is passed by value before the ref argument can change,
                        // so it serves as the fixed starting union.
                        GetRestrictedWinningPattern(ref wInx, wInx, bingosLeft, new List<int>(shuffledPatterns), shuffledPatterns, ref found, undaubedPatterns);
                    }
                    else
                    {
                        GetWinningPattern(ref wInx, wInx, bingosLeft, new List<int>(shuffledPatterns), shuffledPatterns, ref found);
                    }
                }

                // eInx is 0 here, so the empty pattern holds only the blocking bits picked for
                // this card.
                eInx = GetEmptyPattern(wInx, shuffledPatterns, eInx);

                FinalizeTileLocations(tempRewardCells, ref eInx, wInx);

                // Called after both patterns are final, so the hook sees this card's winning cells
                // and powerup cells.
                currentColumnIndexConfigs = updateColumnIndexMin(currentColumnIndexConfigs, wInx, powerupCells);

                cardInfos.Add(new CardInfo(wInx, eInx, new CardRewardDistributionData(powerupCells, rewardCells)));

            }


            List<int> columnMin;
            List<int> columnMax;

            // Reads every card's patterns, so it must run after the loop.
            SetColumnRestrictions(out columnMin, out columnMax, cardInfos);

            if (shouldShuffle)
            {
                // The limits do not depend on card order, so shuffling here hides the
                // descending-target order from the card index.
                ListHelper.Shuffle(cardInfos);
            }

            List<List<int>> uncalledNumbers;
            List<List<KeyValuePair<int, int> > > callTheseNumbers;
            int[] ballNumArray;

            // Decides which numbers are called and which slot each takes; callTheseNumbers and
            // uncalledNumbers are per-column pools that card filling then draws from.
            ConfigureRNGBalls(columnMin, columnMax, cardInfos, currentColumnIndexConfigs, out callTheseNumbers, out uncalledNumbers, out ballNumArray);

            var daubCount = new Dictionary<int, int> ();
            var bingoDaubCount = new Dictionary<int, int> ();
            // powerupNums starts empty and is passed only to the powerup hooks; FinalizeRNGBalls
            // reads it as a number's earliest allowed slot.
            var powerupNums = new Dictionary<int, int>();
            // Every called number starts with a daub count of 0, so FinalizeRNGBalls can still
            // place numbers that no card uses.
            for(int i = 0; i < ballNumArray.Length; i++)
            {
                daubCount.Add(ballNumArray[i], 0);
            }

            // Card creation adds to daubCount and bingoDaubCount for each cell given a called
            // number, and FinalizeRNGBalls orders the calls from those counts.
            CreateCards(cardData, cardInfos, callTheseNumbers, uncalledNumbers, currentColumnIndexConfigs, daubCount, bingoDaubCount, powerupNums, emptyPatterns, 
                onCardStateChanged, onCellRewardAdded, onCellStateChanged);
            ballData = FinalizeRNGBalls(ballNumArray, uncalledNumbers, daubCount, bingoDaubCount, powerupNums);

        }

        #endregion

        #region implementation methods

        /// <summary>
        /// As used by ConfigureCards: returns the card's powerup cells, may lower the target
        /// through bingosLeft, and outputs the starting winning bitmask.
        /// </summary>
        protected abstract List<PowerupLocation> SetupPowerups(List<List<int> > columnIndexMin, ref int bingosLeft, List<KeyValuePair<int, float>> cardBingoPatterns, out int winningPattern);
        protected abstract List<TileLocation> SetupCollectionItems();
        /// <summary>
        /// Receives the empty pattern by ref after blocking bits are chosen, along with the final
        /// winning pattern, and may change the empty pattern before it is stored.
        /// </summary>
        protected abstract void FinalizeTileLocations(CardRewardDistributionData rewardCells, ref int undaubedPattern, int winningPatter);
        protected abstract List<List<int> > updateColumnIndexMin(List<List<int> > previous_column_index, int winningPattern, List<PowerupLocation> powerupCells);
        /// <summary>
        /// Runs first in ConfigureRNGBalls. Whatever it writes into callNums is kept, and the count
        /// it leaves in numBalls is subtracted from the slots filled at random afterwards.
        /// </summary>
        protected abstract void ConfigurePowerupNumbers(List<List<KeyValuePair<int, int> > > callTheseNumbers, List<List<int> > uncalledNumbers, int[] callNums, ref int numBalls, List<List<int> > columnIndexMin);
        protected abstract void ConfigureCollectionNumbers(List<List<KeyValuePair<int, int> > > callTheseNumbers, List<List<int> > uncalledNumbers, int[] callNums, ref int numBalls);
        /// <summary>
        /// Called by GetCellNumbers before regular filling. Cells it sets to non-zero are skipped,
        /// and its two counts seed the totals of called and blank cells.
        /// </summary>
        protected abstract void ConfigurePowerupCells(CardInfo cardInfo, int[,] cells,
            List<List<KeyValuePair<int, int> > > calledNumbers,
            List<List<int> > uncalledNumbers, List<int> bingoPatterns, out int winningCellCount, out int emptyCellCount, 
            Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount);
        /// <summary>
        /// Runs last in GetCellNumbers, after the regular filling pass.
        /// </summary>
        protected abstract void ConfigureDaubPowerupCells(CardInfo cardInfo, int[,] cells,
            List<List<KeyValuePair<int, int> > > calledNumbers,
            List<List<int> > uncalledNumbers, Dictionary<int, int> powerupNums, Dictionary<int, int> daubCount);

        protected virtual void CreateCards(List<CardData> cardData, List<CardInfo> cardInfos, List<List<KeyValuePair<int, int> > > calledNumbers, 
            List<List<int> > uncalledNumbers, List<List<int> > columnIndexMin, Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount, Dictionary<int, int> powerupNums, List<int> originalBingoPatterns, System.Action<CardData> onCardStateChanged, 
            System.Action<CardCellData> onCellRewardAdded, System.Action<CardCellData, bool> onCellStateChanged)
        {
            // Card i uses cardInfos[i], so after the shuffle in ConfigureCards card indices no
            // longer follow target order.
            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                // GetCellNumbers copies the pools for each card, so cards can share numbers, while
                // the daub dictionaries accumulate across all cards.
                int[,] cellNumbers = GetCellNumbers(cardInfos[i], calledNumbers, uncalledNumbers, i, columnIndexMin, daubCount, bingoDaubCount, powerupNums, originalBingoPatterns);
                cardData.Add(new CardData(m_gameConfig.m_columns, m_gameConfig.m_rows, i, m_gameConfig.m_maxBingosPerCard, m_gameConfig.UseAutoDaub(), 
                    onCellStateChanged, onCellRewardAdded, onCardStateChanged,
                    cellNumbers, cardInfos[i].rewardCells));

            }
        }

        /// <summary>
        /// Parses m_sbingoPatterns: patterns are separated by ';' and cells by ','. Example, 5x5
        /// top row "X,X,X,X,X,O,...": binary 11111 followed by 20 zeros gives 32505856 with weight
        /// 1/5. The weight is the reciprocal of the cell count without the free center, so a middle
        /// row with a free center gets 1/4.
        /// </summary>
        protected List<KeyValuePair<int, float>> ProcessBingoPatterns(out List<int> bingoPatterns)
        {
            var origPatterns = new List<KeyValuePair<int, float> >();
            bingoPatterns = new List<int>();

            foreach (var line in new List<string>(m_gameConfig.m_sbingoPatterns.Split(';')))
            {
                string trimmedLine = line.Trim();
                string pattern = string.Empty;
                foreach (var val in new List<string>(trimmedLine.Split(',')))
                {
                    pattern += val.Trim();
                }


                // The base-2 conversion below accepts only '1' and '0', so pattern text may use
                // X/O or 1/0.
                pattern = pattern.Replace('X', '1').Replace('O', '0');
                int ValueCount = 0;

                for (int i = 0; i < pattern.Length; i++)
                {
                    if (pattern[i] == '1')
                    {
                        // Index columns*rows/2 is the middle cell of an odd-sized grid (12 of 25);
                        // with a free center it is pre-daubed and not counted.
                        if (i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2 || !m_gameConfig.m_bFreeCenterDaub)
                        {
                            ValueCount += 1;
                        }
                    }
                }

                // Blank entries, such as the one after a trailing ';', are logged and skipped.
                if (!string.IsNullOrEmpty(pattern))
                {
                    // Both lists receive the same bitmask in the same order.
                    var pair = new KeyValuePair<int, float>(System.Convert.ToInt32(pattern, 2), 1.0f / ValueCount);
                    origPatterns.Add(pair);
                    bingoPatterns.Add(System.Convert.ToInt32(pattern, 2));
                }
                else
                {
                    Debug.LogError("Invalid pattern: " + pattern);
                }
            }


            return origPatterns;
        }

        /// <summary>
        /// Rolls each card on its own. Bingo rates for 1 up to the maximum are summed in order, and
        /// the first running total above the roll sets the count; a roll past all of them gives 0.
        /// With rates 0.3 and 0.2, a roll of 0.4 passes 0.3 and falls under 0.5, giving 2 bingos; a
        /// roll of 0.6 gives 0.
        /// </summary>
        protected virtual List<int> GetNumberOfBingos()
        {
            List<int> cardBingos = new List<int>();
            for (int index = 0; index < m_gameConfig.m_totalCards; index++)
            {
                float roll = UnityEngine.Random.Range(0, 1.0f);
                float margin = 0;
                for (int i = 0; i < m_gameConfig.m_maxBingosPerCard; i++)
                {
                    margin += m_gameConfig.GetBingoRate(i);

                    if (roll < margin)
                    {
                        cardBingos.Add(i + 1);
                        break;
                    }

                    if (i == m_gameConfig.m_maxBingosPerCard - 1)
                    {
                        cardBingos.Add(0);
                    }
                }

            }
            return cardBingos;
        }

        /// <summary>
        /// Weighted draw without replacement. Each pass picks a pattern with chance proportional to
        /// its weight and removes it from the given list, which the caller passes as a copy. With
        /// weights of 1/cell count, patterns that need fewer cells tend to come first. Returns the
        /// bitmasks in drawn order.
        /// </summary>
        protected List<int> RNGShuffleBingoPatterns(List<KeyValuePair<int, float>> patterns)
        {
            List<int> bits = new List<int>();
            float total = 0;
            foreach (var pair in patterns)
            {
                total += pair.Value;
            }
            for (int count = patterns.Count; count > 0; count--)
            {

                // The range uses the remaining total, so patterns already drawn no longer take
                // part.
                float rand = UnityEngine.Random.Range(0.0f, (float)total);
                float margin = 0;
                foreach (var pair in patterns)
                {
                    margin += pair.Value;
                    if (margin >= rand)
                    {
                        bits.Add(pair.Key);
                        patterns.Remove(pair);
                        total -= pair.Value;
                        break;
                    }
                }

            }
            return bits;
        }

        /// <summary>
        /// Cell (col,row) maps to bit rows*columns-1-(row*columns+col), which matches the bit order
        /// of the parsed pattern strings. Example, 5x5 center (2,2): 25-1-12 = bit 12, mask 4096.
        /// </summary>
        protected virtual int GetBitMask(int col, int row)
        {
            return System.Convert.ToInt32(System.Math.Pow(2, m_gameConfig.m_rows * m_gameConfig.m_columns - 1 - (row * m_gameConfig.m_columns + col)));
        }

        /// <summary>
        /// Depth-first search over unions of patterns. Starting from pattern, each step ORs in one
        /// more pattern taken only from later in the list, so each combination is tried at most
        /// once, in shuffled order. It stops at the first union that completes exactly targetBingos
        /// patterns, or more when the target is the per-card maximum. Branches that overshoot a
        /// lower target are dropped, and returnPattern changes only on success.
        /// </summary>
        protected void GetWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found)
        {
            int currentBingos = MatchBingos(pattern, allPatterns);
            if (currentBingos == targetBingos || (targetBingos == m_gameConfig.m_maxBingosPerCard && currentBingos > targetBingos))
            {
                found = true;
                returnPattern = pattern;
            }
            else if (currentBingos < targetBingos && !found)
            {
                for (int i = 0; i < remainingPatterns.Count && !found; i++)
                {
                    // Overlapping patterns share cells, so one added pattern can complete others
                    // as well, which is why the count is rechecked at every step.
                    int newPattern = remainingPatterns[i] | pattern;

                    var newRemainingPatterns = new List<int>();
                    for (int j = i + 1; j < remainingPatterns.Count; j++)
                    {
                        newRemainingPatterns.Add(remainingPatterns[j]);
                    }

                    GetWinningPattern(ref returnPattern, newPattern, targetBingos, newRemainingPatterns, allPatterns, ref found);
                }

            }
        }

        /// <summary>
        /// Same search as GetWinningPattern, but a union is accepted only if the balls it forces
        /// fit within m_totalBalls. columnMin holds per-column counts already required by earlier
        /// cards; on success it is raised in place, so later cards are checked against the combined
        /// need.
        /// </summary>
        protected void GetRestrictedWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found, List<int> columnMin)
        {
            // recursive algorithim that finds all overlapped combinations of the bingo patterns

            if (!found)
            {

                // Marked cells of this union counted per column, with the free center skipped.
                List<int> bingosInColumn = new List<int>(new int[m_gameConfig.m_columns]);

                List<int> ColumnIndeces = new List<int>(columnMin);
                // column indeces being the balls on a column that must be called for all the bingos to be guaranteed.

                string patternString = System.Convert.ToString(pattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
                // Sum over columns of the larger of this union's count and the existing minimum,
                // i.e. the fewest calls that cover every restricted card so far. Example: minimums
                // [1,0,0,0,0] and a top-row union give [1,1,1,1,1], total 5.
                int patternBitCount = 0;

                // With pattern 0 the scan is skipped and the count stays 0, so an empty starting
                // union always passes the budget check.
                for (int j = 0; j < m_gameConfig.m_columns * m_gameConfig.m_rows && pattern != 0; j++)
                {
                    if (patternString[j] == '1')
                    {
                        if (j != m_gameConfig.m_columns * m_gameConfig.m_rows / 2 || !m_gameConfig.m_bFreeCenterDaub)
                        {
                            bingosInColumn[j % m_gameConfig.m_columns]++;
                        }
                    }

                    // A row-major scan reaches a column's last-row cell only after all of that
                    // column's cells, so the column count is final here and is added once.
                    if ((j / m_gameConfig.m_columns) == m_gameConfig.m_rows - 1)
                    {
                        if (bingosInColumn[j % m_gameConfig.m_columns] > ColumnIndeces[j % m_gameConfig.m_columns])
                        {
                            ColumnIndeces[j % m_gameConfig.m_columns] = bingosInColumn[j % m_gameConfig.m_columns];
                        }

                        patternBitCount += ColumnIndeces[j % m_gameConfig.m_columns];
                    }
                }

                int currentBingos = MatchBingos(pattern, allPatterns);

                // Found ways to constrict the amount of balls on a specific card by binding certain balls to specific columns
                // if the number of balls for this pattern and minimum indeces ensures that this card will have all it's bingos restricted to the ball particle
                // we found a restricted winning pattern
                if (patternBitCount <= m_gameConfig.m_totalBalls)
                {
                    if (currentBingos == targetBingos || (targetBingos == m_gameConfig.m_maxBingosPerCard && currentBingos > targetBingos))
                    {
                        // this is how we decided to track what balls should show up with ball particle at certain points of the game
                        // Every time we build a pattern like this, we'll update the min indeces needed this game.
                        found = true;
                        returnPattern = pattern;
                        // Only an accepted union writes back; rejected branches change only their
                        // own ColumnIndeces copy.
                        for (int i = 0; i < columnMin.Count; i++)
                        {
                            if (ColumnIndeces[i] > columnMin[i])
                            {
                                columnMin[i] = ColumnIndeces[i];
                            }
                        }
                        return;
                    }
                }


                // Branches over the ball budget are not extended, because adding patterns only
                // adds cells.
                if (currentBingos < targetBingos && patternBitCount <= m_gameConfig.m_totalBalls && !found)
                {
                    for (int i = 0; i < remainingPatterns.Count && !found; i++)
                    {
                        int newPattern = remainingPatterns[i] | pattern;

                        List<int> newRemainingPatterns = new List<int>();
                        for (int j = i + 1; j < remainingPatterns.Count; j++)
                        {
                            newRemainingPatterns.Add(remainingPatterns[j]);
                        }
                        GetRestrictedWinningPattern(ref returnPattern, newPattern, targetBingos, newRemainingPatterns, allPatterns, ref found, columnMin);

                    }

                }
            }

        }

        /// <summary>
        /// Counts the patterns fully contained in the given cell mask. With a free center the
        /// center bit is set first, so a middle-row pattern needs only its other four cells.
        /// </summary>
        protected int MatchBingos(int pattern, List<int> bingoPatterns)
        {
            int bingosCaptured = 0;

            if (m_gameConfig.m_bFreeCenterDaub)
            {
                pattern |= GetBitMask(m_gameConfig.m_columns / 2, m_gameConfig.m_rows / 2);
            }

            foreach (var bongoPattern in bingoPatterns)
            {
                // Subset test: the AND keeps only those pattern bits that are present in the mask.
                if ((pattern & bongoPattern) == bongoPattern)
                {
                    bingosCaptured++;
                }
            }

            return bingosCaptured;
        }



        /// <summary>
        /// Adds one blocking cell to each pattern that is neither completed nor already blocked, so
        /// the card cannot get more bingos than its winning pattern gives. The cell is picked at
        /// random from the pattern's cells outside the winning pattern, never the free center.
        /// Blocking bits accumulate, so a later pattern that already contains a chosen cell needs
        /// no cell of its own.
        /// </summary>
        protected int GetEmptyPattern(int winningPattern, List<int> bingoPatterns, int currentUndaubedPattern)
        {
            int totalEmptyPattern = currentUndaubedPattern;
            foreach (var pattern in bingoPatterns)
            {
                // Equals pattern AND NOT winningPattern: the pattern's cells this card will not
                // daub.
                int remainingPattern = winningPattern ^ (winningPattern | pattern);
                // Add a non-winning bit from this pattern to the empty pattern
                if ((remainingPattern != 0) && ((totalEmptyPattern & remainingPattern) == 0))
                {
                    List<int> remainingPatternBits = new List<int>();
                    while (remainingPattern > 0)
                    {
                        // Highest set bit via floor(log2); subtracting it walks the bits from high
                        // to low. Example: 20 (10100b) yields 16, then 4.
                        int bit = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(System.Convert.ToDouble(remainingPattern), 2)));
                        // 2^(rows*columns/2) is the center bit of an odd-sized grid, bit 12 of 25,
                        // matching GetBitMask.
                        if (!m_gameConfig.m_bFreeCenterDaub || bit != System.Math.Pow(2, m_gameConfig.m_rows * m_gameConfig.m_columns / 2))
                        {
                            remainingPatternBits.Add(bit);
                        }
                        remainingPattern -= bit;
                    }
                    // If the free center was the only uncovered cell, nothing is added.
                    if (remainingPatternBits.Count > 0)
                    {
                        ListHelper.Shuffle(remainingPatternBits);
                        totalEmptyPattern |= remainingPatternBits[0];
                    }
                }
            }

            return totalEmptyPattern;
        }

        protected int GetBitMask(Coordinate c)
        {
            return GetBitMask(c.column, c.row);
        }

        /// <summary>
        /// Per-column ball limits over all cards. columnMin[c] is the most winning cells any card
        /// has in column c, so at least that many of the column's numbers must be called.
        /// columnMax[c] is the column's number count minus the most empty cells any card has there,
        /// so enough numbers stay uncalled for the blocking cells. With 15 numbers per column and 3
        /// empty cells, at most 12 may be called.
        /// </summary>
        protected void SetColumnRestrictions(out List<int> columnMin, out List<int> columnMax, List<CardInfo> cardInfos)
        {
            //Set the restrictions on what balls can exist on the columns
            
            columnMin = new List<int>();
            columnMax = new List<int>();

            for(int i = 0; i < m_gameConfig.m_columns; i++)
            {
                columnMin.Add(0);
                columnMax.Add(GameData.MaxBallCallCount / m_gameConfig.m_columns);
            }
            for (int cardIndex = 0; cardIndex < cardInfos.Count; cardIndex++ )
            {
                List<int> winningCounts = new List<int>();
                List<int> emptyCounts = new List<int>();
                for (int i = 0; i < m_gameConfig.m_columns; i++)
                {
                    winningCounts.Add(0);
                    emptyCounts.Add(GameData.MaxBallCallCount / m_gameConfig.m_columns);
                }

                string winningString = System.Convert.ToString(cardInfos[cardIndex].winningPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');

                string emptyString = System.Convert.ToString(cardInfos[cardIndex].emptyPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');


                for (int i = 0; i < m_gameConfig.m_columns * m_gameConfig.m_rows; i++)
                {
                    if (winningString[i] == '1')
                    {
                        if (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                        {
                            winningCounts[i % m_gameConfig.m_columns]++;
                        }

                    }

                    if (emptyString[i] == '1')
                    {
                        emptyCounts[i % m_gameConfig.m_columns]--;
                    }

                    // As in the restricted search, reaching the last row finalizes this column's
                    // counts for the current card.
                    if ((i / m_gameConfig.m_columns) == m_gameConfig.m_rows - 1)
                    {
                        if (winningCounts[i % m_gameConfig.m_columns] > columnMin[i % m_gameConfig.m_columns])
                        {
                            columnMin[i % m_gameConfig.m_columns] = winningCounts[i % m_gameConfig.m_columns];
                        }

                        if (emptyCounts[i % m_gameConfig.m_columns] < columnMax[i % m_gameConfig.m_columns])
                        {
                            columnMax[i % m_gameConfig.m_columns] = emptyCounts[i % m_gameConfig.m_columns];
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Builds the call list. Column c owns the numbers from c*k+1 upward, where k is
        /// MaxBallCallCount divided by columns, and they are shuffled into its uncalled pool.
        /// Hook-placed balls come first, then each column is topped up to columnMin, and the
        /// remaining slots draw from random columns still under columnMax. The collected balls are
        /// shuffled into the empty slots, and each one is recorded with its slot in
        /// callTheseNumbers.
        /// </summary>
        protected void ConfigureRNGBalls(List<int> columnMin, List<int> columnMax,
            List<CardInfo> cardInfos, List<List<int>> columnIndexMin, out List<List<KeyValuePair<int, int> > > callTheseNumbers, 
            out List<List<int> > uncalledNumbers, out int[] ballNumArray)
        {

            uncalledNumbers = new List<List<int> >();
            callTheseNumbers = new List<List<KeyValuePair<int, int> > >();

            // A slot value of 0 means empty; ball numbers start at 1, so 0 is never a real ball.
            ballNumArray = new int[m_gameConfig.m_totalBalls] ;

            // Create all potential balls
            for (int i = 0; i < m_gameConfig.m_columns; i++)
            {
                List<int> potentials = ListHelper.Range(i * (GameData.MaxBallCallCount / m_gameConfig.m_columns) + 1, (i + 1) * (GameData.MaxBallCallCount / m_gameConfig.m_columns) + 1);

                ListHelper.Shuffle(potentials);

                uncalledNumbers.Add(potentials);
                callTheseNumbers.Add(new List<KeyValuePair<int, int>>());
            }

            // How much of the balls we create at random.
            // We do this to make sure the columns aren't all starting with the same number.
            int totalIndexCalled = 0;

            // set up powerup balls
            ConfigurePowerupNumbers(callTheseNumbers, uncalledNumbers, ballNumArray, ref totalIndexCalled, columnIndexMin);

            // set up other balls
            ConfigureCollectionNumbers(callTheseNumbers, uncalledNumbers, ballNumArray, ref totalIndexCalled);

            // meet the winning card balls minimum requirements
            List<int> ballsLeft = new List<int>();
            List<int> columnsLeft = new List<int>();
            for (int i = 0; i < m_gameConfig.m_columns; i++)
            {
                // Starts from the balls the hooks already gave this column, so only the shortfall
                // is drawn. Index 0 of a shuffled pool is a random pick.
                for (int j = callTheseNumbers[i].Count; j < columnMin[i]; j++)
                {
                    ballsLeft.Add(uncalledNumbers[i][0]);
                    uncalledNumbers[i].RemoveAt(0);
                    totalIndexCalled++;
                }

                // Numbers called so far in this column are its number count minus what remains
                // uncalled; only columns still under their maximum may take random balls.
                if (GameData.MaxBallCallCount / m_gameConfig.m_columns - uncalledNumbers[i].Count < columnMax[i])
                {
                    columnsLeft.Add(i);
                }
            }


            // Random fill until the call list is full or every column reaches its maximum; in the
            // second case the list ends short.
            for (int i = totalIndexCalled; i < m_gameConfig.m_totalBalls; i++)
            {
                int newColumn = columnsLeft[UnityEngine.Random.Range(0, columnsLeft.Count)];

                ballsLeft.Add(uncalledNumbers[newColumn][0]);
                uncalledNumbers[newColumn].RemoveAt(0);

                if (GameData.MaxBallCallCount / m_gameConfig.m_columns - uncalledNumbers[newColumn].Count >= columnMax[newColumn])
                {
                    columnsLeft.Remove(newColumn);

                    if (columnsLeft.Count == 0)
                    {
                        break;
                    }
                }
            }

            ListHelper.Shuffle(ballsLeft);
            int totalBalls = 0;

            // Empty slots take the next shuffled ball. Once balls run out, later filled slots are
            // moved forward to close the gaps, and the scan stops at the first gap with nothing
            // after it.
            for (int i = 0; i < ballNumArray.Length; i++)
            {
                if (ballNumArray[i] == 0)
                {
                    if (ballsLeft.Count > 0)
                    {
                        ballNumArray[i] = ballsLeft[0];
                        // Inverse of the column ranges: with 15 numbers per column, ball 31 gives
                        // 30/15 = column 2.
                        int column = (ballsLeft[0] - 1) / (GameData.MaxBallCallCount / m_gameConfig.m_columns);
                        callTheseNumbers[column].Add(new KeyValuePair<int, int>(ballsLeft[0], i));
                        ballsLeft.RemoveAt(0);
                    }
                    else
                    {
                        bool found = false;
                        for (int j = i + 1; j < ballNumArray.Length; j++)
                        {
                            if (ballNumArray[j] != 0)
                            {
                                ballNumArray[i] = ballNumArray[j];
                                ballNumArray[j] = 0;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            break;
                        }
                    }

                }

                totalBalls++;
            }

            // Trims unused trailing slots, so the call list can be shorter than m_totalBalls.
            System.Array.Resize(ref ballNumArray, totalBalls);
        }

        /// <summary>
        /// Fills one card's grid, indexed by column then row. The pool copies are shuffled for each
        /// card so cards differ, while the daub dictionaries are shared and accumulate. Winning
        /// cells take called numbers and empty cells take uncalled ones. Each remaining cell
        /// becomes a called number with chance itemCounts/remaining, which gives itemCounts extra
        /// daubs on average.
        /// </summary>
        protected int[,] GetCellNumbers(CardInfo cardInfo, List<List<KeyValuePair<int, int> > > calledNumbersOriginal, List<List<int> > uncalledNumbersOriginal, 
            int card, List<List<int> > columnIndexMin, Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount, Dictionary<int, int> powerupNums, List<int> bingoPatterns)
        {
            int[,] cells = new int[m_gameConfig.m_columns, m_gameConfig.m_rows];
            List<List<KeyValuePair<int, int> > > calledNumbers = new List<List<KeyValuePair<int, int> > >();
            List<List<int> > uncalledNumbers = new List<List<int> >();
            for (int i = 0; i < calledNumbersOriginal.Count; i++)
            {
                List<KeyValuePair<int, int> > tempC = new List<KeyValuePair<int, int> >(calledNumbersOriginal[i]);
                List<int> tempU = new List<int>(uncalledNumbersOriginal[i]);
                ListHelper.Shuffle(tempC);
                ListHelper.Shuffle(tempU);
                calledNumbers.Add(tempC);
                uncalledNumbers.Add(tempU);
            }

            string winningPattern = System.Convert.ToString(cardInfo.winningPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
            string emptyPattern = System.Convert.ToString(cardInfo.emptyPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');

            int blankSpaces;
            int totalBalls;

            // Number of cells that roll under the daub rate: a random target for daubed cells on
            // the card, winning cells included.
            int itemCounts = 0;
            ConfigurePowerupCells(cardInfo, cells, calledNumbers, uncalledNumbers, bingoPatterns, out totalBalls, out blankSpaces, powerupNums, daubCount, bingoDaubCount);

            for (int i = 0; i < m_gameConfig.m_rows * m_gameConfig.m_columns; i++)
            {
                int column = i % m_gameConfig.m_columns;
                int row = i / m_gameConfig.m_columns;

                float rand = UnityEngine.Random.Range(0.0f, 1.0f);

                if (rand < m_gameConfig.m_RNGCellDaubRate)
                {
                    if (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                    {
                        itemCounts++;
                    }
                }

                // Cells already set by ConfigurePowerupCells are left unchanged.
                if (cells[column, row] != 0)
                {
                    continue;
                }

                if (winningPattern[i] == '1')
                {
                    if (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                    {
                        if ((calledNumbers.Count <= column) || calledNumbers[column].Count == 0)
                        {
                            Debug.LogError("invalid column index");
                        }
                        else
                        {
                            // Taking from the end of the shuffled copy removes the number, so a
                            // called number is not reused on this card by this path.
                            int last = calledNumbers[column].Count - 1;
                            int judgy = calledNumbers[column][last].Key;
                            cells[column, row] = judgy;
                            calledNumbers[column].RemoveAt(calledNumbers[column].Count - 1);
                            totalBalls++;

                            // daubCount counts every card cell that holds the number;
                            // bingoDaubCount counts only cells on winning patterns.
                            if (daubCount.ContainsKey(judgy))
                            {
                                daubCount[judgy] ++;
                            } else
                            {
                                daubCount.Add(judgy, 1);
                            }
                            if (bingoDaubCount.ContainsKey(judgy))
                            {
                                bingoDaubCount[judgy] ++;
                            } else
                            {
                                bingoDaubCount.Add(judgy, 1);
                            }
                        }
                    }
                }

                // Blocking cells need uncalled numbers so their patterns never complete.
                if (emptyPattern[i] == '1')
                {
                    blankSpaces++;
                    int size = uncalledNumbers[column].Count;
                    if (size > 0)
                    {
                        cells[column, row] = uncalledNumbers[column][size - 1];
                        uncalledNumbers[column].RemoveAt(size - 1);
                    }
                    else
                    {
                        // No more numbers that won't bingo on this card for this column.
                        for (int j = 0; j < calledNumbers[column].Count; j++)
                        {
                            // With the column's uncalled numbers used up, the cell falls back to a
                            // called number not already in the rows above, and as a last resort to
                            // the first called number, which may repeat.
                            bool isUsed = false;
                            for (int k = 0; k < row; k++)
                            {
                                if (cells[column, k] == calledNumbers[column][j].Key)
                                {
                                    isUsed = true;
                                    break;
                                }
                            }
                            if (!isUsed)
                            {
                                cells[column, row] = calledNumbers[column][j].Key;
                                break;
                            }
                        }

                        if (cells[column, row] == 0)
                        {
                            cells[column, row] = calledNumbers[column][0].Key;
                        }
                    }
                }
            }

            // Turns the target into extra daubs beyond the winning cells. If none remain, the
            // target becomes ceil(cells/winning): 25 cells and 8 winning balls give 4. Otherwise
            // it is capped at the cells that are neither winning nor blank.
            itemCounts -= totalBalls;

            if (itemCounts <= 0)
            {
                itemCounts = (int)Mathf.Ceil((m_gameConfig.m_columns * m_gameConfig.m_rows) / (float)totalBalls);
            }
            else if (itemCounts > m_gameConfig.m_rows * m_gameConfig.m_columns - blankSpaces - totalBalls)
            {
                itemCounts = m_gameConfig.m_rows * m_gameConfig.m_columns - blankSpaces - totalBalls;
            }

            // Cells still to fill, without the free center; this is the denominator of the
            // sequential draw.
            int randomRatio = m_gameConfig.m_rows * m_gameConfig.m_columns - totalBalls - blankSpaces - Convert.ToInt32(m_gameConfig.m_bFreeCenterDaub);

            for (int tilesLeft = 0; tilesLeft < m_gameConfig.m_rows * m_gameConfig.m_columns; tilesLeft++)
            {
                if (cells[tilesLeft % m_gameConfig.m_columns, tilesLeft / m_gameConfig.m_columns] == 0)
                {
                    bool daub = false;
                    // Sequential sampling: to get 3 daubs over 10 cells, the first cell daubs with
                    // chance 0.3, and the next with 2/9 if it did or 3/9 if not.
                    float itemRatio = (float)itemCounts / randomRatio;
                    float rand = UnityEngine.Random.Range(0.0f, 1.0f);

                    // The free center instead daubs with the share of the middle column's numbers
                    // that are still called; randomRatio is raised because the center was left out
                    // of its count.
                    if (m_gameConfig.m_bFreeCenterDaub && tilesLeft == m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                    {
                        itemRatio = (float)calledNumbers[m_gameConfig.m_columns / 2].Count / (calledNumbers[m_gameConfig.m_columns / 2].Count + uncalledNumbers[m_gameConfig.m_columns / 2].Count);
                        randomRatio++;
                    }
                    // A column with no uncalled numbers left is forced to take a called one.
                    if ((rand < itemRatio && calledNumbers[tilesLeft % m_gameConfig.m_columns].Count > 0) || uncalledNumbers[tilesLeft % m_gameConfig.m_columns].Count < 1)
                    {
                        daub = true;
                        int last = calledNumbers[tilesLeft % m_gameConfig.m_columns].Count - 1;
                        int lastKey = calledNumbers[tilesLeft % m_gameConfig.m_columns][last].Key;
                        cells[tilesLeft % m_gameConfig.m_columns, tilesLeft / m_gameConfig.m_columns] = lastKey;
                        calledNumbers[tilesLeft % m_gameConfig.m_columns].RemoveAt(calledNumbers[tilesLeft % m_gameConfig.m_columns].Count - 1);
                        // don't count the free daub towards the item requirement, unless it doesn't matter
                        if (!m_gameConfig.m_bFreeCenterDaub || tilesLeft != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                        {
                            itemCounts--;
                        }
                        // The key is already present, since every called number was added to
                        // daubCount before any card was created.
                        daubCount[lastKey] ++;
                    }
                    else
                    {
                        cells[tilesLeft % m_gameConfig.m_columns, tilesLeft / m_gameConfig.m_columns] = uncalledNumbers[tilesLeft % m_gameConfig.m_columns][uncalledNumbers[tilesLeft % m_gameConfig.m_columns].Count - 1];
                        uncalledNumbers[tilesLeft % m_gameConfig.m_columns].RemoveAt(uncalledNumbers[tilesLeft % m_gameConfig.m_columns].Count - 1);
                    }
                    randomRatio--;
                }
            }

            // Runs after regular filling so the powerup daubs see the whole card.
            ConfigureDaubPowerupCells(cardInfo, cells, calledNumbers, uncalledNumbers, powerupNums, daubCount);
            
            return cells;
        }
        
        /// <summary>
        /// Builds the final call order. In each phase where the shift weight applies, a number is
        /// picked with weight w^count, where count is how many card cells hold it, and is put in
        /// the earliest free slot at or after its powerup slot. Phase one orders numbers on winning
        /// cells and reserves slots for the others; phase two places the remaining daubed numbers.
        /// Uncalled numbers follow, shuffled.
        /// </summary>
        private List<BallData> FinalizeRNGBalls(int[] ballNums, List<List<int> > uncalledNumbers, Dictionary<int, int> daubCount, Dictionary<int, int> bingoDaubCount, Dictionary<int, int> powerupNums)
        {
            List<BallData> combinedBallData = new List<BallData>();
            int[] behindTheBalls = new int[ballNums.Length];
            double trueShiftWeight = 0;
            bool shouldShuffleBalls = false;
            //shuffle balls

            if (ShouldShiftNumbers(m_gameConfig.m_RNGBingoShiftWeight, bingoDaubCount, out trueShiftWeight))
            {
                shouldShuffleBalls = true;
                // Makes every called number take part in phase one, with count 0 when it sits on
                // no winning cell.
                for (int i = 0; i < ballNums.Length; i++)
                {
                    if (!bingoDaubCount.ContainsKey(ballNums[i]))
                    {
                        bingoDaubCount.Add(ballNums[i], 0);
                    }
                }
                // pick balls to be daubed on our cards
                for (int picks = 0; picks < m_gameConfig.m_totalBalls; picks++)
                {
                    // roll to see what number will next be shifted
                    double roll = sumWeight(trueShiftWeight, bingoDaubCount) * Convert.ToDouble(UnityEngine.Random.Range(0.0f, 1.0f));

                    double sum = 0;
                    //iterate through all the numbers to see if they're the rolled number
                    foreach (KeyValuePair<int, int> entry in bingoDaubCount)
                    {
                        // add to the rand
                        double addedNum = Math.Pow(trueShiftWeight, entry.Value);
                        sum += addedNum;
                        // Running sum of weights: the first number whose sum reaches the roll is
                        // chosen, so a weight above 1 favors numbers on more winning cells and
                        // calls them earlier.
                        if (roll <= sum)
                        {
                            // get where the shift will put the value
                            int index = 0;

                            //check if there are powerup runs
                            if (powerupNums.ContainsKey(entry.Key))
                            {
                                // A number listed in powerupNums is never placed before the slot
                                // stored for it.
                                index = powerupNums[entry.Key];
                            }
                            // Finds the first free slot; placed numbers and -1 reservations both
                            // count as taken.
                            for (; behindTheBalls[index] != 0; index++) ;
                            // Numbers on winning cells are fixed here and removed from daubCount
                            // so phase two does not place them again. Other numbers only reserve
                            // the slot with -1, which a later step fills.
                            if (entry.Value > 0)
                            {
                                behindTheBalls[index] = entry.Key;
                                daubCount.Remove(entry.Key);
                            }
                            else
                            {
                                behindTheBalls[index] = -1;
                            }
                            // Removal comes right before the break, so the foreach never continues
                            // over the changed dictionary.
                            bingoDaubCount.Remove(entry.Key);
                            break;
                        }
                    }
                }
            }

            // Phase two weighs daubCount, which now holds only numbers that phase one did not fix.
            if (ShouldShiftNumbers(m_gameConfig.m_RNGDaubShiftWeight, daubCount, out trueShiftWeight))
            {
                // shuffle balls that didn't get picked but end up daubed
                shouldShuffleBalls = true;

                // pick balls to be daubed on our cards
                for (int shiftsToMake = daubCount.Count; shiftsToMake > 0; shiftsToMake--)
                {
                    // roll to see what number will next be shifted
                    double roll = sumWeight(trueShiftWeight, daubCount) * Convert.ToDouble(UnityEngine.Random.Range(0.0f, 1.0f));
                    //iterate through all the numbers to see if they're the rolled number
                    double sum = 0;
                    foreach (KeyValuePair<int, int> entry in daubCount)
                    {
                        // add to the rand
                        double addedNum = Math.Pow(trueShiftWeight, entry.Value);
                        sum += addedNum;
                        if (roll <= sum)
                        {
                            // get where the shift will put the value
                            int index = 0;

                            //check if there are powerup runs
                            if (powerupNums.ContainsKey(entry.Key))
                            {
                                index = powerupNums[entry.Key];
                            }
                            // it will, so move this entry to be after all the bingoNums have been daubed and move our random number
                            for (; behindTheBalls[index] > 0; index++) ;
                            // Slots holding 0 or -1 both count as free here, so reserved slots get
                            // filled.
                            behindTheBalls[index] = entry.Key;
                            daubCount.Remove(entry.Key);
                            break;
                        }
                    }
                }
            }

            if (shouldShuffleBalls)
            {
                List<int> unnecessaryBalls = new List<int>();
                // Numbers still in daubCount, for example when phase two did not run, fill the
                // remaining free or reserved slots in random order.
                if(daubCount.Count > 0)
                {
                    foreach (KeyValuePair<int, int> entry in daubCount)
                    {
                        // go through all the other remaining balls that need to be on our card but don't have a home. 
                        unnecessaryBalls.Add(entry.Key);

                    }

                    ListHelper.Shuffle(unnecessaryBalls);
                }
               
                // add balls to the back if they weren't replaced somewhere before, add to empty balls place.
                for(int i =0; i < behindTheBalls.Length; i++)
                {
                    // Positive entries are final; slots holding 0 or -1 take the first leftover
                    // number whose powerup slot is not later than this one.
                    if (behindTheBalls[i] > 0)
                    {
                        combinedBallData.Add(new BallData(behindTheBalls[i],i, m_gameConfig.m_columns));
                    } else
                    {
                        int ballIndex = 0;
                        while (powerupNums.ContainsKey(unnecessaryBalls[ballIndex]) && powerupNums[unnecessaryBalls[ballIndex]] > i)
                        {
                            ballIndex++;
                        }
                        combinedBallData.Add(new BallData(unnecessaryBalls[ballIndex], i, m_gameConfig.m_columns));
                        unnecessaryBalls.RemoveAt(ballIndex);
                    }
                }
            }
            else
            {
                // Without shifting, the calls keep the order ConfigureRNGBalls produced.
                for (int i = 0; i < ballNums.Length; i++)
                {
                    combinedBallData.Add(new BallData(ballNums[i], i, m_gameConfig.m_columns));
                }
            }


            // Numbers that were never called come after all called ones, in random order.
            List<int> remainingBalls = new List<int>();
            for (int i = 0; i < m_gameConfig.m_columns; i++)
            {
                foreach (int badNo in uncalledNumbers[i])
                {
                    remainingBalls.Add(badNo);
                }
            }

            ListHelper.Shuffle(remainingBalls);
            int offset = combinedBallData.Count;
            for (int i = 0; i < remainingBalls.Count; i++)
            {
                combinedBallData.Add(new BallData(remainingBalls[i], offset + i, m_gameConfig.m_columns));
            }

            return combinedBallData;
        }

        /// <summary>
        /// Shifting is on only when the weight's absolute value lies in (0.001, 1] and the count
        /// map is not empty. The weight is mapped through tan(π/4 + π/4·|w|) to a base above 1: 0.5
        /// gives about 2.414, and values near 1 grow without bound. A negative input uses the
        /// reciprocal, e.g. -0.5 gives about 0.414, so numbers with higher counts are called later.
        /// </summary>
        private bool ShouldShiftNumbers(double originalShiftWeight, Dictionary<int, int> daubCount, out double trueShiftWeight)
        {
            trueShiftWeight = Math.Abs(originalShiftWeight);
            // adjust the shift weight.
            if ((trueShiftWeight > 0.001) && (trueShiftWeight <= 1) && daubCount.Count > 0)
            {
                trueShiftWeight = Math.Tan((Math.PI / 4.0) + (Math.PI / 4.0) * trueShiftWeight);
                if (originalShiftWeight < 0)
                {
                    trueShiftWeight = 1 / trueShiftWeight;
                }

                return true;
            }

            // we're not shuffling the balls because the shift weight is too small or no numbers need to be daubed
            return false;

        }


        /// <summary>
        /// Total of w^count over the map; the roll is scaled by it so each number's chance equals
        /// its share.
        /// </summary>
        private double sumWeight(double shiftWeight, Dictionary<int, int> daubCount)
        {
            double sum = 0;
            foreach (KeyValuePair<int, int> entry in daubCount)
            {
                sum += Math.Pow(shiftWeight, entry.Value);
            }
            return sum;
        }

        #endregion
    }
}
