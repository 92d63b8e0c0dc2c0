/*
 * Holds the fields of one shop product and a list of all products, both marked obsolete, with
 * helpers that return localized text when a localization key is present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
    [Obsolete]
    public class NDStoreItem
    {
        public enum ProductType
        {
            Generic = 0,
            Cherry = 1,
            Coin = 2,
            Dauber = 3,
            Scratcher = 4,
            SpecialOffer = 5
        }

        public ProductType productType;
        public string section;
        public string sectionLocalized;
        public string productId;
        public bool active;
        public string description;
        public string descriptionLocalized;
        public string imageName;
        public string currency;
        public string currencyCode;
        public int unlockLevel;
        public string featureName;
        public string minAppVersioniOS;
        public string inventoryName;
        public string bannerText;
        public string bannerTextLocalized;
        public string currencySymbol;
        public int quantity;
        public int bonus;
        public string rewardGroupName;
        public string category;
        public int currentClaimed;
        public int viewsPerDay;

        public string name;
        public string nameLocalized;
        public float cost;

        public string formattedPrice;
        public string vendorProductId;
        
        public string refName;

        /// <summary>
        /// When localized is true and nameLocalized is non-empty, the key is passed to the
        /// localization lookup with name as its second argument. Otherwise, including when
        /// localized is false, the plain name is returned.
        /// </summary>
        public virtual string GetName(bool localized = true)
        {
            if (localized && !String.IsNullOrEmpty(nameLocalized))
            {
                return BingoPop.Get().m_localization.GetTextTranslation(nameLocalized, name);
            }
            return name;
        }

        public virtual string GetCost()
        {
            // float.ToString() with no arguments formats using the current culture, so the decimal
            // separator can differ between devices, as in 1.99 versus 1,99.
            return cost.ToString();
        }

        /// <summary>
        /// Follows the same rule as GetName: bannerTextLocalized is used only when localized is
        /// true and the key is non-empty, with bannerText passed alongside it.
        /// </summary>
        public virtual string GetBannerText(bool localized = true)
        {
            if (localized && !String.IsNullOrEmpty(bannerTextLocalized))
            {
                return BingoPop.Get().m_localization.GetTextTranslation(bannerTextLocalized, bannerText);
            }
            return bannerText;
        }
    }

    [Obsolete]
    public class NDStoresData : NetworkDataStore
    {
        /// <summary>
        /// Starts empty rather than null, so enumerating a store with no items yields nothing
        /// instead of throwing.
        /// </summary>
        public List<NDStoreItem> allStoreItems = new List<NDStoreItem>();

        [System.Obsolete]
        public NDStoreItem minImpulsePurchase;
    }
}
