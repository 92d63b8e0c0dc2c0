using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    /// <summary>
    /// Represents a bingo achievement within a CardData. 
    /// </summary>
    [Serializable]
    public struct BingoDataCell
    {
        /// <summary>
        /// The row on the CardData.
        /// </summary>
        public int m_row;

        /// <summary>
        /// The column on the CardData.
        /// </summary>
        public int m_column;

        /// <summary>
        /// Set for a cell that wins on its own when daubed, not as part of a pattern.
        /// </summary>
        public bool m_instantBingo;


        public BingoDataCell(int row, int column, bool instantBingo)
        {
            m_row = row;
            m_column = column;
            m_instantBingo = instantBingo;
        }
    }

    /// <summary>
    /// Represents a possible set of cells that perform a winning Bingo
    /// </summary>
    public class BingoData
    {
        public bool m_instantBingo;
        /// <summary>
        /// The set of cells on a card that make up the winning Bingo
        /// </summary>
        public List<BingoDataCell> m_patternCells = new List<BingoDataCell>();


		public BingoData (){}
		/// <summary>
		/// Each char array is one row of the pattern and each 'X' marks a cell, so "X..", ".X."
		/// gives (0,0) and (1,1); any other character is ignored.
		/// </summary>
		public BingoData(List<char[]> rows)
		{
			m_patternCells.Clear();
			// The row index comes from the list position and the column from the char position,
			// matching the card's (row, column) lookups.
			for (int i = 0; i < rows.Count; ++i)
			{
				char[] row = rows[i];
				for (int j = 0; j < row.Length; ++j)
				{
					if (row[j] == 'X')
					{
						m_patternCells.Add(new BingoDataCell(i, j, false));
					}
				}
			}

		}
    }
}
