/*
 * Reference data that scales purchases for a range of player levels, with separate coin and cherry
 * multipliers plus a badge image and alignment.
 */
using Newtonsoft.Json;

using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData
{
	[Group("Purchasing")]
	public class RDPurchaseScale : BaseEntityDocument
    {
        public int minLevel;
        public int maxLevel;
        public float coinMultiplier;
        public float cherryMultiplier;
        public string imagePath;
        public string badgeAlignment;

        /// <summary>
        /// Used by Newtonsoft.Json. It starts all numbers at zero and all strings empty.
        /// </summary>
        [JsonConstructor]
        public RDPurchaseScale(string _ref)
			: this(_ref, 0, 0, 0, 0, string.Empty, string.Empty)
        { }
		
        public RDPurchaseScale(string _refName, int _minLevel, int _maxLevel, float _coinMultiplier, float _cherryMultiplier, string _imagePath, string _badgeAlignment)
        {
            reference = _refName;
            minLevel = _minLevel;
            maxLevel = _maxLevel;
            coinMultiplier = _coinMultiplier;
            cherryMultiplier = _cherryMultiplier;
            imagePath = _imagePath;
            badgeAlignment = _badgeAlignment;
        }
        
        /// <summary>
        /// Matching is exact and case-sensitive. tokens yields cherryMultiplier and cash yields
        /// coinMultiplier. Anything else, such as Tokens or null, is logged and yields 1, which
        /// leaves the amount unscaled.
        /// </summary>
        public float GetMultiplier(string currencyType)
        {
            if (currencyType == "tokens")
            {
                return cherryMultiplier;
            }

            if (currencyType == "cash")
            {
                return coinMultiplier;
            }

            Debug.Log("PurchaseScaleData - GetMultiplier invalid currency type: " + currencyType );
            return 1f;
        }
    }
}
