/*
 * One tier row of a collection event, holding its mountain and tier numbers, the reward group it
 * grants and the points needed to reach it.
 */
using System;
using System.Collections.Generic;
using Bingo.Deprecated;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class RDCollectionRewardData : BaseEntityDocument
    {
        public int mountain;
        public int tier;
        public string rewardGroup = string.Empty;
        public int amountRequired;
        public bool useScale;

        public RDCollectionRewardData(string _refValue)
        {
            reference = _refValue;
        }

        /// <summary>
        /// Scales by the event's pointsScaleFactor and rounds up, so 10 × 1.25 = 12.5 gives 13. A
        /// factor of 1 leaves the amount unchanged.
        /// </summary>
        public int GetScaledAmountRequired(RDCollectionEventData collection)
        {
            return (int) Math.Ceiling(amountRequired * collection.pointsScaleFactor);
        }

        public static RDCollectionRewardData[] GenerateTestData()
        {
            List<RDCollectionRewardData> result = new List<RDCollectionRewardData>();
            for (int i = 0; i < 1; i++)
            {
                result.Add(new RDCollectionRewardData("collection_reward_data_" + i));
            }

            return result.ToArray();
        }

        /// <summary>
        /// The reward group name becomes both the reference and rewardGroup, and giveScaledReward
        /// maps to useScale.
        /// </summary>
        public static RDCollectionRewardData ConvertFromND(CollectionRewardData reward, int index)
        {
            return new RDCollectionRewardData(reward.rewardGroupName)
            {
                amountRequired = reward.amountRequired,
                mountain = reward.mountain,
                rewardGroup = reward.rewardGroupName,
                reference = reward.rewardGroupName,
                tier = reward.tier,
                useScale = reward.giveScaledReward,
                enabled = true
            };
        }
    }
}
