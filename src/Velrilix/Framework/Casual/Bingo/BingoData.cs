using System;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Bingo
{
    /// <summary>
    /// One cell of a pattern, given as a row and column on the card. m_instantBingo is true only
    /// for the one-cell patterns built from a power-up cell.
    /// </summary>
    [Serializable]
    public struct BingoDataCell
    {
        public int m_row;
        public int m_column;
        public bool m_instantBingo;
        public BingoDataCell(int row, int column, bool instantBingo)
        {
            m_row = row;
            m_column = column;
            m_instantBingo = instantBingo;
        }
    }

    /// <summary>
    ///  Helper class to construct a bingo pattern
    /// </summary>
    public class BingoData
    {
        public bool m_instantBingo; // this will be true if the bingo contains a powerup
        public List<BingoDataCell> m_patternCells = new List<BingoDataCell>();

        /// <summary>
        /// This leaves the pattern empty. The single-cell instant-bingo entries are filled in by
        /// hand after construction.
        /// </summary>
        public BingoData()
        {
        }

        /// <summary>
        /// Each row string becomes one pattern row and each 'X' at index i becomes a cell at that
        /// row and column i; any other character leaves the cell out. For example "XX__X" gives
        /// columns 0, 1 and 4.
        /// </summary>
        public BingoData(List<Char[]> rows)
        {
            m_patternCells.Clear();
            for (int row = 0; row < rows.Count; ++row)
            {
                Char[] theRow = rows[row];
                for (int i = 0; i < theRow.Length; ++i)
                {
                    // Mark cells that we want to collect
                    if (theRow[i] == 'X')
                    {
                        BingoDataCell cell = new BingoDataCell(row, i, false);
                        // we found a patter cell we need to collect
                        m_patternCells.Add(cell);
                    }
                }
            }
        }
    }
}
