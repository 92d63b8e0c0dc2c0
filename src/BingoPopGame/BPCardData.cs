using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine;

namespace BingoPopGame
{
	/// <summary>
	/// Bingo card that builds BPCardCellData cells, picks the next cell to reward, and marks
	/// jackpot cards.
	/// </summary>
	public class BPCardData : CardData
	{
		public bool m_isJackpotCard = false;
		public bool m_jackpotBingoShown = false;

		public BPCardData(int columnCount, int rowCount, int cardIndex, int maxBingos, bool bEnableAutoDaub, bool bIsJackpotCard,
			Action<CardCellData, bool> onCellStateChanged, Action<CardData> onCardStateChanged,
			int[,] cellNumbers = null, CardRewardDistributionData rewardSpots=null)
			: base(columnCount, rowCount, cardIndex, maxBingos, bEnableAutoDaub, onCellStateChanged, null, onCardStateChanged, cellNumbers, rewardSpots)
		{
			m_isJackpotCard = bIsJackpotCard;
		}

		/// <summary>
		/// Cells are stored column-major as m_cells[column][row]. Given numbers are read as
		/// cellNums[column, row] and must cover columnCount by rowCount.
		/// </summary>
		protected override void ConstructCardCellData(int columnCount, int rowCount, bool bEnableAutoDaub, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, int[,] cellNums)
		{
			m_cells = new List<List<CardCellData>>();
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				m_cells.Add(new List<CardCellData>());
				List<int> newRandomCardNumbers = new List<int>();
                // Random numbers are generated once per column, and that list must hold at least
                // rowCount entries.
                if (cellNums == null)
                {
                    newRandomCardNumbers = GenerateRandomCardNumbers(columnIndex, columnCount);
                }
				for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
				{
					if (cellNums != null)
					{
						m_cells[columnIndex].Add(new BPCardCellData(cellNums[columnIndex, rowIndex], columnIndex, rowIndex, m_cardIndex, OnCellStateChanged, bEnableAutoDaub));
					}
					else
					{
						m_cells[columnIndex].Add(new BPCardCellData(newRandomCardNumbers[rowIndex], columnIndex, rowIndex, m_cardIndex, OnCellStateChanged, bEnableAutoDaub));
					}
				}
			}
		}

		public override CardCellData GetCellWithLeastRewardItems()
		{

			Dictionary<int, List<CardCellData>> daubableGroups = new Dictionary<int, List<CardCellData>>();

            // 99 is the starting ceiling, so a cell holding more than 99 visible rewards is never
            // picked.
            int minRewardCount = 99;

			foreach (List<CardCellData> cellList in m_cells)
			{
				foreach (CardCellData cell in cellList)
				{
					IList<CardCellReward> cellRewards = cell.GetCellRewards();
					int rewardCount = cellRewards != null ? cellRewards.Count : 0;

                    //ignore any hidden rewards in this list
                    var bpCell = cell as BPCardCellData;
                    if(bpCell != null)
                    {
                        foreach(BPCardCellReward reward in bpCell.GetCellRewards())
                        {
                            if(reward.hideOnCard)
                            {
                                // Hidden rewards don't count, so a cell holding only hidden
                                // rewards ranks as empty.
                                rewardCount--;
                            }
                        }
                    }

					// Only look at cells that haven't been daubed yet
					if (cell.m_cellState == CardCellData.CellState.Blank && rewardCount <= minRewardCount)
					{
						// Min Reward Count keep track of minimum number of daubables in a group
						if (! daubableGroups.ContainsKey(rewardCount))
						{
							daubableGroups.Add(rewardCount, new List<CardCellData>());
						}

						daubableGroups[rewardCount].Add(cell);
                        // minRewardCount only goes down. Groups for higher counts stay in the
                        // dictionary but are never read.
                        minRewardCount = rewardCount;
					}
				}
			}

			// Pick a random cell from the group with minium count and return it
			return daubableGroups[minRewardCount][UnityEngine.Random.Range(0, daubableGroups[minRewardCount].Count)];
		}

		/// <summary>
		/// Checks to see if the cell at the give column and row is a special bingo - i.e. a grid cell
		/// that is a part of at least two bingos.
		/// </summary>
		/// <returns><c>true</c>, if special bingo was ised, <c>false</c> otherwise.</returns>
		/// <param name="row">The cell's row index.</param>
		/// <param name="column">The cell's column index.</param>
		public override bool IsSpecialBingo(int row, int column)
		{
			// Rows and columns are swapped here to match the column-major storage.
			BPCardCellData cellData = m_cells[column][row] as BPCardCellData;
			return (cellData != null && cellData.m_specialBingo);
		}
	}
}
