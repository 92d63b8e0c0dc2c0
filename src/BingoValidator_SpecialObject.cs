/*
 * Adds a special-case bingo when at least five special cells on a card count as daubed. The scan
 * sorts each special cell into a daubed or an undaubed list. If a daubed instant-bingo cell is
 * found, undaubed special cells are promoted in scan order until five are counted. The resulting
 * cells are appended to the caller's bingo list as one bingo.
 */
using System;
using System.Collections.Generic;

using Velrilix.Framework.Casual.Bingo;

public class BingoValidator_SpecialObject : BingoValidator
{
    public BingoValidator_SpecialObject(string patternString):base(patternString){}

    public override void ScanForSpecialCaseBingos(IBingoValidatorInterface card, List<BingoData> cardBingos)
    {
        List<BingoDataCell> daubed = new List<BingoDataCell>();
        List<BingoDataCell> undaubed = new List<BingoDataCell>();
        bool hasInstaClear = false;

        int cols = card.GetColumnCount();
        int rows = card.GetRowCount();

        for(int i = 0; i < cols; i++)
        {
            for(int j = 0; j < rows; j++)
            {
                // A daubed instant-bingo cell goes into neither list, even if it is also special.
                if(card.IsInstantBingo(j, i) && card.IsCellDaubed(j, i))
                {
                    hasInstaClear = true;
                    continue;
                }

                if(card.IsSpecialBingo(j, i))
                {
                    if(!card.IsCellDaubed(j, i))
                    {
                        undaubed.Add(new BingoDataCell(j, i, false));
                    }
                    else
                    {
                        daubed.Add(new BingoDataCell(j, i, false));
                    }
                }
            }
        }

        if(hasInstaClear)
        {
            // Example: two daubed and four undaubed special cells with an instant clear promotes
            // three, giving exactly five.
            while(daubed.Count < 5 && undaubed.Count > 0)
            {
                daubed.Add(undaubed[0]);
                undaubed.RemoveAt(0);
            }
        }

        if(daubed.Count >= 5)
        {
            BingoData data = new BingoData();
            foreach(BingoDataCell cell in daubed)
            {
                data.m_patternCells.Add(cell);
            }
            cardBingos.Add(data);
        }
    }
}
