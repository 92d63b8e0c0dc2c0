/*
 * Abstract holder of a player's IAP record and sales records that answers purchase and
 * sales-record queries for dynamic sale items. Initialize must run with a non-null record, records
 * array and clock before use; IsInitialized reports exactly that, and the sale classes check it
 * before reading records. Lookups and elapsed-time queries live here, while reserving, view
 * counting and purchase-stage updates are left to subclasses.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Sales
{
    public abstract class BasePurchaseProfiler
    {
        #region PROTECTED METHODS
        protected BasePurchaseProfiler() {}

        protected abstract BaseSalesRecord GetOpenSalesRecord();
        protected abstract void ClearSalesRecord( BaseSalesRecord salesRecord );

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Nothing is validated here, so passing any null leaves IsInitialized false.
        /// </summary>
        public virtual void Initialize( BaseIAPRecord iapRecord, BaseSalesRecord[] salesRecords, Func< DateTime > currentTimeCallback )
        {
            m_iapRecord = iapRecord;
            m_salesRecords = salesRecords;
            m_currentTimeCallback = currentTimeCallback;
        }

        public virtual bool IsInitialized()
        {
            return ( m_iapRecord != null && m_salesRecords != null && m_currentTimeCallback != null );
        }

        public virtual void RecordIAP( string saleName, string itemName, float price )
        {
            m_iapRecord.RecordIAP( saleName, itemName, price );
        }

        public virtual void RecordLoginTimestamp()
        {
            m_iapRecord.RecordLoginTimestamp();
        }

        /// <summary>
        /// Returns the first record whose dynamic sale reference and iteration match the item's
        /// current schedule, and whose sale reference still resolves among its candidates. An
        /// unscheduled item or no match gives null, so records from other iterations are ignored.
        /// </summary>
        public virtual BaseSalesRecord GetSalesRecord( BaseDynamicSaleItem dynamicSaleItem )
        {
            if( !dynamicSaleItem.IsScheduled() )
            {
                return null;
            }

            var iteration = dynamicSaleItem.GetCurrentIteration();

            foreach( BaseSalesRecord salesRecord in m_salesRecords )
            {
                if( salesRecord.DynamicSaleReference != dynamicSaleItem.Reference )
                {
                    continue;
                }

                if( salesRecord.Iteration != iteration )
                {
                    continue;
                }

                if( dynamicSaleItem.GetSaleByReference( salesRecord.SaleReference ) == null )
                {
                    continue;
                }

                return salesRecord;
            }

            return null;
        }

        /// <summary>
        /// A record counts as timed when it has a timer end time, whether expired or not.
        /// </summary>
        public virtual List<BaseSalesRecord> GetAllTimedSalesRecords()
        {
            var salesRecords = new List<BaseSalesRecord>();
            foreach( var salesRecord in m_salesRecords )
            {
                if( salesRecord.TimerEndTime != null)
                {
                    salesRecords.Add(salesRecord);
                }
            }

            return salesRecords;
        }

        /// <summary>
        /// Both elapsed spans read now from the clock callback, so they need Initialize to have run
        /// first.
        /// </summary>
        public virtual TimeSpan GetTimeSinceLastPurchase()
        {
            return m_currentTimeCallback() - m_iapRecord.LastIAPTimestamp;
        }

        public virtual TimeSpan GetTimeSinceLastLogin()
        {
            return m_currentTimeCallback() - m_iapRecord.LastLoginTimestamp;
        }

        public float GetIAPMaximum()
        {
            return m_iapRecord.IAPMax;
        }

        public float GetIAPAverage()
        {
            return m_iapRecord.IAPAverage;
        }

        public float GetIAPTotal()
        {
            return m_iapRecord.IAPTotal;
        }

        public float GetLastIAPValue()
        {
            return m_iapRecord.LastIAPValue;
        }

        public string GetLastIAPName()
        {
            return m_iapRecord.LastIAPName;
        }

        public abstract bool ReserveSalesRecord( BaseDynamicSaleItem dynamicSaleItem, BaseSaleItem saleItem, bool isTimed );
        public abstract void RecordSaleView( BaseDynamicSaleItem viewedSaleItem );
        public abstract void OnSalePurchased( BaseDynamicSaleItem purchasedItem );
        public abstract void OnSaleSucceeded( BaseDynamicSaleItem purchasedItem );
        public abstract void OnSaleFailed( BaseDynamicSaleItem purchasedItem );
        public abstract void SetSalesRecordTimerEndTime( BaseDynamicSaleItem dynamicSaleItem);
     #endregion


        #region PROTECTED Properties
        protected BaseIAPRecord m_iapRecord;
        protected BaseSalesRecord[] m_salesRecords;
        protected Func< DateTime > m_currentTimeCallback;
        /// <summary>
        /// Default cap of 10 records for subclasses. Nothing in this class reads it.
        /// </summary>
        protected int m_maxAllowableSalesRecords = 10;
    
        #endregion
    }
}
