/*
 * Represents a scheduled sale slot that, for each player, resolves to one concrete sale chosen
 * from a list of candidate sales. ReserveSalesRecord either keeps an existing, still valid record
 * for the current schedule iteration, or picks the first candidate the user qualifies for and asks
 * the purchase profiler to reserve a record. The SaleableItem members then fetch that record
 * through the profiler, resolve its sale reference among the candidates and forward display text,
 * products and images to it, adding time-remaining text computed here. Activity, end time and
 * reservation checks combine the schedule, the record's optional timer end and purchase limits,
 * all measured against the time controller's UTC clock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.IAP;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Sales
{
    public abstract class BaseDynamicSaleItem : SaleableItem
    {
        #region CONSTANTS

        public const string EVENT_TYPE_LOGGING_KEY = "dynamic_sale_item";

        #endregion

        #region CONSTRUCTORS

         /// <summary>
         /// The candidate sales list is what every sale-reference lookup searches, and its order
         /// decides which sale GetSaleItemForUser picks.
         /// </summary>
         public BaseDynamicSaleItem( RDBaseDynamicSaleItem dynamicSaleData, List<BaseSaleItem> sales, BaseUserProfiler userProfiler, BasePurchaseProfiler purchaseProfiler, VelrilixTimeController timeController, VelrilixPaymentProvider paymentProvider, Func<bool> isOnlineCallback )
            :base( paymentProvider, purchaseProfiler, isOnlineCallback )
        {
            m_sales                = sales;
            m_dynamicSaleItemData  = dynamicSaleData;
            m_userProfiler         = userProfiler;
            m_purchaseProfiler     = purchaseProfiler;
            m_timeController       = timeController;
            m_paymentProvider      = paymentProvider;
        }

        public abstract ISaleableView Show( bool enforceViewLimits, bool isTimed, float showDelay );

        #endregion

        #region PROPERTIES

        public string Reference
        {
            get{ return m_dynamicSaleItemData.reference; }
        }

        public int DisplayPriority
        {
            get{ return m_dynamicSaleItemData.displayPriority; }
        }

        public bool AllowShowFromHudFirst
        {
            get{ return m_dynamicSaleItemData.allowShowFromHudFirst; }
        }

        public bool IsUnlimited
        {
            get{ return m_dynamicSaleItemData.isUnlimited; }
        }

        public int PurchaseLimit
        {
            get{ return m_dynamicSaleItemData.purchaseLimit; }
        }

        #endregion

        #region PUBLIC METHODS

        #region SCHEDULE
        

        /// <summary>
        /// This and the schedule queries below each sample UTC now from the time controller and
        /// defer to the schedule data. Two calls can therefore disagree if a schedule boundary
        /// passes between them.
        /// </summary>
        public bool IsScheduled()
        {
            DateTime now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.IsScheduled( now );
        }

        public int GetCurrentDuration()
        {
            DateTime now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.GetCurrentDuration( now );
        }

        public int GetCurrentIteration()
        {
            DateTime now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.GetCurrentIteration( now );
        }

        public DateTime GetDisplayEndTime()
        {
            DateTime now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.GetDisplayEndTime( now );
        }

        public DateTime GetPurchaseEndTime()
        {
            DateTime now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.GetPurchaseEndTime( now );
        }

        public DateTime GetNewEndTimeForTimedSale()
        {
            var now = m_timeController.UtcNow();
            return m_dynamicSaleItemData.schedule.GetNewEndTimeForTimedSales( now );
        }    

        /// <summary>
        /// Builds a span from minutes only, so viewIntervalInMinutes 90 gives 1 hour 30 minutes.
        /// ReserveSalesRecord compares the time since the last view against it.
        /// </summary>
        public TimeSpan GetViewInterval()
        {
            return new TimeSpan( 0, 0, m_dynamicSaleItemData.viewIntervalInMinutes, 0 );
        }   
        #endregion

        #region LOCALIZATION
        /// <summary>
        /// Picks a format by the time left until GetEndTime. More than 48 hours shows days and
        /// hours, over 1 up to 48 hours (for example 30) shows hours, minutes and seconds, and 0 to
        /// 1 hour shows minutes and seconds. A past end time, including the DateTime.MinValue that
        /// GetEndTime returns when there is no record, gives a zero days-and-hours string.
        /// </summary>
        private string GetTimeRemainingString()
        {
            TimeSpan timeSpan = GetEndTime() - m_timeController.UtcNow();

            if( timeSpan.TotalHours > 48 )
            {
                return m_timeController.TimeSpanToDaysHoursString( timeSpan );
            }
            else if( timeSpan.TotalHours <= 48 && timeSpan.TotalHours > 1 )
            {
                return m_timeController.TimeSpanToHoursMinutesSecondsString( timeSpan );
            }
            else if( timeSpan.TotalHours >= 0 )
            {
                return m_timeController.TimeSpanToMinutesSecondsString( timeSpan );
            }
            else
            {
                return m_timeController.TimeSpanToDaysHoursString( TimeSpan.Zero );
            }
        }

        #endregion

        #region ISaleableItem

        /// <summary>
        /// Caches the first sale resolved from the profiler's record, and once set it is returned
        /// on later calls without asking the profiler again. A missing record returns null and is
        /// looked up again on the next call.
        /// </summary>
        public override BaseSaleItem GetSaleItem()
        {
            if( m_saleItem != null )
            {
                return m_saleItem;
            }

            BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord( this );
            if( salesRecord == null )
            {
                return null;
            }

            m_saleItem = GetSaleByReference( salesRecord.SaleReference );

            return m_saleItem;
        }

        public override string GetReference()
        {
            return m_dynamicSaleItemData.reference;
        }

        /// <summary>
        /// When no sale resolves, each forwarding member returns a neutral value: a null ID or
        /// path, an empty list or text, an Invalid image type, or false.
        /// </summary>
        public override string GetVendorProductID()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return null;
            }

            return saleItem.GetVendorProductID();
        }

        public override List< BaseProduct > GetProducts()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return new List< BaseProduct >();
            }

            return saleItem.GetProducts();
        }

        public override List<string> GetImageURLs()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return new List<string>();
            }
            return saleItem.GetImageURLs();
        }

        public override string GetDisplayText( SaleableDisplayTextType displayTextType )
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return string.Empty;
            }

            // Sale-level text types are forwarded to the resolved sale. Only the two timer types
            // are built here from this item's own end time.
            switch( displayTextType )
            {
                case SaleableDisplayTextType.Header:
                case SaleableDisplayTextType.DisplayNameSingular:
                case SaleableDisplayTextType.DisplayNamePlural:
                case SaleableDisplayTextType.DescriptionShort:
                case SaleableDisplayTextType.DescriptionMedium:
                case SaleableDisplayTextType.DescriptionLong:
                case SaleableDisplayTextType.BadgeTop:
                case SaleableDisplayTextType.BadgeBottom:
                case SaleableDisplayTextType.Price:
                case SaleableDisplayTextType.PriceDescription:
                case SaleableDisplayTextType.PercentSavings:
                    return saleItem.GetDisplayText( displayTextType );
                case SaleableDisplayTextType.TimeRemaining:
                    return GetTimeRemainingString();
                case SaleableDisplayTextType.TimerDescription:
                    // Without a format string there is no timer description. Otherwise the
                    // remaining-time text fills placeholder {0}, as in a format such as "Ends in
                    // {0}".
                    if( m_dynamicSaleItemData.timerDescriptionFormatString == null )
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return string.Format( m_dynamicSaleItemData.timerDescriptionFormatString, GetTimeRemainingString() );
                    }
                default:
                    return string.Empty;
            } 
        }

        public override string GetBackgroundImageSourcePath()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return null;
            }

            return saleItem.GetBackgroundImageSourcePath();
        }

        public override ImageSourceType GetBackgroundImageSourceType()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return ImageSourceType.Invalid;
            }

            return saleItem.GetBackgroundImageSourceType();
        }

        /// <summary>
        /// Counts as timed only when the profiler is ready and the current record has a timer end
        /// time, whether or not that time has passed.
        /// </summary>
        public override bool IsTimed()
        {
            if( !m_purchaseProfiler.IsInitialized() )
            {
                return false;
            }

            BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord( this );
            if( salesRecord != null )
            {
                if( salesRecord.TimerEndTime != null )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any failed check returns false. In order, it checks the schedule, profiler readiness,
        /// online state, a record for this iteration, expiry, remaining purchases, and a sale that
        /// still resolves.
        /// </summary>
        public override bool IsActive()
        {
            if( !IsScheduled() )
            {
                return false;
            }

            if( !m_purchaseProfiler.IsInitialized() )
            {
                return false;
            }

            // An offline player never sees the item as active, even with a valid record.
            if( !m_isOnlineCallback() )
            {
                return false;
            }

            BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord( this );
            if( salesRecord == null )
            {
                return false;
            }

            // A timed record expires at its own timer end, including that exact instant. An
            // untimed record expires only once now is strictly after the schedule's purchase end.
            if( salesRecord.TimerEndTime != null && ( m_timeController.UtcNow() >= salesRecord.TimerEndTime ) )
            {
                return false;
            }

            if( salesRecord.TimerEndTime == null && ( m_timeController.UtcNow() > GetPurchaseEndTime() ) )
            {
                return false;
            }

            // With purchaseLimit 1 and PurchaseCount 1 the item becomes inactive, unless it is
            // marked unlimited.
            if( !m_dynamicSaleItemData.isUnlimited && salesRecord.PurchaseCount >=  m_dynamicSaleItemData.purchaseLimit )
            {
                return false;
            }

            BaseSaleItem saleItem = GetSaleByReference( salesRecord.SaleReference );
            if( saleItem == null )
            {
                return false;
            }

            return true;
        }

        public override bool ShowsBadge()
        {
            BaseSaleItem saleItem = GetSaleItem();
            if( saleItem == null )
            {
                return false;
            }

            return saleItem.ShowsBadge();
        }

        /// <summary>
        /// Views are recorded only once the profiler is initialized, so earlier views are dropped.
        /// </summary>
        public override void RecordView()
        {
            if( m_purchaseProfiler.IsInitialized() )
            {
                m_purchaseProfiler.RecordSaleView( this );
            }
        }

        #endregion ISaleableItem

        /// <summary>
        /// Returns true when the player already has a usable record or a new one was reserved. The
        /// item must be scheduled and the profiler initialized first.
        /// </summary>
        public bool ReserveSalesRecord( bool enforceViewLimits, bool isTimedSale )
        {
            if( !IsScheduled() )
            {
                return false;
            }

            if( !m_purchaseProfiler.IsInitialized() )
            {
                return false;
            }

            DateTime now = m_timeController.UtcNow();

            BaseSalesRecord existingSalesRecord = m_purchaseProfiler.GetSalesRecord( this );
            if( existingSalesRecord != null )
            {
                // View limits apply only to an existing record and only when enforceViewLimits is
                // set. Either viewLimit 3 with ViewCount 3, or a last view 20 minutes ago against
                // a 60-minute interval, refuses the reservation.
                if( enforceViewLimits && ( existingSalesRecord.ViewCount >= m_dynamicSaleItemData.viewLimit ) )
                {
                    return false;
                }

                if( enforceViewLimits && ( ( now - existingSalesRecord.LastViewedTime ) < GetViewInterval() ) )
                {
                    return false;
                }

                // Same expiry, sale and purchase-limit rules as IsActive, except that online state
                // is not checked here.
                if( existingSalesRecord.TimerEndTime != null && ( now >= existingSalesRecord.TimerEndTime ) )
                {
                    return false;
                }

                if( existingSalesRecord.TimerEndTime == null && ( now > GetPurchaseEndTime() ) )
                {
                    return false;
                }

                BaseSaleItem possibleSale = GetSaleByReference( existingSalesRecord.SaleReference );
                if( possibleSale == null )
                {
                    return false;
                }

                if( !m_dynamicSaleItemData.isUnlimited && existingSalesRecord.PurchaseCount >=  m_dynamicSaleItemData.purchaseLimit )
                {
                    return false;
                }

                //everything is still valid, keep the existing sales record and put the player in it
                return true;
            }

            // With no existing record, the first candidate whose user segments all match this user
            // is reserved. If none match, nothing is reserved.
            BaseSaleItem saleItem = GetSaleItemForUser();
            if( saleItem == null )
            {
                return false;
            }

            // The profiler receives the timed flag, and its success result is returned as-is.
            var reserveSalesRecordSucceeded = m_purchaseProfiler.ReserveSalesRecord( this, saleItem, isTimedSale );

            return reserveSalesRecordSucceeded;
        }

        /// <summary>
        /// Linear search using exact, case-sensitive string equality. The first match wins, and
        /// null means no candidate has that reference.
        /// </summary>
        public BaseSaleItem GetSaleByReference( string saleReference )
        {
            foreach( BaseSaleItem saleItem in m_sales )
            {
                if( saleItem.Reference == saleReference )
                {
                    return saleItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Candidate order is the priority order, so the earliest sale the user qualifies for is
        /// chosen.
        /// </summary>
        public BaseSaleItem GetSaleItemForUser()
        {
            foreach( BaseSaleItem saleItem in m_sales )
            {
                if( saleItem.CanShowUser( m_userProfiler ) )
                {
                    return saleItem;
                }
            }
            return null;
        }

        #endregion

        #region PROTECTED METHODS

        protected bool HasSurfacePointInteger( int surfacePointInteger )
        {
            return m_dynamicSaleItemData.SurfacePoints().Contains( surfacePointInteger );
        }

        /// <summary>
        /// These three purchase-stage hooks forward to the profiler only when it is initialized.
        /// Otherwise that stage goes unrecorded.
        /// </summary>
        protected override void UpdateSalesRecordOnPurchase()
        {
            if( m_purchaseProfiler.IsInitialized() )
            {
                m_purchaseProfiler.OnSalePurchased( this );
            }
        }

        protected override void UpdateSalesRecordOnSuccess()
        {
            if( m_purchaseProfiler.IsInitialized() )
            {
                m_purchaseProfiler.OnSaleSucceeded( this );
            }
        }

        protected override void UpdateSalesRecordOnFailure()
        {
            if( m_purchaseProfiler.IsInitialized() )
            {
                m_purchaseProfiler.OnSaleFailed( this );
            }
        }


        #endregion

        #region PRIVATE FIELDS
        /// <summary>
        /// Cache for GetSaleItem; null until a sale has been resolved.
        /// </summary>
        private BaseSaleItem m_saleItem;

        #endregion


        #region PROTECTED Properties      
        protected RDBaseDynamicSaleItem m_dynamicSaleItemData;
        protected List< BaseSaleItem > m_sales;
        protected BaseUserProfiler m_userProfiler;
        protected VelrilixTimeController m_timeController;

        /// <summary>
        /// Returns the earlier of the schedule's purchase end and the record's timer end; a
        /// purchase end of 18:00 with a timer ending 17:00 gives 17:00. Without a timer the result
        /// is the purchase end, and DateTime.MinValue means no schedule, profiler or record.
        /// </summary>
        public virtual DateTime GetEndTime()
        {
            if( !IsScheduled() || !m_purchaseProfiler.IsInitialized() )
            {
                return DateTime.MinValue;
            }

            BaseSalesRecord salesRecord = m_purchaseProfiler.GetSalesRecord( this );
            if( salesRecord == null )
            {
                return DateTime.MinValue;
            }

            DateTime purchaseEndTime = GetPurchaseEndTime();
            if( salesRecord.TimerEndTime != null && ( salesRecord.TimerEndTime ?? purchaseEndTime ) < purchaseEndTime )
            {
                purchaseEndTime = salesRecord.TimerEndTime ?? purchaseEndTime;
            }

            return purchaseEndTime;
        }
        #endregion

    }
}
