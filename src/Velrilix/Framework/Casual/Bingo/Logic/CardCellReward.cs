/*
 * Describes a reward placed on a card cell: a type fixed at construction, display names, an icon
 * path and a list of Reward items, with a default display priority of 100. The parameterless
 * constructor makes a DaubTile, and the protected int constructor lets subclasses use type values
 * outside ERewardType.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo.Models;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class CardCellReward
    {
        public enum ERewardType
        {
            DaubTile,
            DoubleDaubTile,
            BingoTile,
            PowerupTile
        }

        public string m_summaryName = string.Empty;
        public string m_summaryNamePlural = string.Empty;
        public string m_IconPath = string.Empty;

        public const int DefaultDisplayPriority = 100;

        public List<Reward> m_rewards = new List<Reward>();

        /// <summary>
        /// Stored as an int, so CardCellData compares RewardType with a cast enum value.
        /// </summary>
        private int m_type;

        public CardCellReward() : this((int)ERewardType.DaubTile)
        {
        }
        public CardCellReward(ERewardType rewardType) : this((int)rewardType)
        {
        }
        protected CardCellReward(int rewardType)
        {
            m_type = rewardType;
        }

        public int RewardType
        {
            get
            {
                return m_type;
            }
        }

        virtual public int GetDisplayPriority()
        {
            return DefaultDisplayPriority;
        }

        public override string ToString()
        {
            return "Cell Reward - " + m_summaryName;
        }
    }
}
