using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using BingoPopGame;

// This class is designed to support Scratchchers functionality
public class CardDataScratchers : BPCardData
{
	Dictionary<int, bool> m_dictNumbers;

	public CardDataScratchers(int columnCount, int rowCount, int cardIndex, int maxBingos, bool bEnableAutoDaub, bool bIsJackpotCard, System.Action<CardCellData, bool> onCellStateChanged, System.Action<CardData> onCardStateChanged) : 
		base (columnCount, rowCount, cardIndex, maxBingos, bEnableAutoDaub, bIsJackpotCard, onCellStateChanged, onCardStateChanged, null, null)
	{
		// Scratchers doesnt have rows or columns it has groups of 5 numbers (a set of numbers)
		m_dictNumbers = new Dictionary<int, bool>();
		for (int c = 0; c < columnCount; ++c)
		{
			for (int r = 0; r < rowCount; ++r)
			{
				// Dictionary.Add throws if two cells share a call number, so the generated card
				// must hold unique numbers.
				m_dictNumbers.Add(m_cells[c][r].m_callNumber, true);
			}
		}
	}

	public override void DaubBestCell()
	{
		// Assumes an undaubed cell is left; a null result would throw here.
		CardCellData cell = GetUndaubbedCell();
		cell.DaubCell(false);
	}

	public bool IsOnCard(int number)
	{
		return m_dictNumbers.ContainsKey(number);
	}
}
