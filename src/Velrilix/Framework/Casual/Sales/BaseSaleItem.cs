/*
 * Abstract concrete sale offer: a priced bundle of products with display data and the user
 * segments allowed to see it. It implements the SaleableItem members directly from its own data,
 * returning itself as its sale item and reporting itself as always active and never timed. It also
 * ignores views and purchase-stage updates, while BaseDynamicSaleItem chooses among these offers
 * and adds scheduling and record keeping. Subclasses supply the formatted price text, used both
 * for the Price text type and for the {2} placeholder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.UserProfilers;

namespace Velrilix.Framework.Casual.Sales
{
    public abstract class BaseSaleItem : SaleableItem
    {
        #region DYNAMIC

        #region CONSTANTS

        public const string EVENT_TYPE_LOGGING_KEY = "sale_item";

        #endregion

        #region CONSTRUCTORS

        public BaseSaleItem( RDBaseSaleItem saleData, List< BaseProduct > products, List< RDBaseUserSegment > userSegments, Library.IAP.VelrilixPaymentProvider paymentProvider, BasePurchaseProfiler purchaseProfiler, Func< bool> isOnlineCallback )
            : base( paymentProvider, purchaseProfiler, isOnlineCallback )
        {
            m_saleData = saleData;
            m_products = products;
            m_userSegments = userSegments;
        }

        #endregion

        #region PROPERTIES

        public string Reference
        {
            get{ return m_saleData.reference; }
        }

        public float Price
        {
            get{ return m_saleData.price; }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Every segment must evaluate true for the user, and the first failing one returns false.
        /// An empty segment list admits every user.
        /// </summary>
        public virtual bool CanShowUser( BaseUserProfiler user )
        {
            foreach( var segment in m_userSegments )
            {
                if( !segment.Evaluates( user ) )
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region PROTECTED METHODS

        public int GetPrefabTypeInteger()
        {
            return m_saleData.PrefabType();
        }

        /// <summary>
        /// Placeholders are {0} singular name, {1} plural name, {2} formatted price, {3}
        /// percent-savings text and {4} number of products, and a null format gives an empty
        /// string. A header "{4} items for {2}" with three products reads "3 items for" followed by
        /// the price text.
        /// </summary>
        protected virtual string FormatDisplayText( string formatString )
        {
            return string.Format( ( formatString == null ? string.Empty : formatString ), 
                m_saleData.displayNameSingular, 
                m_saleData.displayNamePlural,
                GetFormattedPriceText(),
                m_saleData.percentSavingsDisplayString,
                m_products.Count
            );
        }

        protected abstract string GetFormattedPriceText();

        #endregion

        #endregion


        #region SaleableItem

        public override BaseSaleItem GetSaleItem()
        {
            return this;
        }

        public override string GetReference()
        {
            return m_saleData.reference;
        }

        public override string GetVendorProductID()
        {
            return m_saleData.vendorProductID;
        }

        public override List< BaseProduct > GetProducts()
        {
            return m_products;
        }

        /// <summary>
        /// The sale's background comes first, if it is a non-empty URL, followed by each product's
        /// own URL list in product order.
        /// </summary>
        public override List<string> GetImageURLs()
        {
            List<string> urlList = new List<string>();
            // loop product image urls and add to list
            if( m_saleData.backgroundImageSourceType == ImageSourceType.URL && !string.IsNullOrEmpty( m_saleData.backgroundImageSourcePath ) )
            {
                urlList.Add( m_saleData.backgroundImageSourcePath );
            }
            foreach( BaseProduct product in m_products )
            {
                urlList.AddRange( product.GetImageURLs() );
            }

            return urlList;
        }

        /// <summary>
        /// Price and PercentSavings return their values unformatted, the two name types return raw
        /// names, and any other type, such as the timer types, returns an empty string.
        /// </summary>
        public override string GetDisplayText( SaleableDisplayTextType displayTextType )
        {
            switch( displayTextType )
            {
                case SaleableDisplayTextType.Header:
                    return FormatDisplayText( m_saleData.headerFormatString );
                case SaleableDisplayTextType.DisplayNameSingular:
                    return m_saleData.displayNameSingular;
                case SaleableDisplayTextType.DisplayNamePlural:
                    return m_saleData.displayNamePlural;
                case SaleableDisplayTextType.DescriptionShort:
                    return FormatDisplayText( m_saleData.descriptionShortFormatString );
                case SaleableDisplayTextType.DescriptionMedium:
                    return FormatDisplayText( m_saleData.descriptionMediumFormatString );
                case SaleableDisplayTextType.DescriptionLong:
                    return FormatDisplayText( m_saleData.descriptionLongFormatString );
                case SaleableDisplayTextType.BadgeTop:
                    return FormatDisplayText( m_saleData.badgeTextTopFormatString );
                case SaleableDisplayTextType.BadgeBottom:
                    return FormatDisplayText( m_saleData.badgeTextBottomFormatString );
                case SaleableDisplayTextType.Price:
                    return GetFormattedPriceText();
                case SaleableDisplayTextType.PriceDescription:
                    return FormatDisplayText( m_saleData.priceDescriptionFormatString );
                case SaleableDisplayTextType.PercentSavings:
                    return m_saleData.percentSavingsDisplayString;
                default:
                    return string.Empty;
            } 

        }

        public override string GetBackgroundImageSourcePath()
        {
            return m_saleData.backgroundImageSourcePath;
        }

        public override ImageSourceType GetBackgroundImageSourceType()
        {
            return m_saleData.backgroundImageSourceType;
        }

        /// <summary>
        /// A plain sale has no schedule or record of its own, so it reports never timed and always
        /// active, and the record hooks below do nothing.
        /// </summary>
        public override bool IsTimed()
        {
            return false;
        }

        public override bool IsActive()
        {
            return true;
        }

        public override bool ShowsBadge()
        {
            return m_saleData.showsBadge;
        }

        public override void RecordView() {}

        protected override void UpdateSalesRecordOnPurchase() {}

        protected override void UpdateSalesRecordOnSuccess() {}

        protected override void UpdateSalesRecordOnFailure() {}

        #endregion

        #region PROTECTED FIELDS
        protected RDBaseSaleItem m_saleData;
        protected List< BaseProduct > m_products;
        protected List< RDBaseUserSegment> m_userSegments;
        #endregion

        
    }
    
}
