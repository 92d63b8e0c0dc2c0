/*
 * Abstract read-only view of one stored sales record. It holds the dynamic sale and concrete sale
 * it belongs to, the schedule iteration, purchase and view counts, the last view time and an
 * optional timer end. A null TimerEndTime is how the sale classes tell an untimed record from a
 * timed one. The constants give the record-limit trait name and the suffixes for the record's
 * traits and player prefs keys.
 */
using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.Sales
{
	public abstract class BaseSalesRecord
	{	
		/// <summary>
		/// Position of this record, set at construction and returned unchanged by GetIndex.
		/// </summary>
		protected int m_index;

		public BaseSalesRecord(int index)
		{
			m_index = index;
		}

		public int GetIndex()
		{
			return m_index;
		}

        #region  PROPERTIES
        public abstract string DynamicSaleReference { get; }
        public abstract string SaleReference { get; }

        public abstract int Iteration { get; }
        public abstract int PurchaseCount { get; }
        
        public abstract int ViewCount { get; } 
        public abstract DateTime LastViewedTime { get; }
        public abstract DateTime? TimerEndTime { get; } 
        #endregion

        #region CONSTANTS
        public const string RECORD_LIMIT_TRAIT_NAME                 = "sales_records_limit";

        public const string DYNAMIC_SALE_ITEM_REFERENCE_TRAIT_SUFFIX = "_dynamic_sale_item_reference";
        public const string SALE_ITEM_REFERENCE_TRAIT_SUFFIX         = "_sale_item_reference";
        public const string ITERATION_TRAIT_SUFFIX                   = "_iteration";       
        public const string PURCHASE_COUNT_TRAIT_SUFFIX              = "_purchase_count";
        public const string TIMER_END_TIME                           = "_timer_end_time";

        public const string VIEW_COUNT_PLAYER_PREFS_SUFFIX           = "_sale_view_count";
        public const string LAST_VIEWED_TIME_PLAYER_PREFS_SUFFIX     = "_sale_last_viewed_time";

        #endregion 
	}
}
