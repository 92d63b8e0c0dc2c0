using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    /// <summary>
    /// Contains all data for a game that's about to end.
    /// </summary>
    public class GameSummaryData
    {
        /// <summary>
        /// Latest bingo total per card index, overwritten on each new bingo rather than added to.
        /// </summary>
        protected Dictionary<int, int> m_bingoCounts = new Dictionary<int,int>();
        /// <summary>
        /// Number of payout tiers summed by GetTotalBingoPayout; it must not exceed the payout
        /// multiplier list.
        /// </summary>
        public int m_MaxBingoCount = 4;
        protected Dictionary<int, List<CardCellReward>> m_cardRewards = new Dictionary<int, List<CardCellReward>>();
        protected Dictionary<string, int> m_summarizedRewards;

        public GameLogicConfig m_lastGameConfig = null;

        public GameSummaryData(GameLogicConfig gameConfig)
        {
            m_lastGameConfig = gameConfig;
        }

        public Dictionary<int, int> GetAllBingos()
        {
            Dictionary<int, int> copy = new Dictionary<int, int>();
            foreach (int nKey in m_bingoCounts.Keys)
            {
                copy.Add(nKey, m_bingoCounts[nKey]);
            }

            return copy;
        }

        /// <summary>
        /// For tracking latest bingo totals from game logic.
        /// </summary>
        public void UpdateTotalBingos(int cardIndex, int totalBingos)
        {
            m_bingoCounts[cardIndex] = totalBingos;
        }

        /// <summary>
        /// Only use this for newly granted card rewards.  Do not add back rewards from table if
        /// they were already obtained.
        /// </summary>
        public void AddCardCellRewards(int cardIndex, System.Collections.Generic.IList<CardCellReward> newRewards)
        {
            if (!m_cardRewards.ContainsKey(cardIndex))
            {
                m_cardRewards.Add(cardIndex, new List<CardCellReward>());
            }

            m_cardRewards[cardIndex].AddRange(newRewards);
        }

        protected bool m_bDataFinalized = false;

        /// <summary>
        /// Summarizes the amount of resources obtained based
        /// on rewards we got from tiles and other sources.  This provides
        /// the amount of resources to display for the game summary screen.
        /// </summary>
        public virtual void FinalizeRoundData()
        {
            // Runs only once; later calls keep the first summary.
            if (m_bDataFinalized)
            {
                return;
            }

            m_summarizedRewards = new Dictionary<string, int>();

            m_bDataFinalized = true;
        }

        public int GetBingoTierCount(int tier)
        {
            int nCount = 0;

            foreach (KeyValuePair<int, int> kvp in m_bingoCounts)
            {
                // We use the server data as the tier here.
                if (kvp.Value == tier + 1)
                {
                    ++nCount;
                }
            }

            return nCount;
        }

        public int GetBingoTierPayout(int tier)
        {
            // Example: a multiplier of 1.5 on a bet of 3 gives floor(4.5) = 4 coins per card in
            // that tier.
            int amountPerAward = Mathf.FloorToInt(m_lastGameConfig.m_payoutMultipliers[tier] * m_lastGameConfig.m_currentBetPerCard);

            return (amountPerAward * GetBingoTierCount(tier));
        }

        public int GetTotalBingoPayout()
        {
            int finalTotal = 0;
            for (int i = 0; i < m_MaxBingoCount; i++)
            {
                finalTotal += GetBingoTierPayout(i);
            }

            return finalTotal;
        }

        /// <summary>
        /// This is the amount of xp earned from goal tiles.
        /// </summary>
        public virtual int GetXPFromTiles()
        {
            return 0;
        }

        /// <summary>
        /// This is the amount of premium coins earned from goal tiles.
        /// </summary>
        public virtual int GetPremiumFromTiles()
        {
            return 0;
        }

        /// <summary>
        /// This is the amount of coins earned from goal tiles.
        /// </summary>
        public virtual int GetCoinsFromTiles()
        {
            return 0;
        }

        public override string ToString ()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Game Summary:");
            // Only card indexes 0 to 14 are printed; any higher card index is left out.
            for (int iCard = 0; iCard < 15; ++iCard)
            {
                bool bPrintedCard = false;
                if (m_bingoCounts.ContainsKey(iCard))
                {
                    if (!bPrintedCard)
                    {
                        sb.Append("\t").AppendLine("Card " + iCard);
                        bPrintedCard = true;
                    }
                    sb.Append("\t\t").AppendLine(m_bingoCounts[iCard] + " Bingos");
                }

                if (m_cardRewards.ContainsKey(iCard))
                {
                    if (!bPrintedCard)
                    {
                        sb.Append("\t").AppendLine("Card " + iCard);
                        bPrintedCard = true;
                    }
                    foreach (var reward in m_cardRewards[iCard])
                    {
                        sb.Append("\t\t").AppendLine(reward.ToString());
                    }
                }

                if (!bPrintedCard)
                {
                    sb.Append("\t").AppendLine("Card " + iCard);
                }
            }

            sb.Append("\t").Append(string.Empty);

            return sb.ToString();
        }
    }
}
