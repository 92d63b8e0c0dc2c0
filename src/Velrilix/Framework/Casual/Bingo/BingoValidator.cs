using System;
using System.Collections.Generic;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{
    public class BingoValidator
    {
        //Stores the bingo on the card in this context card is a 2D List of callNumbers
        //X - denotes the place where the number on the Column should be daubed for a bingo
        //  B, I, N, G, O
        //( B1, I1, N1, G1, O1),
        //( B2, I2, N2, G2, O2),
        //( B3, I3, N3, G3, O3),
        //( B4, I4, N4, G4, O4),
        //( B5, I5, N5, G5, O5)
        //( X , X , X , X , X )

        private List<BingoData> validBingos;


        public BingoValidator(string patternString)
        {
            validBingos = GetBingoDataFromString(patternString);
        }

        /// <summary>
        /// For example "XXXXX;X,X,X,X,X" gives a pattern of one full row and a pattern of one
        /// column. Blank patterns and blank rows are skipped, so ";;" gives an empty list. A null
        /// string throws.
        /// </summary>
        public List<BingoData> GetBingoDataFromString(string patternString)
        {
            // patterns are separated by ';', rows of a pattern by ','
            List<BingoData> bingoData = new List<BingoData>();
            List<string> bingoStings = new List<string>(patternString.Split(';'));
            foreach (string bingoString in bingoStings)
            {
                string patternHolder = bingoString.Trim();
                if (string.IsNullOrEmpty(patternHolder))
                {
                    continue;
                }

                // Because blank rows are dropped, later rows shift up. In "X,,X" the second X ends
                // up on row 1, not row 2.
                List<string> rows = new List<string>(patternHolder.Split(','));

                List<char[]> theRows = new List<Char[]>();
                foreach (var row in rows)
                {
                    string rowPattern = row.Trim();
                    if (string.IsNullOrEmpty(rowPattern))
                    {
                        continue;
                    }
                    theRows.Add(rowPattern.ToCharArray());
                }

                if (theRows.Count <= 0)
                {
                    continue;
                }

                var bingoDataHolder = new BingoData(theRows);
                bingoData.Add(bingoDataHolder);
            }

            return bingoData;
        }

        /// <summary>
        /// This only reads the card and changes no cell. A pattern counts only when every one of
        /// its cells is daubed and is either called or free-daubed. A pattern with no cells is
        /// always found. cardIndex is not used.
        /// </summary>
        public List<BingoData> ValidateBingo(int cardIndex, IBingoValidatorInterface card, List<int> calledNumbers)
        {
            //Validate the bingo without daubing
            //This method will check for all the bingos on a card and return a list with new bingos

            List<BingoData> foundBingos = new List<BingoData>();

            foreach (BingoData bingo in validBingos)
            {
                bool isValid = true;

                foreach (var cellData in bingo.m_patternCells)
                {
                    int row = cellData.m_row;
                    int column = cellData.m_column;

                    bool bIsDaubed = card.IsCellDaubed(row, column);
                    int cellNumber = card.GetCellNumber(row, column);

                    bool bIsCalled = calledNumbers.Contains(cellNumber);

                    if (!bIsCalled)
                    {
                        // Free and power-up daubs stand in for a call, so those cells count even
                        // though their number was never drawn.
                        bIsCalled = card.IsFreeDaub(row, column);
                    }

                    if (!bIsCalled || !bIsDaubed)
                    {
                        isValid = false;
                        break;
                    }
                }

                if (isValid)
                {
                    foundBingos.Add(bingo);
                }
            }

            // Instant-bingo cells are added after the patterns, so the list can hold more entries
            // than there are patterns.
            ScanForSpecialCaseBingos(card, foundBingos);

            return foundBingos;
        }

        /// <summary>
        /// Each daubed cell that holds a bingo-tile reward adds its own one-cell bingo. It is added
        /// every time this runs, so callers get a fresh list each pass.
        /// </summary>
        public virtual void ScanForSpecialCaseBingos(IBingoValidatorInterface card, List<BingoData> cardBingos)
        {
            int columnCount = card.GetColumnCount();
            int rowCount = card.GetRowCount();
            for (int column = 0; column < columnCount; column++)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    if (!card.IsCellDaubed(row, column))
                    {
                        continue;
                    }

                    if (card.IsInstantBingo(row, column))
                    {
                        //Cell is instant bingo which means contains a powerup and is daubed, this will be marked as a bingo
                        BingoData bingoData = new BingoData();
                        bingoData.m_patternCells.Add(new BingoDataCell(row, column, true));
                        bingoData.m_instantBingo = true;
                        cardBingos.Add(bingoData);
                    }
                }
            }
        }

        /// <summary>
        /// A near bingo is a pattern missing 1 to maxMissingDaubs qualifying cells. With 5 cells, 3
        /// qualifying and maxMissingDaubs 2, it is near. Full patterns are left out. A maxed-out
        /// card returns an empty list.
        /// </summary>
        public List<BingoData> GetNearBingos(IBingoValidatorInterface card, List<int> calledNumbers, int maxMissingDaubs)
        {
            List<BingoData> nearBingos = new List<BingoData>();

            if (card.IsCardMaxedOut())
            {
                return nearBingos;
            }

            foreach (BingoData bingo in validBingos)
            {
                int numPatterns = bingo.m_patternCells.Count;

                int numDaubed = 0;

                foreach (var cellData in bingo.m_patternCells)
                {
                    int row = cellData.m_row;
                    int column = cellData.m_column;

                    int cellNumber = card.GetCellNumber(row, column);

                    bool bIsDaubed = card.IsCellDaubed(row, column);
                    bool bIsCalled = calledNumbers.Contains(cellNumber) || card.IsFreeDaub(row, column);

                    if (bIsDaubed && bIsCalled)
                    {
                        numDaubed++;
                    }
                }

                int numRemaining = numPatterns - numDaubed;

                //If we have all cells daubed don't count it as a near bingo
                if (numRemaining <= maxMissingDaubs && numRemaining != 0)
                {
                    nearBingos.Add(bingo);
                }
            }

            int columnCount = card.GetColumnCount();
            int rowCount = card.GetRowCount();
            for (int column = 0; column < columnCount; column++)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    // An undaubed instant-bingo cell is always one daub away, so it is added
                    // whenever at least one missing daub is allowed.
                    if (card.IsInstantBingo(row, column) && maxMissingDaubs >= 1 && !card.IsCellDaubed(row, column))
                    {
                        //Cell is instant bingo let's add it as a near bingo
                        BingoData bingoData = new BingoData();
                        bingoData.m_patternCells.Add(new BingoDataCell(row, column, true));
                        nearBingos.Add(bingoData);
                    }
                }
            }

            return nearBingos;
        }
    }
}
