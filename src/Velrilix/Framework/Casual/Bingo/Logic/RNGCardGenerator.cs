/*
 * Builds bingo cards and a ball order together so that each card wins a chosen number of lines
 * within the first m_totalBalls calls. ConfigureCards parses the line patterns into cell bitmasks,
 * rolls a line count per card, searches pattern combinations for a winning mask, then picks
 * blocking cells that must stay uncalled. Those masks give per-column counts of numbers that must
 * be called and caps on how many may be, which ConfigureRNGBalls uses to choose the called numbers
 * and order the balls. GetCellNumbers then fills each card from the called and uncalled pools.
 * m_gameConfig is set first and read by every helper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class RNGCardGenerator : CardGenerator
    {
        public RNGCardGenerator() : base()
        {

        }

        public override void ConfigureCards(GameLogicConfig gameConfig, Action<CardData> onCardStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData)
        {
            m_gameConfig = gameConfig;

            cardData = new List<CardData>();       // initalized with the number of cards in game

            // Starts at zero per column and, in the restricted case, is raised by
            // GetRestrictedWinningPattern to the most winning cells any card so far needs called
            // in that column.
            List<int> columnMax = new List<int>(new int[m_gameConfig.m_columns]);
            List<int> columnMin;

            List<KeyValuePair<int, float>> bingoPatterns = ProcessBingoPatterns();

            List<int> numBingosPerCard = GetNumberOfBingos();

            List<KeyValuePair<int, int>> cardPatterns = new List<KeyValuePair<int, int>>();

            bool generateRestricted = false;

            // Restricted when fewer balls are called than a card has cells to daub. For a 5x5 card
            // with a free centre the limit is 24, so with 20 balls the column needs of all cards
            // must fit in 20 calls.
            if (m_gameConfig.m_totalBalls < m_gameConfig.m_rows * m_gameConfig.m_columns - Convert.ToInt32(m_gameConfig.m_bFreeCenterDaub))
            {
                generateRestricted = true;

                numBingosPerCard.Sort();
                numBingosPerCard.Reverse();   //descending sort to force the number of cards with the most winning patterns to be done first
            }

            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                // Each card gets its own weighted ordering; a copy is passed because the shuffle
                // removes entries from the list it is given.
                List<int> tempPatterns = RNGShuffleBingoPatterns(new List<KeyValuePair<int, float>>(bingoPatterns));

                int winningPattern = 0;
                int emptyPattern = 0;
                bool found = false;

                // Cards rolled with zero lines keep winningPattern 0, and it also stays 0 if the
                // search finds no fitting combination.
                if (numBingosPerCard[i] > 0)
                {
                    if (generateRestricted)
                    {
                        GetRestrictedWinningPattern(ref winningPattern, 0, numBingosPerCard[i], new List<int>(tempPatterns), tempPatterns, ref found, columnMax);  
                    }
                    else
                    {
                        GetWinningPattern(ref winningPattern, 0, numBingosPerCard[i], new List<int>(tempPatterns), tempPatterns, ref found);
                    }
                }

                // Only cards below the maximum get blocking cells; at the maximum, extra lines are
                // allowed, as in the search's acceptance rule.
                if (numBingosPerCard[i] < gameConfig.m_maxBingosPerCard)
                {
                    emptyPattern = GetEmptyPattern(winningPattern, tempPatterns);
                }

                // Key is the mask of cells that must hold called numbers; Value is the mask of
                // cells that must hold uncalled ones.
                cardPatterns.Add(new KeyValuePair<int, int>(winningPattern, emptyPattern));
            }


            // The arguments are crossed with the parameter names: columnMax receives each column's
            // required called count and columnMin each column's cap. ConfigureRNGBalls receives
            // them crossed again, as its columnMin and columnMax.
            SetColumnRestrictions(out columnMax, out columnMin, cardPatterns);

            if (generateRestricted)
            {
                // Undoes the descending line-count order so card positions are no longer sorted by
                // how many lines they win.
                ListHelper.Shuffle(cardPatterns);
            }

            List<List<int>> calledNumbers;
            List<List<int>> uncalledNumbers;

            // calledNumbers and uncalledNumbers are per-column pools used for every card below;
            // GetCellNumbers copies them, so one card's draws do not shrink another's.
            ballData = ConfigureRNGBalls(columnMax, columnMin, out calledNumbers, out uncalledNumbers);

            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                int[,] cellNumbers = GetCellNumbers(cardPatterns[i].Key, cardPatterns[i].Value, calledNumbers, uncalledNumbers);

                cardData.Add(new CardData(m_gameConfig.m_columns, m_gameConfig.m_rows, i, gameConfig.m_maxBingosPerCard, m_gameConfig.UseAutoDaub(), onCellStateChanged, onCellRewardAdded, onCardStateChanged, cellNumbers));
            }
        }

        /// <summary>
        /// Returns null because the ball list is built inside ConfigureCards, where it depends on
        /// the card masks.
        /// </summary>
        protected override List<BallData> ConfigureBalls()
        {
            return null;
        }

        #region RNG

        /// <summary>
        /// Picks each card's line count from cumulative rates; for example rates 0.5, 0.3, 0.2 and
        /// a roll of 0.6 give two lines.
        /// </summary>
        private List<int> GetNumberOfBingos()
        {
            List<int> numBingosPerCard = new List<int>();

            for (int i = 0; i < m_gameConfig.m_totalCards; i++)
            {
                float randomNum = UnityEngine.Random.Range(0f, 1f);
                float weight = 0f;

                for (int j = 0; j < m_gameConfig.m_maxBingosPerCard; j++)
                {
                    // Rates are summed as the loop goes, so any roll not below the total of all
                    // rates gives the card 0 lines.
                    weight += m_gameConfig.GetBingoRate(j);
                    if (randomNum < weight)
                    {
                        numBingosPerCard.Add(j + 1);
                        break;
                    }
                    else if (j == m_gameConfig.m_maxBingosPerCard - 1)     //in case randomNum is >= 1
                    {
                        numBingosPerCard.Add(0);
                    }
                }
            }

            return numBingosPerCard;
        }

        private List<KeyValuePair<int, float>> ProcessBingoPatterns()
        {
            List<KeyValuePair<int, float>> bingoPatterns = new List<KeyValuePair<int, float>>();
            // Patterns are separated by ';' and cells by ','. X marks a required cell and O an
            // unrequired one.
            foreach (string pattern in new List<string>(m_gameConfig.m_sbingoPatterns.Split(';')))
            {
                string trimmedPattern = pattern.Trim();
                string finalString = string.Empty;
                foreach (string cell in new List<string>(trimmedPattern.Split(',')))
                {
                    string trimmedCell = cell.Trim();
                    finalString += trimmedCell;
                }
                finalString = finalString.Replace('X', '1').Replace('O', '0');
                int numFreeSpaces = 0;
                for (int i = 0; i < finalString.Length; i++)
                {
                    if (finalString[i] == '1')
                    {
                        // The centre cell is not counted when it is daubed for free, because it
                        // needs no call.
                        if (i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2 || !m_gameConfig.m_bFreeCenterDaub)
                        {                                
                            numFreeSpaces++;
                        }
                    }
                }
                // The string is read as base 2, so after converting back with left padding,
                // character i is cell i (column i % columns, row i / columns). The weight is 1
                // over the cells that need a call; for example, a 5-cell line through a free
                // centre gets 0.25.
                KeyValuePair<int, float> bingoValuePair = new KeyValuePair<int, float>(Convert.ToInt32(finalString, 2), 1f / numFreeSpaces);
                bingoPatterns.Add(bingoValuePair);
            }

            return bingoPatterns;
        }

        private List<int> RNGShuffleBingoPatterns(List<KeyValuePair<int, float>> patterns)
        {
            List<int> shuffledPatterns = new List<int>();

            for (int i = patterns.Count; i > 0; i--)
            {
                float weight = 0f;

                foreach (KeyValuePair<int, float> intPair in patterns)
                {
                    weight += intPair.Value;
                }

                // Weighted draw without replacement. With weights 0.25, 0.2 and 0.25 the total is
                // 0.7; a roll of 0.3 passes the first (0.25) and stops at the second (0.45). Lines
                // with fewer cells therefore tend to come earlier.
                float randomNum = UnityEngine.Random.Range(0f, weight);

                float countWeight = 0f;

                foreach (KeyValuePair<int, float> intPair in patterns)
                {
                    countWeight += intPair.Value;

                    if (countWeight >= randomNum)
                    {
                        shuffledPatterns.Add(intPair.Key);
                        // Removing the picked pair lowers the total for the next draw; the break
                        // leaves the foreach before the changed list is enumerated again.
                        patterns.Remove(intPair);
                        break;
                    }
                }
            }

            return shuffledPatterns;
        }

        private void GetWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found)
        {
            // Counts the lines fully covered by the current union of cells; when lines overlap, a
            // union can cover more lines than were ORed in.
            int matchingBingos = MatchBingos(pattern, allPatterns);

            // Accepts an exact count, or any higher count when the target is the per-card maximum.
            if (matchingBingos == targetBingos || (targetBingos == m_gameConfig.m_maxBingosPerCard && matchingBingos > targetBingos))
            {
                found = true;
                returnPattern = pattern;
                return;
            }
            
            // A union already past the target is not extended, since adding cells never lowers the
            // count.
            if (matchingBingos < targetBingos && !found)
            {
                // Depth-first search over combinations in shuffled order, where each level tries
                // only patterns after the current one. With A, B and C it visits up to A, A|B,
                // A|B|C, A|C, B, B|C and C, and the found flag stops the search at the first hit.
                for (int i = 0; i < remainingPatterns.Count && !found; i++)
                {
                    int tempPattern = remainingPatterns[i];
                    List<int> newTemp = new List<int>();

                    for (int j = i + 1; j < remainingPatterns.Count; j++)
                    {
                        newTemp.Add(remainingPatterns[j]);
                    }


                    tempPattern = tempPattern | pattern;
                    GetWinningPattern(ref returnPattern, tempPattern, targetBingos, newTemp, allPatterns, ref found);

                }
            }
        }

        private void GetRestrictedWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found, List<int> columnMin)
        {
            if (!found)
            {
                List<int> columnNums = new List<int>();
                // columnMin here is the caller's running per-column requirement; the copy keeps,
                // for each column, the larger of that value and this union's cell count.
                List<int> columnNumsTemp = new List<int>(columnMin);
                for (int k = 0; k < m_gameConfig.m_columns; k++)
                {
                    columnNums.Add(0);
                }
                string patt = Convert.ToString(pattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
                // The pattern != 0 test skips the scan for the empty starting mask.
                for (int m = 0; m < m_gameConfig.m_columns * m_gameConfig.m_rows && pattern != 0; m++)
                {
                    if (patt[m] == '1')
                    {
                        if (m != m_gameConfig.m_columns * m_gameConfig.m_rows / 2 || !m_gameConfig.m_bFreeCenterDaub)
                        {
                            columnNums[m % m_gameConfig.m_columns]++;
                            if (columnNums[m % m_gameConfig.m_columns] > columnNumsTemp[m % m_gameConfig.m_columns])
                            {
                                columnNumsTemp[m % m_gameConfig.m_columns] = columnNums[m % m_gameConfig.m_columns];
                            }
                        }
                    }
                }
                // The sum is the fewest calls that satisfy every card chosen so far plus this
                // union, since one called number serves all cards. For example, needs of 4, 4, 3,
                // 4 and 4 total 19, which passes when at least 19 balls are called.
                int columnSum = 0;
                foreach (int colMin in columnNumsTemp)
                {
                    columnSum += colMin;
                }

                int matchingBingos = MatchBingos(pattern, allPatterns);

                if (columnSum <= m_gameConfig.m_totalBalls)
                {
                    if (matchingBingos == targetBingos || (targetBingos == m_gameConfig.m_maxBingosPerCard && matchingBingos > targetBingos))
                    {
                        found = true;
                        returnPattern = pattern;
                        // The shared list is raised only on success, so later cards are checked
                        // against this card's needs too.
                        for (int n = 0; n < columnMin.Count; n++)
                        {
                            if (columnNumsTemp[n] > columnMin[n])
                            {
                                columnMin[n] = columnNumsTemp[n];
                            }
                        }
                        return;
                    }
                }

                // A union that already needs more calls than allowed is not extended, since more
                // cells can only raise the sum.
                if (matchingBingos < targetBingos && columnSum <= m_gameConfig.m_totalBalls && !found)
                {
                    for (int i = 0; i < remainingPatterns.Count && !found; i++)
                    {
                        int tempPattern = remainingPatterns[i];
                        List<int> newTemp = new List<int>();

                        for (int j = i + 1; j < remainingPatterns.Count; j++)
                        {
                            newTemp.Add(remainingPatterns[j]);
                        }

                        tempPattern = tempPattern | pattern;
                        GetRestrictedWinningPattern(ref returnPattern, tempPattern, targetBingos, newTemp, allPatterns, ref found, columnMin);
                    }
                }
            }
        }

        private int GetEmptyPattern(int winningPattern, List<int> bingoPatterns)
        {
            int tempEmpty = 0;
            foreach (int patt in bingoPatterns)
            {
                int differenceMask = winningPattern ^ (winningPattern | patt);
                // A line that already holds a chosen blocking cell cannot complete, so no cell is
                // added for it.
                if (differenceMask != 0 && (tempEmpty & differenceMask) == 0)
                {
                    List<int> singleBinaryPlaceVals = new List<int>();
                    while (differenceMask > 0)
                    {
                        // Takes the highest set bit on each pass; for example, a mask of 0101
                        // yields 4 and then 1.
                        int singleVal = (int)Math.Pow(2, Math.Floor(Math.Log(Convert.ToDouble(differenceMask), 2)));
                        // The free centre bit is never chosen as a blocking cell, since it is
                        // daubed regardless.
                        if (!m_gameConfig.m_bFreeCenterDaub || singleVal != Math.Pow(2, m_gameConfig.m_rows * m_gameConfig.m_columns / 2))
                        {
                            singleBinaryPlaceVals.Add(singleVal);     // where the single value is = to 2^x
                        }
                        differenceMask -= singleVal;
                    }
                    if (singleBinaryPlaceVals.Count > 0)
                    {
                        // One random cell of the line is marked to stay uncalled, which is enough
                        // to keep that line from completing.
                        ListHelper.Shuffle(singleBinaryPlaceVals);
                        tempEmpty = tempEmpty | singleBinaryPlaceVals[0];
                    }
                }
            }

            return tempEmpty;
        }

        private int MatchBingos(int pattern, List<int> bingoPatterns)
        {
            int match = 0;

            foreach (int bingoPattern in bingoPatterns)
            {
                // A line counts only when every one of its cells is set in the mask.
                if ((pattern & bingoPattern) == bingoPattern)
                {
                    match++;
                }
            }

            return match;
        }

        private void SetColumnRestrictions(out List<int> columnMin, out List<int> columnMax, List<KeyValuePair<int, int>> cardPatterns)
        {
            columnMin = new List<int>();
            columnMax = new List<int>();

            for (int i = 0; i < m_gameConfig.m_columns; i++)
            {
                columnMin.Add(0);
                // The starting cap is the column's share of all balls; for example, 75 balls over
                // 5 columns gives 15.
                columnMax.Add(GameData.MaxBallCallCount / m_gameConfig.m_columns);
            }
            for (int i = 0; i < cardPatterns.Count; i++)
            {
                List<int> tempMins = new List<int>();
                List<int> tempMaxs = new List<int>();
                for (int j = 0; j < m_gameConfig.m_columns; j++)
                {
                    tempMins.Add(0);
                    tempMaxs.Add(GameData.MaxBallCallCount / m_gameConfig.m_columns);
                }
                string patternWinning = Convert.ToString(cardPatterns[i].Key, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
                string patternEmpty = Convert.ToString(cardPatterns[i].Value, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');

                for (int j = 0; j < m_gameConfig.m_columns * m_gameConfig.m_rows; j++)
                {
                    if (patternWinning[j] == '1')
                    {
                        if (!m_gameConfig.m_bFreeCenterDaub || j != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                        {
                            // Winning cells in a column need that many called numbers from it.
                            tempMins[j % m_gameConfig.m_columns]++;
                        }
                    }
                    if (patternEmpty[j] == '1')
                    {
                        // Each blocking cell needs an uncalled number from its column, so one
                        // fewer number of that column may be called.
                        tempMaxs[j % m_gameConfig.m_columns]--;
                    }

                    // On the last row this card's count for the column is complete, so it is
                    // folded into the overall need (the largest) and the cap (the smallest).
                    if (j / m_gameConfig.m_columns == m_gameConfig.m_rows - 1)
                    {
                        if (tempMins[j % m_gameConfig.m_columns] > columnMin[j % m_gameConfig.m_columns])
                        {
                            columnMin[j % m_gameConfig.m_columns] = tempMins[j % m_gameConfig.m_columns];
                        }
                        if (tempMaxs[j % m_gameConfig.m_columns] < columnMax[j % m_gameConfig.m_columns])
                        {
                            columnMax[j % m_gameConfig.m_columns] = tempMaxs[j % m_gameConfig.m_columns];
                        }
                    }
                }
            }
        }

        private List<BallData> ConfigureRNGBalls(List<int> columnMin, List<int> columnMax, out List<List<int>> calledNumbers, out List<List<int>> uncalledNumbers)
        {
            List<BallData> returnList = new List<BallData>();
            calledNumbers = new List<List<int>>();
            uncalledNumbers = new List<List<int>>();

            int sumCalls = 0;
            List<int> increaseCallCounts = new List<int>();

            for (int j = 0; j < m_gameConfig.m_columns; j++)
            {
                List<int> tempUncalled = new List<int>();
                List<int> tempCalled = new List<int>();

                // Column j owns a contiguous block of numbers; with 15 per column, column 1 holds
                // 16 to 30.
                for (int i = j * (GameData.MaxBallCallCount / m_gameConfig.m_columns) + 1; i < (j + 1) * (GameData.MaxBallCallCount / m_gameConfig.m_columns) + 1; i++)
                {
                    tempUncalled.Add(i);
                }

                ListHelper.Shuffle(tempUncalled);

                // Required numbers are taken from the shuffled block first, so every card's
                // winning cells can be filled with called numbers.
                for (int i = 0; i < columnMin[j]; i++)
                {
                    tempCalled.Add(tempUncalled[tempUncalled.Count - 1]);
                    tempUncalled.RemoveAt(tempUncalled.Count - 1);
                }

                calledNumbers.Add(tempCalled);
                uncalledNumbers.Add(tempUncalled);

                sumCalls += calledNumbers[j].Count;

                // Only columns below their cap may receive further calls.
                if (calledNumbers[j].Count < columnMax[j])
                { 
                    increaseCallCounts.Add(j);
                }
            }

            // Tops the called set up to m_totalBalls using random columns, and drops a column once
            // it reaches its cap. If the required numbers already reach m_totalBalls, nothing is
            // added.
            for (int i = sumCalls; i < m_gameConfig.m_totalBalls; i++)
            {
                int index = increaseCallCounts[UnityEngine.Random.Range(0, increaseCallCounts.Count)];
                calledNumbers[index].Add(uncalledNumbers[index][uncalledNumbers[index].Count - 1]);
                uncalledNumbers[index].RemoveAt(uncalledNumbers[index].Count - 1);

                if (calledNumbers[index].Count >= columnMax[index])
                {
                    increaseCallCounts.Remove(index);
                }
            }

            List<int> calledCompiled = new List<int>();
            List<int> uncalledCompiled = new List<int>();

            for (int j = 0; j < m_gameConfig.m_columns; j++)
            {
                foreach (int numCalled in calledNumbers[j])
                {
                    calledCompiled.Add(numCalled);
                }
                foreach (int numUncalled in uncalledNumbers[j])
                {
                    uncalledCompiled.Add(numUncalled);
                }
            }

            ListHelper.Shuffle(calledCompiled);
            ListHelper.Shuffle(uncalledCompiled);
            // Called numbers fill the first positions in random order and the uncalled ones
            // follow, so the first m_totalBalls balls in the list are exactly the called set.
            calledCompiled.AddRange(uncalledCompiled);
            for (int i = 0; i < calledCompiled.Count; i++)
            {
                returnList.Add(new BallData(calledCompiled[i], i, m_gameConfig.m_columns));
            }

            return returnList;
        }

        private int[,] GetCellNumbers(int winningPattern, int emptyPattern, List<List<int>> calledNumbersOriginal, List<List<int>> uncalledNumbersOriginal)
        {
            int[,] cardNumbers = new int[m_gameConfig.m_columns, m_gameConfig.m_rows];
            List<List<int>> calledNumbers = new List<List<int>>();
            List<List<int>> uncalledNumbers = new List<List<int>>();

            // The pools are copied so this card's draws do not remove numbers that other cards may
            // use. Within the card each number is removed once drawn, so none repeats.
            for (int i = 0; i < calledNumbersOriginal.Count; i++)
            {
                List<int> tempCalled = new List<int>(calledNumbersOriginal[i]);
                List<int> tempUncalled = new List<int>(uncalledNumbersOriginal[i]);

                calledNumbers.Add(tempCalled);
                uncalledNumbers.Add(tempUncalled);
            }

            string pattWin = Convert.ToString(winningPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
            string pattEmpty = Convert.ToString(emptyPattern, 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
            // Cells in neither mask are free to hold either kind of number.
            string pattAvoid = Convert.ToString(~(winningPattern | emptyPattern), 2).PadLeft(m_gameConfig.m_columns * m_gameConfig.m_rows, '0');
            // The complement of a non-negative mask is negative, and its base-2 string is the full
            // 32 bits, so only the last rows * columns characters are kept.
            if (~(winningPattern | emptyPattern) < 0)
            {
                pattAvoid = pattAvoid.Remove(0, pattAvoid.Length - m_gameConfig.m_rows * m_gameConfig.m_columns);
            }

            int numEmpty = 0;
            int numCalled = 0;
            int numEmptyRemaining = 0;
            // This is the share of all balls that are called, used as the per-cell chance when
            // rolling the card's target count of called numbers.
            float chanceNumCalled = (float)m_gameConfig.m_totalBalls / GameData.MaxBallCallCount;

            for (int i = 0; i < m_gameConfig.m_rows * m_gameConfig.m_columns; i++)
            {
                float randomChance = UnityEngine.Random.Range(0f, 1f);

                // Rolls once per non-centre cell to set how many called numbers the card should
                // hold.
                if (randomChance < chanceNumCalled)
                {
                    if (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                    {
                        numEmptyRemaining++;
                    }
                }

                // The first passes shuffle each column's pools once, before any cell draws from
                // them.
                if (i < m_gameConfig.m_columns)
                {
                    ListHelper.Shuffle(calledNumbers[i]);
                    ListHelper.Shuffle(uncalledNumbers[i]);
                }

                // Winning cells take a called number from their column and count against the
                // called target. cardNumbers is indexed [column, row].
                if (pattWin[i] == '1' && (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2))
                {
                    numCalled++;
                    cardNumbers[i % m_gameConfig.m_columns, i / m_gameConfig.m_columns] = calledNumbers[i % m_gameConfig.m_columns][calledNumbers[i % m_gameConfig.m_columns].Count - 1];
                    calledNumbers[i % m_gameConfig.m_columns].RemoveAt(calledNumbers[i % m_gameConfig.m_columns].Count - 1);
                    numEmptyRemaining--;
                }
                else if (pattEmpty[i] == '1')
                {
                    // Blocking cells take an uncalled number, so their line can never complete.
                    numEmpty++;
                    cardNumbers[i % m_gameConfig.m_columns, i / m_gameConfig.m_columns] = uncalledNumbers[i % m_gameConfig.m_columns][uncalledNumbers[i % m_gameConfig.m_columns].Count - 1];
                    uncalledNumbers[i % m_gameConfig.m_columns].RemoveAt(uncalledNumbers[i % m_gameConfig.m_columns].Count - 1);
                }
            }

            // If winning cells already met the rolled target, a fallback of cells divided by
            // winning cells is used (25 / 5 gives 5). Otherwise the target is capped at the number
            // of cells still unfilled.
            if (numEmptyRemaining <= 0)
            {
                numEmptyRemaining = (int)Mathf.Ceil((float)(m_gameConfig.m_columns * m_gameConfig.m_rows) / numCalled);
            }
            else if (numEmptyRemaining > m_gameConfig.m_rows * m_gameConfig.m_columns - numEmpty - numCalled)
            {
                numEmptyRemaining = m_gameConfig.m_rows * m_gameConfig.m_columns - numEmpty - numCalled;
            }

            // Counts the unfilled cells, excluding a free centre; this is the divisor for
            // spreading the remaining called target.
            int spacesLeft = m_gameConfig.m_rows * m_gameConfig.m_columns - numCalled - numEmpty - Convert.ToInt32(m_gameConfig.m_bFreeCenterDaub);
            for (int i = 0; i < m_gameConfig.m_rows * m_gameConfig.m_columns; i++)
            {
                if (pattAvoid[i] == '1' || m_gameConfig.m_bFreeCenterDaub && i == m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                {
                    bool addCalled = false;
                    // The chance of a called number is the remaining target over the remaining
                    // cells; for example, 3 of 12 gives 0.25.
                    float chanceAddingCalled = (float)numEmptyRemaining / (float)(spacesLeft);

                    if (m_gameConfig.m_bFreeCenterDaub && i == m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                    {
                        // The free centre instead follows the called share of the middle column's
                        // remaining pools. spacesLeft is raised so that the decrement below leaves
                        // it unchanged.
                        chanceAddingCalled = (float)calledNumbers[m_gameConfig.m_columns / 2].Count / (float)(calledNumbers[m_gameConfig.m_columns / 2].Count + uncalledNumbers[m_gameConfig.m_columns / 2].Count);
                        spacesLeft++;
                    }

                    float randomChance = UnityEngine.Random.Range(0f, 1f);
                    // The && binds before the ||. A called number is used when the roll succeeds
                    // and called numbers remain, or whenever uncalled numbers have run out.
                    if (randomChance < chanceAddingCalled && calledNumbers[i % m_gameConfig.m_columns].Count > 0 || uncalledNumbers[i % m_gameConfig.m_columns].Count < 1)  // or statement is to prevent an error when the value should be a number but it is empty
                    {
                        addCalled = true;
                    }
                    if (addCalled)
                    {
                        cardNumbers[i % m_gameConfig.m_columns, i / m_gameConfig.m_columns] = calledNumbers[i % m_gameConfig.m_columns][calledNumbers[i % m_gameConfig.m_columns].Count - 1];
                        calledNumbers[i % m_gameConfig.m_columns].RemoveAt(calledNumbers[i % m_gameConfig.m_columns].Count - 1);
                        // The centre does not count toward the called target because it is daubed
                        // for free.
                        if (!m_gameConfig.m_bFreeCenterDaub || i != m_gameConfig.m_columns * m_gameConfig.m_rows / 2)
                        {
                            numEmptyRemaining--;    // no pun intended
                        }
                    }
                    else
                    {
                        cardNumbers[i % m_gameConfig.m_columns, i / m_gameConfig.m_columns] = uncalledNumbers[i % m_gameConfig.m_columns][uncalledNumbers[i % m_gameConfig.m_columns].Count - 1];
                        uncalledNumbers[i % m_gameConfig.m_columns].RemoveAt(uncalledNumbers[i % m_gameConfig.m_columns].Count - 1);
                    }
                    spacesLeft--;
                }
            }


            return cardNumbers;
        }

        #endregion
    }
}
