/*
 * Turns reward-distributor reference data into point-bearing tiles for one bingo game. A stage's
 * mode key selects the distributor's point multiplier, and a multiplier that rounds to zero means
 * the distributor is inactive for that stage. GetDistributorTiles builds a points budget from the
 * bet or stage cost and caps it at maxPointsPerCard. It spreads the budget over globalMinTiles
 * random values within a variance band, then rescales the values so they add up to about the
 * budget.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;
using System.Collections.Generic;
using Velrilix.Framework.Casual;

namespace Bingo.ReferenceData
{
    public class RewardDistributors : DepotController
    {
      public RewardDistributors(BPDataStoreController controller) : base(controller) { }

      DepotEntity<RDRewardDistributor> m_RewardDistributors
        {
            get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).RewardDistributor; }
        }

        public bool IsActiveForStage(RDRewardDistributor rewardDistributor, string stageRef)
        {
            // Active exactly when the rounded multiplier for the stage's mode is positive.
            return (GetPointsPerCherryForStage(rewardDistributor, stageRef) > 0);
        }

        public int GetPointsPerCherryForStage(RDRewardDistributor rewardDistributor, string stageRef)
        {
            // Resolves the stage by reference through the global BingoPop instance, then reads its
            // modeKey to pick the multiplier.
            string modeKey = BingoPop.Get().stages.GetStage(stageRef).modeKey;
            return Mathf.RoundToInt(rewardDistributor.GetModePointMultiplier(modeKey));
        }

        public List<DistributorTile> GetDistributorTiles(string collectibleItemReference, RDRewardDistributor rewardDistributor, BingoPopGame.BPGameLogicConfig gameConfig)
        {
            List<DistributorTile> distribution = new List<DistributorTile>();

            int pointsPerCherry = GetPointsPerCherryForStage(rewardDistributor, gameConfig.StageData.stageRef);
            if (pointsPerCherry == 0)
            {
                // Returns null, not an empty list, when the stage has no points.
                return null;    // no valid distributions possible for current stage
            }

            int maxPoints = 0;
            // MultiBingo stages base the budget on the current bet per card; other rule sets use
            // the stage cost. Example: bet 5 and 20 points per cherry give 100 points before the
            // cap.
            if (gameConfig.StageData.ruleSet == RDMode.GameMode.MultiBingo)
            {
                maxPoints = gameConfig.m_currentBetPerCard * pointsPerCherry;
            }
            else
            {
                maxPoints = gameConfig.StageData.m_cost * pointsPerCherry;
            }
            if (maxPoints > rewardDistributor.maxPointsPerCard)
            {
                maxPoints = rewardDistributor.maxPointsPerCard;
            }
            int minTiles = rewardDistributor.globalMinTiles;
           
            // globalMinTiles must be above zero; it sets both the tile count and the even share
            // per tile.
            int pointsPerTile = maxPoints / minTiles;
        
            int distribMaxSum = 0;
            List<int> distribMax = new List<int>();

            // Band around the even share, clamped to 1..100000. Example: 400 points over 4 tiles
            // gives 100 per tile; with variance 0.2, min is 80 and max is 120.
            int min = Mathf.Clamp(Mathf.RoundToInt(pointsPerTile - (pointsPerTile * rewardDistributor.distributionVariance)), 1, 100000);
            int max = Mathf.Clamp(Mathf.RoundToInt(pointsPerTile + (pointsPerTile * rewardDistributor.distributionVariance)), 1, 100000);
            for (int i = 0; i < minTiles; i++)
            {
                // Each tile draws a uniform value between min and max. The running sum is used
                // below for normalising.
                int lerpVal = Mathf.RoundToInt(Mathf.Lerp(min, max, Random.Range(0.0f, 1.0f)));
                distribMax.Add(lerpVal);
                distribMaxSum += lerpVal;
            }

            // Per-cell ceiling built from the uncapped maxPointsPerCard plus variance. Example:
            // 500 over 4 tiles gives 125, and variance 0.2 raises it to 150.
            int pointsPerTileMax = rewardDistributor.maxPointsPerCard / minTiles;
            pointsPerTileMax = Mathf.Clamp(Mathf.RoundToInt(pointsPerTileMax + (pointsPerTileMax * rewardDistributor.distributionVariance)), 1, 100000);


            // we now have a 'normalised' distribution, but it won't add up to the correct number of points
            // let's scale it up/down so the sum is what we want. We need to calculate what fraction of our
            // target sum we can actually make by a straight multiply.
            float fractionOfMaxPossible = ((float)maxPoints) / ((float)distribMaxSum);
            // let's apply this fraction and convert to an int
            for (int i = 0; i < distribMax.Count; i++)
            {
                // Example: draws summing to 410 against a 400 budget scale each value by about
                // 0.976. Per-tile rounding means the final sum can differ slightly from the
                // budget.
                distribMax[i] = Mathf.RoundToInt(distribMax[i] * fractionOfMaxPossible);
            }

            // now for each essential requirement and choose a point value
            for (int i = 0; i < minTiles; i++)
            {
                int maxVal = distribMax[i];
                // Each tile carries its scaled points as quantity, along with the distributor's
                // hide flag and the shared per-cell ceiling.
                DistributorTile tile = new DistributorTile(collectibleItemReference, maxVal, rewardDistributor.hiddenOnCard, pointsPerTileMax);
                distribution.Add(tile);
            }

            return distribution;
        }

        /// <summary>
        /// Plain data holder for one tile: item reference, point quantity, card visibility and
        /// per-cell point ceiling.
        /// </summary>
        public class DistributorTile
        {
            public string itemName;
            public int quantity; // points not guaranteed to equal quantity
            public bool hideOnCard;
            public int maxPointsOnCell;

            public DistributorTile(string _itemName, int _quantity, bool _hideOnCard, int _maxPointsOnCell)
            {
                itemName = _itemName;
                quantity = _quantity;
                hideOnCard = _hideOnCard;
                maxPointsOnCell = _maxPointsOnCell;
            }
        }
    }
}
