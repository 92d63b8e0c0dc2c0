/*
 * Assigns rewards to card cells before they are handed out. Each card keeps one reward list per
 * cell, and rewards go either to every cell or to whichever cell currently shows the fewest
 * rewards. GetCellReward later hands out one cell's list at a time, starting from the end.
 * Initialize must be called first; until then the getters return empty lists and the add methods
 * do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

using Velrilix.Framework.Casual;
using BingoPopGame;

public class CardRewardDistributionLogic
{
	protected class CellRewards
	{
		public List<BPCardCellReward> m_rewards = new List<BPCardCellReward>();
	}

	protected class CardRewards
	{
		public List<CellRewards> m_rewardsByCell = new List<CellRewards>();
		bool m_includeCenterDaub = true; //default for backwards compatibility on old rewards

		public void Initialize(int cellCount, bool includeCenterDaub)
		{
			for (int i = 0; i < cellCount; i++)
			{
				m_rewardsByCell.Add(new CellRewards());
			}
			m_includeCenterDaub = includeCenterDaub;
		}

		public void AddRewardsToCell(List<BPCardCellReward> rewards)
		{
			CellRewards cellRewards = GetEmptiestCell();
			cellRewards.m_rewards.AddRange(rewards);
		}

		/// <summary>
		/// With bAllCells, every cell receives the whole list, skipping index 12 unless the center
		/// is included. Otherwise each reward goes alone to the current emptiest cell, so rewards
		/// spread out one by one.
		/// </summary>
		public void AddRewardsToCard(List<BPCardCellReward> rewards, bool bAllCells)
		{	
			if (bAllCells)
			{
				for (int i = 0; i < m_rewardsByCell.Count; i++)
				{
					if(i == 12 && !m_includeCenterDaub) //12 is center cell
					{
						continue;
					}
					m_rewardsByCell[i].m_rewards.AddRange(rewards);
				}
			}
			else
			{
				for (int i = 0; i < rewards.Count; i++)
				{
					AddRewardsToCell(new List<BPCardCellReward>() {rewards[i]});
				}
			}
		}

		/// <summary>
		/// Counts only rewards not hidden on the card and buckets cells whose count is at or below
		/// the running minimum. It then picks randomly among cells at the final minimum; for
		/// example, visible counts 2, 1, 1 yield one of the last two. At least one eligible cell
		/// with under 100 visible rewards is needed, or the final lookup finds no bucket.
		/// </summary>
		CellRewards GetEmptiestCell()
		{
			Dictionary<int, List<CellRewards>> emptyCellsByCount = new Dictionary<int, List<CellRewards>>();
			int minemptycells = 99;
			for (int i = 0; i < m_rewardsByCell.Count; i++)
			{
				if(i == 12 && !m_includeCenterDaub) //12 is center cell
				{
					continue;
				}
				int currcount = m_rewardsByCell[i].m_rewards.Count;
				foreach (BPCardCellReward curreward in m_rewardsByCell[i].m_rewards)
				{
					if (curreward.hideOnCard)
					{
						currcount--;
					}
				}
				if (currcount <= minemptycells)
				{
					minemptycells = currcount;
					if (!emptyCellsByCount.ContainsKey(currcount))
					{
						emptyCellsByCount.Add(currcount, new List<CellRewards>());
					}
					emptyCellsByCount[currcount].Add(m_rewardsByCell[i]);
				}
			}

			return emptyCellsByCount[minemptycells][Random.Range(0, emptyCellsByCount[minemptycells].Count)];
		}
	}

	private List<CardRewards> m_rewardsByCard = new List<CardRewards>();

	public CardRewardDistributionLogic()
	{

	}

	public void Initialize(int numCards, int cellCount, bool includeCenterDaub)
	{
		// Clearing first lets a repeat call replace all earlier assignments.
		m_rewardsByCard.Clear();
		for (int i = 0; i < numCards; i++)
		{
			CardRewards cardrewards = new CardRewards();
			cardrewards.Initialize(cellCount, includeCenterDaub);
			m_rewardsByCard.Add(cardrewards);
		}
	}

	bool IsInitialized()
	{
		return m_rewardsByCard.Count > 0;
	}

	/// <summary>
	/// Removes and returns the last remaining cell's rewards, so a 25-cell card serves 25 calls and
	/// returns empty lists afterwards. Removed cells no longer appear in GetAllRewards.
	/// </summary>
	public List<BPCardCellReward> GetCellReward(int cardIndex)
	{
		if (!IsInitialized())
		{
			return new List<BPCardCellReward>();
		}

		if (m_rewardsByCard.Count <= cardIndex)
		{
			return new List<BPCardCellReward>();
		}
		List<CellRewards> allCellRewards = m_rewardsByCard[cardIndex].m_rewardsByCell;
		int allCellRewardsCount = allCellRewards.Count-1;
		if (allCellRewardsCount < 0)
		{
			return new List<BPCardCellReward>();
		}
		List<BPCardCellReward> cellrewards = allCellRewards[allCellRewardsCount].m_rewards;
		allCellRewards.RemoveAt(allCellRewardsCount);

		return cellrewards;
	}

	public void AddRewardsToAllCells(List<BPCardCellReward> rewards)
	{
		foreach(CardRewards cardrewards in m_rewardsByCard)
		{
			cardrewards.AddRewardsToCard(rewards, true);
		}
	}

	public void AddRewardsToAllCards(List<BPCardCellReward> rewards)
	{
		foreach(CardRewards cardrewards in m_rewardsByCard)
		{
			cardrewards.AddRewardsToCard(rewards, false);
		}
	}

	public void AddRewardsToCell(int cardIndex, List<BPCardCellReward> rewards)
	{
		if (m_rewardsByCard.Count > cardIndex)
		{
			m_rewardsByCard[cardIndex].AddRewardsToCell(rewards);
		}
	}

	public List<BPCardCellReward> GetAllRewards()
	{
		List<BPCardCellReward> allrewards = new List<BPCardCellReward>();
		foreach(CardRewards cardRewards in m_rewardsByCard)
		{
			foreach(CellRewards cellrewards in cardRewards.m_rewardsByCell)
			{
				allrewards.AddRange(cellrewards.m_rewards);
			}
		}
		return allrewards;
	}
}
