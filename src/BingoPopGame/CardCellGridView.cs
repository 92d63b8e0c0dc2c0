/*
 * Lays out a card's cells under per-column containers and routes events between them and the
 * parent card. PopulateGrid hands each column list to PopulateGridColumn, which clones the hidden
 * template into the column named by each cell, configures it, and files it by column in the order
 * added. Later ball calls fan out to every cell, while state changes are matched by column and
 * call number. Clicks and socket requests are passed up to the card stored during population.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine;
using UnityEngine.UI;

namespace BingoPopGame
{
	public class CardCellGridView : MonoBehaviour
	{
		public List<GameObject> CellColumns = new List<GameObject>();
		
		public GameObject CellViewTemplate;

		public DauberStyle DauberStyle;
		
		Dictionary<int, List<CardCellView>> CellViews = new Dictionary<int, List<CardCellView>>();
		
		public GameObject RewardTemplate;
		
		CardView m_parentCardView;

		void Awake()
		{
			if (CellViewTemplate.activeSelf)
			{
				CellViewTemplate.SetActive(false);
			}
		}

		public void PopulateGrid(List<List<CardCellData>> cells, CardView parent, ParticleGameViewController particles, float daubDelay, bool specialStage, System.Action< List<BPCardCellReward> > onCellRewardsVisualized, DauberStyle dauberStyle, bool showRewardTooltipText)
		{
			DauberStyle = dauberStyle;
			
			foreach (List<CardCellData> column in cells)
			{
				PopulateGridColumn(column, parent, particles, daubDelay, specialStage, onCellRewardsVisualized, showRewardTooltipText);
			}
		}
		
		void PopulateGridColumn(List<CardCellData> cells, CardView parent, ParticleGameViewController particles, float daubDelay, bool specialStage, System.Action< List<BPCardCellReward> > onCellRewardsVisualized, bool showRewardTooltipText)
		{
			// The parent is stored per column, so clicks and sockets go to the parent from the
			// most recent population.
			m_parentCardView = parent;
			
			foreach (CardCellData cell in cells)
			{
				// Cells naming a column with no container are logged and skipped, so they never
				// reach CellViews.
				if (cell.m_column >= CellColumns.Count)
				{
					Debug.Log("Invalid column from cell data: " + cell.m_column);
					continue;
				}
				
				GameObject newCell = Instantiate(CellViewTemplate);
				CardCellView cellView = newCell.GetComponent<CardCellView>();
				
				cellView.gameObject.transform.SetParent(CellColumns[cell.m_column].transform, false);
				cellView.Configure(cell, particles, daubDelay, specialStage, onCellRewardsVisualized, showRewardTooltipText);
				cellView.Load( this );
				newCell.SetActive(true);

				if (!CellViews.ContainsKey(cell.m_column))
				{
					CellViews.Add(cell.m_column, new List<CardCellView>());
				}

				CellViews[cell.m_column].Add(cellView);
			}
		}

		public CardCellView GetCell(int row, int col)
		{
			// Row is the position in the order cells were added to that column; a missing column
			// key or row index throws.
			return CellViews[col][row];
		}

		public void OnCellClicked(CardCellView cellView)
		{
			m_parentCardView.OnCellClicked(cellView);
		}
		
		public void OnCellStateChanged(CardCellData cellData)
		{
			// The check compares against the number of column entries in CellViews, not the number
			// of containers.
			if (cellData.m_column >= CellViews.Count)
			{
				Debug.Log("Error, invalid cell change request: " + cellData.m_column);
				return;
			}

			foreach (CardCellView cellView in CellViews[cellData.m_column])
			{
				// Only the first cell in the column with the same call number is updated.
				if (cellView.m_callNumber == cellData.m_callNumber)
				{
					cellView.OnCellStateChanged(cellData);
					break;
				}
			}
		}

		public void SocketItem(Sprite image, CardCellView cell)
		{
			m_parentCardView.SocketItem(image, cell);
		}

		public void OnBallCalled(BallData ballData)
		{
			foreach (var column in CellViews)
			{
				foreach (var cell in column.Value)
				{
					cell.OnBallCalled(ballData);
				}
			}
		}
	}
}
