using System;
using System.Collections.Generic;
using Velrilix.Library;
using System.Text;

/*
Helper functions for the Bingo data system.


Card Data
*/
namespace Velrilix.Framework.Casual.Bingo
{	
	// also implements IBingoValidatorInterface which is used by BingoValidator to check Bingo patterns.
	public class CardData : IBingoValidatorInterface
	{
		public int m_cardIndex = -1;
		public List<List<CardCellData>> m_cells = new List<List<CardCellData>>();
		public int m_columnCount;
		private Action<CardCellData, bool> m_onCellStateChanged;
		private Action<CardCellData> m_onCellRewardAdded;
		private Action<CardData> m_onCardStateChanged;
		public List<BingoData> m_validBingos = new List<BingoData>();
		public List<BingoData> m_nearBingos = new List<BingoData>();

		public int m_maxBingos = 4;
		public int m_specialObjectsCollected = 0;
		public CardRewardDistributionData m_rewardSpots = new CardRewardDistributionData();


		public CardData(int columnCount, int rowCount, int cardIndex, int maxBingos, bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, Action<CardData> onCardStateChanged, int[,] cellNums = null, CardRewardDistributionData rewardSpots = null)
		{
			m_columnCount = columnCount;
			m_maxBingos = maxBingos;
			m_cardIndex = cardIndex;
			m_onCardStateChanged = onCardStateChanged;
			m_onCellStateChanged = onCellStateChanged;
			m_onCellRewardAdded = onCellRewardAdded;
			if(rewardSpots != null)
			{
				m_rewardSpots = rewardSpots;
			}

			ConstructCardCellData(columnCount,rowCount,bEnableAutoDaub,onCellStateChanged,onCellRewardAdded,cellNums);
		}
		
		/// <summary>
		/// cellNums must be at least columnCount by rowCount. Without it, each column draws
		/// shuffled numbers from its own range.
		/// </summary>
		protected virtual void ConstructCardCellData(int columnCount, int rowCount, bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, int[,] cellNums)
		{
			// Create the 2d array of carddata, numbering them properly as you go
			m_cells = new List<List<CardCellData>>();

			for (int column = 0; column < columnCount; column++)
			{
				m_cells.Add(new List<CardCellData>());

				// shuffle the numbers up
				List<int> nums = new List<int>();
				if (cellNums == null)
				{
					nums = GenerateRandomCardNumbers(column, columnCount);
				}

				for (int row = 0; row < rowCount; row++)
				{
					if (cellNums != null)
					{
						m_cells[column].Add(CreateCardCellData(cellNums[column, row], column, row, m_cardIndex, OnCellStateChanged, onCellRewardAdded, bEnableAutoDaub));
					}
					else
					{
						m_cells[column].Add(CreateCardCellData(nums[row], column, row, m_cardIndex, OnCellStateChanged, onCellRewardAdded, bEnableAutoDaub));
					}
				}
			}
		}

		protected virtual CardCellData CreateCardCellData(int callNumber, int column, int row, int cardIndex, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, bool bEnableAutoDaub)
		{
			var cellData = new CardCellData(callNumber,column,row,cardIndex,onCellStateChanged,onCellRewardAdded,bEnableAutoDaub);

			return cellData;
		}

		/// <summary>
		/// With MaxBallCallCount 75 and 5 columns, column 2 gets 31 to 45, shuffled. Only the first
		/// rowCount are used, so rowCount must not exceed the size of one column's range.
		/// </summary>
		protected virtual List<int> GenerateRandomCardNumbers(int column, int columnCount)
		{
			//our call variety should be substantially high for a good game
			//B = 01-15    (15)	
			//I = 16-30    (15)	
			//N = 31-45    (15)	
			//G = 46-60    (15)	
			//O = 61-75    (15) this is true for a 5 column card
			int startIndex = GameData.MaxBallCallCount/columnCount;
			int offset = 1 + startIndex*column;

			List<int> nums = new List<int>();
			for (int row = 0; row < startIndex; row++)
			{
				nums.Add(offset+row);
			}
			ListHelper.Shuffle(nums);

			return nums;
		}

		public int GetBingoCount()
		{
			return m_validBingos.Count;
		}

		public void Update(float deltaTime)
		{
		}

		/// <summary>
		/// Picks a random cell among the blank cells with the fewest rewards. lowest starts at 99,
		/// so cells with more rewards than that are never picked. If no cell is blank, the lookup
		/// throws KeyNotFoundException.
		/// </summary>
		public virtual CardCellData GetCellWithLeastRewardItems()
		{
			// normally we return a cell with the least number of rewards, but can be overridden to the get the best cells for the fruit overlay 
			// we just want to store each cell that's at the lowest level. As the lowest increases, we clear the dictionary and store the new set. 
			Dictionary<int, List<CardCellData>> countsToCells = new Dictionary<int, List<CardCellData>>();
			int lowest = 99;

			foreach(List<CardCellData> column in m_cells)
			{
				foreach(CardCellData cell in column)
				{
					var checkRewards = cell.GetCellRewards();
					int checkCount = 0;
					if(checkRewards != null)
					{
						checkCount = cell.GetCellRewards().Count;
					}

					// A count that equals or beats the lowest so far is kept. Larger buckets stay
					// in the dictionary but are never read.
					if(cell.m_cellState == CardCellData.CellState.Blank && checkCount <= lowest)
					{
						lowest = checkCount;
							
						if(!countsToCells.ContainsKey(checkCount))
						{
							countsToCells.Add(checkCount, new List<CardCellData>());
						}
							
						countsToCells[checkCount].Add(cell);
							
					}
				}
			}

			return countsToCells[lowest][UnityEngine.Random.Range(0,countsToCells[lowest].Count)];
		}

		public void SpawnRewardOnCard(CardCellReward reward)
		{
			var cell = GetCellWithLeastRewardItems();

			cell.AddReward(reward);		
		}

		/// <summary>
		/// This trims the given list in place to m_maxBingos. It daubs every cell of the accepted
		/// patterns without validating them again. It returns true only when the number of bingos
		/// changed.
		/// </summary>
		public bool UpdateBingoCount(List<BingoData> bingos)
		{
			//Compare card.valid bingos with current bingos
			if (m_validBingos.Count >= m_maxBingos)
			{
				return false; //no more Bingos accepted
			}
			// we need to make sure we fulfill to the max count.
			// remove from the end until we hit our count. 
			while (bingos.Count > m_maxBingos) {
				bingos.RemoveAt(bingos.Count-1);
			}

			// auto-complete! complete our valid bingos, but don't count it in the bingo call
			foreach(var newBingo in bingos) 
			{
				foreach( var data in newBingo.m_patternCells ) {
					if ( ! IsCellDaubed( data.m_row, data.m_column ) ) {
						// validateBingo is false here so that daubing these cells does not start
						// another validation while this one runs.
						DaubCard (data.m_column, data.m_row, false, false);
					}
				}
			}

			// Only the count is compared, so a different set of the same size is not stored.
			if (bingos.Count != m_validBingos.Count)
			{
				m_validBingos.Clear();
				m_validBingos.AddRange(bingos);
				OnCardStateChanged();
				return true;
			}
			return false;
		}

		protected void OnCardStateChanged()
		{
			if(m_onCardStateChanged != null)
			{
				m_onCardStateChanged(this);
			}
		}

		public bool IsCardLocked()
		{
			return IsCardMaxedOut();
		}

		/// <summary>
		/// Picks a random blank, uncalled cell. If there is none, Random.Range(0, 0) returns 0 and
		/// the index throws.
		/// </summary>
		public CardCellData GetUndaubbedCell()
		{
			List<CardCellData> cellData = new List<CardCellData>();

			foreach (List<CardCellData> column in m_cells)
			{
				foreach (CardCellData cell in column)
				{
					if (cell.m_cellState == CardCellData.CellState.Blank && !cell.m_numberCalled)
					{
						cellData.Add(cell);
					}
				}
			}

			return cellData[UnityEngine.Random.Range(0, cellData.Count)];
		}

		public List<CardCellData> GetUniqueUndaubbedCells(int nNumCells)
		{
			List<CardCellData> cellData = new List<CardCellData>();

			foreach (List<CardCellData> column in m_cells)
			{
				foreach (CardCellData cell in column)
				{
					if (cell.m_cellState == CardCellData.CellState.Blank && !cell.m_numberCalled)
					{
						cellData.Add(cell);
					}
				}
			}

			List<CardCellData> cells = new List<CardCellData>();
			
			// Each chosen cell is removed from the pool, so no cell is picked twice. Fewer than
			// nNumCells come back when the pool runs short.
			for(int i = 0; i < nNumCells; i++)
			{
				if(cellData.Count <= 0) 
				{
					return cells;
				}
				CardCellData cell = cellData[UnityEngine.Random.Range(0, cellData.Count)];
				cellData.Remove(cell);
				cells.Add(cell);
			}
			return cells;
		}

		public virtual void DaubBestCell()
		{
			CardCellData uneededCell = GetUndaubbedCell(); //can return something uneeded
			uneededCell.DaubCell(true);
		}

		/// <summary>
		/// A ball is routed only to the column it belongs to, using the column worked out in
		/// BallData. Out-of-range columns are logged and skipped.
		/// </summary>
		public void OnBallCalled(List<BallData> newBalls)
		{
			if (m_validBingos.Count >= m_maxBingos || newBalls == null)
			{
				//no more bingos
				return;
			}


			for(int i = 0; i < newBalls.Count; i++ ) 
			{
				var newBall = newBalls[i];
				if(newBall.m_column < 0 || newBall.m_column >= m_cells.Count)
				{
					UnityEngine.Debug.Log("Invalid column: " + newBall.m_column);
					continue;
				}
				// make the tiles reactive.. 
				foreach(var data in m_cells[newBall.m_column])
				{
					data.OnBallCalled(newBall);
				}
			}
		}
		
		/// <summary>
		/// Negative indices are not checked here. Once the card is locked, every daub is ignored.
		/// </summary>
		bool IsValidCell( int nColumn, int nRow ) {
			if(IsCardLocked())
			{
                // we're done
				return false;
			}
			if(nColumn >= m_cells.Count)
			{
				UnityEngine.Debug.Log("Invalid column: " + nColumn);
				return false;
			}
			if(nRow >= m_cells[nColumn].Count)
			{
				UnityEngine.Debug.Log("Invalid row: " + nRow);
				return false;
			}

			return true;
		}				
		
		public void AddFreeDaub(int column, int row, bool validateBingo = true)
		{
			if( !IsValidCell(column,row) ) 
			{
				return;
			}
			m_cells[column][row].FreeDaub(validateBingo);
		}

		public void DaubCard(int column, int row, bool isPowerupDaub = false, bool validateBingo = true)
		{
			if( !IsValidCell(column,row) ) 
			{
				return;
			}
			m_cells[column][row].DaubCell(isPowerupDaub, validateBingo);
		}

		public virtual void OnCellStateChanged(CardCellData cellData, bool validateBingo)
		{
			if(m_onCellStateChanged != null)
			{
				try
				{
					m_onCellStateChanged(cellData, validateBingo);
				}
				catch(Exception e)
				{
					UnityEngine.Debug.Log(e.Message);				
				}
			}
		}

		public virtual void OnCellRewardAdded(CardCellData cellData)
		{
			if(m_onCellRewardAdded != null)
			{
				m_onCellRewardAdded(cellData);
			}
		}

		/// <summary>
		/// These methods take (row, column) but index [column][row].
		/// </summary>
		public bool IsCellDaubed(int row, int column)
		{
			if ( m_cells[column][row].m_cellState == CardCellData.CellState.Blank  )
			{
				return false;
			}
			return true;
		}

		public int GetCellNumber(int row, int column)
		{
			return m_cells[column][row].m_callNumber;
		}
		
		public bool IsFreeDaub(int row, int column)
		{
			var cellData = m_cells[column][row];
			return cellData.m_cellState == CardCellData.CellState.FreeDaub || cellData.m_cellState == CardCellData.CellState.PowerupDaub;
		}

		//Returns true if the cell contains a special powerup, which if daubed will be instant bingo
		public bool IsInstantBingo(int row, int column)
		{
			var cellData = m_cells[column][row];
			return cellData.m_instantBingo; 
		}

		public int GetColumnCount()
		{
			return m_cells.Count;		
		}
		
		/// <summary>
		/// This assumes every column has as many rows as column 0. It throws on a card with no
		/// columns.
		/// </summary>
		public int GetRowCount()
		{
			return m_cells[0].Count;		
		}

		//Override if a bingo has special behavior associated with it 
		public virtual bool IsSpecialBingo(int row, int column)
		{
			return false;
		}

		public bool IsCardMaxedOut()
		{
			return m_validBingos.Count >= m_maxBingos; // as long as this count is equal to it's max, it's maxed out
		}

		public string GetString()
		{
			StringBuilder sb = new StringBuilder();

			int rowCount = GetRowCount();
			int columnCount = GetColumnCount();
			// The header is fixed to five columns, whatever m_columnCount is.
			sb.AppendLine(" B | I | N | G | O ");
			for(int y = 0; y < rowCount; ++y)
			{
				for(int x = 0; x < columnCount; ++x)
				{
					sb.Append(m_cells[x][y].m_callNumber.ToString().PadLeft(2, ' '));
					if(x != columnCount - 1)
						sb.Append("|");
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}
	}
}
