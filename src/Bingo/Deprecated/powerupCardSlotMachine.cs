/*
 * Models slot-machine pricing and reels for powerup cards. A machine holds named cost levels. Each
 * level prices a spin from the bet and the card count, and owns reels keyed by index. Each reel
 * picks a card name by weighted random draw. A lookup runs from the machine to a cost level by
 * type, then to a reel, then to a card.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bingo.Deprecated
{
    public class PowerupCardSlotMachineData
    {
        public string name;
        public List<PowerupCardSlotCostData> costLevels = new List<PowerupCardSlotCostData>();

        /// <summary>
        /// Scans the list in order and returns the first level whose costType matches exactly;
        /// returns null when none matches or the list is empty.
        /// </summary>
        public PowerupCardSlotCostData GetCostLevel(string costLevel)
        {
            foreach (PowerupCardSlotCostData currentCost in costLevels)
            {
                if (currentCost.costType == costLevel)
                {
                    return currentCost;
                }
            }
            return null;
        }
    }

    public class PowerupCardSlotCostData
    {
        public string costType;
        public float baseCost;
        public float cardMultiplier;
        public int minCost;

        public Dictionary<int, PowerupCardSlotReelData> reels = new Dictionary<int, PowerupCardSlotReelData>();

        /// <summary>
        /// The cost is bet times baseCost plus bet times cards times cardMultiplier, rounded and
        /// never below minCost; e.g. bet 10, baseCost 2, multiplier 0.5 and 4 cards give 20 + 20 =
        /// 40.
        /// </summary>
        public int PowerupCost(int numCards, int betPerCard)
        {
            float cost = (betPerCard * this.baseCost);
            float cardCost = cost + (betPerCard * numCards * this.cardMultiplier);

            return Mathf.Max(this.minCost, Mathf.RoundToInt(cardCost));
        }
    }

    public class PowerupCardSlotReelData
    {
        public int reelIndex;

        public Dictionary<string, int> cards = new Dictionary<string, int>();

        /// <summary>
        /// Recomputed on every read by summing all card weights, so it is 0 for an empty reel.
        /// </summary>
        public int totalWeight
        {
            get
            {
                int totalWeight = 0;
                foreach (int weight in this.cards.Values)
                {
                    totalWeight += weight;
                }
                return totalWeight;
            }
        }

        /// <summary>
        /// Draws an integer in [0, total) and subtracts weights in dictionary order until the
        /// remainder goes negative; with weights A 3 and B 1, draws 0 to 2 pick A and a draw of 3
        /// picks B. Returns null when the reel is empty or every weight is 0.
        /// </summary>
        public string SelectWeightedRandomPowerup()
        {
            float randomWeight = UnityEngine.Random.Range(0, this.totalWeight);
            foreach (string card in this.cards.Keys)
            {
                int cardWeight = this.cards[card];
                randomWeight -= cardWeight;
                if (randomWeight < 0)
                {
                    return card;
                }
            }
            return null;
        }
    }
}
