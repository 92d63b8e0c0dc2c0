/*
 * Abstract store for a player's purchase and login history, with the storage of each value left to
 * subclasses through abstract properties. RecordIAP and RecordLoginTimestamp update those
 * properties in place, stamping times from the clock callback given to the constructor. The string
 * constants name the traits for these values.
 */
using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.Sales
{
    public abstract class BaseIAPRecord
    {
        /// <summary>
        /// Source of the current time for every timestamp written here. It must be non-null before
        /// either record method runs.
        /// </summary>
        public Func< DateTime > m_currentTimeCallback;
        
        #region CONSTANTS
        public const string CURRENT_LOGIN_TIMESTAMP_TRAIT = "current_login_timestamp";
        public const string LAST_LOGIN_TIMESTAMP_TRAIT    = "last_login_timestamp";
        public const string LAST_IAP_TIMESTAMP_TRAIT      = "last_iap_timestamp";

        public const string IAP_MAX_TRAIT                 = "iap_max";
        public const string IAP_TOTAL_TRAIT               = "iap_total";
        public const string IAP_COUNT_TRAIT               = "iap_count";
        public const string LAST_IAP_VALUE_TRAIT          = "last_iap_value";
        public const string LAST_IAP_NAME_TRAIT           = "last_iap_name";
        #endregion

        public BaseIAPRecord(Func< DateTime > currentTimeCallback)
        {
            m_currentTimeCallback = currentTimeCallback;
        }

        #region PROPERTIES
        public abstract DateTime CurrentLoginTimestamp { get; protected set; }
        public abstract DateTime LastLoginTimestamp { get; protected set; }
        public abstract DateTime LastIAPTimestamp { get; protected set; }

        public abstract float IAPMax { get; protected set; }
        public abstract float IAPTotal { get; protected set; }
        public abstract int IAPCount { get; protected set; }
        public abstract float LastIAPValue { get; protected set; }
        public abstract string LastIAPName { get; protected set; }
        public abstract float IAPAverage { get; }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Each purchase increments the count, adds the price to the total and keeps the larger of
        /// the old maximum and this price; a 4.99 maximum followed by a 9.99 purchase gives 9.99.
        /// The sale name becomes the last purchase name.
        /// </summary>
        public virtual void RecordIAP( string saleName, string itemName, float price )
        {
            IAPCount     += 1;
            IAPTotal     += price;
            IAPMax        = Mathf.Max( IAPMax, price );
            LastIAPValue  = price;
            LastIAPName   = saleName;
            LastIAPTimestamp = m_currentTimeCallback();
        }

        /// <summary>
        /// Order matters: the previous current login moves to last before current is overwritten
        /// with now.
        /// </summary>
        public virtual void RecordLoginTimestamp()
        {
            LastLoginTimestamp = CurrentLoginTimestamp;
            CurrentLoginTimestamp = m_currentTimeCallback();
        }
        #endregion
    }
}
