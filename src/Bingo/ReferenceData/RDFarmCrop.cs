/*
 * Reference data for a farm crop: purchase cost, progress granted, completion reward group,
 * images, prefab and grow time.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Events")]
    public class RDFarmCrop : BaseEntityDocument
    {
        [EntityReference("RewardGroups", true)]
        public string completionRewardGroup;

        public int purchaseCost;
        public int progressQuantity;
        public string displayName = string.Empty;
        public string storeImagePath = string.Empty;
        public string prefabPath = string.Empty;
        /// <summary>
        /// Starts with one empty entry rather than as an empty list.
        /// </summary>
        public List<string> growthImages = new List<string>{string.Empty};
        /// <summary>
        /// Evaluates to 129600.
        /// </summary>
        public int growTime = 36 * 60 * 60;
        public float buyoutMultiplier = 1.5f;

        public RDFarmCrop(string _refValue)
        {
            reference = _refValue;
        }

        /// <summary>
        /// Returns a one-element array holding farm_crop_0 with default fields.
        /// </summary>
        public static RDFarmCrop[] GenerateTestData()
        {
            var list = new List<RDFarmCrop>();
            for (int i = 0; i < 1; i++)
            {
                list.Add(new RDFarmCrop("farm_crop_" + i));
            }
            return list.ToArray();
        }
    }
}
