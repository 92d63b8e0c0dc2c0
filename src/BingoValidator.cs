using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of a win pattern. m_instantBingo marks single-cell wins added by the instant-bingo
/// scan.
/// </summary>
public struct BingoDataCell {
	public int m_row;
	public int m_column;
	public bool m_instantBingo;
	
	public BingoDataCell(int row, int column, bool instantBingo) {
		this.m_row = row;
		this.m_column = column;
		this.m_instantBingo = instantBingo;
	}
}

public class BingoData {

	public List<BingoDataCell> m_patternCells = new List<BingoDataCell>();
	
	public BingoData() { }

	/// <summary>
	/// Each string is a card row, and every 'X' becomes a required cell at that row and column. For
	/// example "X...X" adds columns 0 and 4.
	/// </summary>
	public BingoData(List<char[]> rows) {
		m_patternCells.Clear();

		for( int i = 0; i < rows.Count; ++i ) {
			char[] bingoArray = rows[i];
			for( int j = 0; j < bingoArray.Length; ++j ) {
				if( bingoArray[j] == 'X' ) {
					m_patternCells.Add(new BingoDataCell(i, j, false));
				}
			}
		}
	}
}

public class BingoValidator {

	private List<BingoData> validBingos; // One BingoData for each win pattern

	public BingoValidator(List<string> patternString) {
		this.validBingos = GetBingoDataFromString(patternString);
	}

	/// <summary>
	/// Each line is one pattern with comma-separated rows, e.g. "XXXXX" alone is a top-row win.
	/// Blank lines and blank rows are skipped, so an empty row does not hold a place.
	/// </summary>
	public List<BingoData> GetBingoDataFromString(List<string> bingoPatterns) {
		List<BingoData> bingoPatternData = new List<BingoData>();
		foreach (string line in bingoPatterns) {
			string newLine = line.Trim();
			if(!string.IsNullOrEmpty(newLine)) {
				List<char[]> patternArrays = new List<char[]>();

				foreach(string rowString in new List<string>(newLine.Split(','))) {
					string pattern = rowString.Trim();
					if(!string.IsNullOrEmpty(pattern)) {
						patternArrays.Add(pattern.ToCharArray());
					}
				}

				if(patternArrays.Count > 0) {
					BingoData bingoData = new BingoData(patternArrays);
					bingoPatternData.Add(bingoData);
				}
			}
		}
		return bingoPatternData;
	}

	/// <summary>
	/// A cell counts only when it is daubed and its number was called or it is a free daub. The
	/// debug flag skips the called check but still needs the daub.
	/// </summary>
	public List<BingoData> ValidateBingo(int cardIndex, IBingoValidatorInterface card, List<int> calledNumbers) {
		List<BingoData> foundBingos = new List<BingoData>();
		foreach( BingoData bingoData in validBingos ) {
			bool bingo = true;
			foreach( BingoDataCell validator in bingoData.m_patternCells ) {
				bool cellState = card.IsCellDaubed(validator.m_row, validator.m_column);
				int number = card.GetCellNumber(validator.m_row, validator.m_column);
				bool calledNumber = calledNumbers.Contains(number);

				if (!calledNumber) {
					calledNumber = card.IsFreeDaub(validator.m_row, validator.m_column);
				}

				if(BingoPop.Get() != null && BingoPop.Get().environment.DebugNoCallValidation) {					
					calledNumber = true;
				}

				if ( !(calledNumber && cellState) ) {
					bingo = false;
					break;
				}
			}

			if( bingo ) {
				foundBingos.Add(bingoData);
			}
		}
		// Instant-bingo cells are added as extra single-cell results, even when no pattern
		// matched.
		this.ScanForSpecialCaseBingos(card, ref foundBingos);
		return foundBingos;
	}
	
	public virtual void ScanForSpecialCaseBingos(IBingoValidatorInterface card, ref List<BingoData> cardBingos) {
		
		List<BingoDataCell> specialCells = new List<BingoDataCell>();
		
		int cols = card.GetColumnCount();
		int rows = card.GetRowCount();
		
		for( int j = 0; j < cols; ++j ) {
			for( int i = 0; i < rows; ++i ) {
				if( card.IsCellDaubed(i, j) ) {
					if( card.IsInstantBingo(i,j) ) {
						BingoData bingoData = new BingoData();
						bingoData.m_patternCells.Add(new BingoDataCell(i, j, true));
						cardBingos.Add(bingoData);
					}
					
					if( card.IsSpecialBingo(i,j) ) {
						// specialCells is gathered but never returned.
						specialCells.Add(new BingoDataCell(i, j, false));
					}
				}
			}
		}
	}

	//Creates a list of Near Bingo patterns. Much like ValidateBingo, but only requires a certain number of cells matching in the win pattern.
	public List<BingoData> GetNearBingos(IBingoValidatorInterface card, List<int> calledNumbers, int maxMissingDaubs) {
		List<BingoData> foundBingos = new List<BingoData>();
		//Iterate through all the win pattern types.
		foreach(BingoData bingoData in validBingos) {
			int startingMissingCount = bingoData.m_patternCells.Count;
			int foundCount = 0;
			//iterate through each cell required to win that pattern
			foreach(BingoDataCell validator in bingoData.m_patternCells) {
				//Determine if that cell has been daubed, if the number has been called, or if the cell is a free space.
				int number = card.GetCellNumber(validator.m_row, validator.m_column);
				bool cellState = card.IsCellDaubed(validator.m_row, validator.m_column);
				bool isValidDaub = calledNumbers.Contains(number) || card.IsFreeDaub(validator.m_row, validator.m_column);

				//If the cell is has been daubed, and it is valid, track that we've found a cell of a presumably incomplete win pattern 
				if(cellState && isValidDaub) {
					++foundCount;
				}
			}

			//Subtract how many found cells there are, from how many cells are required for this win pattern.
			int bingoMissingCount = startingMissingCount - foundCount;
			//If the number of missing cells is within the acceptable value, add this pattern to the list of near bingos.
			if(bingoMissingCount <= maxMissingDaubs && bingoMissingCount != 0) {
				foundBingos.Add(bingoData);
			}
		}
		return foundBingos;
	}
}
