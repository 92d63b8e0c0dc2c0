/*
 * Abstract read-only wrapper over a product's data that exposes its fields and builds its display
 * strings. Subclasses supply GetPurchaseScaledQuantity, which drives both the singular-or-plural
 * name choice and the quantity placeholder in formatted text. GetImageURLs collects the item and
 * background paths whose source type is URL.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Sales
{
    public abstract class BaseProduct
    {
        protected RDBaseProduct m_productData;

        public BaseProduct( RDBaseProduct productData )
        {
            m_productData = productData;
        }

        public int Quantity
        {
            get { return m_productData.quantity; }
        }

        public string ItemName
        {
            get { return m_productData.itemName; }
        }

        public bool ShowsBadge
        {
            get{ return m_productData.showsBadge; }
        }

        public float BonusMultiplier
        {
            get{ return m_productData.bonusMultiplier; }
        }

        public ImageSourceType ItemImageSourceType
        {
            get{ return m_productData.itemImageSourceType; }
        }

        public string ItemImageSourcePath
        {
            get{ return m_productData.itemImageSourcePath; }
        }

        #region  PUBLIC METHODS
        public abstract int GetPurchaseScaledQuantity();

        /// <summary>
        /// The item image comes before the background. Each is added only when its source type is
        /// URL and its path is non-empty, so the list may be empty.
        /// </summary>
        public virtual List<string> GetImageURLs()
        {
            List<string> urlList = new List<string>();
            if(ItemImageSourceType == ImageSourceType.URL && !string.IsNullOrEmpty(m_productData.itemImageSourcePath))
            {
                urlList.Add(m_productData.itemImageSourcePath);
            }
            if( m_productData.backgroundImageSourceType == ImageSourceType.URL && !string.IsNullOrEmpty( m_productData.backgroundImageSourcePath ) )
            {
                urlList.Add( m_productData.backgroundImageSourcePath );
            }
            return urlList;
        }

        #endregion

        #region PRIVATE METHODS


        /// <summary>
        /// Placeholders are {0} for the quantity-adjusted name, {1} scaled quantity, {2} bonus
        /// multiplier, {3} percent bonus, {4} singular name and {5} plural name. A null format
        /// yields an empty string.
        /// </summary>
        private string FormatDisplayText( string formatString )
        {
            return string.Format( ( formatString == null ? string.Empty : formatString ), 
                GetQuantityAdjustedDisplayName(), 
                GetPurchaseScaledQuantity(),
                m_productData.bonusMultiplier,
                m_productData.percentBonus,
                m_productData.displayNameSingular,
                m_productData.displayNamePlural
            );
        }

        /// <summary>
        /// Singular only for a scaled quantity of exactly 1; 0 and every other quantity use the
        /// plural.
        /// </summary>
        public virtual string GetQuantityAdjustedDisplayName()
        {
            return ( GetPurchaseScaledQuantity() == 1 ? m_productData.displayNameSingular : m_productData.displayNamePlural );
        }

        public virtual string GetDisplayText( ProductDisplayTextType textType )
        {
            switch( textType )
            {
                case ProductDisplayTextType.DisplayNameSingular:
                    return m_productData.displayNameSingular;
                case ProductDisplayTextType.DisplayNamePlural:
                    return m_productData.displayNamePlural;
                case ProductDisplayTextType.DescriptionShort:
                    return FormatDisplayText( m_productData.descriptionShortFormatString );
                case ProductDisplayTextType.DescriptionMedium:
                    return FormatDisplayText( m_productData.descriptionMediumFormatString );
                case ProductDisplayTextType.DescriptionLong:
                    return FormatDisplayText( m_productData.descriptionLongFormatString );
                case ProductDisplayTextType.BadgeTop:
                    return FormatDisplayText( m_productData.badgeTextTopFormatString );
                case ProductDisplayTextType.BadgeBottom:
                    return FormatDisplayText( m_productData.badgeTextBottomFormatString );
                // Unhandled text types return null rather than an empty string.
                default:
                    return null;
            }
        }

        #endregion
    }
}
