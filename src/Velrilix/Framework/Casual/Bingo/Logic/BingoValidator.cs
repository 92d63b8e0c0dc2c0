using System.Collections.Generic;
using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    /// <summary>
    /// The BingoValidator checks a card to see if they've gotten a bingo
    /// </summary>
	public class BingoValidator
	{
        /// <summary>
        /// all valid bingos for this card
        /// </summary>
		private List<BingoData> validBingos;

		/// <summary>
		/// Patterns are parsed once here and reused for every card checked.
		/// </summary>
		public BingoValidator(string patternString)
		{
            validBingos = GetBingoDataFromString(patternString);
		}

        /// <summary>
        /// Convert a string into a set of BingoData.
        /// </summary>
        /// <param name="patternString">list of all valid patterns</param>
        /// <returns></returns>
		public List<BingoData> GetBingoDataFromString(string patternString)
		{
			List<BingoData> bingos = new List<BingoData>();

			//first split it up into the individual strings
			List<string> rows = new List<string>(patternString.Split(';'));

            foreach(string row in rows)
			{
                string r = row.Trim();
                if(!string.IsNullOrEmpty(r))
                {
                    //split
                    List<char[]> bingoRow = new List<char[]>();
                    foreach(string s in new List<string>( r.Split(',')))
                    {
                        string s2 = s.Trim();
                        if(!string.IsNullOrEmpty(s2))
                        {
                            bingoRow.Add(s2.ToCharArray());
                        }
                    }
                    if(bingoRow.Count > 0)
                    {
                        BingoData bd = new BingoData(bingoRow);
                        bingos.Add(bd);
                    }
                }
			}
			return bingos;
		}
        /// <summary>
        /// Validate a card to see if it's performed a bingo
        /// Use the list given by GetBingos()
        /// </summary>
        /// <param name="card">the card to score</param>
        /// <param name="calledNumbers">the set of numbers the player has seen</param>
        /// <returns></returns>
		public List<BingoData> ValidateBingo(int cardIndex, IBingoValidatorInterface card, List<int> calledNumbers)
        {
            List<BingoData> cardBingos = new List<BingoData>();
			foreach(BingoData validBingo in validBingos)
			{
                bool hitBingo = true;
                
                foreach(BingoDataCell bc in validBingo.m_patternCells)
                {
                    bool daubed = card.IsCellDaubed(bc.m_row, bc.m_column);
                    int number = card.GetCellNumber(bc.m_row, bc.m_column);
                    // Contains is a linear search, so each check costs cells times called numbers.
                    bool numberCalled = calledNumbers.Contains(number);
                    if(!numberCalled)
                    {
                        //the FreeDaub is "valid" for Bingo Checking, but it doesn't count as a called ball
                        //so instead we'll treat it as daubbed for our purposes
                        numberCalled = card.IsFreeDaub(bc.m_row, bc.m_column);
                    }
                    if(!numberCalled || !daubed)
                    {
                        hitBingo = false;
                        break;
                    }
                }
                if(hitBingo)
                {
                    cardBingos.Add(validBingo);
                }
            }

            // Instant-bingo cells are added after the pattern checks, so they come last in the
            // result.
            ScanForSpecialCaseBingos(card, cardBingos);




            return cardBingos;
		}

        /// <summary>
        /// Adds a one-cell bingo for each daubed instant-bingo cell. It ignores calledNumbers, so a
        /// daubed instant cell counts even if its number was never called.
        /// </summary>
        virtual public void ScanForSpecialCaseBingos(IBingoValidatorInterface card, List<BingoData> cardBingos)
        {
            int columns = card.GetColumnCount();
            int rows = card.GetRowCount();
            for(int col = 0; col < columns; col++)
            {
                for(int row = 0 ; row < rows; row++)
                {
                    //only daubed tiles are interesting here
                    if(false == card.IsCellDaubed(row,col))
                    {
                        continue;
                    }
                    
                    //check to see if the tile is a special Bingo tile
                    if(card.IsInstantBingo(row, col))
                    {
                        BingoData specialBingo = new BingoData();
                        specialBingo.m_patternCells.Add(new BingoDataCell(row, col, true));
                        cardBingos.Add(specialBingo);
                    }
                }
            }
        }

        /// <summary>
        /// Close to getting a Bingo
        /// </summary>
        /// <param name="card"></param>
        /// <param name="calledNumbers"></param>
        /// <param name="maxMissingDaubs"></param>
        /// <returns></returns>
        public List<BingoData> GetNearBingos(IBingoValidatorInterface card, List<int> calledNumbers, int maxMissingDaubs)
        {
            List<BingoData> nearBingos = new List<BingoData>();
            foreach(BingoData bd in validBingos)
            {
                //for each bingo, we can make up a score based on how close it is by how many missing daubs there are
                int cellCount = bd.m_patternCells.Count;
                int daubedCellCount = 0;

                foreach( BingoDataCell bc in bd.m_patternCells)
                {
                    int number = card.GetCellNumber(bc.m_row, bc.m_column);
                    bool cellDaubed = card.IsCellDaubed(bc.m_row, bc.m_column);
                    bool called = calledNumbers.Contains(number) || card.IsFreeDaub(bc.m_row, bc.m_column);

                    if(cellDaubed && called)
                    {
                        daubedCellCount++;
                    }
                }

                // A cell counts as done only when it is daubed and also called or a free daub, the
                // same test ValidateBingo uses.
                int missingDaubs = cellCount - daubedCellCount;

                if (missingDaubs <= maxMissingDaubs && missingDaubs > 0)
                {
                    nearBingos.Add(bd);
                }
            }
            return nearBingos;
        }
	}
}
