/*
 * Maps a player level to the purchase-scale record whose inclusive minLevel to maxLevel range
 * contains it. Its multipliers scale purchases of two item names. Lookups scan documents in order,
 * so the first matching range wins if ranges overlap. GetNextPurchaseScale finds the record whose
 * range starts soonest above the current level.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    /// <summary>
    /// Reference data wrapper for accessing purchase data.
    /// </summary>
    public class PurchaseScales : DepotController<BPDataStoreController>
    {
        public PurchaseScales(BPDataStoreController controller) : base(controller) { }

        private DepotEntity<RDPurchaseScale> m_PurchaseScales
        {
            get { return m_dataStoreController.Data.M25_PurchaseScales; }
        }

        /// <summary>
        /// Only "tokens" (cherryMultiplier) and "cash" (coinMultiplier) are scaled. Any other name,
        /// or a level with no covering scale, returns 1, meaning unscaled.
        /// </summary>
        public float GetPurchaseScaleForItem(string itemName, int currentLevel)
        {
            RDPurchaseScale scale = GetCurrentPurchaseScale(currentLevel);
            if (scale != null)
            {
                if (itemName == "tokens")
                {
                    return scale.cherryMultiplier;
                }
                else if (itemName == "cash")
                {
                    return scale.coinMultiplier;
                }
            }

            // fall back on 1
            return 1;
        }

        /// <summary>
        /// Both bounds are inclusive. Example: a 10–19 scale matches levels 10 and 19 but not 20.
        /// </summary>
        public RDPurchaseScale GetCurrentPurchaseScale(int currentLevel)
        {
            foreach (RDPurchaseScale scale in m_PurchaseScales.GetDocuments())
            {
                if (currentLevel >= scale.minLevel && currentLevel <= scale.maxLevel)
                {
                    return scale;
                }
            }

            return null;
        }

        public RDPurchaseScale GetNextPurchaseScale(int currentLevel)
        {
            RDPurchaseScale currentScale = GetCurrentPurchaseScale(currentLevel);
            // With no current scale, no next scale is returned either, even when later scales
            // exist.
            if (currentScale == null)
            {
                // this should never happen as it means there's a gap in our purchase scale coverage
				return null;
            }
            RDPurchaseScale closestNextUpScale = null;
            foreach (RDPurchaseScale scale in m_PurchaseScales.GetDocuments())
            {
                // Keeps the scale with the lowest minLevel above the current level. Example: at
                // level 12, with scales starting at 20 and 40, the 20 scale is returned. Returns
                // null when none start higher.
                if (currentLevel < scale.minLevel)
                {
                    if (closestNextUpScale == null)
                    {
                        closestNextUpScale = scale;
                    }
                    else if (scale.minLevel < closestNextUpScale.minLevel)
                    {
                        closestNextUpScale = scale;
                    }
                }
            }

            return closestNextUpScale;
        }
    }
}
