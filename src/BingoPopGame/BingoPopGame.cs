/*
 * Builds bingo cards and the order of ball calls for a round, in two ways. RNGCardGenerator picks
 * how many bingos each card should reach and searches unions of the stage's bingo patterns, stored
 * as bitmasks, for cells to win. It also picks cells that must stay uncalled so no extra pattern
 * completes. From these masks it works out per column how many numbers must be called and how many
 * may be called, draws those numbers, orders the balls and fills each card's cells.
 * StandardCardGenerator makes cards with no preset numbers and takes its balls from rigged game
 * data or a random draw.
 */
using System.Collections.Generic;

namespace BingoPopGame {
    public class RNGCardGenerator : CardGenerator {
        /// <summary>
        /// When true, the center cell (row-major index (columnCount*rowCount)/2) never needs a
        /// called number: it is left out of pattern costs, column minimums, winning and empty
        /// cells, and gets its number separately at the end of GetCellNumbers.
        /// </summary>
        private bool freeCenterDaub = true;
        /// <summary>
        /// Overwritten from the stage in ConfigureCards; it caps the per-column call budget, sets
        /// how many balls count as called, and sets the call density used for the cells left over
        /// on a card.
        /// </summary>
        private int numberOfCalls = 29;
        private List<string> bingoPatternsString = new List<string>();
        public RNGCardGenerator() {
        }
        public override void ConfigureCards(GameLogicConfig gameConfig, System.Action<CardData> onCardStateChanged, System.Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData) {
            // These base fields must be set before GetNumberOfBingos and GetBingoPatterns run,
            // because those read cardCount, maxBingos, freeCenterDaub and bingoPatternsString.
            cardCount = gameConfig.m_totalCards;
            maxBingos = gameConfig.m_maxBingosPerCard;
            bEnableAutoDaub = gameConfig.UseAutoDaub();
            dauberStyle = gameConfig.m_gameDauber;
            freeCenterDaub = gameConfig.HasFreeCenterDaub();
            numberOfCalls = gameConfig.StageData.m_numberOfCalls;
            bingoPatternsString = gameConfig.StageData.bingoPatterns;

            cardData = new List<CardData>();

            List<CardInfo> cardList = new List<CardInfo>();
            List<int> jackpotCardIndexes = gameConfig.GetCardIndexesOfJackpotCards();
            // Starts at zero for every column and is raised in place by
            // GetRestrictedWinningPattern as a running budget shared across cards;
            // SetColumnRestrictions later replaces it with values recomputed from the final cards.
            List<int> columnMin = new List<int>(new int[columnCount]);
            List<int> columnMax;
            // Each pair is (pattern bitmask, number of its cells that need a called number).
            List<KeyValuePair<int, int>> bingoPatterns = GetBingoPatterns();

            List<int> bingoNumber = GetNumberOfBingos(gameConfig.StageData);

            bool restrictJColumns = false;
            // With fewer calls than callable cells, not every union of patterns can be reached, so
            // the search runs under a per-column call budget. For example, a 5 by 5 card with a
            // free center has 24 callable cells, so 20 calls turns this on and 24 leaves it off.
            // The descending sort lets the cards with the most bingos claim the budget first.
            if (numberOfCalls < rowCount * columnCount - System.Convert.ToInt32(freeCenterDaub))
            {
                restrictJColumns = true;
                bingoNumber.Sort();
                bingoNumber.Reverse();
            }

            for (int i = 0; i < cardCount; i++)
            {
                // Each card gets its own weighted pattern order, so the search tries unions in a
                // different order per card.
                List<int> remainingPatterns = RNGShufflePatternList(new List<KeyValuePair<int, int>>(bingoPatterns));

                int winningPattern = 0;
                int emptyPattern = 0;

                bool found = false;
                // A target of zero skips the search; if the search finds no union, winningPattern
                // also stays 0.
                if (bingoNumber[i] > 0) {
                    if (restrictJColumns) {
                        GetRestrictedWinningPattern(ref winningPattern, 0, bingoNumber[i], new List<int>(remainingPatterns), remainingPatterns, ref found, columnMin);
                    }
                    else {
                        GetWinningPattern(ref winningPattern, 0, bingoNumber[i], new List<int>(remainingPatterns), remainingPatterns, ref found);
                    }
                }

                // A card already at maxBingos cannot win more, so only cards below it get cells
                // that block the other patterns.
                if (bingoNumber[i] < maxBingos)
                {
                    emptyPattern = GetEmptyPattern(winningPattern, remainingPatterns);
                }

                CardInfo newCard = new CardInfo(winningPattern, emptyPattern);
                cardList.Add(newCard);
            }

            if (restrictJColumns)
            {
                // Undoes the descending order left by the sort, so the cards with the highest
                // targets are not always the first ones.
                ListHelper.Shuffle(cardList);
            }

            // Recomputed from the final cards. A column's minimum is the largest number of winning
            // cells any one card has in it, because all cards share the same called numbers.
            SetColumnRestrictions(out columnMin, out columnMax, cardList);

            List<List<int>> calledNumbers;
            List<List<int>> uncalledNumbers;
            // calledNumbers and uncalledNumbers are per-column pools; GetCellNumbers copies them
            // for each card, so every card draws from the full pools.
            ballData = ConfigureRNGBalls(columnMin, columnMax, out calledNumbers, out uncalledNumbers);   

            for (int i = 0; i < cardCount; i++)
            {
                bool jQuadraCard = false;
                for (int j = 0; j < jackpotCardIndexes.Count; j++)
                {
                    if (jackpotCardIndexes[j] == i) {
                        jQuadraCard = true;
                    }
                }

                // Cells are filled from the card's winning and empty masks and the shared pools;
                // the result is indexed [column, row].
                int[,] cellNumbers = GetCellNumbers(cardList[i].winningPattern, cardList[i].emptyPattern, calledNumbers, uncalledNumbers);

                cardData.Add(new CardData(columnCount, rowCount, i, maxBingos, bEnableAutoDaub, jQuadraCard, onCellStateChanged, onCardStateChanged, dauberStyle, cellNumbers, true));   
            }
        }

        protected override List<BallData> ConfigureBalls(GameLogicConfig gameConfig, List<CardData> bingoCards)
        {
            return null;
        }

        /// <summary>
        /// Per-card bitmasks: cells that must show called numbers, and cells that must show
        /// uncalled numbers.
        /// </summary>
        private struct CardInfo
        {
            public int winningPattern;
            public int emptyPattern;

            public CardInfo(int winning, int empty)
            {
                winningPattern = winning;
                emptyPattern = empty;
            }
        }

        /// <summary>
        /// One uniform roll per card is checked against running sums of the rates. With rates 0.3,
        /// 0.2, 0.1 and 0.05, a roll of 0.45 gives 2, 0.58 gives 3 and 0.7 gives 0. A tier above
        /// maxBingos is not capped down: with maxBingos 1, a roll of 0.45 fails every later test
        /// and gives 0.
        /// </summary>
        private List<int> GetNumberOfBingos(Bingo.ReferenceData.Stage stageData) {
            List<int> numberOfBingos = new List<int>();

            for (int i = 0; i < cardCount; i++) {
                float probability = UnityEngine.Random.Range(0f, 1f);
                if (probability < stageData.singleBingoRate) {
                    numberOfBingos.Add(1);
                }
                else if (probability < stageData.singleBingoRate + stageData.doubleBingoRate && maxBingos >= 2) {
                    numberOfBingos.Add(2);
                }
                else if (probability < stageData.singleBingoRate + stageData.doubleBingoRate + stageData.tripleBingoRate && maxBingos >= 3) {
                    numberOfBingos.Add(3);
                }
                else if (probability < stageData.singleBingoRate + stageData.doubleBingoRate + stageData.tripleBingoRate + stageData.megaBingoRate && maxBingos >= 4) {
                    numberOfBingos.Add(4);
                }
                else {
                    numberOfBingos.Add(0);
                }
            }

            return numberOfBingos;
        }

        /// <summary>
        /// Each string lists cells separated by commas, X for set and O for clear, row by row; the
        /// first cell becomes the most significant bit. The cost counts X cells, leaving out the
        /// center when it is a free daub. So a full middle row on a 5 by 5 card with a free center
        /// costs 4.
        /// </summary>
        private List<KeyValuePair<int, int>> GetBingoPatterns()
        {
            List<KeyValuePair<int, int>> patterns = new List<KeyValuePair<int, int>>();

            foreach (string pattern in bingoPatternsString) {
                string newPattern = string.Empty;
                // Splitting on commas, trimming and joining leaves one character per cell.
                foreach (string p in new List<string>(pattern.Split(new char[] { ',' }))) {
                    newPattern = newPattern + p.Trim();
                }

                newPattern = newPattern.Replace('X', '1');
                newPattern = newPattern.Replace('O', '0');

                int numbers = 0;
                for (int i = 0; i < newPattern.Length; i++) {
                    if (newPattern[i] == '1') {
                        if (i != (columnCount * rowCount) / 2 || !freeCenterDaub) {
                           numbers++;
                        }
                    }
                }

                // Convert.ToInt32 with base 2 throws if any character other than 0 or 1 is left; a
                // 25-cell string fits well within the 32 bits.
                KeyValuePair<int, int> pair = new KeyValuePair<int, int>(System.Convert.ToInt32(newPattern, 2), numbers);

                patterns.Add(pair);
            }

            return patterns;
        }

        /// <summary>
        /// Weighted draw without replacement. Each round sums the remaining costs, rolls an int in
        /// [0, total) and takes the first pattern whose running sum passes the roll, so patterns
        /// with more cells tend to come first. With costs 4, 5 and 8 (total 17), a roll of 6 gives
        /// running sums 4 then 9 and takes the second. Zero-cost patterns are never taken: once
        /// only they remain, Range(0, 0) returns 0 and no running sum exceeds it.
        /// </summary>
        private List<int> RNGShufflePatternList(List<KeyValuePair<int, int>> patterns)
        {
            List<int> shuffledPatterns = new List<int>();

            for (int i = patterns.Count; i > 0; i--)
            { 
                int cumulativeProb = 0;
				
                int totalProb = 0;
                foreach (KeyValuePair<int, int> pair in patterns) {
                    totalProb = totalProb + pair.Value;
                }

                int prob = UnityEngine.Random.Range(0, totalProb);

                foreach (KeyValuePair<int, int> pair in patterns) {
                    cumulativeProb = cumulativeProb + pair.Value;
                    if (cumulativeProb > prob) {
                        shuffledPatterns.Add(pair.Key);
                        // Removing while inside the foreach works only because the loop breaks at
                        // once; continuing the enumeration after a change would throw.
                        patterns.Remove(pair);
                        break;
                    }
                }

            }

            return shuffledPatterns;
        }

        /// <summary>
        /// Depth-first search over unions of patterns. Each branch adds only patterns that come
        /// after the last one it added, so each combination is tried once. MatchBingos counts every
        /// pattern fully inside the union, since overlapping patterns can complete others. A union
        /// is accepted when it hits the target exactly, or passes it when the target is maxBingos.
        /// Branches that go past a lower target are dropped, and found stops all branches once it
        /// is set.
        /// </summary>
        private void GetWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found)
        {
            int numBingos = MatchBingos(pattern, allPatterns);

            if (numBingos == targetBingos || (numBingos > targetBingos && targetBingos == maxBingos)) {
                found = true;
                returnPattern = pattern;
            }
            else if (numBingos < targetBingos && found == false) {
                // The loop also stops as soon as a deeper call sets found.
                for (int i = 0; i < remainingPatterns.Count && found == false; i++) {
                    int newPattern = remainingPatterns[i];

                    List<int> newRemainingPatterns = new List<int>();
                    for (int j = i + 1; j < remainingPatterns.Count; j++) {
                        newRemainingPatterns.Add(remainingPatterns[j]);
                    }

                    newPattern = newPattern | pattern;

                    GetWinningPattern(ref returnPattern, newPattern, targetBingos, newRemainingPatterns, allPatterns, ref found);
                }
            }
        }

        /// <summary>
        /// The same search, but each union must also fit the call budget. Per column it counts the
        /// union's callable cells and takes the larger of that and columnMin, so numbers already
        /// needed by earlier cards are not counted twice; the sum must not exceed numberOfCalls.
        /// For example, columnMin [2,0,1,0,0] and a union needing [1,2,1,0,1] give [2,2,1,0,1],
        /// which sums to 6.
        /// </summary>
        private void GetRestrictedWinningPattern(ref int returnPattern, int pattern, int targetBingos, List<int> remainingPatterns, List<int> allPatterns, ref bool found, List<int> columnMin)
        {
            if (found == false) {
                List<int> tempColumnMinCalls = new List<int>();
                List<int> tempColumnMin = new List<int>(columnMin);

                for (int i = 0; i < columnCount; i++) {
                    tempColumnMinCalls.Add(0);
                }

                string patternString = System.Convert.ToString(pattern, 2).PadLeft(columnCount * rowCount, '0');

                // pattern != 0 skips the scan for the empty starting union.
                for (int i = 0; i < columnCount * rowCount && pattern != 0; i++) {
                    if (patternString[i] == '1') {
                        if (i != (columnCount * rowCount) / 2 || !freeCenterDaub)
                        {
                            tempColumnMinCalls[i % columnCount]++;

                            if (tempColumnMinCalls[i % columnCount] > tempColumnMin[i % columnCount])
                            {
                                tempColumnMin[i % columnCount] = tempColumnMinCalls[i % columnCount];
                            }
                        }
                    }
                }

                int totalMinCalls = 0;
                foreach (int min in tempColumnMin)
                {
                    totalMinCalls += min;
                }

                int numBingos = MatchBingos(pattern, allPatterns);

                if (totalMinCalls <= numberOfCalls && (numBingos == targetBingos || (numBingos > targetBingos && targetBingos == maxBingos))) {
                    found = true;
                    returnPattern = pattern;

                    // The shared columnMin is raised to the accepted budget, so later cards are
                    // checked against it.
                    for (int i = 0; i < columnMin.Count; i++) {
                        if (tempColumnMin[i] > columnMin[i]) {
                            columnMin[i] = tempColumnMin[i];
                        }
                    }
                }
                else if (numBingos < targetBingos && totalMinCalls <= numberOfCalls && found == false) {
                    for (int i = 0; i < remainingPatterns.Count && found == false; i++) {
                        int newPattern = remainingPatterns[i];

                        List<int> newRemainingPatterns = new List<int>();
                        for (int j = i + 1; j < remainingPatterns.Count; j++) {
                            newRemainingPatterns.Add(remainingPatterns[j]);
                        }

                        newPattern = newPattern | pattern;

                        GetRestrictedWinningPattern(ref returnPattern, newPattern, targetBingos, newRemainingPatterns, allPatterns, ref found, columnMin);
                    }
                }
            }
        }

        /// <summary>
        /// Pattern &amp; ~winning gives the cells each pattern has beyond the winning set. If none
        /// of them is already marked empty, one of them chosen at random is marked, so that pattern
        /// can never complete on this card. Patterns already inside the winning set give 0 and are
        /// skipped. The free center is never chosen, so a pattern whose only missing cell is the
        /// center gets no empty cell.
        /// </summary>
        private int GetEmptyPattern(int winningPattern, List<int> bingoPatterns)
        {
            int returnValue = 0;

            foreach (int pattern in bingoPatterns) {
                int emptyPattern = winningPattern ^ (winningPattern | pattern);

                if (emptyPattern != 0 && (returnValue & emptyPattern) == 0) {
                    
                    List<int> patternContainer = new List<int>();

                    while (emptyPattern > 0) {
                        // Takes the highest set bit. For 20 (10100), log2 is about 4.32, the floor
                        // is 4 and the bit is 16; that leaves 4, which yields 4.
                        int emptyPatternNumber = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(System.Convert.ToDouble(emptyPattern), 2)));
                        if (!freeCenterDaub || emptyPatternNumber != System.Math.Pow(2, (rowCount * columnCount) / 2))
                        {
                            patternContainer.Add(emptyPatternNumber);
                        }
                        emptyPattern -= emptyPatternNumber;
                    }

                    if (patternContainer.Count > 0) {
                        ListHelper.Shuffle(patternContainer);
                        returnValue |= patternContainer[0];
                    }
                }
            }


            return returnValue;
        }

        /// <summary>
        /// Counts patterns whose bits are all set in pattern; this covers patterns completed only
        /// through overlap.
        /// </summary>
        private int MatchBingos(int pattern, List<int> bingoPatterns)
        {
            int matchingBingos = 0;

            foreach (int bPattern in bingoPatterns) {
                if ((pattern & bPattern) == bPattern) {
                     matchingBingos++;
                }
            }

            return matchingBingos;
        }

        /// <summary>
        /// Per column, the minimum is the most winning callable cells any card has there. The
        /// maximum is the numbers per column minus the most empty cells any card has there, because
        /// each empty cell needs an uncalled number from that column. With 15 numbers per column
        /// and 2 empty cells in one card's column, at most 13 of that column may be called.
        /// </summary>
        private void SetColumnRestrictions(out List<int> columnMin, out List<int> columnMax, List<CardInfo> cardList) {
            columnMin = new List<int>();
            columnMax = new List<int>();

            for (int i = 0; i < columnCount; i++) {
                columnMin.Add(0);
                columnMax.Add(GameData.MaxBallCallCount / columnCount);
            }

            for (int i = 0; i < cardList.Count; i++) {
                List<int> tempColumnMin = new List<int>();
                List<int> tempColumnMax = new List<int>();

                for (int j = 0; j < columnCount; j++) {
                    tempColumnMin.Add(0);
                    tempColumnMax.Add(GameData.MaxBallCallCount / columnCount);
                }

                string windowFillPattern = System.Convert.ToString(cardList[i].winningPattern, 2).PadLeft(columnCount * rowCount, '0');
                string windowEmptyPattern = System.Convert.ToString(cardList[i].emptyPattern, 2).PadLeft(columnCount * rowCount, '0');

                for (int j = 0; j < columnCount * rowCount; j++) {
                    if (windowFillPattern[j] == '1') {
                        if (!freeCenterDaub || j != (columnCount * rowCount) / 2) {
                            tempColumnMin[j % columnCount]++;
                        }
                    }

                    if (windowEmptyPattern[j] == '1') {
                        tempColumnMax[j % columnCount]--;
                    }

                    // A card's count for a column is complete once that column's last-row cell has
                    // been read, so the merge into the overall values happens there.
                    if (j / columnCount == rowCount - 1) {
                        if (tempColumnMin[j % columnCount] > columnMin[j % columnCount]) {
                            columnMin[j % columnCount] = tempColumnMin[j % columnCount];
                        }

                        if (tempColumnMax[j % columnCount] < columnMax[j % columnCount]) {
                            columnMax[j % columnCount] = tempColumnMax[j % columnCount];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column c owns numbers c*per+1 through (c+1)*per, where per is MaxBallCallCount /
        /// columnCount; with per 15, column 1 owns 16 to 30. Each column's shuffled range first
        /// gives up columnMin numbers as called. Further calls up to numberOfCalls then go to
        /// random columns that are still below columnMax.
        /// </summary>
        private List<BallData> ConfigureRNGBalls(List<int> columnMin, List<int> columnMax, out List<List<int>> calledNumbers, out List<List<int>> uncalledNumbers)
        {
            List<BallData> ballData = new List<BallData>();

            calledNumbers = new List<List<int>>();
            uncalledNumbers = new List<List<int>>();

            for (int ballInColumnIndex = 0; ballInColumnIndex < columnMin.Count; ballInColumnIndex++)
            {
                List<int> numbersInColumn = new List<int>();
                List<int> tempCalledNumbers = new List<int>();

                for (int i = ballInColumnIndex * (GameData.MaxBallCallCount / columnCount) + 1; i < ((ballInColumnIndex + 1) * (GameData.MaxBallCallCount / columnCount)) + 1; i++) {
                    numbersInColumn.Add(i);
                }

                ListHelper.Shuffle(numbersInColumn);

                for (int i = 0; i < columnMin[ballInColumnIndex]; i++) {
                    tempCalledNumbers.Add(numbersInColumn[numbersInColumn.Count - 1]);
                    numbersInColumn.RemoveAt(numbersInColumn.Count - 1);
                }

                calledNumbers.Add(tempCalledNumbers);
                uncalledNumbers.Add(numbersInColumn);
            }

            int numberOfCalledNumbers = 0;
            foreach (List<int> numbersInColumn in calledNumbers) {
                numberOfCalledNumbers += numbersInColumn.Count;
            }

            // If the minimums already reach numberOfCalls, no further calls are added.
            for (int i = numberOfCalledNumbers; i < numberOfCalls; i++) {
                int columnIndex = UnityEngine.Random.Range(0, columnCount);

                // Keeps redrawing the column until it finds one still below its maximum.
                while (calledNumbers[columnIndex].Count >= columnMax[columnIndex])
                {
                    columnIndex = UnityEngine.Random.Range(0, columnCount);
                }

                calledNumbers[columnIndex].Add(uncalledNumbers[columnIndex][uncalledNumbers[columnIndex].Count - 1]);
                uncalledNumbers[columnIndex].RemoveAt(uncalledNumbers[columnIndex].Count - 1);
            }

            List<int> calledNumberPool = new List<int>();
            List<int> uncalledNumberPool = new List<int>();

            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                foreach (int number in calledNumbers[columnIndex]) {
                    calledNumberPool.Add(number);
                }

                foreach (int number in uncalledNumbers[columnIndex]) {
                    uncalledNumberPool.Add(number);
                }
            }

            ListHelper.Shuffle(calledNumberPool);
            ListHelper.Shuffle(uncalledNumberPool);

            // Every called number comes before every uncalled one, and each ball's index is its
            // position in this combined order.
            calledNumberPool.AddRange(uncalledNumberPool);

            for (int i = 0; i < calledNumberPool.Count; i++) {
                ballData.Add(new BallData(calledNumberPool[i], i, columnCount));
            }

            return ballData;
        }

        /// <summary>
        /// Works on copies of the pools, so one card's draws leave the pools full for the next
        /// card, while within a card each number is used at most once.
        /// </summary>
        private int[,] GetCellNumbers(int winningPattern, int emptyPattern, List<List<int>> calledNumbersOriginal, List<List<int>> uncalledNumbersOriginal)
        {
            int[,] returnValue = new int[columnCount, rowCount];
            List<List<int>> calledNumbers = new List<List<int>>();
            List<List<int>> uncalledNumbers = new List<List<int>>();

            for (int i = 0; i < calledNumbersOriginal.Count; i++) {
                List<int> newCalledList = new List<int>(calledNumbersOriginal[i]);
                List<int> newUncalledList = new List<int>(uncalledNumbersOriginal[i]);
                calledNumbers.Add(newCalledList);
                uncalledNumbers.Add(newUncalledList);
            }

            string fillString = System.Convert.ToString(winningPattern, 2).PadLeft(columnCount * rowCount, '0');
            string emptyString = System.Convert.ToString(emptyPattern, 2).PadLeft(columnCount * rowCount, '0');
            // Taking ~ of a non-negative mask gives a negative int, which Convert.ToString writes
            // as 32 two's-complement digits; the extra leading digits are cut off so one character
            // per cell remains.
            string restString = System.Convert.ToString(~(winningPattern | emptyPattern), 2).PadLeft(columnCount * rowCount, '0');
            if (~(winningPattern | emptyPattern) < 0) {
                restString = restString.Remove(0, restString.Length - rowCount * columnCount);
            }

            int desiredEmptyWindows = 0;
            int desiredFilledWindows = 0;
            int randomFillCount = 0;
            // Expected share of cells that show called numbers; 30 calls out of 75 numbers gives
            // 0.4.
            float callDensity = (float)numberOfCalls / (float)GameData.MaxBallCallCount;

            for (int i = 0; i < rowCount * columnCount; i++) {
                float probability = UnityEngine.Random.Range(0f, 1f);

                // Each cell's roll adds to randomFillCount, the number of called cells the card
                // should show in all; winning cells below subtract from it, since they already
                // show called numbers.
                if (probability < callDensity){
                    if (!freeCenterDaub || i != (columnCount * rowCount) / 2)
                    {
                        randomFillCount++;
                    }
                }

                // Column i's pools are shuffled at step i, just before its first cell (row 0) is
                // filled.
                if (i < columnCount) {
                    ListHelper.Shuffle(calledNumbers[i]);
                    ListHelper.Shuffle(uncalledNumbers[i]);
                }

                if (fillString[i] == '1') {
                    if (!freeCenterDaub || i != (columnCount * rowCount) / 2) {
                        desiredFilledWindows++;

                        returnValue[i % columnCount, i / columnCount] = calledNumbers[i % columnCount][calledNumbers[i % columnCount].Count - 1];
                        calledNumbers[i % columnCount].RemoveAt(calledNumbers[i % columnCount].Count - 1);

                        randomFillCount--;
                        continue;
                    }
                }

                // Empty cells take uncalled numbers so their patterns stay incomplete.
                if (emptyString[i] == '1') {
                    desiredEmptyWindows++;

                    returnValue[i % columnCount, i / columnCount] = uncalledNumbers[i % columnCount][uncalledNumbers[i % columnCount].Count - 1];
                    uncalledNumbers[i % columnCount].RemoveAt(uncalledNumbers[i % columnCount].Count - 1);
                }
            }

            // Winning cells can drive the count below zero; the upper bound leaves room for the
            // empty cells.
            if (randomFillCount < 0) {
                randomFillCount = 0;
            }
            else if (randomFillCount > (rowCount * columnCount) - desiredEmptyWindows) {
                randomFillCount = (rowCount * columnCount) - desiredEmptyWindows;
            }

            // Counts the cells still to fill; the free center is left out here and added back when
            // it is reached.
            int availableWindows = (rowCount * columnCount) - desiredFilledWindows - desiredEmptyWindows - System.Convert.ToInt32(freeCenterDaub);
            for (int i = 0; i < rowCount * columnCount; i++) {
                if (restString[i] == '1' || (freeCenterDaub && i == (columnCount * rowCount) / 2)) {
                    bool randomFill = false;
                    // Spreads the remaining called cells evenly over the remaining cells; 3 left
                    // over 6 cells gives 0.5 for the next one.
                    float probability = (float)randomFillCount / (float)availableWindows;

                    float randValue = UnityEngine.Random.Range(0f, 1f);

                    // The free center uses the middle column's share of called numbers instead and
                    // does not use up randomFillCount; the increment cancels the decrement further
                    // down.
                    if (freeCenterDaub && i == (columnCount * rowCount) / 2) {
                        probability = (float)calledNumbers[columnCount / 2].Count / (calledNumbers[columnCount / 2].Count + uncalledNumbers[columnCount / 2].Count);
                        availableWindows++;
                    }

                    // A cell also takes a called number when its column has no uncalled numbers
                    // left.
                    if ((randValue < probability && calledNumbers[i % columnCount].Count > 0) || (uncalledNumbers[i % columnCount].Count < 1)) {
                        randomFill = true;
                    }

                    if (randomFill) {
                        returnValue[i % columnCount, i / columnCount] = calledNumbers[i % columnCount][calledNumbers[i % columnCount].Count - 1];
                        calledNumbers[i % columnCount].RemoveAt(calledNumbers[i % columnCount].Count - 1);

                        if (!freeCenterDaub || i != (columnCount * rowCount) / 2) {
                            randomFillCount--;
                        }
                    }
                    else {
                        returnValue[i % columnCount, i / columnCount] = uncalledNumbers[i % columnCount][uncalledNumbers[i % columnCount].Count - 1];
                        uncalledNumbers[i % columnCount].RemoveAt(uncalledNumbers[i % columnCount].Count - 1);
                    }

                    availableWindows--;
                }
            }

            return returnValue;
        }
    }

    public class StandardCardGenerator : CardGenerator {
        public StandardCardGenerator() {
        }

        /// <summary>
        /// Each card is flagged as a jackpot card if its index appears in the jackpot list. Balls
        /// come last, because ConfigureBalls passes the finished cards to the rigging step.
        /// </summary>
        public override void ConfigureCards(GameLogicConfig gameConfig, System.Action<CardData> onCardStateChanged, System.Action<CardCellData, bool> onCellStateChanged, out List<BallData> ballData, out List<CardData> cardData)
        {
            cardCount = gameConfig.m_totalCards;
            maxBingos = gameConfig.m_maxBingosPerCard;
            bEnableAutoDaub = gameConfig.UseAutoDaub();
            dauberStyle = gameConfig.m_gameDauber;

            cardData = new List<CardData>();

            List<int> cardIndexArrayWithJackpotWins = gameConfig.GetCardIndexesOfJackpotCards();

            for (int i = 0; i < gameConfig.m_totalCards; i++) {
                bool isJackpotCard = false;
                for (int j = 0; j < cardIndexArrayWithJackpotWins.Count; j++){
                    if (cardIndexArrayWithJackpotWins[j] == i)
                    {
                        isJackpotCard = true;
                    }
                }

                cardData.Add(new CardData(columnCount, rowCount, i, maxBingos, bEnableAutoDaub, isJackpotCard, onCellStateChanged, onCardStateChanged, dauberStyle, null, false));
            }

            ballData = ConfigureBalls(gameConfig, cardData);
        }


        protected override List<BallData> ConfigureBalls(GameLogicConfig gameConfig, List<CardData> bingoCards)
        {
            List<BallData> ballData = new List<BallData>();

            // check for rigged numbers
            if (gameConfig.m_riggedGameData != null && gameConfig.m_riggedGameData.ShouldRigNumbers())
            {
                ballData = BingoPop.Get().riggedGames.GetRiggedBingoNumbers(gameConfig.m_riggedGameData, bingoCards, gameConfig.m_totalBalls);
            }
            else
            {
                // Uses the MaxBallCallCount values from ArrayHelper.RandomRange as ball numbers in
                // the order returned; the index is the call position.
                int[] numbers = ArrayHelper.RandomRange(1, GameData.MaxBallCallCount + 1);
                for (int i = 0; i < GameData.MaxBallCallCount; i++) {
                    ballData.Add(new BallData(numbers[i], i, 5));
                }
            }
            return ballData;
        }
    }
}
